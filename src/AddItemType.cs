/*
 * Takes one item type name in a small fixed dialog, refuses blank names or names the DAL reports
 * as existing, stores the row locally and, when the connection check passes, sends it to the
 * server in a one-element sync batch. The Save handler runs validation, the local insert and the
 * optional sync in that order, and the sync reads values that the insert wrote back into the
 * model. A successful save closes the dialog with an online or offline message, and an exception
 * leaves it open for another try.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Adds one item type from the "+" beside the item type combo of the inventory screen. The row
    /// is saved through DAL.ItemType with ItemTypeID 0 and a provisional SyncId, and is pushed to
    /// the server straight away when a connection is found.
    /// </summary>
    public class AddItemType : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtName;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One DAL instance serves the duplicate check, the insert and the sync in the Save
        /// handler.
        /// </summary>
        DAL.ItemType _itemType = new DAL.ItemType();

        public AddItemType()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty. The duplicate check and the stored name both
            // use the trimmed text, so " Widget " is checked and saved as "Widget".
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                MessageBox.Show("Please Enter Item Type Name");
                txtName.Focus();
            }
            else if (_itemType.IsExists(txtName.Text.Trim()))
            {
                MessageBox.Show("This Item Type Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else
            {
                // Turned off before the insert so a second click cannot start another save while
                // this one runs. The finally block turns it back on however the handler leaves.
                btnSave.Enabled = false;
                Model.ItemTypeModel mdl = new Model.ItemTypeModel();
                mdl.Name = txtName.Text.Trim();
                try
                {
                    // A new row returns its local id (mItemTypeID), which the DAL also writes back
                    // into the model together with the SyncId it generated.
                    int r = _itemType.InsertUpdateItemTypeSqlite(mdl);
                    // Sync when saved and there is an active internet connection
                    if (r > 0 && Common.InternetConnection.CheckForInternetConnection())
                    {
                        var lstDTO = new List<RequestModel.ItemTypeRequestModel>();
                        var dto = new RequestModel.ItemTypeRequestModel();
                        // Every value here is read from the model after InsertUpdateItemTypeSqlite
                        // has filled it in, so this block must stay after the insert. SyncId is
                        // converted to int for the request.
                        dto.ItemTypeID = mdl.ItemTypeID;
                        dto.mItemTypeID = mdl.mItemTypeID;
                        dto.Name = mdl.Name;
                        dto.CreatedOn = mdl.CreatedOn;
                        dto.ModifiedOn = mdl.ModifiedOn;
                        dto.CreatedBy = mdl.CreatedById;
                        dto.ModifiedBy = mdl.ModifiedById;
                        dto.SyncId = Convert.ToInt32(mdl.SyncId);
                        lstDTO.Add(dto);
                        _itemType.Sync(lstDTO);
                        MessageBox.Show("Saved Successfully ...");
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Saved offline successfully ...");
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any step in the try block can land here. The dialog stays open with the
                    // typed name, so Save can be pressed again.
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                    btnSave.Enabled = true;
                    return;
                }
                finally
                {
                    btnSave.Enabled = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls with tab stops of text box 1, Save 2 and Cancel 3, keeps both
        /// buttons anchored bottom-left, and wires both Click handlers, so renaming a handler means
        /// changing it here too.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSave = new Button();
            txtName = new TextBox();
            label1 = new Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.BackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnCancel.ForeColor = System.Drawing.Color.White;
            btnCancel.Location = new System.Drawing.Point(263, 130);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSave.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnSave.ForeColor = System.Drawing.Color.White;
            btnSave.Location = new System.Drawing.Point(139, 130);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 2;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // txtName
            // 
            txtName.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtName.Location = new System.Drawing.Point(36, 68);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(457, 30);
            txtName.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 45);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(97, 17);
            label1.TabIndex = 0;
            label1.Text = "Item Type Name";
            // 
            // AddItemType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 190);
            this.Controls.Add(txtName);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "AddItemType";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add Item Type";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
