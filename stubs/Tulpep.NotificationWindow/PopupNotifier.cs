// Stand-in for Tulpep.NotificationWindow's PopupNotifier: a small borderless top-most popup at the bottom-right of the screen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Tulpep.NotificationWindow
{
    /// <summary>
    /// Shows a notification window at the bottom-right of the primary screen's working area: a
    /// header strip, an optional image, the title and the text, in the colours set. The window
    /// closes itself after <see cref="DelayMilliseconds"/> or when clicked. Call <see cref="Popup"/>
    /// on a UI thread with a running message loop. Each call shows a window of its own with the
    /// settings of that moment; windows still open stack upwards.
    /// </summary>
    public class PopupNotifier
    {
        /// <summary>How long a popup stays up before it closes itself.</summary>
        public const int DelayMilliseconds = 4000;

        public string TitleText { get; set; }
        public string ContentText { get; set; }

        /// <summary>Colour of the strip across the top of the window.</summary>
        public Color HeaderColor { get; set; } = Color.FromArgb(9, 130, 240);
        public Color TitleColor { get; set; } = Color.Gray;
        public Color ContentColor { get; set; } = SystemColors.ControlText;

        /// <summary>Background of the window below the header strip.</summary>
        public Color BodyColor { get; set; } = SystemColors.Control;

        /// <summary>Shown at the left, scaled down to fit 48 x 48. Not disposed here.</summary>
        public Image Image { get; set; }

        public void Popup()
        {
            var window = new PopupWindow(TitleText, ContentText, HeaderColor, TitleColor, ContentColor, BodyColor, Image);
            window.ShowPopup(DelayMilliseconds);
        }
    }

    internal sealed class PopupWindow : Form
    {
        internal const int ImageSize = 48;
        private const int WindowWidth = 380;
        private const int HeaderHeight = 9;
        private const int Gap = 10;
        private const int MaxContentHeight = 240;
        private const int ScreenMargin = 10;

        // The popups now on screen, oldest first, for stacking.
        private static readonly List<PopupWindow> openWindows = new List<PopupWindow>();

        private readonly string title;
        private readonly string content;
        private readonly Color headerColor;
        private readonly Color titleColor;
        private readonly Color contentColor;
        private readonly Image image;
        private readonly Font titleFont;
        private readonly Font contentFont;
        private readonly Timer closeTimer = new Timer();
        private Rectangle imageRect;
        private Rectangle titleRect;
        private Rectangle contentRect;

        public PopupWindow(string title, string content, Color headerColor, Color titleColor,
            Color contentColor, Color bodyColor, Image image)
        {
            this.title = title ?? string.Empty;
            this.content = content ?? string.Empty;
            this.headerColor = headerColor;
            this.titleColor = titleColor;
            this.contentColor = contentColor;
            this.image = image;
            titleFont = new Font(SystemFonts.DefaultFont.FontFamily, 11F, FontStyle.Bold);
            contentFont = new Font(SystemFonts.DefaultFont.FontFamily, 9.5F, FontStyle.Regular);

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            BackColor = bodyColor;
            Cursor = Cursors.Hand;
            DoubleBuffered = true;
            Text = this.title;

            LayOut();

            closeTimer.Tick += (s, e) => Close();
            Click += (s, e) => Close();
        }

        protected override bool ShowWithoutActivation => true;

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_TOOLWINDOW = 0x80;
                const int WS_EX_TOPMOST = 0x8;
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST;
                return cp;
            }
        }

        public void ShowPopup(int delayMilliseconds)
        {
            Location = NextLocation();
            openWindows.Add(this);
            Show();
            closeTimer.Interval = Math.Max(1, delayMilliseconds);
            closeTimer.Start();
        }

        // Works out the size and where the image, title and text go.
        private void LayOut()
        {
            int textLeft = Gap;
            int top = HeaderHeight + Gap;
            int imageHeight = 0;
            if (image != null)
            {
                Size fitted = Fit(image.Size, ImageSize);
                imageRect = new Rectangle(Gap + (ImageSize - fitted.Width) / 2, top, fitted.Width, fitted.Height);
                imageHeight = ImageSize;
                textLeft = Gap + ImageSize + Gap;
            }
            int textWidth = WindowWidth - textLeft - Gap;

            Size titleSize;
            Size contentSize;
            using (Graphics g = CreateGraphics())
            {
                titleSize = Size.Ceiling(g.MeasureString(title.Length > 0 ? title : " ", titleFont, textWidth));
                contentSize = Size.Ceiling(g.MeasureString(content.Length > 0 ? content : " ", contentFont, textWidth));
            }
            titleSize.Height = Math.Min(titleSize.Height, titleFont.Height * 2 + 2);
            contentSize.Height = Math.Min(contentSize.Height, MaxContentHeight);

            titleRect = new Rectangle(textLeft, top, textWidth, titleSize.Height);
            contentRect = new Rectangle(textLeft, titleRect.Bottom + 4, textWidth, contentSize.Height);

            int height = Math.Max(top + imageHeight, contentRect.Bottom) + Gap;
            ClientSize = new Size(WindowWidth, Math.Max(height, 90));
        }

        private static Size Fit(Size size, int box)
        {
            if (size.Width <= box && size.Height <= box) return size;
            double scale = Math.Min((double)box / size.Width, (double)box / size.Height);
            return new Size(Math.Max(1, (int)(size.Width * scale)), Math.Max(1, (int)(size.Height * scale)));
        }

        // Bottom-right of the primary screen, above any popup still open; back to the bottom when
        // the stack would leave the screen.
        private Point NextLocation()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            int x = area.Right - Width - ScreenMargin;
            int bottom = area.Bottom - ScreenMargin;
            foreach (PopupWindow w in openWindows)
                bottom = Math.Min(bottom, w.Top - ScreenMargin);
            if (bottom - Height < area.Top)
                bottom = area.Bottom - ScreenMargin;
            return new Point(x, bottom - Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            using (var header = new SolidBrush(headerColor))
                g.FillRectangle(header, 0, 0, ClientSize.Width, HeaderHeight);

            if (image != null)
                g.DrawImage(image, imageRect);

            using (var format = new StringFormat { Trimming = StringTrimming.EllipsisWord })
            {
                using (var brush = new SolidBrush(titleColor))
                    g.DrawString(title, titleFont, brush, titleRect, format);
                using (var brush = new SolidBrush(contentColor))
                    g.DrawString(content, contentFont, brush, contentRect, format);
            }

            using (var border = new Pen(SystemColors.ControlDark))
                g.DrawRectangle(border, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            closeTimer.Stop();
            openWindows.Remove(this);
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                closeTimer.Dispose();
                titleFont.Dispose();
                contentFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
