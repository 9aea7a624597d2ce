/*
 * A fixed-size tool window with no controls and no event handlers. Its constructor only sets the
 * form's size, font, position and title.
 */
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Empty test window behind the hidden Test menu item.
    /// </summary>
    public class frmTest : Form
    {
        private System.ComponentModel.IContainer components = null;

        public frmTest()
        {
            InitializeComponent();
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
            this.SuspendLayout();
            // 
            // frmTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 374);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "frmTest";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Test";
            this.ResumeLayout(false);
        }
    }
}
