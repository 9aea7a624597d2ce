/*
 * Lets the user drop files onto a docked panel and shows the last file that loads as an image as
 * that panel's background. Each accepted file replaces and disposes the image that was shown
 * before it.
 */
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public partial class ucPictureBox : UserControl
    {
        public ucPictureBox()
        {
            InitializeComponent();

            // Without AllowDrop on the panel, its DragEnter and DragDrop handlers are never
            // raised.
            picbox.AllowDrop = true;
        }

        private void ucPictureBox_Load(object sender, EventArgs e)
        {

        }

        private void picbox_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any dragged data as a copy; only the drop handler filters it.
            e.Effect = DragDropEffects.Copy;
        }

        private void picbox_DragDrop(object sender, DragEventArgs e)
        {
            // GetData returns null when the drag carries no file list, for example dragged text.
            string[] filess = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (filess == null)
                return;

            // Each file replaces the last, so only the final readable image file stays shown.
            foreach (string filepath in filess)
            {
                System.Drawing.Image imtoshow;
                try
                {
                    // The image is copied into a new Bitmap and the loaded one is disposed, which
                    // frees the file lock that Image.FromFile would otherwise hold.
                    using (System.Drawing.Image loaded = System.Drawing.Image.FromFile(filepath))
                        imtoshow = new System.Drawing.Bitmap(loaded);
                }
                catch (OutOfMemoryException)
                {
                    // Image.FromFile throws OutOfMemoryException for files that are not a
                    // supported image, so those files are skipped; other exceptions, such as a
                    // missing file, still propagate.
                    continue;
                }

                // The old background is disposed only after the panel points at the new image, so
                // the panel never holds a disposed image.
                System.Drawing.Image previous = picbox.BackgroundImage;
                picbox.BackgroundImage = imtoshow;
                if (previous != null)
                    previous.Dispose();
            }
        }

        private void picbox_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
