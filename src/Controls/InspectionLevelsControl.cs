/*
 * Shows, read-only, the level names of one area in a chosen zone, through a cascade: picking a
 * zone rebinds the area list, rebinding the area list raises its own SelectedIndexChanged, and
 * that rebinds the grid to the area's levels without the placeholder. A zone change therefore
 * refreshes the grid as well; back is reported through OnBackPressed with null event arguments.
 */
using IxsaVo.DAL;
using System;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// Read-only list of the inspection levels of the zone and area picked above the grid, through
    /// the same option-set lookups LocationsForm uses (local keys mZoneID / mAreaId / mLevelId).
    /// Levels are edited in LocationsForm.
    /// </summary>
    public class InspectionLevelsControl : UserControl
    {
        private Panel panel2;
        private Button backBtn;
        private Label Levels;
        private ComboBox cboZones;
        private ComboBox cboAreas;
        private DataGridView dgvData;
        private DataGridViewTextBoxColumn LevelName;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBackPressed;

        InspectionZones _zones = new InspectionZones();
        InspectionAreas _areas = new InspectionAreas();
        InspectionLevels _levels = new InspectionLevels();
        public InspectionLevelsControl()
        {
            InitializeComponent();
            // Keeps the grid to the designed Level column; with generation on, the bound items'
            // other properties would add columns.
            dgvData.AutoGenerateColumns = false;
        }

        private void InspectionLevelsControl_Load(object sender, EventArgs e)
        {
            // Entry 0 of the zone list is the "Area/Section" placeholder, which lists nothing.
            cboZones.DisplayMember = "Value";
            cboZones.ValueMember = "Id";
            cboAreas.DisplayMember = "Value";
            cboAreas.ValueMember = "Id";
            // Both combo boxes get their members before the zone list is bound, since that binding
            // runs straight through cboZones_SelectedIndexChanged into
            // cboAreas_SelectedIndexChanged, where SelectedValue must already be an Id.
            cboZones.DataSource = _zones.GetZoneOptionSetToSqlite();
        }

        private void cboZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The area list starts with its "Area" placeholder (Id 0), which lists nothing.
            cboAreas.DataSource = _areas.GetAreaOptionSetToSqlite(Convert.ToInt32(cboZones.SelectedValue));
        }

        private void cboAreas_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 of a null SelectedValue gives 0, so an empty area list asks for the
            // levels of area 0.
            int mAreaId = Convert.ToInt32(cboAreas.SelectedValue);
            // The level list starts with its own "Level" placeholder (Id 0), left out here.
            dgvData.DataSource = _levels.GetLevelOptionSetToSqlite(mAreaId).Where(l => l.Id > 0).ToList();
        }

        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            OnBackPressed?.Invoke(this, null);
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
            this.panel2 = new Panel();
            this.backBtn = new Button();
            this.Levels = new Label();
            this.cboZones = new ComboBox();
            this.cboAreas = new ComboBox();
            this.dgvData = new DataGridView();
            this.LevelName = new DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.cboZones);
            this.panel2.Controls.Add(this.cboAreas);
            this.panel2.Controls.Add(this.Levels);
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
            // Levels
            // 
            this.Levels.AutoSize = true;
            this.Levels.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Levels.Location = new System.Drawing.Point(56, 8);
            this.Levels.Margin = new Padding(2, 0, 2, 0);
            this.Levels.Name = "Levels";
            this.Levels.Size = new System.Drawing.Size(70, 24);
            this.Levels.TabIndex = 16;
            this.Levels.Text = "Levels";
            // 
            // cboZones
            // 
            this.cboZones.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cboZones.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboZones.FormattingEnabled = true;
            this.cboZones.Location = new System.Drawing.Point(380, 6);
            this.cboZones.Name = "cboZones";
            this.cboZones.Size = new System.Drawing.Size(236, 27);
            this.cboZones.TabIndex = 17;
            this.cboZones.SelectedIndexChanged += new EventHandler(this.cboZones_SelectedIndexChanged);
            // 
            // cboAreas
            // 
            this.cboAreas.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cboAreas.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAreas.FormattingEnabled = true;
            this.cboAreas.Location = new System.Drawing.Point(624, 6);
            this.cboAreas.Name = "cboAreas";
            this.cboAreas.Size = new System.Drawing.Size(236, 27);
            this.cboAreas.TabIndex = 18;
            this.cboAreas.SelectedIndexChanged += new EventHandler(this.cboAreas_SelectedIndexChanged);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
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
            this.LevelName});
            this.dgvData.Dock = DockStyle.Fill;
            this.dgvData.EnableHeadersVisualStyles = false;
            this.dgvData.Location = new System.Drawing.Point(11, 46);
            this.dgvData.Margin = new Padding(2, 3, 2, 3);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.dgvData.RowTemplate.Height = 40;
            this.dgvData.Size = new System.Drawing.Size(864, 497);
            this.dgvData.TabIndex = 25;
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvData_DataError);
            // 
            // LevelName
            // 
            this.LevelName.DataPropertyName = "Value";
            this.LevelName.HeaderText = "Level";
            this.LevelName.Name = "LevelName";
            this.LevelName.ReadOnly = true;
            // 
            // InspectionLevelsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "InspectionLevelsControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new System.Drawing.Size(886, 556);
            this.Load += new EventHandler(this.InspectionLevelsControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
