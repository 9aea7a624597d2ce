/*
 * Edits the saved server host and port. Load copies both values from CommonMethods.GetAppSettings
 * into the two text boxes. Save trims them, checks them and passes them to
 * CommonMethods.SaveAppSettings. If a check or the save fails, the form stays open with the
 * entries kept, so the user can correct them and retry.
 */
using IxsaVo.Common;
using System;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Shows and saves the web API host and port (CommonMethods.GetAppSettings /
    /// SaveAppSettings). It reads nothing of the logged-in user, so the login screen can open it
    /// too. Closes with DialogResult.OK after a save.
    /// </summary>
    public class frmServerSetting : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtServer;
        private TextBox txtPort;
        private Label label1;
        private Label label2;
        private System.ComponentModel.IContainer components = null;

        public frmServerSetting()
        {
            InitializeComponent();
        }

        private void frmServerSetting_Load(object sender, EventArgs e)
        {
            var settings = CommonMethods.GetAppSettings();
            txtServer.Text = settings.Server;
            txtPort.Text = settings.Port;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string server = txtServer.Text.Trim();
            // The port is checked only for being all digits, with no range check. The box's
            // MaxLength of 5 lets any value up to 99999 through.
            string port = txtPort.Text.Trim();
            // The checks run on the trimmed text, so a box holding only spaces counts as empty.
            // Each failed check moves the focus to the box at fault.
            if (string.IsNullOrEmpty(server))
            {
                MessageBox.Show("Please Enter Server Name");
                txtServer.Focus();
            }
            else if (string.IsNullOrEmpty(port))
            {
                MessageBox.Show("Please Enter Port");
                txtPort.Focus();
            }
            else if (!port.All(char.IsDigit))
            {
                MessageBox.Show("Please Enter a Numeric Port");
                txtPort.Focus();
            }
            else
            {
                try
                {
                    // The save runs first. If it throws, the catch below shows the message and the
                    // form stays open without DialogResult.OK.
                    CommonMethods.SaveAppSettings(server, port);
                    MessageBox.Show("Saved Successfully ...");
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to Save.\n" + ex.Message);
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
            txtServer = new TextBox();
            txtPort = new TextBox();
            label1 = new Label();
            label2 = new Label();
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
            btnCancel.Location = new System.Drawing.Point(263, 180);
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
            btnSave.Location = new System.Drawing.Point(139, 180);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 2;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 25);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(44, 17);
            label1.TabIndex = 4;
            label1.Text = "Server";
            // 
            // txtServer
            // 
            txtServer.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtServer.Location = new System.Drawing.Point(36, 47);
            txtServer.MaxLength = 250;
            txtServer.Name = "txtServer";
            txtServer.Size = new System.Drawing.Size(457, 30);
            txtServer.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 95);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(31, 17);
            label2.TabIndex = 5;
            label2.Text = "Port";
            // 
            // txtPort
            // 
            txtPort.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtPort.Location = new System.Drawing.Point(36, 117);
            txtPort.MaxLength = 5;
            txtPort.Name = "txtPort";
            txtPort.Size = new System.Drawing.Size(150, 30);
            txtPort.TabIndex = 1;
            // 
            // frmServerSetting
            // 
            this.AcceptButton = btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(530, 238);
            this.Controls.Add(label1);
            this.Controls.Add(txtServer);
            this.Controls.Add(label2);
            this.Controls.Add(txtPort);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "frmServerSetting";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Server Setup";
            this.Load += new EventHandler(frmServerSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
