/*
 * Shows a banner, hidden by default, that warns of a newer application version with a blinking
 * message, an Update Now button and a dismiss button. RefreshBanner reads
 * Program.PendingUpdateVersion. When the version is set, it fills in the message, shows the banner
 * and starts the blink timer; otherwise it stops the timer and hides the banner. Update Now hands
 * off to Program.TriggerUpdateFromDashboard, while dismiss only hides the banner until the next
 * RefreshBanner call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxsaVo.Common
{
    public class UpdateBannerPanel : Panel
    {
        /// <summary>
        /// The message label switches between these two reds on each timer tick.
        /// </summary>
        private static readonly Color BlinkColorOn = Color.FromArgb(180, 0, 0);
        private static readonly Color BlinkColorOff = Color.FromArgb(255, 80, 80);

        private readonly Label _lblMessage;
        private readonly Button _btnUpdate;
        private readonly Button _btnDismiss;
        private readonly Timer _blinkTimer;
        /// <summary>
        /// True means the label currently shows BlinkColorOn. Each tick flips the flag before
        /// picking the colour.
        /// </summary>
        private bool _blinkState = true;

        public UpdateBannerPanel()
        {
            // The panel is 25 pixels high. Docking stretches the label and buttons to the panel's
            // height, so their own Height values do not hold.
            this.Height = 25;
            this.BackColor = Color.FromArgb(255, 230, 230);
            this.Padding = new Padding(12, 0, 12, 0);
            this.Visible = false;

            _lblMessage = new Label
            {
                AutoSize = false,
                Height = 44,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 9.5F, FontStyle.Bold),
                ForeColor = BlinkColorOn,
                Text = "⚠  A newer version of DROPS - Desktop is available.",
                Dock = DockStyle.Fill
            };

            _btnUpdate = new Button
            {
                Text = "Update Now",
                Width = 110,
                Height = 28,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = Color.FromArgb(180, 0, 0),
                Cursor = Cursors.Hand,
                Dock = DockStyle.Right,
                Margin = new Padding(0, 7, 0, 7)
            };
            _btnUpdate.FlatAppearance.BorderSize = 0;

            _btnDismiss = new Button
            {
                Text = "✕",
                Width = 36,
                Height = 28,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular),
                ForeColor = Color.FromArgb(180, 0, 0),
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand,
                Dock = DockStyle.Right,
                Margin = new Padding(0, 7, 4, 7)
            };
            _btnDismiss.FlatAppearance.BorderSize = 0;

            // Docking is laid out in reverse of the add order. The dismiss button takes the right
            // edge first, Update Now sits left of it, and the label fills the rest.
            this.Controls.Add(_lblMessage);
            this.Controls.Add(_btnUpdate);
            this.Controls.Add(_btnDismiss);

            _btnUpdate.Click += OnUpdateClicked;
            _btnDismiss.Click += OnDismissClicked;

            // Ticks every 600 ms once RefreshBanner starts it. As a Windows Forms timer it ticks
            // on the UI thread, so OnBlinkTick can change the label colour directly.
            _blinkTimer = new Timer { Interval = 600 };
            _blinkTimer.Tick += OnBlinkTick;
        }

        private void OnBlinkTick(object sender, EventArgs e)
        {
            _blinkState = !_blinkState;
            _lblMessage.ForeColor = _blinkState ? BlinkColorOn : BlinkColorOff;
        }

        public void RefreshBanner()
        {
            // Any non-empty version string shows the banner; null or empty hides it.
            if (!string.IsNullOrEmpty(Program.PendingUpdateVersion))
            {
                _lblMessage.Text =
                    "⚠You are using an OUTDATED VERSION" +
                    "  — A new Version " + Program.PendingUpdateVersion +
                    " of DROPS - Desktop is available. Please update now.";
                this.Visible = true;
                _blinkTimer.Start();
            }
            else
            {
                _blinkTimer.Stop();
                this.Visible = false;
            }
        }

        /// <summary>
        /// Stops and disposes the timer along with the panel, so no tick is raised once the panel
        /// is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _blinkTimer.Stop();
                _blinkTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnUpdateClicked(object sender, EventArgs e)
        {
            Program.TriggerUpdateFromDashboard();
        }

        private void OnDismissClicked(object sender, EventArgs e)
        {
            // Hides the banner and stops the blinking without clearing PendingUpdateVersion, so a
            // later RefreshBanner shows the banner again.
            _blinkTimer.Stop();
            this.Visible = false;
        }
    }
}
