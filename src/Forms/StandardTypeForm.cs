/*
 * Shows one standard type for adding or editing and saves it to the local database through _st.
 * When the save reports a positive result and a connection check passes, it sends the saved row to
 * the server as a one-item list. Load copies the id field into the hidden txtID and, for an
 * existing id, fills the name and the checkbox. Save reads the id back from txtID, so Load must
 * have run first. Both handlers share the one _st instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxsaVo.Forms
{
    /// <summary>
    /// Adds a standard type or, when id is set, edits it, through DAL.StandardType. A saved row
    /// is pushed to the server at once when a connection is found.
    /// </summary>
    public class StandardTypeForm : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtID;
        private TextBox txtName;
        private Label label1;
        private CheckBox chkCurrentInspection;
        private System.ComponentModel.IContainer components = null;

        DAL.StandardType _st = new DAL.StandardType();
        /// <summary>Local id (mStandardID) of the standard type to edit; 0 adds a new one.</summary>
        public int id = 0;

        public StandardTypeForm()
        {
            InitializeComponent();
        }

        private void StandardTypeForm_Load(object sender, EventArgs e)
        {
            // txtID is hidden and only carries the id to Save as text; "0" there means add.
            txtID.Text = "0";
            if (id > 0)
            {
                var model = _st.GetStandardTypeModel(id);
                txtName.Text = model.StandardName;
                chkCurrentInspection.Checked = model.CurrentInspection;
                txtID.Text = id.ToString();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // This local shadows the public id field and holds the value Load put into txtID.
            int id = Convert.ToInt32(txtID.Text);
            // A name of only spaces is not empty and passes this check.
            if (string.IsNullOrEmpty(txtName.Text))
            {
                MessageBox.Show("Please Enter Standard Type Name");
                txtName.Focus();
            }
            else if (id == 0 && _st.IsExists(txtName.Text))
            {
                // The duplicate check runs only when adding (id 0); an edit keeps or changes its
                // name without it.
                MessageBox.Show("This Standard Type Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else
            {
                // Disabled during the write so a second click cannot save twice; the finally block
                // turns it back on.
                btnSave.Enabled = false;
                Model.StandardTypeModel mdl = new Model.StandardTypeModel();
                mdl.mStandardID = id;
                if (mdl.mStandardID > 0)
                    mdl = _st.GetStandardTypeModel(mdl.mStandardID);
                mdl.StandardName = txtName.Text;
                mdl.CurrentInspection = chkCurrentInspection.Checked;
                try
                {
                    // A result above 0 counts as a saved row.
                    int r = _st.InsertUpdateStandardTypeSqlite(mdl);
                    // Sync when saved and there is an active internet connection
                    if (r > 0 && Common.InternetConnection.CheckForInternetConnection())
                    {
                        var lstDTO = new List<RequestModel.StandardTypeRequestModel>();
                        var dto = new RequestModel.StandardTypeRequestModel();
                        dto.StandardID = mdl.StandardID;
                        // Only the sent name is trimmed; the stored name is the text as typed.
                        dto.StandardName = mdl.StandardName.Trim();
                        dto.CurrentInspection = mdl.CurrentInspection;
                        dto.CreatedOn = mdl.CreatedOn;
                        dto.ModifiedOn = mdl.ModifiedOn;
                        dto.CreatedBy = mdl.CreatedById;
                        dto.ModifiedBy = mdl.ModifiedById;
                        dto.SyncId = Convert.ToInt32(mdl.SyncId);
                        lstDTO.Add(dto);
                        _st.Sync(lstDTO);
                        MessageBox.Show("Saved Successfully ...");
                        this.Close();
                    }
                    else
                    {
                        // Reached both when the connection check fails and when r is 0 or less.
                        MessageBox.Show("Saved offline successfully ...");
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Returning here still runs the finally block, and the form stays open for
                    // another try.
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

        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSave = new Button();
            txtID = new TextBox();
            txtName = new TextBox();
            label1 = new Label();
            chkCurrentInspection = new CheckBox();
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
            btnCancel.Location = new System.Drawing.Point(263, 172);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 4;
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
            btnSave.Location = new System.Drawing.Point(139, 172);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 3;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // txtID
            // 
            txtID.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtID.Location = new System.Drawing.Point(406, 2);
            txtID.Name = "txtID";
            txtID.Size = new System.Drawing.Size(99, 30);
            txtID.TabIndex = 5;
            txtID.Visible = false;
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
            label1.Size = new System.Drawing.Size(125, 17);
            label1.TabIndex = 0;
            label1.Text = "Standard Type Name";
            // 
            // chkCurrentInspection
            // 
            chkCurrentInspection.AutoSize = true;
            chkCurrentInspection.Location = new System.Drawing.Point(36, 115);
            chkCurrentInspection.Name = "chkCurrentInspection";
            chkCurrentInspection.Size = new System.Drawing.Size(151, 23);
            chkCurrentInspection.TabIndex = 2;
            chkCurrentInspection.Text = "Current Inspection";
            chkCurrentInspection.UseVisualStyleBackColor = true;
            // 
            // StandardTypeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 232);
            this.Controls.Add(chkCurrentInspection);
            this.Controls.Add(txtID);
            this.Controls.Add(txtName);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "StandardTypeForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add/Edit Standard Types";
            this.Load += new EventHandler(StandardTypeForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
