namespace IxsaVo.Controls
{
    partial class ItemInventoryControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pageDetaillabel = new System.Windows.Forms.Label();
            this.pageCount = new System.Windows.Forms.Label();
            this.nextbtn = new System.Windows.Forms.Button();
            this.preBtn = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.clearBtn = new System.Windows.Forms.Button();
            this.btnExportpdf = new System.Windows.Forms.Button();
            this.labelFilter = new System.Windows.Forms.Label();
            this.AreacomboBox = new System.Windows.Forms.ComboBox();
            this.ZonecomboBox = new System.Windows.Forms.ComboBox();
            this.MissingResultComboBox = new System.Windows.Forms.ComboBox();
            this.SearchtextBox = new System.Windows.Forms.TextBox();
            this.Addbtn = new System.Windows.Forms.Button();
            this.ItemInventory = new System.Windows.Forms.Label();
            this.IteminventorydataGridView = new System.Windows.Forms.DataGridView();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.Photo = new System.Windows.Forms.DataGridViewImageColumn();
            this.itemtype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RefNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Location = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Condition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Control = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FrequencyDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Action = new System.Windows.Forms.DataGridViewImageColumn();
            this.Copy = new System.Windows.Forms.DataGridViewImageColumn();
            this.Delete = new System.Windows.Forms.DataGridViewImageColumn();
            this.mmItemId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ItemId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ThumbnailPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IteminventorydataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pageDetaillabel);
            this.panel1.Controls.Add(this.pageCount);
            this.panel1.Controls.Add(this.nextbtn);
            this.panel1.Controls.Add(this.preBtn);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(13, 610);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1589, 44);
            this.panel1.TabIndex = 16;
            // 
            // pageDetaillabel
            // 
            this.pageDetaillabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pageDetaillabel.AutoSize = true;
            this.pageDetaillabel.Location = new System.Drawing.Point(168, 15);
            this.pageDetaillabel.Name = "pageDetaillabel";
            this.pageDetaillabel.Size = new System.Drawing.Size(104, 16);
            this.pageDetaillabel.TabIndex = 17;
            this.pageDetaillabel.Text = "pageDetaillabel";
            // 
            // pageCount
            // 
            this.pageCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pageCount.AutoSize = true;
            this.pageCount.Location = new System.Drawing.Point(76, 15);
            this.pageCount.Name = "pageCount";
            this.pageCount.Size = new System.Drawing.Size(14, 16);
            this.pageCount.TabIndex = 16;
            this.pageCount.Text = "0";
            // 
            // nextbtn
            // 
            this.nextbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nextbtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.nextbtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.nextbtn.FlatAppearance.BorderSize = 0;
            this.nextbtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.nextbtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.nextbtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.nextbtn.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.nextbtn.ForeColor = System.Drawing.Color.White;
            this.nextbtn.Location = new System.Drawing.Point(108, 4);
            this.nextbtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.nextbtn.Name = "nextbtn";
            this.nextbtn.Size = new System.Drawing.Size(53, 38);
            this.nextbtn.TabIndex = 15;
            this.nextbtn.Text = ">>";
            this.nextbtn.UseVisualStyleBackColor = false;
            this.nextbtn.Click += new System.EventHandler(this.nextbtn_Click);
            // 
            // preBtn
            // 
            this.preBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.preBtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.preBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.preBtn.FlatAppearance.BorderSize = 0;
            this.preBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.preBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.preBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.preBtn.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.preBtn.ForeColor = System.Drawing.Color.White;
            this.preBtn.Location = new System.Drawing.Point(3, 4);
            this.preBtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.preBtn.Name = "preBtn";
            this.preBtn.Size = new System.Drawing.Size(53, 38);
            this.preBtn.TabIndex = 14;
            this.preBtn.Text = "<<";
            this.preBtn.UseVisualStyleBackColor = false;
            this.preBtn.Click += new System.EventHandler(this.preBtn_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnExportpdf);
            this.panel2.Controls.Add(this.MissingResultComboBox);
            this.panel2.Controls.Add(this.clearBtn);
            this.panel2.Controls.Add(this.labelFilter);
            this.panel2.Controls.Add(this.AreacomboBox);
            this.panel2.Controls.Add(this.ZonecomboBox);
            this.panel2.Controls.Add(this.SearchtextBox);
            this.panel2.Controls.Add(this.Addbtn);
            this.panel2.Controls.Add(this.ItemInventory);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(13, 6);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1589, 46);
            this.panel2.TabIndex = 17;
            // 
            // clearBtn
            // 
            this.clearBtn.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.clearBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.clearBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clearBtn.Location = new System.Drawing.Point(1096, 0);
            this.clearBtn.Name = "clearBtn";
            this.clearBtn.Size = new System.Drawing.Size(98, 41);
            this.clearBtn.TabIndex = 22;
            this.clearBtn.Text = "Clear";
            this.clearBtn.UseVisualStyleBackColor = false;
            this.clearBtn.Click += new System.EventHandler(this.clearBtn_Click);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter.Location = new System.Drawing.Point(232, 6);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(86, 28);
            this.labelFilter.TabIndex = 21;
            this.labelFilter.Text = "Filter By:";
            // 
            // AreacomboBox
            // 
            this.AreacomboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AreacomboBox.FormattingEnabled = true;
            this.AreacomboBox.Location = new System.Drawing.Point(606, 3);
            this.AreacomboBox.Margin = new System.Windows.Forms.Padding(120, 3, 3, 3);
            this.AreacomboBox.Name = "AreacomboBox";
            this.AreacomboBox.Size = new System.Drawing.Size(270, 36);
            this.AreacomboBox.TabIndex = 20;
            this.AreacomboBox.Text = "Area";
            this.AreacomboBox.SelectedIndexChanged += new System.EventHandler(this.AreacomboBox_SelectedIndexChanged);
            // 
            // ZonecomboBox
            // 
            this.ZonecomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ZonecomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ZonecomboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ZonecomboBox.FormattingEnabled = true;
            this.ZonecomboBox.ItemHeight = 28;
            this.ZonecomboBox.Location = new System.Drawing.Point(325, 3);
            this.ZonecomboBox.Margin = new System.Windows.Forms.Padding(0);
            this.ZonecomboBox.Name = "ZonecomboBox";
            this.ZonecomboBox.Size = new System.Drawing.Size(270, 36);
            this.ZonecomboBox.TabIndex = 19;
            this.ZonecomboBox.Text = "Zone/Section";
            this.ZonecomboBox.SelectedIndexChanged += new System.EventHandler(this.ZonecomboBox_SelectedIndexChanged);
            // 
            // SearchtextBox
            // 
            this.SearchtextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchtextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchtextBox.Location = new System.Drawing.Point(1196, 5);
            this.SearchtextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.SearchtextBox.MaxLength = 250;
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(333, 34);
            this.SearchtextBox.TabIndex = 18;
            this.SearchtextBox.TextChanged += new System.EventHandler(this.SearchtextBox_TextChanged);
            // 
            // Addbtn
            // 
            this.Addbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Addbtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Addbtn.FlatAppearance.BorderSize = 0;
            this.Addbtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.Addbtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Addbtn.Font = new System.Drawing.Font("Calibri", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Addbtn.ForeColor = System.Drawing.Color.White;
            this.Addbtn.Location = new System.Drawing.Point(1535, 5);
            this.Addbtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Addbtn.Name = "Addbtn";
            this.Addbtn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Addbtn.Size = new System.Drawing.Size(51, 34);
            this.Addbtn.TabIndex = 17;
            this.Addbtn.Text = "+";
            this.Addbtn.UseCompatibleTextRendering = true;
            this.Addbtn.UseVisualStyleBackColor = false;
            this.Addbtn.Click += new System.EventHandler(this.Addbtn_Click);
            // 
            // ItemInventory
            // 
            this.ItemInventory.AutoSize = true;
            this.ItemInventory.Font = new System.Drawing.Font("Segoe UI Semibold", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemInventory.Location = new System.Drawing.Point(5, 6);
            this.ItemInventory.Name = "ItemInventory";
            this.ItemInventory.Size = new System.Drawing.Size(136, 25);
            this.ItemInventory.TabIndex = 16;
            this.ItemInventory.Text = "Item Inventory";
            // 
            // IteminventorydataGridView
            // 
            this.IteminventorydataGridView.AllowUserToAddRows = false;
            this.IteminventorydataGridView.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.IteminventorydataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.IteminventorydataGridView.BackgroundColor = System.Drawing.Color.White;
            this.IteminventorydataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.IteminventorydataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.IteminventorydataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(0, 122, 204);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(0, 122, 204);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.IteminventorydataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.IteminventorydataGridView.ColumnHeadersHeight = 29;
            this.IteminventorydataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.IteminventorydataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Photo,
            this.itemtype,
            this.RefNo,
            this.Location,
            this.Condition,
            this.Control,
            this.FrequencyDate,
            this.Action,
            this.Copy,
            this.Delete,
            this.mmItemId,
            this.ItemId});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.IteminventorydataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.IteminventorydataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IteminventorydataGridView.GridColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.IteminventorydataGridView.Location = new System.Drawing.Point(13, 52);
            this.IteminventorydataGridView.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.IteminventorydataGridView.Name = "IteminventorydataGridView";
            this.IteminventorydataGridView.ReadOnly = true;
            this.IteminventorydataGridView.AutoGenerateColumns = false;
            this.IteminventorydataGridView.RowHeadersVisible = false;
            this.IteminventorydataGridView.RowHeadersWidth = 51;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            this.IteminventorydataGridView.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.IteminventorydataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.IteminventorydataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.IteminventorydataGridView.RowTemplate.Height = 70;
            this.IteminventorydataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.IteminventorydataGridView.Size = new System.Drawing.Size(1589, 558);
            this.IteminventorydataGridView.TabIndex = 0;
            this.IteminventorydataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.IteminventorydataGridView_CellClick);
            this.IteminventorydataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.IteminventorydataGridView_CellContentClick);
            this.IteminventorydataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.IteminventorydataGridView_CellFormatting);
            this.IteminventorydataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.IteminventorydataGridView_CellPainting);
            this.IteminventorydataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGridView_DataError);
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "Picture";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(5);
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewImageColumn1.HeaderText = "Photo";
            this.dataGridViewImageColumn1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
            this.dataGridViewImageColumn1.MinimumWidth = 6;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Width = 125;
            // 
            // Photo
            // 
            this.Photo.DataPropertyName = "Picture";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Photo.DefaultCellStyle = dataGridViewCellStyle6;
            this.Photo.HeaderText = "Photo";
            this.Photo.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.Photo.MinimumWidth = 6;
            this.Photo.Name = "Photo";
            this.Photo.ReadOnly = true;
            this.Photo.Width = 50;
            // 
            // itemtype
            // 
            this.itemtype.DataPropertyName = "ItemTypeName";
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.itemtype.DefaultCellStyle = dataGridViewCellStyle7;
            this.itemtype.HeaderText = "Item Type";
            this.itemtype.MinimumWidth = 6;
            this.itemtype.Name = "itemtype";
            this.itemtype.ReadOnly = true;
            this.itemtype.Width = 225;
            // 
            // RefNo
            // 
            this.RefNo.DataPropertyName = "ReferenceNo";
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.RefNo.DefaultCellStyle = dataGridViewCellStyle8;
            this.RefNo.HeaderText = "Ref No";
            this.RefNo.MinimumWidth = 6;
            this.RefNo.Name = "RefNo";
            this.RefNo.ReadOnly = true;
            this.RefNo.Width = 125;
            // 
            // Location
            // 
            this.Location.DataPropertyName = "Location";
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Location.DefaultCellStyle = dataGridViewCellStyle9;
            this.Location.HeaderText = "Location";
            this.Location.MinimumWidth = 6;
            this.Location.Name = "Location";
            this.Location.ReadOnly = true;
            this.Location.Width = 300;
            // 
            // Condition
            // 
            this.Condition.DataPropertyName = "Condition";
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Condition.DefaultCellStyle = dataGridViewCellStyle10;
            this.Condition.HeaderText = "Condition";
            this.Condition.MinimumWidth = 6;
            this.Condition.Name = "Condition";
            this.Condition.ReadOnly = true;
            this.Condition.Width = 150;
            // 
            // Control
            // 
            this.Control.DataPropertyName = "Control";
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Control.DefaultCellStyle = dataGridViewCellStyle11;
            this.Control.HeaderText = "Control";
            this.Control.MinimumWidth = 6;
            this.Control.Name = "Control";
            this.Control.ReadOnly = true;
            this.Control.Width = 125;
            // 
            // FrequencyDate
            // 
            this.FrequencyDate.DataPropertyName = "InspectionFrequency";
            this.FrequencyDate.HeaderText = "Frequency Date";
            this.FrequencyDate.MinimumWidth = 6;
            this.FrequencyDate.Name = "FrequencyDate";
            this.FrequencyDate.ReadOnly = true;
            this.FrequencyDate.Width = 150;
            // 
            // Action
            // 
            this.Action.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Action.DataPropertyName = "Editbtn";
            this.Action.HeaderText = "";
            this.Action.Image = global::IxsaVo.Properties.Resources.icons8edit32;
            this.Action.MinimumWidth = 6;
            this.Action.Name = "Action";
            this.Action.ReadOnly = true;
            this.Action.Width = 40;
            // 
            // Copy
            // 
            this.Copy.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Copy.DataPropertyName = "Copybtn";
            this.Copy.HeaderText = "Action";
            this.Copy.Image = global::IxsaVo.Properties.Resources.imgcopy32;
            this.Copy.MinimumWidth = 6;
            this.Copy.Name = "Copy";
            this.Copy.ReadOnly = true;
            this.Copy.Width = 55;
            // 
            // Delete
            // 
            this.Delete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Delete.DataPropertyName = "Deletebtn";
            this.Delete.HeaderText = "";
            this.Delete.Image = global::IxsaVo.Properties.Resources.del;
            this.Delete.MinimumWidth = 6;
            this.Delete.Name = "Delete";
            this.Delete.ReadOnly = true;
            this.Delete.Width = 50;
            // 
            // mmItemId
            // 
            this.mmItemId.DataPropertyName = "mItemId";
            this.mmItemId.HeaderText = "mItemId";
            this.mmItemId.MinimumWidth = 6;
            this.mmItemId.Name = "mmItemId";
            this.mmItemId.ReadOnly = true;
            this.mmItemId.Visible = false;
            this.mmItemId.Width = 125;
            // 
            // ItemId
            // 
            this.ItemId.DataPropertyName = "ItemId";
            this.ItemId.HeaderText = "ItemId";
            this.ItemId.MinimumWidth = 6;
            this.ItemId.Name = "ItemId";
            this.ItemId.ReadOnly = true;
            this.ItemId.Visible = false;
            this.ItemId.Width = 125;
            // 
            // ThumbnailPath
            // 
            this.ThumbnailPath.HeaderText = "ThumbnailPath";
            this.ThumbnailPath.MinimumWidth = 6;
            this.ThumbnailPath.Name = "ThumbnailPath";
            this.ThumbnailPath.ReadOnly = true;
            this.ThumbnailPath.Visible = false;
            this.ThumbnailPath.Width = 125;
            // 
            // btnExportpdf
            // 
            this.btnExportpdf.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnExportpdf.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExportpdf.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExportpdf.Location = new System.Drawing.Point(1205, 0);
            this.btnExportpdf.Name = "btnExportpdf";
            this.btnExportpdf.Size = new System.Drawing.Size(146, 41);
            this.btnExportpdf.TabIndex = 23;
            this.btnExportpdf.Text = "Export to PDF";
            this.btnExportpdf.UseVisualStyleBackColor = false;
            this.btnExportpdf.Click += new System.EventHandler(this.btnExportpdf_Click);
            // 
            // ItemInventoryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.IteminventorydataGridView);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ItemInventoryControl";
            this.Padding = new System.Windows.Forms.Padding(13, 6, 13, 12);
            this.Size = new System.Drawing.Size(1615, 666);
            this.Load += new System.EventHandler(this.ItemInventoryControl_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IteminventorydataGridView)).EndInit();
            this.ResumeLayout(false);
            // 
            // MissingResultComboBox
            // 
            this.MissingResultComboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MissingResultComboBox.FormattingEnabled = true;
            this.MissingResultComboBox.Items.AddRange(new object[] {
            "All",
            "Missing Results"});
            this.MissingResultComboBox.Location = new System.Drawing.Point(664, 2);
            this.MissingResultComboBox.Margin = new System.Windows.Forms.Padding(90, 2, 2, 2);
            this.MissingResultComboBox.Name = "MissingResultComboBox";
            this.MissingResultComboBox.Size = new System.Drawing.Size(150, 29);
            this.MissingResultComboBox.TabIndex = 24;
            this.MissingResultComboBox.Text = "All";
            this.MissingResultComboBox.SelectedIndexChanged += new System.EventHandler(this.ZonecomboBox_SelectedIndexChanged);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label pageDetaillabel;
        private System.Windows.Forms.Label pageCount;
        private System.Windows.Forms.Button nextbtn;
        private System.Windows.Forms.Button preBtn;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox SearchtextBox;
        private System.Windows.Forms.Button Addbtn;
        private System.Windows.Forms.Label ItemInventory;
        private System.Windows.Forms.DataGridView IteminventorydataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Locations;
        private System.Windows.Forms.ComboBox ZonecomboBox;
        private System.Windows.Forms.ComboBox MissingResultComboBox;
        private System.Windows.Forms.ComboBox AreacomboBox;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.Button clearBtn;
        private System.Windows.Forms.Button btnExportpdf;
        private System.Windows.Forms.DataGridViewImageColumn Photo;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemtype;
        private System.Windows.Forms.DataGridViewTextBoxColumn RefNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Location;
        private System.Windows.Forms.DataGridViewTextBoxColumn Condition;
        private System.Windows.Forms.DataGridViewTextBoxColumn Control;
        private System.Windows.Forms.DataGridViewTextBoxColumn FrequencyDate;
        private System.Windows.Forms.DataGridViewImageColumn Action;
        private System.Windows.Forms.DataGridViewImageColumn Copy;
        private System.Windows.Forms.DataGridViewImageColumn Delete;
        private System.Windows.Forms.DataGridViewTextBoxColumn mmItemId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ItemId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ThumbnailPath;
    }
}
