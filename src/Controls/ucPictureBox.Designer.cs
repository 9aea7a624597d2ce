namespace IxsaVo.Controls
{
    partial class ucPictureBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picbox = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // picbox
            // 
            this.picbox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picbox.Location = new System.Drawing.Point(5, 5);
            this.picbox.Name = "picbox";
            this.picbox.Size = new System.Drawing.Size(576, 410);
            this.picbox.TabIndex = 0;
            this.picbox.DragDrop += new System.Windows.Forms.DragEventHandler(this.picbox_DragDrop);
            this.picbox.DragEnter += new System.Windows.Forms.DragEventHandler(this.picbox_DragEnter);
            this.picbox.Paint += new System.Windows.Forms.PaintEventHandler(this.picbox_Paint);
            // 
            // ucPictureBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picbox);
            this.Name = "ucPictureBox";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(586, 420);
            this.Load += new System.EventHandler(this.ucPictureBox_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel picbox;
    }
}
