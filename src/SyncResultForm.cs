/*
 * Shows a read-only grid of SyncResult rows and lets the user clear them. Load fixes the columns
 * to the five defined in InitializeComponent, then LoadSyncResults binds the data. Clear rebinds
 * after emptying the table, so the grid always matches what GetAll returns.
 */
using IxsaVo.Model;
using System;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Lists what SyncResult.GetAll returns (records still waiting to sync, with the result or
    /// error the last sync stored for them, and the sync-level messages), newest first. Clear
    /// empties the SyncResult table through SyncResult.ClearAll.
    /// </summary>
    public class SyncResultForm : Form
    {
        private Panel panel2;
        private Label lblTitle;
        private DataGridView dgvData;
        private DataGridViewTextBoxColumn EntityName;
        private DataGridViewTextBoxColumn SyncId;
        private DataGridViewTextBoxColumn EntityId;
        private DataGridViewTextBoxColumn SyncDate;
        private DataGridViewTextBoxColumn ErrorMessage;
        private Panel panel1;
        private Button btnClear;
        private Button btnClose;
        private System.ComponentModel.IContainer components = null;

        SyncResult _syncResult = new SyncResult();

        public SyncResultForm()
        {
            InitializeComponent();
        }

        private void SyncResultForm_Load(object sender, EventArgs e)
        {
            // Without this the grid would add a column for every public property of the result
            // type, beside the five columns bound by DataPropertyName.
            dgvData.AutoGenerateColumns = false;
            // The header colours set in InitializeComponent show only when visual styles are off
            // for headers.
            dgvData.EnableHeadersVisualStyles = false;
            LoadSyncResults();
        }

        /// <summary>
        /// Binds the grid to SyncResult.GetAll, ordered by SyncDate descending. SyncDate is the
        /// ISO text SQLite stores, so an ordinal comparison sorts it by time; records that have no
        /// stored result (null SyncDate) come last.
        /// </summary>
        private void LoadSyncResults()
        {
            // ToList hands the grid a fixed list. Later changes to the table appear only when this
            // method runs again.
            dgvData.DataSource = _syncResult.GetAll()
                .OrderByDescending(x => x.SyncDate, StringComparer.Ordinal)
                .ToList();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Only Yes clears the table; No leaves both the table and the grid as they are.
            if (MessageBox.Show("Sure to Clear all Sync Results", "Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _syncResult.ClearAll();
                LoadSyncResults();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Suppresses the grid's default error dialog for cell values it cannot format.
        /// </summary>
        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Setting this to false also stops the grid from throwing the error after the handler
            // returns.
            e.ThrowException = false;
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
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle messageCellStyle = new DataGridViewCellStyle();
            this.panel2 = new Panel();
            this.lblTitle = new Label();
            this.dgvData = new DataGridView();
            this.EntityName = new DataGridViewTextBoxColumn();
            this.SyncId = new DataGridViewTextBoxColumn();
            this.EntityId = new DataGridViewTextBoxColumn();
            this.SyncDate = new DataGridViewTextBoxColumn();
            this.ErrorMessage = new DataGridViewTextBoxColumn();
            this.panel1 = new Panel();
            this.btnClear = new Button();
            this.btnClose = new Button();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(11, 6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(862, 40);
            this.panel2.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(0, 8);
            this.lblTitle.Margin = new Padding(2, 0, 2, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(134, 24);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Sync Results";
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvData.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvData.BackgroundColor = System.Drawing.Color.White;
            this.dgvData.BorderStyle = BorderStyle.Fixed3D;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = System.Drawing.Color.White;
            headerStyle.SelectionBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvData.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvData.ColumnHeadersHeight = 40;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Columns.AddRange(new DataGridViewColumn[] {
            this.EntityName,
            this.SyncId,
            this.EntityId,
            this.SyncDate,
            this.ErrorMessage});
            this.dgvData.Dock = DockStyle.Fill;
            this.dgvData.Location = new System.Drawing.Point(11, 46);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.dgvData.Size = new System.Drawing.Size(862, 438);
            this.dgvData.TabIndex = 1;
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvData_DataError);
            // 
            // EntityName
            // 
            this.EntityName.DataPropertyName = "EntityName";
            this.EntityName.FillWeight = 80F;
            this.EntityName.HeaderText = "Record";
            this.EntityName.Name = "EntityName";
            this.EntityName.ReadOnly = true;
            // 
            // SyncId
            // 
            this.SyncId.DataPropertyName = "SyncId";
            this.SyncId.FillWeight = 40F;
            this.SyncId.HeaderText = "Sync Id";
            this.SyncId.Name = "SyncId";
            this.SyncId.ReadOnly = true;
            // 
            // EntityId
            // 
            this.EntityId.DataPropertyName = "EntityId";
            this.EntityId.FillWeight = 40F;
            this.EntityId.HeaderText = "Entity Id";
            this.EntityId.Name = "EntityId";
            this.EntityId.ReadOnly = true;
            // 
            // SyncDate
            // 
            this.SyncDate.DataPropertyName = "SyncDate";
            this.SyncDate.FillWeight = 80F;
            this.SyncDate.HeaderText = "Sync Date";
            this.SyncDate.Name = "SyncDate";
            this.SyncDate.ReadOnly = true;
            // 
            // ErrorMessage
            // 
            this.ErrorMessage.DataPropertyName = "ErrorMessage";
            messageCellStyle.WrapMode = DataGridViewTriState.True;
            this.ErrorMessage.DefaultCellStyle = messageCellStyle;
            this.ErrorMessage.FillWeight = 160F;
            this.ErrorMessage.HeaderText = "Error Message";
            this.ErrorMessage.Name = "ErrorMessage";
            this.ErrorMessage.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnClear);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(11, 484);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(862, 52);
            this.panel1.TabIndex = 2;
            // 
            // btnClear
            // 
            this.btnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClear.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.btnClear.FlatAppearance.BorderSize = 0;
            this.btnClear.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.btnClear.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.btnClear.FlatStyle = FlatStyle.Flat;
            this.btnClear.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.btnClear.ForeColor = System.Drawing.Color.White;
            this.btnClear.Location = new System.Drawing.Point(620, 8);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(118, 40);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = false;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Location = new System.Drawing.Point(744, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(118, 40);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // SyncResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(884, 549);
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "SyncResultForm";
            this.Padding = new Padding(11, 6, 11, 13);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sync Results";
            this.Load += new EventHandler(this.SyncResultForm_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
