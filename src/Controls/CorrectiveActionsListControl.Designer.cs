namespace IxsaVo.Controls
{
    partial class CorrectiveActionsListControl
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
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCorrectivePDF = new System.Windows.Forms.Button();
            this.clearBtn = new System.Windows.Forms.Button();
            this.labelFilter = new System.Windows.Forms.Label();
            this.AreacomboBox = new System.Windows.Forms.ComboBox();
            this.ZonecomboBox = new System.Windows.Forms.ComboBox();
            this.SearchtextBox = new System.Windows.Forms.TextBox();
            this.Addbtn = new System.Windows.Forms.Button();
            this.ItemInventory = new System.Windows.Forms.Label();
            this.CorrectiveActionsDataGrid = new System.Windows.Forms.DataGridView();
            this.Photo = new System.Windows.Forms.DataGridViewImageColumn();
            this.itemtype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RefNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Locations = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReasonFailure = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Condition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Control = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FrequencyDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Edit = new System.Windows.Forms.DataGridViewImageColumn();
            this.Delete = new System.Windows.Forms.DataGridViewImageColumn();
            this.mCarId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.carID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CorrectiveActionsDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.DataPropertyName = "Picture";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(5);
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewImageColumn1.HeaderText = "Photo";
            this.dataGridViewImageColumn1.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.dataGridViewImageColumn1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
            this.dataGridViewImageColumn1.MinimumWidth = 6;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Width = 125;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCorrectivePDF);
            this.panel2.Controls.Add(this.clearBtn);
            this.panel2.Controls.Add(this.labelFilter);
            this.panel2.Controls.Add(this.AreacomboBox);
            this.panel2.Controls.Add(this.ZonecomboBox);
            this.panel2.Controls.Add(this.SearchtextBox);
            this.panel2.Controls.Add(this.Addbtn);
            this.panel2.Controls.Add(this.ItemInventory);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(10, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1187, 37);
            this.panel2.TabIndex = 23;
            // 
            // btnCorrectivePDF
            // 
            this.btnCorrectivePDF.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnCorrectivePDF.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCorrectivePDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCorrectivePDF.Location = new System.Drawing.Point(742, 0);
            this.btnCorrectivePDF.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnCorrectivePDF.Name = "btnCorrectivePDF";
            this.btnCorrectivePDF.Size = new System.Drawing.Size(106, 33);
            this.btnCorrectivePDF.TabIndex = 28;
            this.btnCorrectivePDF.Text = "Export to PDF";
            this.btnCorrectivePDF.UseVisualStyleBackColor = false;
            this.btnCorrectivePDF.Click += new System.EventHandler(this.btnCorrectivePDF_Click);
            // 
            // clearBtn
            // 
            this.clearBtn.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.clearBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.clearBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clearBtn.Location = new System.Drawing.Point(664, 0);
            this.clearBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.clearBtn.Name = "clearBtn";
            this.clearBtn.Size = new System.Drawing.Size(74, 33);
            this.clearBtn.TabIndex = 27;
            this.clearBtn.Text = "Clear";
            this.clearBtn.UseVisualStyleBackColor = false;
            this.clearBtn.Click += new System.EventHandler(this.clearBtn_Click);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter.Location = new System.Drawing.Point(174, 5);
            this.labelFilter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(69, 21);
            this.labelFilter.TabIndex = 26;
            this.labelFilter.Text = "Filter By:";
            // 
            // AreacomboBox
            // 
            this.AreacomboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AreacomboBox.FormattingEnabled = true;
            this.AreacomboBox.Location = new System.Drawing.Point(454, 2);
            this.AreacomboBox.Margin = new System.Windows.Forms.Padding(90, 2, 2, 2);
            this.AreacomboBox.Name = "AreacomboBox";
            this.AreacomboBox.Size = new System.Drawing.Size(204, 29);
            this.AreacomboBox.TabIndex = 25;
            this.AreacomboBox.Text = "Area";
            this.AreacomboBox.SelectedIndexChanged += new System.EventHandler(this.AreacomboBox_SelectedIndexChanged);
            // 
            // ZonecomboBox
            // 
            this.ZonecomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ZonecomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ZonecomboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ZonecomboBox.FormattingEnabled = true;
            this.ZonecomboBox.ItemHeight = 21;
            this.ZonecomboBox.Location = new System.Drawing.Point(244, 2);
            this.ZonecomboBox.Margin = new System.Windows.Forms.Padding(0);
            this.ZonecomboBox.Name = "ZonecomboBox";
            this.ZonecomboBox.Size = new System.Drawing.Size(204, 29);
            this.ZonecomboBox.TabIndex = 24;
            this.ZonecomboBox.Text = "Zone/Section";
            this.ZonecomboBox.SelectedIndexChanged += new System.EventHandler(this.ZonecomboBox_SelectedIndexChanged);
            // 
            // SearchtextBox
            // 
            this.SearchtextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchtextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SearchtextBox.Location = new System.Drawing.Point(958, 5);
            this.SearchtextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SearchtextBox.MaxLength = 250;
            this.SearchtextBox.Name = "SearchtextBox";
            this.SearchtextBox.Size = new System.Drawing.Size(223, 28);
            this.SearchtextBox.TabIndex = 18;
            this.SearchtextBox.TextChanged += new System.EventHandler(this.SearchtextBox_TextChanged);
            // 
            // Addbtn
            // 
            this.Addbtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Addbtn.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.FlatAppearance.BorderSize = 0;
            this.Addbtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            this.Addbtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            this.Addbtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Addbtn.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.Addbtn.ForeColor = System.Drawing.Color.White;
            this.Addbtn.Location = new System.Drawing.Point(853, 4);
            this.Addbtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Addbtn.Name = "Addbtn";
            this.Addbtn.Size = new System.Drawing.Size(101, 28);
            this.Addbtn.TabIndex = 17;
            this.Addbtn.Text = "ADD";
            this.Addbtn.UseVisualStyleBackColor = false;
            this.Addbtn.Visible = false;
            this.Addbtn.Click += new System.EventHandler(this.Addbtn_Click);
            // 
            // ItemInventory
            // 
            this.ItemInventory.AutoSize = true;
            this.ItemInventory.Font = new System.Drawing.Font("Segoe UI Semibold", 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ItemInventory.Location = new System.Drawing.Point(4, 5);
            this.ItemInventory.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ItemInventory.Name = "ItemInventory";
            this.ItemInventory.Size = new System.Drawing.Size(169, 25);
            this.ItemInventory.TabIndex = 16;
            this.ItemInventory.Text = "Corrective Actions";
            // 
            // CorrectiveActionsDataGrid
            // 
            this.CorrectiveActionsDataGrid.AllowUserToAddRows = false;
            this.CorrectiveActionsDataGrid.AllowUserToDeleteRows = false;
            this.CorrectiveActionsDataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.CorrectiveActionsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.CorrectiveActionsDataGrid.BackgroundColor = System.Drawing.Color.White;
            this.CorrectiveActionsDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.CorrectiveActionsDataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.CorrectiveActionsDataGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(0, 122, 204);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(0, 122, 204);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.CorrectiveActionsDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.CorrectiveActionsDataGrid.ColumnHeadersHeight = 29;
            this.CorrectiveActionsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.CorrectiveActionsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Photo,
            this.itemtype,
            this.RefNo,
            this.Locations,
            this.ReasonFailure,
            this.Condition,
            this.Control,
            this.FrequencyDate,
            this.Edit,
            this.Delete,
            this.mCarId,
            this.carID});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.CorrectiveActionsDataGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.CorrectiveActionsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CorrectiveActionsDataGrid.GridColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.CorrectiveActionsDataGrid.Location = new System.Drawing.Point(10, 42);
            this.CorrectiveActionsDataGrid.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.CorrectiveActionsDataGrid.Name = "CorrectiveActionsDataGrid";
            this.CorrectiveActionsDataGrid.ReadOnly = true;
            this.CorrectiveActionsDataGrid.RowHeadersVisible = false;
            this.CorrectiveActionsDataGrid.RowHeadersWidth = 51;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            this.CorrectiveActionsDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.CorrectiveActionsDataGrid.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.CorrectiveActionsDataGrid.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.CorrectiveActionsDataGrid.RowTemplate.Height = 70;
            this.CorrectiveActionsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.CorrectiveActionsDataGrid.Size = new System.Drawing.Size(1187, 492);
            this.CorrectiveActionsDataGrid.TabIndex = 25;
            this.CorrectiveActionsDataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.CorrectiveActionsDataGrid_CellClick);
            this.CorrectiveActionsDataGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.CorrectiveActionsDataGrid_CellContentClick);
            this.CorrectiveActionsDataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.CorrectiveActionsDataGrid_CellFormatting);
            this.CorrectiveActionsDataGrid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.CorrectiveActionsDataGrid_CellPainting);
            this.CorrectiveActionsDataGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.CorrectiveActionsDataGrid_DataError);
            // 
            // Photo
            // 
            this.Photo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Photo.DataPropertyName = "Picture";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Photo.DefaultCellStyle = dataGridViewCellStyle5;
            this.Photo.HeaderText = "Photo";
            this.Photo.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.Photo.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.Photo.MinimumWidth = 6;
            this.Photo.Name = "Photo";
            this.Photo.ReadOnly = true;
            this.Photo.Width = 135;
            // 
            // itemtype
            // 
            this.itemtype.DataPropertyName = "ItemTypeName";
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.itemtype.DefaultCellStyle = dataGridViewCellStyle6;
            this.itemtype.HeaderText = "Item Type";
            this.itemtype.MinimumWidth = 6;
            this.itemtype.Name = "itemtype";
            this.itemtype.ReadOnly = true;
            // 
            // RefNo
            // 
            this.RefNo.DataPropertyName = "ReferenceNo";
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.RefNo.DefaultCellStyle = dataGridViewCellStyle7;
            this.RefNo.HeaderText = "Ref No";
            this.RefNo.MinimumWidth = 6;
            this.RefNo.Name = "RefNo";
            this.RefNo.ReadOnly = true;
            // 
            // Locations
            // 
            this.Locations.DataPropertyName = "Location";
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Locations.DefaultCellStyle = dataGridViewCellStyle8;
            this.Locations.HeaderText = "Location";
            this.Locations.MinimumWidth = 6;
            this.Locations.Name = "Locations";
            this.Locations.ReadOnly = true;
            // 
            // ReasonFailure
            // 
            this.ReasonFailure.DataPropertyName = "Comments";
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ReasonFailure.DefaultCellStyle = dataGridViewCellStyle9;
            this.ReasonFailure.HeaderText = "Reason For Failure";
            this.ReasonFailure.MinimumWidth = 6;
            this.ReasonFailure.Name = "ReasonFailure";
            this.ReasonFailure.ReadOnly = true;
            // 
            // Condition
            // 
            this.Condition.DataPropertyName = "Description";
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Condition.DefaultCellStyle = dataGridViewCellStyle10;
            this.Condition.HeaderText = "Description";
            this.Condition.MinimumWidth = 6;
            this.Condition.Name = "Condition";
            this.Condition.ReadOnly = true;
            // 
            // Control
            // 
            this.Control.DataPropertyName = "Severity";
            this.Control.HeaderText = "Severity";
            this.Control.MinimumWidth = 6;
            this.Control.Name = "Control";
            this.Control.ReadOnly = true;
            // 
            // FrequencyDate
            // 
            this.FrequencyDate.DataPropertyName = "Status";
            this.FrequencyDate.HeaderText = "Status";
            this.FrequencyDate.MinimumWidth = 6;
            this.FrequencyDate.Name = "FrequencyDate";
            this.FrequencyDate.ReadOnly = true;
            // 
            // Edit
            // 
            this.Edit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Edit.DataPropertyName = "EditBtn";
            this.Edit.HeaderText = "Action";
            this.Edit.Image = global::IxsaVo.Properties.Resources.icons8edit32;
            this.Edit.MinimumWidth = 6;
            this.Edit.Name = "Edit";
            this.Edit.ReadOnly = true;
            this.Edit.Width = 70;
            // 
            // Delete
            // 
            this.Delete.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Delete.DataPropertyName = "Deletebtn";
            this.Delete.FillWeight = 50F;
            this.Delete.HeaderText = "";
            this.Delete.Image = global::IxsaVo.Properties.Resources.del;
            this.Delete.MinimumWidth = 6;
            this.Delete.Name = "Delete";
            this.Delete.ReadOnly = true;
            this.Delete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Delete.Width = 35;
            // 
            // mCarId
            // 
            this.mCarId.DataPropertyName = "mcarID";
            this.mCarId.HeaderText = "mcarID";
            this.mCarId.MinimumWidth = 6;
            this.mCarId.Name = "mCarId";
            this.mCarId.ReadOnly = true;
            this.mCarId.Visible = false;
            // 
            // carID
            // 
            this.carID.DataPropertyName = "carID";
            this.carID.HeaderText = "carID";
            this.carID.MinimumWidth = 6;
            this.carID.Name = "carID";
            this.carID.ReadOnly = true;
            this.carID.Visible = false;
            // 
            // CorrectiveActionsListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CorrectiveActionsDataGrid);
            this.Controls.Add(this.panel2);
            this.Name = "CorrectiveActionsListControl";
            this.Padding = new System.Windows.Forms.Padding(10, 5, 10, 10);
            this.Size = new System.Drawing.Size(1207, 544);
            this.Load += new System.EventHandler(this.CorrectiveActionsListControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CorrectiveActionsDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox SearchtextBox;
        private System.Windows.Forms.Button Addbtn;
        private System.Windows.Forms.Label ItemInventory;
        private System.Windows.Forms.DataGridView CorrectiveActionsDataGrid;
        private System.Windows.Forms.Button clearBtn;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.ComboBox AreacomboBox;
        private System.Windows.Forms.ComboBox ZonecomboBox;
        private System.Windows.Forms.Button btnCorrectivePDF;
        private System.Windows.Forms.DataGridViewImageColumn Photo;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemtype;
        private System.Windows.Forms.DataGridViewTextBoxColumn RefNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Locations;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReasonFailure;
        private System.Windows.Forms.DataGridViewTextBoxColumn Condition;
        private System.Windows.Forms.DataGridViewTextBoxColumn Control;
        private System.Windows.Forms.DataGridViewTextBoxColumn FrequencyDate;
        private System.Windows.Forms.DataGridViewImageColumn Edit;
        private System.Windows.Forms.DataGridViewImageColumn Delete;
        private System.Windows.Forms.DataGridViewTextBoxColumn mCarId;
        private System.Windows.Forms.DataGridViewTextBoxColumn carID;
    }
}
