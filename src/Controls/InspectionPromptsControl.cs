/*
 * Fills a read-only grid once on Load and again on every change of the search text. Each time it
 * rebinds to a fresh list from the single InspectionPrompt instance. Only the two designer columns
 * show, bound by the property names "Prompt" and "ItemType". The back button raises OnBackPressed,
 * and the host decides where to go.
 */
using IxsaVo.DAL;
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// Read-only list of the inspection prompts with their item type from InspectionPrompt.GetList,
    /// with search. Prompts are edited per item type in ItemTypesControl.
    /// </summary>
    public class InspectionPromptsControl : UserControl
    {
        private Panel panel2;
        private Button backBtn;
        private Label Prompts;
        private TextBox SearchtextBox;
        private DataGridView dgvData;
        private DataGridViewTextBoxColumn Prompt;
        private DataGridViewTextBoxColumn ItemType;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBackPressed;

        InspectionPrompt _prompts = new InspectionPrompt();
        public InspectionPromptsControl()
        {
            InitializeComponent();
            // Without this, every public property of the bound items would become an extra column
            // next to the two designer columns.
            dgvData.AutoGenerateColumns = false;
        }

        private void InspectionPromptsControl_Load(object sender, EventArgs e)
        {
            // An empty search string means no filter.
            dgvData.DataSource = _prompts.GetList("");
        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke runs a new query and replaces the previous data source.
            dgvData.DataSource = _prompts.GetList(SearchtextBox.Text);
        }

        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError at all stops the grid's default error dialog, and ThrowException
            // false keeps the exception from being rethrown.
            e.ThrowException = false;
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // The event args are null, so handlers must not read them.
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
            this.Prompts = new Label();
            this.SearchtextBox = new TextBox();
            this.dgvData = new DataGridView();
            this.Prompt = new DataGridViewTextBoxColumn();
            this.ItemType = new DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.SearchtextBox);
            this.panel2.Controls.Add(this.Prompts);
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
            // Prompts
            // 
            this.Prompts.AutoSize = true;
            this.Prompts.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Prompts.Location = new System.Drawing.Point(56, 8);
            this.Prompts.Margin = new Padding(2, 0, 2, 0);
            this.Prompts.Name = "Prompts";
            this.Prompts.Size = new System.Drawing.Size(188, 24);
            this.Prompts.TabIndex = 16;
            this.Prompts.Text = "Inspection Prompts";
            // 
            // SearchtextBox
            // 
            this.SearchtextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SearchtextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchtextBox.Location = new System.Drawing.Point(537, 5);
            this.SearchtextBox.Margin = new Padding(2, 3, 2, 3);
            this.SearchtextBox.MaxLength = 250;
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(323, 28);
            this.SearchtextBox.TabIndex = 18;
            this.SearchtextBox.TextChanged += new EventHandler(this.SearchtextBox_TextChanged);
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
            this.Prompt,
            this.ItemType});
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
            // Prompt
            // 
            this.Prompt.DataPropertyName = "Prompt";
            this.Prompt.FillWeight = 200F;
            this.Prompt.HeaderText = "Prompt";
            this.Prompt.Name = "Prompt";
            this.Prompt.ReadOnly = true;
            // 
            // ItemType
            // 
            this.ItemType.DataPropertyName = "ItemType";
            this.ItemType.HeaderText = "Item Type";
            this.ItemType.Name = "ItemType";
            this.ItemType.ReadOnly = true;
            // 
            // InspectionPromptsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "InspectionPromptsControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new System.Drawing.Size(886, 556);
            this.Load += new EventHandler(this.InspectionPromptsControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
