/*
 * Shows item types from the ItemType data layer in a grid, lets the user filter, add and edit
 * them, and hands control back to the host through OnBackPressed. Load, the keyword box, the
 * search button and the refresh after each dialog all rebind the grid to a fresh table and then
 * hide the mItemTypeID column, which binding adds by itself. The Edit button reads that hidden
 * column, looks the row up again through GetItemTypeDetails and opens InspectionPromptsAddForm in
 * edit mode, while ADD opens the same form with the shared model field and false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Web;
using System.Windows.Forms;
using System.Linq;
using IxsaVo.DAL;
using IxsaVo.Model;
using System.Collections.Generic;

namespace IxsaVo.Controls
{
    public class ItemTypesControl : UserControl
    {
        private Panel panel2;
        private Button backBtn;
        private Label ItemInventory;
        private Panel panel1;
        private TextBox txtKeyword;
        private Button btnSearch;
        private Label label1;
        private TextBox txtName;
        private Button button1;
        private Label label2;
        private DataGridView dgvData;
        private DataGridViewTextBoxColumn ItemTypeName;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewButtonColumn Edit;
        private DataGridViewButtonColumn EditBtn;

        /// <summary>
        /// Raised with a null sender and null arguments, so handlers must not rely on either.
        /// </summary>
        public event EventHandler OnBackPressed;

        InspectionPrompt inspection_prompt = new InspectionPrompt();
        ItemType it = new ItemType();
        ItemTypeModel model = new ItemTypeModel();

        private IContainer components = null;

		public ItemTypesControl()
		{
			InitializeComponent();

		}

		private void ItemTypesControl_Load(object sender, EventArgs e){
			this.dgvData.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(29, 91, 137);
			this.dgvData.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
			this.dgvData.EnableHeadersVisualStyles = false;
			// Replaces the height of 10 set in InitializeComponent, where resizing is disabled, so
			// the header size comes only from this value.
			this.dgvData.ColumnHeadersHeight = 40;

			this.dgvData.DataSource = it.GetList("");

			// Hide mItemTypeID column if it exists in the DataGridView
			if (this.dgvData.Columns.Contains("mItemTypeID")){
				this.dgvData.Columns["mItemTypeID"].Visible = false;
			}
		}

        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Stops data errors from the grid from being thrown or shown in the default error
            // dialog.
            e.ThrowException = false;
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            OnBackPressed?.Invoke(null, null);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            InspectionPromptsAddForm form = new InspectionPromptsAddForm(model, false);
            // ShowDialog blocks until the form closes, so the grid is refreshed before Dispose
            // runs.
            form.FormClosed += (s, args) => RefreshDataGridView();
            form.ShowDialog();
            form.Dispose();
        }

		private void dgvData_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0){
				if (dgvData.Columns[e.ColumnIndex].DataPropertyName == "EditBtn"){
					// Use mItemTypeID for fetching details instead of ItemTypeID
					int mItemTypeId = Convert.ToInt32(dgvData.Rows[e.RowIndex].Cells["mItemTypeID"].Value);

					// Fetch the details using mItemTypeID
					ItemTypeModel model = GetItemTypeDetails(mItemTypeId);

					// Open the form in edit mode
					InspectionPromptsAddForm form = new InspectionPromptsAddForm(model, true);
					form.FormClosed += (s, args) => RefreshDataGridView();
					form.ShowDialog();
					form.Dispose();
				}
			}
		}

		/// <summary>
		/// Always reloads with an empty keyword, so after a dialog closes the grid lists every item
		/// type even if the keyword box still holds text.
		/// </summary>
		private void RefreshDataGridView(){
            DataTable dt = it.GetList("");
			dgvData.DataSource = dt;

			// Hide mItemTypeID column if it exists
			if (dgvData.Columns.Contains("mItemTypeID")){
				dgvData.Columns["mItemTypeID"].Visible = false;
			}

			dgvData.Refresh();
		}

		/// <summary>
		/// Queries again on every keystroke, and btnSearch repeats the same query for the current
		/// text.
		/// </summary>
		private void txtKeyword_TextChanged(object sender, EventArgs e){
            dgvData.DataSource = it.GetList(txtKeyword.Text);

            // Ensure mItemTypeID column is still hidden after search
            if (dgvData.Columns.Contains("mItemTypeID")){
                dgvData.Columns["mItemTypeID"].Visible = false;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            dgvData.DataSource = it.GetList(txtKeyword.Text);

            // Ensure mItemTypeID column is still hidden after search
            if (dgvData.Columns.Contains("mItemTypeID"))
            {
                dgvData.Columns["mItemTypeID"].Visible = false;
            }
        }

		// A simple method to fetch details for the item type using mItemTypeID
		private ItemTypeModel GetItemTypeDetails(int mitemTypeId){
			ItemType it = new ItemType();
			// Reads GetITList rather than GetList and scans it row by row; the first row whose
			// mItemTypeID matches wins, and null comes back when none does.
			DataTable dt = it.GetITList("");

			foreach (DataRow row in dt.Rows){
				if (Convert.ToInt32(row["mItemTypeID"]) == mitemTypeId){
					return new ItemTypeModel{
						ItemTypeID = Convert.ToInt32(row["ItemTypeID"]),
						mItemTypeID = Convert.ToInt32(row["mItemTypeID"]),
						Name = row["Name"].ToString()
					};
				}
			}

			return null;  // Return null if not found
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The EditBtn column is recognized in dgvData_CellClick by its DataPropertyName "EditBtn",
        /// and Id binds ItemTypeID but stays hidden.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.panel2 = new Panel();
            this.backBtn = new Button();
            this.ItemInventory = new Label();
            this.panel1 = new Panel();
            this.label2 = new Label();
            this.txtKeyword = new TextBox();
            this.btnSearch = new Button();
            this.button1 = new Button();
            this.label1 = new Label();
            this.txtName = new TextBox();
            this.dgvData = new DataGridView();
            this.ItemTypeName = new DataGridViewTextBoxColumn();
            this.Id = new DataGridViewTextBoxColumn();
            this.EditBtn = new DataGridViewButtonColumn();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.ItemInventory);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(10, 10);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(656, 37);
            this.panel2.TabIndex = 26;
            // 
            // backBtn
            // 
            this.backBtn.BackColor = Color.FromArgb(29, 91, 137);
            this.backBtn.Dock = DockStyle.Left;
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            this.backBtn.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            this.backBtn.FlatStyle = FlatStyle.Popup;
            this.backBtn.Font = new Font("Segoe UI", 10F);
            this.backBtn.ForeColor = Color.White;
            this.backBtn.Location = new Point(0, 0);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new Size(44, 37);
            this.backBtn.TabIndex = 22;
            this.backBtn.Text = "<";
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new EventHandler(this.backBtn_Click);
            // 
            // ItemInventory
            // 
            this.ItemInventory.AutoSize = true;
            this.ItemInventory.Font = new Font("Microsoft Sans Serif", 13.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.ItemInventory.Location = new Point(56, 5);
            this.ItemInventory.Margin = new Padding(2, 0, 2, 0);
            this.ItemInventory.Name = "ItemInventory";
            this.ItemInventory.Size = new Size(142, 29);
            this.ItemInventory.TabIndex = 16;
            this.ItemInventory.Text = "Item Types";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtKeyword);
            this.panel1.Controls.Add(this.btnSearch);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(10, 47);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(656, 107);
            this.panel1.TabIndex = 30;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Calibri", 12F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(4, 30);
            this.label2.Name = "label2";
            this.label2.Size = new Size(80, 24);
            this.label2.TabIndex = 23;
            this.label2.Text = "Keyword";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtKeyword.Font = new Font("Calibri", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtKeyword.Location = new Point(74, 23);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new Size(316, 36);
            this.txtKeyword.TabIndex = 22;
            this.txtKeyword.TextChanged += new EventHandler(this.txtKeyword_TextChanged);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSearch.BackColor = Color.FromArgb(29, 91, 137);
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            this.btnSearch.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            this.btnSearch.FlatStyle = FlatStyle.Popup;
            this.btnSearch.Font = new Font("Segoe UI", 10F);
            this.btnSearch.ForeColor = Color.White;
            this.btnSearch.Location = new Point(407, 24);
            this.btnSearch.Margin = new Padding(2);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new Size(101, 30);
            this.btnSearch.TabIndex = 21;
            this.btnSearch.Text = "SEARCH";
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            // 
            // button1
            // 
            this.button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button1.BackColor = Color.FromArgb(29, 91, 137);
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            this.button1.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            this.button1.FlatStyle = FlatStyle.Popup;
            this.button1.Font = new Font("Segoe UI", 10F);
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(530, 25);
            this.button1.Margin = new Padding(2);
            this.button1.Name = "button1";
            this.button1.Size = new Size(101, 30);
            this.button1.TabIndex = 18;
            this.button1.Text = "ADD";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Calibri", 12F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(4, 28);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 24);
            this.label1.TabIndex = 20;
            this.label1.Text = "Name";
            this.label1.Visible = false;
            // 
            // txtName
            // 
            this.txtName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtName.Font = new Font("Calibri", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtName.Location = new Point(74, -13);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(444, 36);
            this.txtName.TabIndex = 19;
            this.txtName.Visible = false;
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvData.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dgvData.BackgroundColor = Color.White;
            this.dgvData.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(29, 91, 137);
            dataGridViewCellStyle1.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(29, 91, 137);
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgvData.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvData.ColumnHeadersHeight = 10;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Columns.AddRange(new DataGridViewColumn[] {
            this.ItemTypeName,
            this.Id,
            this.EditBtn});
            this.dgvData.Dock = DockStyle.Fill;
            this.dgvData.Location = new Point(10, 154);
            this.dgvData.Margin = new Padding(2);
            this.dgvData.Name = "dgvData";
            this.dgvData.ReadOnly = true;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dgvData.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.RowHeadersWidth = 51;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.White;
            this.dgvData.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(64, 64, 64);
            this.dgvData.RowTemplate.Height = 100;
            this.dgvData.Size = new Size(656, 323);
            this.dgvData.TabIndex = 31;
            this.dgvData.CellClick += new DataGridViewCellEventHandler(this.dgvData_CellClick);
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvData_DataError);
            // 
            // ItemTypeName
            // 
            this.ItemTypeName.DataPropertyName = "Name";
            this.ItemTypeName.HeaderText = "Item Type Name";
            this.ItemTypeName.MinimumWidth = 6;
            this.ItemTypeName.Name = "ItemTypeName";
            this.ItemTypeName.ReadOnly = true;
            // 
            // Id
            // 
            this.Id.DataPropertyName = "ItemTypeID";
            this.Id.HeaderText = "id";
            this.Id.MinimumWidth = 6;
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Visible = false;
            // 
            // EditBtn
            // 
            this.EditBtn.DataPropertyName = "EditBtn";
            this.EditBtn.HeaderText = "Action";
            this.EditBtn.MinimumWidth = 6;
            this.EditBtn.Width = 100;
            this.EditBtn.Name = "EditBtn";
            this.EditBtn.ReadOnly = true;
            this.EditBtn.Text = "Edit";
            this.EditBtn.UseColumnTextForButtonValue = true;
            // 
            // ItemTypesControl
            // 
            this.AutoScaleDimensions = new SizeF(9F, 21F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Font = new Font("Calibri", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ItemTypesControl";
            this.Padding = new Padding(10);
            this.Size = new Size(676, 487);
            this.Load += new EventHandler(this.ItemTypesControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
	}
}
