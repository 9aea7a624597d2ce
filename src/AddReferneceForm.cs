/*
 * Takes one reference code in a small fixed dialog, rejects blank input or a code the DAL reports
 * as existing, stores it locally and, when the connection check passes, sends it to the server at
 * once as a one-element sync batch. Validation, insert and sync run in that order inside the Save
 * handler, and the sync reads values that the insert wrote into the model. Success closes the
 * dialog with an online or offline message, and an exception keeps it open for another attempt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Adds one reference code from the "+" beside the reference combo of the inventory screen.
    /// The row is saved through DAL.RefrenceCode with RefCodeId 0 and a generated SyncId, and is
    /// pushed to the server straight away when a connection is found; the sync writes the server
    /// id into RefCodeId.
    /// </summary>
    public class AddReferneceForm : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtRefCode;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Shared by the duplicate check, the insert and the sync in the Save handler.
        /// </summary>
        DAL.RefrenceCode _refCode = new DAL.RefrenceCode();

        public AddReferneceForm()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only text is refused. Both the duplicate check and the stored
            // code use the trimmed text, so " R-12 " is checked and saved as "R-12".
            if (string.IsNullOrWhiteSpace(txtRefCode.Text))
            {
                MessageBox.Show("Please Enter Reference Code");
                txtRefCode.Focus();
            }
            else if (_refCode.IsExists(txtRefCode.Text.Trim()))
            {
                MessageBox.Show("This Reference Code Already Exists. Please Enter Another");
                txtRefCode.Focus();
            }
            else
            {
                // Disabled before the insert so a double click cannot save twice. The finally
                // block re-enables it whichever way the handler exits.
                btnSave.Enabled = false;
                Model.RefCodeModel mdl = new Model.RefCodeModel();
                mdl.RefCode = txtRefCode.Text.Trim();
                try
                {
                    // RefCodeId 0 makes the DAL generate the SyncId and insert the row unsynced.
                    int r = _refCode.InsertUpdateRefCodeSqlite(mdl);
                    // Sync when saved and there is an active internet connection
                    if (r > 0 && Common.InternetConnection.CheckForInternetConnection())
                    {
                        var lstDTO = new List<RequestModel.ReferenceCodeRequestModel>();
                        var dto = new RequestModel.ReferenceCodeRequestModel();
                        // These values come from the model after the insert has filled it in, so
                        // this block must follow InsertUpdateRefCodeSqlite. SyncId is passed as
                        // the model holds it, without conversion.
                        dto.RefCodeId = mdl.RefCodeId;
                        dto.RefCode = mdl.RefCode;
                        dto.CreatedOn = mdl.CreatedOn;
                        dto.ModifiedOn = mdl.ModifiedOn;
                        dto.CreatedBy = mdl.CreatedById;
                        dto.ModifiedBy = mdl.ModifiedById;
                        dto.SyncId = mdl.SyncId;
                        lstDTO.Add(dto);
                        _refCode.Sync(lstDTO);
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
                    // Raised by any step in the try block. The dialog stays open with the typed
                    // code so the user can retry.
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
        /// Builds the controls with tab stops of text box 1, Save 2 and Cancel 3, anchors both
        /// buttons bottom-left, and wires both Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSave = new Button();
            txtRefCode = new TextBox();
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
            // txtRefCode
            // 
            txtRefCode.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtRefCode.Location = new System.Drawing.Point(36, 68);
            txtRefCode.Name = "txtRefCode";
            txtRefCode.Size = new System.Drawing.Size(457, 30);
            txtRefCode.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 45);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(92, 17);
            label1.TabIndex = 0;
            label1.Text = "Reference Code";
            // 
            // AddReferneceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 190);
            this.Controls.Add(txtRefCode);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "AddReferneceForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add Reference Code";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
