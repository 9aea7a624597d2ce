/*
 * Shows a searchable grid of secondary securings and opens the add/edit dialog over it. On load
 * the grid is filled with an unfiltered list, and each change to the search box queries again with
 * the current text. After the dialog closes, the grid is reloaded with whatever search text is
 * showing. The hidden mSSId column carries each row's local key, which the Edit button column
 * passes to the dialog. The back button only raises OnBackPressed and leaves switching views to
 * the host.
 */
using IxsaVo.DAL;
using System;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// Lists secondary securings (retentions) from SecondarySecuring.GetList in a grid, with
    /// search, add and edit through frmSecondarySecuring shown modally in "SecondarySecuring" mode.
    /// </summary>
    public class SecondaryRetentionsControl : UserControl
    {
        private Panel panel2;
        private TextBox SearchtextBox;
        private Button Addbtn;
        private Label SecondaryRetention;
        private DataGridView dgvData;
        private Button backBtn;
        private DataGridViewTextBoxColumn SecondaryName;
        private DataGridViewButtonColumn Action;
        private DataGridViewTextBoxColumn mSSId;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnBackPressed;

        /// <summary>
        /// One data-access instance serves the first load, every search and every reload after a
        /// dialog.
        /// </summary>
        SecondarySecuring _secondary = new SecondarySecuring();
        public SecondaryRetentionsControl()
        {
            InitializeComponent();
            // Only the three designer columns are shown, each bound by its DataPropertyName;
            // without this, every property of the listed items would add its own column.
            dgvData.AutoGenerateColumns = false;
        }

        private void SecondaryRetentionsControl_Load(object sender, EventArgs e)
        {
            dgvData.EnableHeadersVisualStyles = false;
            this.dgvData.ColumnHeadersHeight = 40;

            // An empty search string means no filter.
            dgvData.DataSource = _secondary.GetList("");
        }

        private void dgvData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Grid data errors, such as a bound value that cannot be formatted, are dropped
            // instead of being thrown.
            e.ThrowException = false;
        }

        private void Addbtn_Click(object sender, EventArgs e)
        {
            // Disposed after closing: under Mono an undisposed dialog's finalizer fails once its
            // owner is gone.
            using (frmSecondarySecuring addEditForm = new frmSecondarySecuring())
            {
                addEditForm.mode = "SecondarySecuring";
                // id stays 0: the dialog adds a new securing.
                addEditForm.ShowDialog();
            }
            dgvData.DataSource = _secondary.GetList(SearchtextBox.Text);
        }

        private void dgvData_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report RowIndex -1.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // The Edit column is recognised by its DataPropertyName "Editbtn" rather than by its
            // column name "Action".
            if (dgvData.Columns[e.ColumnIndex].DataPropertyName == "Editbtn")
            {
                int _ID = Common.CommonMethods.getint(dgvData.Rows[e.RowIndex], "mSSId");
                // Rows whose key does not come out positive open no dialog and leave the grid as
                // it is.
                if (_ID > 0)
                {
                    using (frmSecondarySecuring addEditForm = new frmSecondarySecuring())
                    {
                        addEditForm.mode = "SecondarySecuring";
                        // The local key mSSId picks the row the dialog edits.
                        addEditForm.id = _ID;
                        addEditForm.ShowDialog();
                    }
                    dgvData.DataSource = _secondary.GetList(SearchtextBox.Text);
                }
            }
        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            dgvData.DataSource = _secondary.GetList(SearchtextBox.Text);
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // The event arguments are null, so handlers must not read them.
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
            DataGridViewCellStyle actionCellStyle = new DataGridViewCellStyle();
            this.panel2 = new Panel();
            this.backBtn = new Button();
            this.SearchtextBox = new TextBox();
            this.Addbtn = new Button();
            this.SecondaryRetention = new Label();
            this.dgvData = new DataGridView();
            this.SecondaryName = new DataGridViewTextBoxColumn();
            this.Action = new DataGridViewButtonColumn();
            this.mSSId = new DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.backBtn);
            this.panel2.Controls.Add(this.SearchtextBox);
            this.panel2.Controls.Add(this.Addbtn);
            this.panel2.Controls.Add(this.SecondaryRetention);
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
            // SecondaryRetention
            // 
            this.SecondaryRetention.AutoSize = true;
            this.SecondaryRetention.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SecondaryRetention.Location = new System.Drawing.Point(56, 8);
            this.SecondaryRetention.Margin = new Padding(2, 0, 2, 0);
            this.SecondaryRetention.Name = "SecondaryRetention";
            this.SecondaryRetention.Size = new System.Drawing.Size(180, 24);
            this.SecondaryRetention.TabIndex = 16;
            this.SecondaryRetention.Text = "Secondary Retention";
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
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvData.Columns.AddRange(new DataGridViewColumn[] {
            this.SecondaryName,
            this.Action,
            this.mSSId});
            this.dgvData.Dock = DockStyle.Fill;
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
            this.dgvData.CellClick += new DataGridViewCellEventHandler(this.dgvData_CellClick);
            this.dgvData.DataError += new DataGridViewDataErrorEventHandler(this.dgvData_DataError);
            // 
            // SecondaryName
            // 
            this.SecondaryName.DataPropertyName = "Name";
            this.SecondaryName.FillWeight = 300F;
            this.SecondaryName.HeaderText = "Secondary Retention";
            this.SecondaryName.Name = "SecondaryName";
            this.SecondaryName.ReadOnly = true;
            // 
            // Action
            // 
            this.Action.DataPropertyName = "Editbtn";
            actionCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            actionCellStyle.Padding = new Padding(5, 5, 5, 5);
            this.Action.DefaultCellStyle = actionCellStyle;
            this.Action.HeaderText = "";
            this.Action.Name = "Action";
            this.Action.ReadOnly = true;
            this.Action.Text = "Edit";
            this.Action.UseColumnTextForButtonValue = true;
            // 
            // mSSId
            // 
            this.mSSId.DataPropertyName = "mSSId";
            this.mSSId.HeaderText = "mSSId";
            this.mSSId.Name = "mSSId";
            this.mSSId.ReadOnly = true;
            this.mSSId.Visible = false;
            // 
            // SecondaryRetentionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "SecondaryRetentionsControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new System.Drawing.Size(886, 556);
            this.Load += new EventHandler(this.SecondaryRetentionsControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
        }
    }
}
