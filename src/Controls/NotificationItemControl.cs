/*
 * Keeps one notification's text and icon in child controls, which the four properties read and
 * write directly. The control itself and each of its children route Click to Notification_Click,
 * so the whole surface acts as a single button. NotificationPanel subscribes to the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// One notification: icon, title, message and time. A click anywhere on it raises
    /// OnNotificationClick with this control as the sender.
    /// </summary>
    public class NotificationItemControl : UserControl
    {
        private PictureBox picIcon;
        private Label lblTitle;
        private Label lblMessage;
        private Label lblTime;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnNotificationClick;

        public NotificationItemControl() => InitializeComponent();

        public string Title
        {
            get => lblTitle.Text;
            set => lblTitle.Text = value;
        }

        public string Message
        {
            get => lblMessage.Text;
            set => lblMessage.Text = value;
        }

        public string TimeText
        {
            get => lblTime.Text;
            set => lblTime.Text = value;
        }

        public Image Icon
        {
            get => picIcon.Image;
            set => picIcon.Image = value;
        }

        private void Notification_Click(object sender, EventArgs e)
        {
            // The sender is this control, not the child that was clicked, so a listener can remove
            // the whole item.
            OnNotificationClick?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls added later are docked first. So picIcon takes the left edge, the title the top
        /// and the time the bottom, and the message fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.picIcon = new PictureBox();
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.lblTime = new Label();
            ((System.ComponentModel.ISupportInitialize)this.picIcon).BeginInit();
            this.SuspendLayout();
            // 
            // picIcon
            // 
            this.picIcon.Dock = DockStyle.Left;
            this.picIcon.Location = new Point(8, 6);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new Size(40, 72);
            this.picIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picIcon.TabIndex = 0;
            this.picIcon.TabStop = false;
            this.picIcon.Click += new EventHandler(this.Notification_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.FromArgb(29, 91, 137);
            this.lblTitle.Location = new Point(48, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(244, 20);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Click += new EventHandler(this.Notification_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Font = new Font("Segoe UI", 9F);
            this.lblMessage.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblMessage.Location = new Point(48, 26);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(244, 36);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Click += new EventHandler(this.Notification_Click);
            // 
            // lblTime
            // 
            this.lblTime.Dock = DockStyle.Bottom;
            this.lblTime.Font = new Font("Segoe UI", 8F);
            this.lblTime.ForeColor = Color.Gray;
            this.lblTime.Location = new Point(48, 62);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new Size(244, 16);
            this.lblTime.TabIndex = 3;
            this.lblTime.TextAlign = ContentAlignment.MiddleRight;
            this.lblTime.Click += new EventHandler(this.Notification_Click);
            // 
            // NotificationItemControl
            // 
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picIcon);
            this.Cursor = Cursors.Hand;
            this.Margin = new Padding(0, 0, 0, 5);
            this.Name = "NotificationItemControl";
            this.Padding = new Padding(8, 6, 8, 6);
            this.Size = new Size(300, 84);
            this.Click += new EventHandler(this.Notification_Click);
            ((System.ComponentModel.ISupportInitialize)this.picIcon).EndInit();
            this.ResumeLayout(false);
        }
    }
}
