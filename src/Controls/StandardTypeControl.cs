using IxsaVo.DAL;
using IxsaVo.Forms;
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public class StandardTypeControl : UserControl
    {
        private Panel panel2;
        private TextBox SearchtextBox;
        private Button Addbtn;
        private Label ItemInventory;
        private DataGridView dgvData;
        private Button backBtn;
        private DataGridViewTextBoxColumn StandardType;
        private DataGridViewTextBoxColumn CurrentInspection;
        private DataGridViewButtonColumn Action;
        private DataGridViewTextBoxColumn StandardID;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBackPressed;

        /// <summary>
        /// Data-access object used by every load, search and delete in this control.
        /// </summary>
        StandardType _sType = new StandardType();
        public StandardTypeControl() => InitializeComponent();

        private void StandardTypeControl_Load(object sender, EventArgs e)
        {
            // Replaces the designer's 62 px header height with 40 px. Turning off header visual
            // styles is what lets the custom header colours show.
            dgvData.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.dgvData.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            dgvData.EnableHeadersVisualStyles = false;
            this.dgvData.ColumnHeadersHeight = 40;


            dgvData.DataSource = _sType.GetStandardTypes("");

            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }


        private void dgvStandardTypes_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Stops the grid from raising its default error for a bound value it cannot format or
            // convert.
            e.ThrowException = false;
        }

        private void Addbtn_Click(object sender, EventArgs e)
        {
            StandardTypeForm addEditForm = new StandardTypeForm();
            addEditForm.ShowDialog();
            addEditForm.Dispose();
            // Reloads with an empty filter, so any text still in SearchtextBox stops filtering
            // once the dialog closes.
            dgvData.DataSource = _sType.GetStandardTypes("");
            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }

        private void dgvData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex -1, so returning here keeps the column and row
            // lookups below from acting on them.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            // Dispatch goes by `DataPropertyName`, not column `Name`; the Action button column is
            // bound to "Editbtn".
            string ColName = dgvData.Columns[e.ColumnIndex].DataPropertyName;
            DataGridViewRow dr = dgvData.CurrentRow;
            if (ColName == "Editbtn")
            {
                int _ID = Common.CommonMethods.getint(dr, "mStandardID");
                // Only a positive id opens the form in edit mode.
                if (_ID > 0)
                {
                    StandardTypeForm addEditForm = new StandardTypeForm();
                    addEditForm.id = _ID;
                    addEditForm.ShowDialog();
                    addEditForm.Dispose();

                    dgvData.DataSource = _sType.GetStandardTypes("");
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
                        // The row is removed from the grid only when the delete reports at least
                        // one affected record; otherwise nothing changes and no message appears.
                        if (_sType.DeleteStandardTypeToSqlite(_ID) > 0)
                        {
                            MessageBox.Show("Deleted Successfully ...");
                            dgvData.Rows.Remove(dr);

                        }
                    }
                }


            }
        }

        private void dgvData_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            // Refilters on every keystroke by passing the box's text straight to
            // `GetStandardTypes`.
            dgvData.DataSource = _sType.GetStandardTypes(SearchtextBox.Text);
            if (dgvData.Columns.Contains("mStandardID"))
            {
                dgvData.Columns["mStandardID"].Visible = false;
            }
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // Listeners get this control as sender and null event args, and the null-conditional
            // call lets the click pass with no subscriber.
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

        /// <summary>
        /// The grid is added before panel2, so panel2 sits lower in z-order, docks to the top
        /// first, and the filled grid takes the rest. The Action column shows "Edit" on every row
        /// through `UseColumnTextForButtonValue`. Its 35 px top and bottom padding in 100 px rows
        /// leaves a 30 px button.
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
            // SearchtextBox
            // 
            this.SearchtextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SearchtextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchtextBox.Location = new System.Drawing.Point(417, 5);
            this.SearchtextBox.Margin = new Padding(2, 3, 2, 3);
            this.SearchtextBox.MaxLength = 250;
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(323, 28);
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
            this.Addbtn.Location = new System.Drawing.Point(745, 5);
            this.Addbtn.Margin = new Padding(2, 3, 2, 3);
            this.Addbtn.Name = "Addbtn";
            this.Addbtn.Size = new System.Drawing.Size(115, 28);
            this.Addbtn.TabIndex = 17;
            this.Addbtn.Text = "ADD";
            this.Addbtn.UseVisualStyleBackColor = false;
            this.Addbtn.Click += new EventHandler(this.Addbtn_Click);
            // 
            // ItemInventory
            // 
            this.ItemInventory.AutoSize = true;
            this.ItemInventory.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemInventory.Location = new System.Drawing.Point(56, 8);
            this.ItemInventory.Margin = new Padding(2, 0, 2, 0);
            this.ItemInventory.Name = "ItemInventory";
            this.ItemInventory.Size = new System.Drawing.Size(156, 24);
            this.ItemInventory.TabIndex = 16;
            this.ItemInventory.Text = "Standard Types";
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
            this.dgvData.ColumnHeadersHeight = 62;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Columns.AddRange(new DataGridViewColumn[] {
            this.StandardType,
            this.CurrentInspection,
            this.Action,
            this.StandardID});
            this.dgvData.Dock = DockStyle.Fill;
            this.dgvData.Location = new System.Drawing.Point(11, 46);
            this.dgvData.Margin = new Padding(2, 3, 2, 3);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderStyle.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            this.dgvData.Size = new System.Drawing.Size(864, 497);
            this.dgvData.TabIndex = 25;
            this.dgvData.CellClick += new DataGridViewCellEventHandler(this.dgvData_CellClick);
            this.dgvData.CellContentClick += new DataGridViewCellEventHandler(this.dgvData_CellContentClick);
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvStandardTypes_DataError);
            // 
            // StandardType
            // 
            this.StandardType.DataPropertyName = "StandardName";
            this.StandardType.HeaderText = "Standard Type";
            this.StandardType.MinimumWidth = 6;
            this.StandardType.Name = "StandardType";
            this.StandardType.ReadOnly = true;
            // 
            // CurrentInspection
            // 
            this.CurrentInspection.DataPropertyName = "CurrentInspection";
            this.CurrentInspection.HeaderText = "Current Inspection";
            this.CurrentInspection.MinimumWidth = 6;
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
            // StandardTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "StandardTypeControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new System.Drawing.Size(886, 556);
            this.Load += new EventHandler(this.StandardTypeControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
