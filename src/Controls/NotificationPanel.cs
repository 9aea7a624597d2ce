using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// A scrollable list of notifications, newest on top, shown over its parent's content at the
    /// top right, below the parent's controls docked at the top, while it holds notifications. A
    /// click on an item raises NotificationClicked with that item as the sender; the read item
    /// then leaves the list.
    /// </summary>
    public class NotificationPanel : UserControl
    {
        private Label lblHeader;
        private Panel pnlItems;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler NotificationClicked;

        public NotificationPanel() => InitializeComponent();

        /// <summary>
        /// Docked items are laid out from the last added, so the new item lands on top.
        /// </summary>
        public void AddNotification(NotificationItemControl item)
        {
            item.Dock = DockStyle.Top;
            item.BorderStyle = BorderStyle.FixedSingle;
            item.OnNotificationClick += Item_OnNotificationClick;
            pnlItems.Controls.Add(item);
            pnlItems.ScrollControlIntoView(item);
            if (Parent != null)
            {
                int top = Parent.Controls.Cast<Control>()
                    .Where(c => c != this && c.Visible && c.Dock == DockStyle.Top)
                    .Select(c => c.Bottom).DefaultIfEmpty(0).Max();
                Location = new Point(Parent.ClientSize.Width - Width, top);
            }
            Visible = true;
            BringToFront();
        }

        private void Item_OnNotificationClick(object sender, EventArgs e)
        {
            NotificationClicked?.Invoke(sender, e);
            var item = (Control)sender;
            pnlItems.Controls.Remove(item);
            BeginInvoke(new Action(item.Dispose));
            Visible = pnlItems.Controls.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.pnlItems = new Panel();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = Color.FromArgb(29, 91, 137);
            this.lblHeader.Dock = DockStyle.Top;
            this.lblHeader.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.lblHeader.ForeColor = Color.White;
            this.lblHeader.Location = new Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Padding = new Padding(8, 0, 0, 0);
            this.lblHeader.Size = new Size(320, 32);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Notifications";
            this.lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlItems
            // 
            this.pnlItems.AutoScroll = true;
            this.pnlItems.BackColor = Color.White;
            this.pnlItems.Dock = DockStyle.Fill;
            this.pnlItems.Location = new Point(0, 32);
            this.pnlItems.Name = "pnlItems";
            this.pnlItems.Size = new Size(320, 368);
            this.pnlItems.TabIndex = 1;
            // 
            // NotificationPanel
            // 
            this.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.pnlItems);
            this.Controls.Add(this.lblHeader);
            this.Name = "NotificationPanel";
            this.Size = new Size(320, 400);
            this.Visible = false;
            this.ResumeLayout(false);
        }
    }
}
