/*
 * Shows the local database path and lets the user copy the database out to a chosen file, or copy
 * a chosen file over it. Each button handler asks for a path through a file dialog, and restore
 * also asks for a Yes/No confirmation. It then calls BackupTo or RestoreFrom inside a try block. A
 * failure is logged through CommonMethods.LogError and shown in a message box, and the form stays
 * open. The two copy methods use no form state, so other code can call them without the dialogs.
 */
using IxsaVo.Common;
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Backs the local database file (CommonMethods.DbPath) up to a file the user picks, and
    /// restores it from one. The buttons only ask for the path; BackupTo and RestoreFrom do the
    /// copying.
    /// </summary>
    public class frmBackup : Form
    {
        private Button btnBackup;
        private Button btnRestore;
        private Button btnClose;
        private Label label1;
        private Label lblDbPath;
        private System.ComponentModel.IContainer components = null;

        public frmBackup()
        {
            InitializeComponent();
        }

        private void frmBackup_Load(object sender, EventArgs e)
        {
            // Filled on Load rather than in the constructor. AutoEllipsis on the label cuts a path
            // that is too long for its width.
            lblDbPath.Text = CommonMethods.DbPath;
        }

        /// <summary>
        /// Copies the database file to path, overwriting it. Pooled connections are closed first
        /// so that everything written so far is in the file.
        /// </summary>
        public void BackupTo(string path)
        {
            SQLiteConnection.ClearAllPools();
            // The true argument lets File.Copy replace an existing file at path. Without it,
            // picking an existing backup in the save dialog would throw an IOException.
            File.Copy(CommonMethods.DbPath, path, true);
        }

        /// <summary>
        /// Copies path over the database file. Pooled connections are closed first, so the next
        /// DAL call opens the restored file.
        /// </summary>
        public void RestoreFrom(string path)
        {
            SQLiteConnection.ClearAllPools();
            // Only the file is replaced. Nothing here rereads data that open forms have already
            // loaded, so the caller asks for a restart.
            File.Copy(path, CommonMethods.DbPath, true);
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Backup Database";
                dialog.Filter = "SQLite Database (*.sqlite)|*.sqlite|All Files (*.*)|*.*";
                // Suggests the database's own base name, an underscore, an 8-digit date, an
                // underscore, a 6-digit time and .sqlite. For a file named app.db the suggestion
                // starts with app_ and still ends in .sqlite, whatever the source extension was.
                dialog.FileName = Path.GetFileNameWithoutExtension(CommonMethods.DbPath) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".sqlite";
                // Cancelling returns before the try, so nothing is copied or logged.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                try
                {
                    BackupTo(dialog.FileName);
                    MessageBox.Show("Backup Saved Successfully ...");
                }
                catch (Exception ex)
                {
                    // Only ex.Message goes to the log, under the method name; the stack trace is
                    // not logged.
                    CommonMethods.LogError(ex.Message, "frmBackup.BackupTo", false);
                    MessageBox.Show("Failed to Backup.\n" + ex.Message);
                }
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Restore Database";
                dialog.Filter = "SQLite Database (*.sqlite)|*.sqlite|All Files (*.*)|*.*";
                if (dialog.ShowDialog() != DialogResult.OK) return;
                // Any answer but Yes returns before RestoreFrom, so the database is left
                // untouched.
                if (MessageBox.Show("Sure to Restore this Backup? The current data will be replaced.", "Confirmation", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
                try
                {
                    RestoreFrom(dialog.FileName);
                    MessageBox.Show("Restored Successfully ...\nPlease restart the application to load the restored data.");
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "frmBackup.RestoreFrom", false);
                    MessageBox.Show("Failed to Restore.\n" + ex.Message);
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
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

        /// <summary>
        /// CancelButton is set to btnClose below, so Esc closes the form through btnClose_Click.
        /// </summary>
        private void InitializeComponent()
        {
            btnBackup = new Button();
            btnRestore = new Button();
            btnClose = new Button();
            label1 = new Label();
            lblDbPath = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 25);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(99, 17);
            label1.TabIndex = 3;
            label1.Text = "Local Database";
            // 
            // lblDbPath
            // 
            lblDbPath.AutoEllipsis = true;
            lblDbPath.Location = new System.Drawing.Point(32, 47);
            lblDbPath.Name = "lblDbPath";
            lblDbPath.Size = new System.Drawing.Size(461, 46);
            lblDbPath.TabIndex = 4;
            // 
            // btnBackup
            // 
            btnBackup.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnBackup.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnBackup.FlatAppearance.BorderSize = 0;
            btnBackup.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnBackup.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnBackup.FlatStyle = FlatStyle.Flat;
            btnBackup.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnBackup.ForeColor = System.Drawing.Color.White;
            btnBackup.Location = new System.Drawing.Point(15, 120);
            btnBackup.Name = "btnBackup";
            btnBackup.Size = new System.Drawing.Size(118, 40);
            btnBackup.TabIndex = 0;
            btnBackup.Text = "Backup";
            btnBackup.UseVisualStyleBackColor = false;
            btnBackup.Click += new EventHandler(btnBackup_Click);
            // 
            // btnRestore
            // 
            btnRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRestore.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnRestore.FlatAppearance.BorderSize = 0;
            btnRestore.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnRestore.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnRestore.FlatStyle = FlatStyle.Flat;
            btnRestore.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnRestore.ForeColor = System.Drawing.Color.White;
            btnRestore.Location = new System.Drawing.Point(139, 120);
            btnRestore.Name = "btnRestore";
            btnRestore.Size = new System.Drawing.Size(118, 40);
            btnRestore.TabIndex = 1;
            btnRestore.Text = "Restore";
            btnRestore.UseVisualStyleBackColor = false;
            btnRestore.Click += new EventHandler(btnRestore_Click);
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnClose.BackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnClose.ForeColor = System.Drawing.Color.White;
            btnClose.Location = new System.Drawing.Point(397, 120);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(118, 40);
            btnClose.TabIndex = 2;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // frmBackup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new System.Drawing.Size(530, 178);
            this.Controls.Add(label1);
            this.Controls.Add(lblDbPath);
            this.Controls.Add(btnBackup);
            this.Controls.Add(btnRestore);
            this.Controls.Add(btnClose);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "frmBackup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Backup / Restore";
            this.Load += new EventHandler(frmBackup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
