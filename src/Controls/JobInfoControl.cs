/*
 * Control flow runs from the Load event through LoadJobInfo, which makes one Jobs.GetJobInfo call
 * and chooses between the details table and the no-data label. FormatDate turns the two dates into
 * display text, and every other field is copied into its value label unchanged. The back button
 * does no navigation of its own; it only raises OnBack_Click so the host can decide what comes
 * next.
 */
using IxsaVo.DAL;
using IxsaVo.DataModel;
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// Read-only details of the fetched job (job, dates, client, rig, inspectors) from
    /// Jobs.GetJobInfo. When nothing has been fetched the labels stay hidden and a message says so.
    /// </summary>
    public class JobInfoControl : UserControl
    {
        private Panel panel2;
        private Button backBtn;
        private Label JobInfo;
        private TableLayoutPanel tlpDetails;
        private Label lblJobNumberCaption;
        private Label lblJobNumber;
        private Label lblDescriptionCaption;
        private Label lblDescription;
        private Label lblInspectionDateCaption;
        private Label lblInspectionDate;
        private Label lblNextInspectionCaption;
        private Label lblNextInspection;
        private Label lblClientCaption;
        private Label lblClient;
        private Label lblRigCaption;
        private Label lblRig;
        private Label lblInspectorsCaption;
        private Label lblInspectors;
        private Label lblNoData;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBack_Click;

        /// <summary>
        /// Created with the control and used only by LoadJobInfo.
        /// </summary>
        Jobs _jobs = new Jobs();
        public JobInfoControl() => InitializeComponent();

        private void JobInfoControl_Load(object sender, EventArgs e)
        {
            // Load fires once, when the control is first shown, so a fetch made afterwards shows
            // only once LoadJobInfo runs again.
            LoadJobInfo();
        }

        /// <summary>
        /// GetJobInfo joins the stored fetch selection to its job, rig and client; with no stored
        /// selection it comes back without a job number.
        /// </summary>
        private void LoadJobInfo()
        {
            JobDataModel job = _jobs.GetJobInfo();
            // A null job number counts as nothing fetched, the same as an empty one.
            if (string.IsNullOrEmpty(job.JobNumber))
            {
                tlpDetails.Visible = false;
                lblNoData.Visible = true;
                return;
            }

            lblJobNumber.Text = job.JobNumber;
            lblDescription.Text = job.JobDescription;
            lblInspectionDate.Text = FormatDate(job.InspectionDate);
            lblNextInspection.Text = FormatDate(job.NextInpsection);
            lblClient.Text = job.ClientName;
            lblRig.Text = job.RigName;
            lblInspectors.Text = job.JobInspectors;
            // Both visibility flags are set on each path, so a later call can switch from the
            // no-data state back to the details.
            tlpDetails.Visible = true;
            lblNoData.Visible = false;
        }

        /// <summary>
        /// An unset date (DateTime.MinValue) shows as blank.
        /// </summary>
        private static string FormatDate(DateTime date)
        {
            // The format gives a two-digit day, the month abbreviation of the current culture and
            // a four-digit year.
            return date == DateTime.MinValue ? "" : date.ToString("dd-MMM-yyyy");
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // Handlers get null rather than EventArgs.Empty as the event args.
            OnBack_Click?.Invoke(this, null);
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
        /// tlpDetails starts hidden, and lblNoData is hidden too, until LoadJobInfo picks which one
        /// to show.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.backBtn = new Button();
            this.JobInfo = new Label();
            this.tlpDetails = new TableLayoutPanel();
            this.lblJobNumberCaption = new Label();
            this.lblJobNumber = new Label();
            this.lblDescriptionCaption = new Label();
            this.lblDescription = new Label();
            this.lblInspectionDateCaption = new Label();
            this.lblInspectionDate = new Label();
            this.lblNextInspectionCaption = new Label();
            this.lblNextInspection = new Label();
            this.lblClientCaption = new Label();
            this.lblClient = new Label();
            this.lblRigCaption = new Label();
            this.lblRig = new Label();
            this.lblInspectorsCaption = new Label();
            this.lblInspectors = new Label();
            this.lblNoData = new Label();
            this.panel2.SuspendLayout();
            this.tlpDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.JobInfo);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(11, 6);
            this.panel2.Margin = new Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(864, 40);
            this.panel2.TabIndex = 24;
            // 
            // backBtn
            // 
            this.backBtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.backBtn.Dock = DockStyle.Left;
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.backBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.backBtn.FlatStyle = FlatStyle.Popup;
            this.backBtn.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.backBtn.ForeColor = System.Drawing.Color.White;
            this.backBtn.Location = new System.Drawing.Point(0, 0);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new System.Drawing.Size(44, 40);
            this.backBtn.TabIndex = 19;
            this.backBtn.Text = "<";
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new EventHandler(this.backBtn_Click);
            // 
            // JobInfo
            // 
            this.JobInfo.AutoSize = true;
            this.JobInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.JobInfo.Location = new System.Drawing.Point(56, 8);
            this.JobInfo.Margin = new Padding(2, 0, 2, 0);
            this.JobInfo.Name = "JobInfo";
            this.JobInfo.Size = new System.Drawing.Size(88, 24);
            this.JobInfo.TabIndex = 16;
            this.JobInfo.Text = "Job Info";
            // 
            // tlpDetails
            // 
            this.tlpDetails.ColumnCount = 2;
            this.tlpDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.tlpDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpDetails.Controls.Add(this.lblJobNumberCaption, 0, 0);
            this.tlpDetails.Controls.Add(this.lblJobNumber, 1, 0);
            this.tlpDetails.Controls.Add(this.lblDescriptionCaption, 0, 1);
            this.tlpDetails.Controls.Add(this.lblDescription, 1, 1);
            this.tlpDetails.Controls.Add(this.lblInspectionDateCaption, 0, 2);
            this.tlpDetails.Controls.Add(this.lblInspectionDate, 1, 2);
            this.tlpDetails.Controls.Add(this.lblNextInspectionCaption, 0, 3);
            this.tlpDetails.Controls.Add(this.lblNextInspection, 1, 3);
            this.tlpDetails.Controls.Add(this.lblClientCaption, 0, 4);
            this.tlpDetails.Controls.Add(this.lblClient, 1, 4);
            this.tlpDetails.Controls.Add(this.lblRigCaption, 0, 5);
            this.tlpDetails.Controls.Add(this.lblRig, 1, 5);
            this.tlpDetails.Controls.Add(this.lblInspectorsCaption, 0, 6);
            this.tlpDetails.Controls.Add(this.lblInspectors, 1, 6);
            this.tlpDetails.Dock = DockStyle.Top;
            this.tlpDetails.Location = new System.Drawing.Point(11, 46);
            this.tlpDetails.Name = "tlpDetails";
            this.tlpDetails.Padding = new Padding(0, 15, 0, 0);
            this.tlpDetails.RowCount = 7;
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tlpDetails.Size = new System.Drawing.Size(864, 300);
            this.tlpDetails.TabIndex = 25;
            this.tlpDetails.Visible = false;
            // 
            // lblJobNumberCaption
            // 
            this.lblJobNumberCaption.AutoSize = true;
            this.lblJobNumberCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblJobNumberCaption.Name = "lblJobNumberCaption";
            this.lblJobNumberCaption.Text = "Job Number";
            // 
            // lblJobNumber
            // 
            this.lblJobNumber.AutoSize = true;
            this.lblJobNumber.Name = "lblJobNumber";
            // 
            // lblDescriptionCaption
            // 
            this.lblDescriptionCaption.AutoSize = true;
            this.lblDescriptionCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblDescriptionCaption.Name = "lblDescriptionCaption";
            this.lblDescriptionCaption.Text = "Job Description";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Name = "lblDescription";
            // 
            // lblInspectionDateCaption
            // 
            this.lblInspectionDateCaption.AutoSize = true;
            this.lblInspectionDateCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblInspectionDateCaption.Name = "lblInspectionDateCaption";
            this.lblInspectionDateCaption.Text = "Inspection Date";
            // 
            // lblInspectionDate
            // 
            this.lblInspectionDate.AutoSize = true;
            this.lblInspectionDate.Name = "lblInspectionDate";
            // 
            // lblNextInspectionCaption
            // 
            this.lblNextInspectionCaption.AutoSize = true;
            this.lblNextInspectionCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblNextInspectionCaption.Name = "lblNextInspectionCaption";
            this.lblNextInspectionCaption.Text = "Next Inspection";
            // 
            // lblNextInspection
            // 
            this.lblNextInspection.AutoSize = true;
            this.lblNextInspection.Name = "lblNextInspection";
            // 
            // lblClientCaption
            // 
            this.lblClientCaption.AutoSize = true;
            this.lblClientCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblClientCaption.Name = "lblClientCaption";
            this.lblClientCaption.Text = "Client";
            // 
            // lblClient
            // 
            this.lblClient.AutoSize = true;
            this.lblClient.Name = "lblClient";
            // 
            // lblRigCaption
            // 
            this.lblRigCaption.AutoSize = true;
            this.lblRigCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblRigCaption.Name = "lblRigCaption";
            this.lblRigCaption.Text = "Rig";
            // 
            // lblRig
            // 
            this.lblRig.AutoSize = true;
            this.lblRig.Name = "lblRig";
            // 
            // lblInspectorsCaption
            // 
            this.lblInspectorsCaption.AutoSize = true;
            this.lblInspectorsCaption.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.lblInspectorsCaption.Name = "lblInspectorsCaption";
            this.lblInspectorsCaption.Text = "Inspectors";
            // 
            // lblInspectors
            // 
            this.lblInspectors.AutoSize = true;
            this.lblInspectors.Name = "lblInspectors";
            // 
            // lblNoData
            // 
            this.lblNoData.AutoSize = true;
            this.lblNoData.Location = new System.Drawing.Point(67, 70);
            this.lblNoData.Name = "lblNoData";
            this.lblNoData.Size = new System.Drawing.Size(300, 19);
            this.lblNoData.TabIndex = 26;
            this.lblNoData.Text = "No job fetched yet. Please fetch data first.";
            this.lblNoData.Visible = false;
            // 
            // JobInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblNoData);
            this.Controls.Add(this.tlpDetails);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "JobInfoControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new System.Drawing.Size(886, 556);
            this.Load += new EventHandler(this.JobInfoControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tlpDetails.ResumeLayout(false);
            this.tlpDetails.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
