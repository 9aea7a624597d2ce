/*
 * Clips the button to an ellipse filling its client area. The region is rebuilt on every paint, so
 * it follows resizes, and the region it replaces is disposed.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace IxsaVo.Common
{
    public class RoundButton : Button
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            using (GraphicsPath grPath = new GraphicsPath())
            {
                grPath.AddEllipse(0, 0, this.ClientSize.Width, this.ClientSize.Height);
                Region oldRegion = this.Region;
                this.Region = new Region(grPath);
                if (oldRegion != null) oldRegion.Dispose();
            }
            base.OnPaint(e);
        }
    }
}
