using IxsaVo.DAL;
using IxsaVo.Forms;
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public class StandardsControl : UserControl
    {
        private Panel panel2;
        private TextBox SearchtextBox;
        private Button Addbtn;
        private Label ItemInventory;
        private Button backBtn;
        private DataGridView dgvData;
        private DataGridViewTextBoxColumn Standard;
        private DataGridViewTextBoxColumn ItemType;
        private DataGridViewTextBoxColumn StandardType;
        private DataGridViewTextBoxColumn CurrentInspection;
        private DataGridViewButtonColumn Action;
        private DataGridViewTextBoxColumn StandardID;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBackPressed;

        /// <summary>
        /// Data-access object behind every list, search and delete call here.
        /// </summary>
        Standard _st = new Standard();
        public StandardsControl() => InitializeComponent();

        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Keeps the grid from raising its default error when a bound value cannot be formatted
            // or converted.
            e.ThrowException = false;
        }

        private void StandardsControl_Load(object sender, EventArgs e)
        {
            dgvData.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.dgvData.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            dgvData.EnableHeadersVisualStyles = false;
            // Overrides the designer's 62 px header height; disabling header visual styles lets
            // the custom colours take effect.
            this.dgvData.ColumnHeadersHeight = 40;

            dgvData.DataSource = _st.GetStandardsList("");

            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // Both sender and args are passed as null, so handlers cannot tell which control
            // raised the event.
            OnBackPressed(null, null);

        }
        private void Addbtn_Click(object sender, EventArgs e)
        {
            StandardAddEditForm addEditForm = new StandardAddEditForm();
            addEditForm.ShowDialog();
            addEditForm.Dispose();
            // The reload ignores SearchtextBox, so a filter typed before adding is no longer
            // applied.
            dgvData.DataSource = _st.GetStandardsList("");
            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            // Each text change, one keystroke included, rebinds the grid to a fresh filtered list.
            dgvData.DataSource = _st.GetStandardsList(SearchtextBox.Text);
            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }

        private void dgvData_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        private void dgvData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // `DataPropertyName` selects the action; "Editbtn" belongs to the Action button
            // column.
            string ColName = dgvData.Columns[e.ColumnIndex].DataPropertyName;
            DataGridViewRow dr = dgvData.CurrentRow;

            // The row check skips the header row, whose RowIndex is -1.
            if (ColName == "Editbtn" && e.RowIndex >= 0)
            {
                int _ID = Common.CommonMethods.getint(dr, "mStandardID");
                if (_ID > 0)
                {
                    StandardAddEditForm addEditForm = new StandardAddEditForm();
                    addEditForm.id = _ID;
                    addEditForm.ShowDialog();
                    addEditForm.Dispose();
                    dgvData.DataSource = _st.GetStandardsList("");
                    if (dgvData.Columns.Contains("mStandardID"))
                    {
                        dgvData.Columns["mStandardID"].Visible = false;
                    }
                }
            }

            if (ColName == "Deletebtn")
            {
                if (MessageBox.Show("Sure to Remove this Record", "Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    int _ID = Common.CommonMethods.getint(dr, "StandardID");

                    if (_ID > 0)
                    {
                        // The grid row is removed only when the delete reports a positive count;
                        // otherwise the grid stays as it was.
                        if (_st.DeleteStandardToSqlite(_ID) > 0)
                        {
                            MessageBox.Show("Deleted Successfully ...");
                            dgvData.Rows.Remove(dr);

                        }
                    }
                }


            }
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
        /// Rows auto-size to their cells except headers, so the 100 px template height is only a
        /// starting value. The hidden StandardID column keeps the id in each row for the delete
        /// lookup.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle actionCellStyle = new DataGridViewCellStyle();
            this.panel2 = new Panel();
            this.backBtn = new Button();
            this.SearchtextBox = new TextBox();
            this.Addbtn = new Button();
            this.ItemInventory = new Label();
            this.dgvData = new DataGridView();
            this.Standard = new DataGridViewTextBoxColumn();
            this.ItemType = new DataGridViewTextBoxColumn();
            this.StandardType = new DataGridViewTextBoxColumn();
            this.CurrentInspection = new DataGridViewTextBoxColumn();
            this.Action = new DataGridViewButtonColumn();
            this.StandardID = new DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.SearchtextBox);
            this.panel2.Controls.Add(this.Addbtn);
            this.panel2.Controls.Add(this.ItemInventory);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(10, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(792, 37);
            this.panel2.TabIndex = 25;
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
            this.backBtn.Size = new System.Drawing.Size(44, 37);
            this.backBtn.TabIndex = 20;
            this.backBtn.Text = "<";
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new EventHandler(this.backBtn_Click);
            // 
            // SearchtextBox
            // 
            this.SearchtextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SearchtextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchtextBox.Location = new System.Drawing.Point(415, 4);
            this.SearchtextBox.Margin = new Padding(2);
            this.SearchtextBox.MaxLength = 250;
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(283, 28);
            this.SearchtextBox.TabIndex = 18;
            this.SearchtextBox.TextChanged += new EventHandler(this.SearchtextBox_TextChanged);
            // 
            // Addbtn
            // 
            this.Addbtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Addbtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.FlatAppearance.BorderSize = 0;
            this.Addbtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.Addbtn.FlatStyle = FlatStyle.Popup;
            this.Addbtn.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.Addbtn.ForeColor = System.Drawing.Color.White;
            this.Addbtn.Location = new System.Drawing.Point(704, 4);
            this.Addbtn.Margin = new Padding(2);
            this.Addbtn.Name = "Addbtn";
            this.Addbtn.Size = new System.Drawing.Size(85, 28);
            this.Addbtn.TabIndex = 17;
            this.Addbtn.Text = "ADD";
            this.Addbtn.UseVisualStyleBackColor = false;
            this.Addbtn.Click += new EventHandler(this.Addbtn_Click);
            // 
            // ItemInventory
            // 
            this.ItemInventory.AutoSize = true;
            this.ItemInventory.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemInventory.Location = new System.Drawing.Point(53, 7);
            this.ItemInventory.Margin = new Padding(2, 0, 2, 0);
            this.ItemInventory.Name = "ItemInventory";
            this.ItemInventory.Size = new System.Drawing.Size(103, 24);
            this.ItemInventory.TabIndex = 16;
            this.ItemInventory.Text = "Standards";
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvData.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dgvData.BackgroundColor = System.Drawing.Color.White;
            this.dgvData.BorderStyle = BorderStyle.Fixed3D;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = System.Drawing.Color.White;
            headerStyle.SelectionBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvData.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvData.ColumnHeadersHeight = 62;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Columns.AddRange(new DataGridViewColumn[] {
            this.Standard,
            this.ItemType,
            this.StandardType,
            this.CurrentInspection,
            this.Action,
            this.StandardID});
            this.dgvData.Dock = DockStyle.Fill;
            this.dgvData.Location = new System.Drawing.Point(10, 47);
            this.dgvData.Margin = new Padding(2, 3, 2, 3);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderStyle.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = System.Drawing.Color.White;
            rowHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgvData.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.RowHeadersWidth = 51;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.dgvData.RowTemplate.Height = 100;
            this.dgvData.Size = new System.Drawing.Size(792, 349);
            this.dgvData.TabIndex = 26;
            this.dgvData.CellClick += new DataGridViewCellEventHandler(this.dgvData_CellClick);
            this.dgvData.CellContentClick += new DataGridViewCellEventHandler(this.dgvData_CellContentClick);
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvData_DataError);
            // 
            // Standard
            // 
            this.Standard.DataPropertyName = "Standard";
            this.Standard.HeaderText = "Standard";
            this.Standard.MinimumWidth = 6;
            this.Standard.Name = "Standard";
            this.Standard.ReadOnly = true;
            // 
            // ItemType
            // 
            this.ItemType.DataPropertyName = "ItemType";
            this.ItemType.HeaderText = "Item Type";
            this.ItemType.MinimumWidth = 6;
            this.ItemType.Name = "ItemType";
            this.ItemType.ReadOnly = true;
            // 
            // StandardType
            // 
            this.StandardType.DataPropertyName = "StandardType";
            this.StandardType.HeaderText = "Standard Type";
            this.StandardType.Name = "StandardType";
            this.StandardType.ReadOnly = true;
            // 
            // CurrentInspection
            // 
            this.CurrentInspection.DataPropertyName = "CurrentInspection";
            this.CurrentInspection.HeaderText = "Current Inspection";
            this.CurrentInspection.Name = "CurrentInspection";
            this.CurrentInspection.ReadOnly = true;
            // 
            // Action
            // 
            this.Action.DataPropertyName = "Editbtn";
            actionCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            actionCellStyle.Padding = new Padding(5, 35, 5, 35);
            this.Action.DefaultCellStyle = actionCellStyle;
            this.Action.HeaderText = "";
            this.Action.MinimumWidth = 6;
            this.Action.Name = "Action";
            this.Action.ReadOnly = true;
            this.Action.Resizable = DataGridViewTriState.True;
            this.Action.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Action.Text = "Edit";
            this.Action.UseColumnTextForButtonValue = true;
            // 
            // StandardID
            // 
            this.StandardID.DataPropertyName = "StandardID";
            this.StandardID.HeaderText = "Standard ID";
            this.StandardID.MinimumWidth = 6;
            this.StandardID.Name = "StandardID";
            this.StandardID.ReadOnly = true;
            this.StandardID.Visible = false;
            // 
            // StandardsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StandardsControl";
            this.Padding = new Padding(10);
            this.Size = new System.Drawing.Size(812, 406);
            this.Load += new EventHandler(this.StandardsControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
