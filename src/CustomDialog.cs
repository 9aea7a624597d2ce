/*
 * Shows a fixed three-button prompt about a stored picture and reports the choice through the
 * public Result field as well as the form's DialogResult. Each click handler records its choice,
 * sets DialogResult and closes the form. A caller that gets OK from ShowDialog reads Result to
 * tell Delete from Upload. Escape is routed to btnCancel through CancelButton, so it reports
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Asks what to do with a stored picture of an inventory item: delete it, upload a new one in
    /// its place, or leave it. Delete and Upload close with DialogResult.OK and set Result; Cancel
    /// closes with DialogResult.Cancel.
    /// </summary>
    public class CustomDialog : Form
    {
        /// <summary>
        /// The choice the user made.
        /// </summary>
        public enum DialogResultType
        {
            Delete,
            Upload,
            Cancel
        }

        private Button btnDelete;
        private Button btnUpload;
        private Button btnCancel;
        private Label lblMessage;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Starts at Cancel so that closing with the tool window's close box, which runs no click
        /// handler, still reports Cancel.
        /// </summary>
        public DialogResultType Result = DialogResultType.Cancel;

        public CustomDialog()
        {
            InitializeComponent();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            Result = DialogResultType.Delete;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            Result = DialogResultType.Upload;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Result = DialogResultType.Cancel;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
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
            btnDelete = new Button();
            btnUpload = new Button();
            btnCancel = new Button();
            lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblMessage.Location = new System.Drawing.Point(24, 20);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(390, 50);
            lblMessage.TabIndex = 3;
            lblMessage.Text = "Do you want to delete this picture or upload a new one in its place?";
            // 
            // btnDelete
            // 
            btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDelete.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnDelete.FlatAppearance.BorderSize = 0;
            btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnDelete.FlatStyle = FlatStyle.Flat;
            btnDelete.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnDelete.ForeColor = System.Drawing.Color.White;
            btnDelete.Location = new System.Drawing.Point(24, 86);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(118, 40);
            btnDelete.TabIndex = 0;
            btnDelete.Text = "Delete";
            btnDelete.UseVisualStyleBackColor = false;
            btnDelete.Click += new EventHandler(btnDelete_Click);
            // 
            // btnUpload
            // 
            btnUpload.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnUpload.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnUpload.FlatAppearance.BorderSize = 0;
            btnUpload.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnUpload.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnUpload.FlatStyle = FlatStyle.Flat;
            btnUpload.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnUpload.ForeColor = System.Drawing.Color.White;
            btnUpload.Location = new System.Drawing.Point(160, 86);
            btnUpload.Name = "btnUpload";
            btnUpload.Size = new System.Drawing.Size(118, 40);
            btnUpload.TabIndex = 1;
            btnUpload.Text = "Upload New";
            btnUpload.UseVisualStyleBackColor = false;
            btnUpload.Click += new EventHandler(btnUpload_Click);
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
            btnCancel.Location = new System.Drawing.Point(296, 86);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // CustomDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(438, 146);
            this.Controls.Add(lblMessage);
            this.Controls.Add(btnDelete);
            this.Controls.Add(btnUpload);
            this.Controls.Add(btnCancel);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "CustomDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Picture";
            this.ResumeLayout(false);
        }
    }
}
