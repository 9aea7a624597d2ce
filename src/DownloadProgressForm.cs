/*
 * Displays a progress bar with a one-line status label for a download. It offers no user controls,
 * so the caller alone updates and closes it.
 */
using System;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Shown modeless by Program while the update installer downloads, and closed after. It has
    /// no close box, so it stays open until Program closes it. Call SetProgress on the UI thread.
    /// </summary>
    public class DownloadProgressForm : Form
    {
        private Label lblStatus;
        private ProgressBar progressBar1;
        private System.ComponentModel.IContainer components = null;

        public DownloadProgressForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the bar to percent (kept within 0-100) and shows text above it.
        /// </summary>
        public void SetProgress(int percent, string text)
        {
            // ProgressBar.Value throws when set outside Minimum..Maximum, which keep their
            // defaults of 0 and 100 here, so the input is clamped first: 130 becomes 100 and -5
            // becomes 0.
            progressBar1.Value = Math.Max(0, Math.Min(100, percent));
            lblStatus.Text = text;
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
            lblStatus = new Label();
            progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            lblStatus.AutoEllipsis = true;
            lblStatus.Location = new System.Drawing.Point(32, 25);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(461, 24);
            lblStatus.TabIndex = 0;
            lblStatus.Text = "Downloading update...";
            // 
            // progressBar1
            // 
            progressBar1.Location = new System.Drawing.Point(36, 60);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(457, 28);
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.TabIndex = 1;
            // 
            // DownloadProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 114);
            this.ControlBox = false;
            this.Controls.Add(lblStatus);
            this.Controls.Add(progressBar1);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "DownloadProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Downloading Update";
            this.ResumeLayout(false);
        }
    }
}
