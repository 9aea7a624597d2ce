using System.Windows.Forms;

namespace IxsaVo.Controls
{
    partial class InventoryAddEditControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InventoryAddEditControl));
            this.addUpdateBtn = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.backBtn = new System.Windows.Forms.Button();
            this.itemInventoryheaderlabel = new System.Windows.Forms.Label();
            this.PrimaryRetentionlabel = new System.Windows.Forms.Label();
            this.PrimaryRetentioncomboBox = new System.Windows.Forms.ComboBox();
            this.secondaryretentionlabel = new System.Windows.Forms.Label();
            this.SecondoryRetentioncomboBox = new System.Windows.Forms.ComboBox();
            this.Safteylabel = new System.Windows.Forms.Label();
            this.safteySecuritytextBox = new System.Windows.Forms.TextBox();
            this.InspectiontabPage = new System.Windows.Forms.TabPage();
            this.PromptdataGridView = new System.Windows.Forms.DataGridView();
            this.inspectionpromptID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Prompt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Pass = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Fail = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Na = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Results = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mins_res_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ins_res_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mInspectionpromptID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CondtiontableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Condtionlabel = new System.Windows.Forms.Label();
            this.ConditionCombox = new System.Windows.Forms.ComboBox();
            this.itemDetailtabPage = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tlpArrowToolbar = new System.Windows.Forms.TableLayoutPanel();
            this.btnUp1 = new System.Windows.Forms.Button();
            this.btnDown1 = new System.Windows.Forms.Button();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.PicturetableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ItempictureBox1 = new System.Windows.Forms.PictureBox();
            this.itempictureBox2 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox3 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox4 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox5 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox6 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox7 = new System.Windows.Forms.PictureBox();
            this.ItempictureBox8 = new System.Windows.Forms.PictureBox();
            this.btnAddSafety = new System.Windows.Forms.Button();
            this.btnAddSecondarySecuring = new System.Windows.Forms.Button();
            this.btnAddPrimarySecuring = new System.Windows.Forms.Button();
            this.primaryRetCombBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblref = new System.Windows.Forms.Label();
            this.ReferencecomboBox = new System.Windows.Forms.ComboBox();
            this.DynamicAcesscheckBox = new System.Windows.Forms.CheckBox();
            this.Heightlabel = new System.Windows.Forms.Label();
            this.HeighttextBox = new System.Windows.Forms.TextBox();
            this.itemTypecomboBox = new System.Windows.Forms.ComboBox();
            this.canbeRemovedcheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ItemTypelabel = new System.Windows.Forms.Label();
            this.btnAddStandard = new System.Windows.Forms.Button();
            this.StandardcomboBox = new System.Windows.Forms.ComboBox();
            this.btnAddItemType = new System.Windows.Forms.Button();
            this.standardlabel = new System.Windows.Forms.Label();
            this.Zonelabel = new System.Windows.Forms.Label();
            this.weightlabel = new System.Windows.Forms.Label();
            this.ZonecomboBox = new System.Windows.Forms.ComboBox();
            this.AreacomboBox = new System.Windows.Forms.ComboBox();
            this.controlcomboBox = new System.Windows.Forms.ComboBox();
            this.Reflabel = new System.Windows.Forms.Label();
            this.levelcomboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.ReftextBox = new System.Windows.Forms.TextBox();
            this.chkAutoGenerate = new System.Windows.Forms.CheckBox();
            this.btnAddReference = new System.Windows.Forms.Button();
            this.safetyComBox = new System.Windows.Forms.ComboBox();
            this.secondaryRetComBox = new System.Windows.Forms.ComboBox();
            this.safetyLbl = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblComment = new System.Windows.Forms.Label();
            this.commentRichTextBox = new System.Windows.Forms.RichTextBox();
            this.weighttextBox = new System.Windows.Forms.TextBox();
            this.FrequencytextBox = new System.Windows.Forms.DateTimePicker();
            this.Frequencylabel = new System.Windows.Forms.Label();
            this.controllabel = new System.Windows.Forms.Label();
            this.addLevelBtn = new System.Windows.Forms.Button();
            this.Levellabel = new System.Windows.Forms.Label();
            this.Arealabel = new System.Windows.Forms.Label();
            this.addAreaBtn = new System.Windows.Forms.Button();
            this.addLocationsBtn = new System.Windows.Forms.Button();
            this.DynamicAcesslabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.DrawingRefNoTextBox = new System.Windows.Forms.TextBox();
            this.RopeAceeslabel = new System.Windows.Forms.Label();
            this.RopeAceescheckBox = new System.Windows.Forms.CheckBox();
            this.canbeRemovedlabel = new System.Windows.Forms.Label();
            this.labelItemTag = new System.Windows.Forms.Label();
            this.txtItemTag = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox2 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox1 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox3 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox4 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox5 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox6 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox7 = new System.Windows.Forms.TextBox();
            this.pictureNameTextBox8 = new System.Windows.Forms.TextBox();
            this.IteminventorytabControl = new System.Windows.Forms.TabControl();
            this.btnAddSafeteySecurings = new System.Windows.Forms.Button();
            this.btnAddPrimary = new System.Windows.Forms.Button();
            this.btnAddSecondary = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            this.InspectiontabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PromptdataGridView)).BeginInit();
            this.CondtiontableLayoutPanel.SuspendLayout();
            this.itemDetailtabPage.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tlpArrowToolbar.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.PicturetableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itempictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox8)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.IteminventorytabControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // addUpdateBtn
            // 
            this.addUpdateBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.addUpdateBtn.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.addUpdateBtn.FlatAppearance.BorderSize = 0;
            this.addUpdateBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.addUpdateBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(133)))), ((int)(((byte)(193)))));
            this.addUpdateBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addUpdateBtn.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.addUpdateBtn.ForeColor = System.Drawing.Color.White;
            this.addUpdateBtn.Location = new System.Drawing.Point(10, 561);
            this.addUpdateBtn.Margin = new System.Windows.Forms.Padding(2);
            this.addUpdateBtn.Name = "addUpdateBtn";
            this.addUpdateBtn.Size = new System.Drawing.Size(1302, 48);
            this.addUpdateBtn.TabIndex = 1;
            this.addUpdateBtn.Text = "ADD";
            this.addUpdateBtn.UseVisualStyleBackColor = false;
            this.addUpdateBtn.Click += new System.EventHandler(this.addUpdateBtn_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.backBtn);
            this.panel1.Controls.Add(this.itemInventoryheaderlabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(10, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1302, 50);
            this.panel1.TabIndex = 3;
            // 
            // backBtn
            // 
            this.backBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.backBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.backBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(133)))), ((int)(((byte)(193)))));
            this.backBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.backBtn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.backBtn.ForeColor = System.Drawing.Color.White;
            this.backBtn.Location = new System.Drawing.Point(0, 0);
            this.backBtn.Margin = new System.Windows.Forms.Padding(2);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new System.Drawing.Size(54, 50);
            this.backBtn.TabIndex = 0;
            this.backBtn.Text = "<";
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            // 
            // itemInventoryheaderlabel
            // 
            this.itemInventoryheaderlabel.AutoSize = true;
            this.itemInventoryheaderlabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.itemInventoryheaderlabel.Location = new System.Drawing.Point(75, 16);
            this.itemInventoryheaderlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.itemInventoryheaderlabel.Name = "itemInventoryheaderlabel";
            this.itemInventoryheaderlabel.Size = new System.Drawing.Size(106, 20);
            this.itemInventoryheaderlabel.TabIndex = 1;
            this.itemInventoryheaderlabel.Text = "itemventory";
            // 
            // PrimaryRetentionlabel
            // 
            this.PrimaryRetentionlabel.AutoSize = true;
            this.PrimaryRetentionlabel.Location = new System.Drawing.Point(2, 0);
            this.PrimaryRetentionlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.PrimaryRetentionlabel.Name = "PrimaryRetentionlabel";
            this.PrimaryRetentionlabel.Size = new System.Drawing.Size(165, 25);
            this.PrimaryRetentionlabel.TabIndex = 0;
            // 
            // PrimaryRetentioncomboBox
            // 
            this.PrimaryRetentioncomboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PrimaryRetentioncomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PrimaryRetentioncomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PrimaryRetentioncomboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.PrimaryRetentioncomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PrimaryRetentioncomboBox.FormattingEnabled = true;
            this.PrimaryRetentioncomboBox.Location = new System.Drawing.Point(239, 2);
            this.PrimaryRetentioncomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.PrimaryRetentioncomboBox.Name = "PrimaryRetentioncomboBox";
            this.PrimaryRetentioncomboBox.Size = new System.Drawing.Size(852, 23);
            this.PrimaryRetentioncomboBox.TabIndex = 1;
            // 
            // secondaryretentionlabel
            // 
            this.secondaryretentionlabel.AutoSize = true;
            this.secondaryretentionlabel.Location = new System.Drawing.Point(2, 40);
            this.secondaryretentionlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.secondaryretentionlabel.Name = "secondaryretentionlabel";
            this.secondaryretentionlabel.Size = new System.Drawing.Size(194, 25);
            this.secondaryretentionlabel.TabIndex = 2;
            // 
            // SecondoryRetentioncomboBox
            // 
            this.SecondoryRetentioncomboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SecondoryRetentioncomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.SecondoryRetentioncomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.SecondoryRetentioncomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SecondoryRetentioncomboBox.FormattingEnabled = true;
            this.SecondoryRetentioncomboBox.Location = new System.Drawing.Point(239, 42);
            this.SecondoryRetentioncomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.SecondoryRetentioncomboBox.Name = "SecondoryRetentioncomboBox";
            this.SecondoryRetentioncomboBox.Size = new System.Drawing.Size(852, 24);
            this.SecondoryRetentioncomboBox.TabIndex = 3;
            this.SecondoryRetentioncomboBox.SelectedIndexChanged += new System.EventHandler(this.SecondoryRetentioncomboBox_SelectedIndexChanged);
            // 
            // Safteylabel
            // 
            this.Safteylabel.AutoSize = true;
            this.Safteylabel.Location = new System.Drawing.Point(2, 80);
            this.Safteylabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Safteylabel.Name = "Safteylabel";
            this.Safteylabel.Size = new System.Drawing.Size(144, 25);
            this.Safteylabel.TabIndex = 4;
            // 
            // safteySecuritytextBox
            // 
            this.safteySecuritytextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.safteySecuritytextBox.Location = new System.Drawing.Point(2, 122);
            this.safteySecuritytextBox.Margin = new System.Windows.Forms.Padding(2);
            this.safteySecuritytextBox.Multiline = true;
            this.safteySecuritytextBox.Name = "safteySecuritytextBox";
            this.safteySecuritytextBox.Size = new System.Drawing.Size(1089, 249);
            this.safteySecuritytextBox.TabIndex = 8;
            this.safteySecuritytextBox.Visible = false;
            // 
            // InspectiontabPage
            // 
            this.InspectiontabPage.Controls.Add(this.PromptdataGridView);
            this.InspectiontabPage.Controls.Add(this.CondtiontableLayoutPanel);
            this.InspectiontabPage.Location = new System.Drawing.Point(4, 34);
            this.InspectiontabPage.Margin = new System.Windows.Forms.Padding(2);
            this.InspectiontabPage.Name = "InspectiontabPage";
            this.InspectiontabPage.Padding = new System.Windows.Forms.Padding(2);
            this.InspectiontabPage.Size = new System.Drawing.Size(1294, 468);
            this.InspectiontabPage.TabIndex = 2;
            this.InspectiontabPage.Text = "Inspection";
            this.InspectiontabPage.UseVisualStyleBackColor = true;
            // 
            // PromptdataGridView
            // 
            this.PromptdataGridView.AllowUserToDeleteRows = false;
            this.PromptdataGridView.ColumnHeadersHeight = 29;
            this.PromptdataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.PromptdataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                    this.inspectionpromptID,
                    this.Prompt,
                    this.Pass,
                    this.Fail,
                    this.Na,
                    this.Results,
                    this.mins_res_ID,
                    this.ins_res_ID,
                    this.mInspectionpromptID});
            this.PromptdataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PromptdataGridView.Location = new System.Drawing.Point(2, 48);
            this.PromptdataGridView.Margin = new System.Windows.Forms.Padding(2);
            this.PromptdataGridView.Name = "PromptdataGridView";
            this.PromptdataGridView.ReadOnly = true;
            this.PromptdataGridView.RowHeadersVisible = false;
            this.PromptdataGridView.RowHeadersWidth = 51;
            this.PromptdataGridView.RowTemplate.Height = 40;
            this.PromptdataGridView.Size = new System.Drawing.Size(1290, 418);
            this.PromptdataGridView.TabIndex = 1;
            this.PromptdataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PromptdataGridView_CellClick);
            this.PromptdataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.PromptdataGridView_CellContentClick);
            this.PromptdataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.PromptdataGridView_CellFormatting);
            // 
            // inspectionpromptID
            // 
            this.inspectionpromptID.DataPropertyName = "inspectionpromptID";
            this.inspectionpromptID.HeaderText = "";
            this.inspectionpromptID.MinimumWidth = 6;
            this.inspectionpromptID.Name = "inspectionpromptID";
            this.inspectionpromptID.ReadOnly = true;
            this.inspectionpromptID.Visible = false;
            this.inspectionpromptID.Width = 125;
            // 
            // Prompt
            // 
            this.Prompt.DataPropertyName = "Prompt";
            this.Prompt.HeaderText = "";
            this.Prompt.MinimumWidth = 6;
            this.Prompt.Name = "Prompt";
            this.Prompt.ReadOnly = true;
            this.Prompt.Width = 980;
            // 
            // Pass
            // 
            this.Pass.DataPropertyName = "Pass";
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.Pass.DefaultCellStyle = dataGridViewCellStyle1;
            this.Pass.HeaderText = "";
            this.Pass.MinimumWidth = 6;
            this.Pass.Name = "Pass";
            this.Pass.ReadOnly = true;
            this.Pass.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Pass.Text = "Pass";
            this.Pass.UseColumnTextForButtonValue = true;
            this.Pass.Width = 125;
            // 
            // Fail
            // 
            this.Fail.DataPropertyName = "Fail";
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.Fail.DefaultCellStyle = dataGridViewCellStyle2;
            this.Fail.HeaderText = "";
            this.Fail.MinimumWidth = 6;
            this.Fail.Name = "Fail";
            this.Fail.ReadOnly = true;
            this.Fail.Text = "Fail";
            this.Fail.UseColumnTextForButtonValue = true;
            this.Fail.Width = 125;
            // 
            // Na
            // 
            this.Na.DataPropertyName = "NA";
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.Na.DefaultCellStyle = dataGridViewCellStyle3;
            this.Na.HeaderText = "";
            this.Na.MinimumWidth = 6;
            this.Na.Name = "Na";
            this.Na.ReadOnly = true;
            this.Na.Text = "NA";
            this.Na.UseColumnTextForButtonValue = true;
            this.Na.Width = 125;
            // 
            // Results
            // 
            this.Results.DataPropertyName = "Results";
            this.Results.HeaderText = "";
            this.Results.MinimumWidth = 6;
            this.Results.Name = "Results";
            this.Results.ReadOnly = true;
            this.Results.Visible = false;
            this.Results.Width = 125;
            // 
            // mins_res_ID
            // 
            this.mins_res_ID.DataPropertyName = "mins_res_ID";
            this.mins_res_ID.HeaderText = "mins_res_ID";
            this.mins_res_ID.MinimumWidth = 6;
            this.mins_res_ID.Name = "mins_res_ID";
            this.mins_res_ID.ReadOnly = true;
            this.mins_res_ID.Visible = false;
            this.mins_res_ID.Width = 125;
            // 
            // ins_res_ID
            // 
            this.ins_res_ID.DataPropertyName = "ins_res_ID";
            this.ins_res_ID.HeaderText = "ins_res_ID";
            this.ins_res_ID.MinimumWidth = 6;
            this.ins_res_ID.Name = "ins_res_ID";
            this.ins_res_ID.ReadOnly = true;
            this.ins_res_ID.Visible = false;
            this.ins_res_ID.Width = 125;
            // 
            // mInspectionpromptID
            // 
            this.mInspectionpromptID.DataPropertyName = "mInspectionpromptID";
            this.mInspectionpromptID.HeaderText = "mInspectionpromptID";
            this.mInspectionpromptID.MinimumWidth = 6;
            this.mInspectionpromptID.Name = "mInspectionpromptID";
            this.mInspectionpromptID.ReadOnly = true;
            this.mInspectionpromptID.Visible = false;
            this.mInspectionpromptID.Width = 125;
            // 
            // CondtiontableLayoutPanel
            // 
            this.CondtiontableLayoutPanel.ColumnCount = 2;
            this.CondtiontableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 42.42424F));
            this.CondtiontableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,  57.57576F));
            this.CondtiontableLayoutPanel.Controls.Add(this.Condtionlabel, 0, 0);
            this.CondtiontableLayoutPanel.Controls.Add(this.ConditionCombox, 1, 0);
            this.CondtiontableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.CondtiontableLayoutPanel.Location = new System.Drawing.Point(2, 2);
            this.CondtiontableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this.CondtiontableLayoutPanel.Name = "CondtiontableLayoutPanel";
            this.CondtiontableLayoutPanel.RowCount = 1;
            this.CondtiontableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CondtiontableLayoutPanel.Size = new System.Drawing.Size(1290, 46);
            this.CondtiontableLayoutPanel.TabIndex = 0;
            // 
            // Condtionlabel
            // 
            this.Condtionlabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Condtionlabel.AutoSize = true;
            this.Condtionlabel.Location = new System.Drawing.Point(454, 0);
            this.Condtionlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Condtionlabel.Name = "Condtionlabel";
            this.Condtionlabel.Size = new System.Drawing.Size(91, 25);
            this.Condtionlabel.TabIndex = 0;
            this.Condtionlabel.Text = "Condtion";
            // 
            // ConditionCombox
            // 
            this.ConditionCombox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConditionCombox.FormattingEnabled = true;
            this.ConditionCombox.Location = new System.Drawing.Point(549, 2);
            this.ConditionCombox.Margin = new System.Windows.Forms.Padding(2);
            this.ConditionCombox.Name = "ConditionCombox";
            this.ConditionCombox.Size = new System.Drawing.Size(234, 33);
            this.ConditionCombox.TabIndex = 1;
            this.ConditionCombox.SelectedIndexChanged += new System.EventHandler(this.ConditionCombox_SelectedIndexChanged);
            // 
            // itemDetailtabPage
            // 
            this.itemDetailtabPage.Controls.Add(this.panel2);
            this.itemDetailtabPage.Location = new System.Drawing.Point(4, 34);
            this.itemDetailtabPage.Margin = new System.Windows.Forms.Padding(2);
            this.itemDetailtabPage.Name = "itemDetailtabPage";
            this.itemDetailtabPage.Padding = new System.Windows.Forms.Padding(4);
            this.itemDetailtabPage.Size = new System.Drawing.Size(1294, 468);
            this.itemDetailtabPage.TabIndex = 0;
            this.itemDetailtabPage.Text = "Item Details";
            this.itemDetailtabPage.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableLayoutPanel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(4, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1286, 460);
            this.panel2.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount =15;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 198F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 179F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 112F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 83F));
            this.tableLayoutPanel1.Controls.Add(this.tlpArrowToolbar, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlLeft, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAddSafety, 7, 9);
            this.tableLayoutPanel1.Controls.Add(this.btnAddSecondarySecuring, 7, 8);
            this.tableLayoutPanel1.Controls.Add(this.btnAddPrimarySecuring, 7, 7);
            this.tableLayoutPanel1.Controls.Add(this.primaryRetCombBox, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.label3, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblref, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.ReferencecomboBox, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.DynamicAcesscheckBox, 10, 4);
            this.tableLayoutPanel1.Controls.Add(this.Heightlabel, 9, 7);
            this.tableLayoutPanel1.Controls.Add(this.HeighttextBox, 10, 7);
            this.tableLayoutPanel1.Controls.Add(this.itemTypecomboBox, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.canbeRemovedcheckBox, 5, 11);
            this.tableLayoutPanel1.Controls.Add(this.label2, 9, 6);
            this.tableLayoutPanel1.Controls.Add(this.ItemTypelabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnAddStandard, 14, 0);
            this.tableLayoutPanel1.Controls.Add(this.StandardcomboBox, 10, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnAddItemType, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.standardlabel, 9, 0);
            this.tableLayoutPanel1.Controls.Add(this.Zonelabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.weightlabel, 13, 7);
            this.tableLayoutPanel1.Controls.Add(this.ZonecomboBox, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.AreacomboBox, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.controlcomboBox, 10, 2);
            this.tableLayoutPanel1.Controls.Add(this.Reflabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.levelcomboBox, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAddReference, 7, 5);
            this.tableLayoutPanel1.Controls.Add(this.safetyComBox, 2, 9);
            this.tableLayoutPanel1.Controls.Add(this.secondaryRetComBox, 2, 8);
            this.tableLayoutPanel1.Controls.Add(this.safetyLbl, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.label5, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.label4, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblComment, 9, 9);
            this.tableLayoutPanel1.Controls.Add(this.commentRichTextBox, 10, 9);
            this.tableLayoutPanel1.Controls.Add(this.weighttextBox, 14, 7);
            this.tableLayoutPanel1.Controls.Add(this.FrequencytextBox, 10, 3);
            this.tableLayoutPanel1.Controls.Add(this.Frequencylabel, 9, 3);
            this.tableLayoutPanel1.Controls.Add(this.controllabel, 9, 2);
            this.tableLayoutPanel1.Controls.Add(this.addLevelBtn, 8, 4);
            this.tableLayoutPanel1.Controls.Add(this.Levellabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.Arealabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.addAreaBtn, 8, 3);
            this.tableLayoutPanel1.Controls.Add(this.addLocationsBtn, 8, 2);
            this.tableLayoutPanel1.Controls.Add(this.DynamicAcesslabel, 9, 4);
            this.tableLayoutPanel1.Controls.Add(this.label1, 9, 8);
            this.tableLayoutPanel1.Controls.Add(this.DrawingRefNoTextBox, 10, 8);
            this.tableLayoutPanel1.Controls.Add(this.RopeAceeslabel, 2, 11);
            this.tableLayoutPanel1.Controls.Add(this.RopeAceescheckBox, 3, 11);
            this.tableLayoutPanel1.Controls.Add(this.canbeRemovedlabel, 4, 11);
            this.tableLayoutPanel1.Controls.Add(this.labelItemTag, 9, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtItemTag, 10, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 14;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 37F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 37F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 17F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1286, 460);
            this.tableLayoutPanel1.TabIndex = 55;
            this.tableLayoutPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.tableLayoutPanel1_Paint);
            // 
            // tlpArrowToolbar
            // 
            this.tlpArrowToolbar.ColumnCount = 2;
            this.tlpArrowToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpArrowToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpArrowToolbar.Controls.Add(this.btnUp1, 0, 0);
            this.tlpArrowToolbar.Controls.Add(this.btnDown1, 1, 0);
            this.tlpArrowToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpArrowToolbar.Location = new System.Drawing.Point(0, 0);
            this.tlpArrowToolbar.Margin = new System.Windows.Forms.Padding(0);
            this.tlpArrowToolbar.Name = "tlpArrowToolbar";
            this.tlpArrowToolbar.Padding = new System.Windows.Forms.Padding(2);
            this.tlpArrowToolbar.RowCount = 1;
            this.tlpArrowToolbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tlpArrowToolbar.Size = new System.Drawing.Size(198, 34);
            this.tlpArrowToolbar.TabIndex = 0;
            // 
            // btnUp1
            // 
            this.btnUp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnUp1.Enabled = false;
            this.btnUp1.FlatAppearance.BorderSize = 0;
            this.btnUp1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUp1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnUp1.Location = new System.Drawing.Point(5, 5);
            this.btnUp1.Name = "btnUp1";
            this.btnUp1.Size = new System.Drawing.Size(91, 28);
            this.btnUp1.TabIndex = 100;
            this.btnUp1.Text = "▲  Up";
            this.btnUp1.Click += new System.EventHandler(this.btnUp1_Click);
            // 
            // btnDown1
            // 
            this.btnDown1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDown1.Enabled = false;
            this.btnDown1.FlatAppearance.BorderSize = 0;
            this.btnDown1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDown1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.btnDown1.Location = new System.Drawing.Point(102, 5);
            this.btnDown1.Name = "btnDown1";
            this.btnDown1.Size = new System.Drawing.Size(91, 28);
            this.btnDown1.TabIndex = 101;
            this.btnDown1.Text = "▼  Down";
            this.btnDown1.Click += new System.EventHandler(this.btnDown1_Click);
            // 
            // pnlLeft
            // 
            this.pnlLeft.AutoScroll = true;
            this.pnlLeft.Controls.Add(this.PicturetableLayoutPanel);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLeft.Location = new System.Drawing.Point(3, 43);
            this.pnlLeft.Name = "pnlLeft";
            this.tableLayoutPanel1.SetRowSpan(this.pnlLeft, 13);
            this.pnlLeft.Size = new System.Drawing.Size(192, 464);
            this.pnlLeft.TabIndex = 0;
            // 
            // PicturetableLayoutPanel
            // 
            this.PicturetableLayoutPanel.AutoSize = true;
            this.PicturetableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PicturetableLayoutPanel.ColumnCount = 2;
            this.PicturetableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.PicturetableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox1, 0, 0);
            this.PicturetableLayoutPanel.Controls.Add(this.itempictureBox2, 0, 2);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox3, 0, 4);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox4, 0, 6);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox5, 0, 8);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox6, 0, 10);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox7, 0, 12);
            this.PicturetableLayoutPanel.Controls.Add(this.ItempictureBox8, 0, 14);
            this.PicturetableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.PicturetableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.PicturetableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this.PicturetableLayoutPanel.Name = "PicturetableLayoutPanel";
            this.PicturetableLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this.PicturetableLayoutPanel.RowCount = 16;
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.PicturetableLayoutPanel.Size = new System.Drawing.Size(171, 1122);
            this.PicturetableLayoutPanel.TabIndex = 0;
            // 
            // ItempictureBox1
            // 
            this.ItempictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("ItempictureBox1.Image")));
            this.ItempictureBox1.Location = new System.Drawing.Point(6, 6);
            this.ItempictureBox1.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox1.Name = "ItempictureBox1";
            this.ItempictureBox1.Size = new System.Drawing.Size(146, 137);
            this.ItempictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox1.TabIndex = 0;
            this.ItempictureBox1.TabStop = false;
            this.ItempictureBox1.Click += new System.EventHandler(this.ItempictureBox1_Click);
            this.ItempictureBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox1_DragDrop);
            this.ItempictureBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox1_DragEnter);
            this.ItempictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox1_Paint);
            // 
            // itempictureBox2
            // 
            this.itempictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.itempictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.itempictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itempictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("itempictureBox2.Image")));
            this.itempictureBox2.Location = new System.Drawing.Point(6, 147);
            this.itempictureBox2.Margin = new System.Windows.Forms.Padding(2);
            this.itempictureBox2.Name = "itempictureBox2";
            this.itempictureBox2.Size = new System.Drawing.Size(146, 135);
            this.itempictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.itempictureBox2.TabIndex = 1;
            this.itempictureBox2.TabStop = false;
            this.itempictureBox2.Visible = false;
            this.itempictureBox2.Click += new System.EventHandler(this.itempictureBox2_Click);
            this.itempictureBox2.DragDrop += new System.Windows.Forms.DragEventHandler(this.itempictureBox2_DragDrop);
            this.itempictureBox2.DragEnter += new System.Windows.Forms.DragEventHandler(this.itempictureBox2_DragEnter);
            this.itempictureBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.itempictureBox2_Paint);
            // 
            // ItempictureBox3
            // 
            this.ItempictureBox3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("ItempictureBox3.Image")));
            this.ItempictureBox3.Location = new System.Drawing.Point(6, 286);
            this.ItempictureBox3.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox3.Name = "ItempictureBox3";
            this.ItempictureBox3.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox3.TabIndex = 2;
            this.ItempictureBox3.TabStop = false;
            this.ItempictureBox3.Visible = false;
            this.ItempictureBox3.Click += new System.EventHandler(this.ItempictureBox3_Click);
            this.ItempictureBox3.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox3_DragDrop);
            this.ItempictureBox3.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox3_DragEnter);
            this.ItempictureBox3.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox3_Paint);
            // 
            // ItempictureBox4
            // 
            this.ItempictureBox4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox4.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.ItempictureBox4.Location = new System.Drawing.Point(6, 425);
            this.ItempictureBox4.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox4.Name = "ItempictureBox4";
            this.ItempictureBox4.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox4.TabIndex = 3;
            this.ItempictureBox4.TabStop = false;
            this.ItempictureBox4.Visible = false;
            this.ItempictureBox4.Click += new System.EventHandler(this.ItempictureBox4_Click);
            this.ItempictureBox4.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox4_DragDrop);
            this.ItempictureBox4.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox4_DragEnter);
            this.ItempictureBox4.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox4_Paint);
            // 
            // ItempictureBox5
            // 
            this.ItempictureBox5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox5.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.ItempictureBox5.Location = new System.Drawing.Point(6, 564);
            this.ItempictureBox5.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox5.Name = "ItempictureBox5";
            this.ItempictureBox5.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox5.TabIndex = 4;
            this.ItempictureBox5.TabStop = false;
            this.ItempictureBox5.Visible = false;
            this.ItempictureBox5.Click += new System.EventHandler(this.ItempictureBox5_Click);
            this.ItempictureBox5.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox5_DragDrop);
            this.ItempictureBox5.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox5_DragEnter);
            this.ItempictureBox5.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox5_Paint);
            // 
            // ItempictureBox6
            // 
            this.ItempictureBox6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox6.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.ItempictureBox6.Location = new System.Drawing.Point(6, 703);
            this.ItempictureBox6.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox6.Name = "ItempictureBox6";
            this.ItempictureBox6.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox6.TabIndex = 5;
            this.ItempictureBox6.TabStop = false;
            this.ItempictureBox6.Visible = false;
            this.ItempictureBox6.Click += new System.EventHandler(this.ItempictureBox6_Click);
            this.ItempictureBox6.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox6_DragDrop);
            this.ItempictureBox6.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox6_DragEnter);
            this.ItempictureBox6.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox6_Paint);
            // 
            // ItempictureBox7
            // 
            this.ItempictureBox7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox7.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.ItempictureBox7.Location = new System.Drawing.Point(6, 842);
            this.ItempictureBox7.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox7.Name = "ItempictureBox7";
            this.ItempictureBox7.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox7.TabIndex = 6;
            this.ItempictureBox7.TabStop = false;
            this.ItempictureBox7.Visible = false;
            this.ItempictureBox7.Click += new System.EventHandler(this.ItempictureBox7_Click);
            this.ItempictureBox7.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox7_DragDrop);
            this.ItempictureBox7.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox7_DragEnter);
            this.ItempictureBox7.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox7_Paint);
            // 
            // ItempictureBox8
            // 
            this.ItempictureBox8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ItempictureBox8.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ItempictureBox8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ItempictureBox8.Image = global::IxsaVo.Properties.Resources.NoImages;
            this.ItempictureBox8.Location = new System.Drawing.Point(6, 981);
            this.ItempictureBox8.Margin = new System.Windows.Forms.Padding(2);
            this.ItempictureBox8.Name = "ItempictureBox8";
            this.ItempictureBox8.Size = new System.Drawing.Size(146, 135);
            this.ItempictureBox8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ItempictureBox8.TabIndex = 7;
            this.ItempictureBox8.TabStop = false;
            this.ItempictureBox8.Visible = false;
            this.ItempictureBox8.Click += new System.EventHandler(this.ItempictureBox8_Click);
            this.ItempictureBox8.DragDrop += new System.Windows.Forms.DragEventHandler(this.ItempictureBox8_DragDrop);
            this.ItempictureBox8.DragEnter += new System.Windows.Forms.DragEventHandler(this.ItempictureBox8_DragEnter);
            this.ItempictureBox8.Paint += new System.Windows.Forms.PaintEventHandler(this.ItempictureBox8_Paint);
            // 
            // btnAddSafety
            // 
            this.btnAddSafety.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddSafety.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSafety.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSafety.ForeColor = System.Drawing.Color.White;
            this.btnAddSafety.Location = new System.Drawing.Point(728, 378);
            this.btnAddSafety.Name = "btnAddSafety";
            this.btnAddSafety.Size = new System.Drawing.Size(30, 30);
            this.btnAddSafety.TabIndex = 50;
            this.btnAddSafety.Text = "+";
            this.btnAddSafety.UseVisualStyleBackColor = false;
            this.btnAddSafety.Click += new System.EventHandler(this.btnAddSafety_Click);
            // 
            // btnAddSecondarySecuring
            // 
            this.btnAddSecondarySecuring.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddSecondarySecuring.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSecondarySecuring.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSecondarySecuring.ForeColor = System.Drawing.Color.White;
            this.btnAddSecondarySecuring.Location = new System.Drawing.Point(728, 341);
            this.btnAddSecondarySecuring.Name = "btnAddSecondarySecuring";
            this.btnAddSecondarySecuring.Size = new System.Drawing.Size(30, 30);
            this.btnAddSecondarySecuring.TabIndex = 49;
            this.btnAddSecondarySecuring.Text = "+";
            this.btnAddSecondarySecuring.UseVisualStyleBackColor = false;
            this.btnAddSecondarySecuring.Click += new System.EventHandler(this.btnAddSecondarySecuring_Click);
            // 
            // btnAddPrimarySecuring
            // 
            this.btnAddPrimarySecuring.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddPrimarySecuring.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddPrimarySecuring.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddPrimarySecuring.ForeColor = System.Drawing.Color.White;
            this.btnAddPrimarySecuring.Location = new System.Drawing.Point(728, 304);
            this.btnAddPrimarySecuring.Name = "btnAddPrimarySecuring";
            this.btnAddPrimarySecuring.Size = new System.Drawing.Size(30, 30);
            this.btnAddPrimarySecuring.TabIndex = 48;
            this.btnAddPrimarySecuring.Text = "+";
            this.btnAddPrimarySecuring.UseVisualStyleBackColor = false;
            this.btnAddPrimarySecuring.Click += new System.EventHandler(this.btnAddPrimarySecuring_Click);
            // 
            // primaryRetCombBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.primaryRetCombBox, 5);
            this.primaryRetCombBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.primaryRetCombBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.primaryRetCombBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.primaryRetCombBox.FormattingEnabled = true;
            this.primaryRetCombBox.ItemHeight = 30;
            this.primaryRetCombBox.Location = new System.Drawing.Point(333, 304);
            this.primaryRetCombBox.Name = "primaryRetCombBox";
            this.primaryRetCombBox.Size = new System.Drawing.Size(389, 36);
            this.primaryRetCombBox.TabIndex = 54;
            this.primaryRetCombBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.primaryRetCombBox_DrawItem);
            this.primaryRetCombBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.primaryRetCombBox_MeasureItem);
            this.primaryRetCombBox.SelectedIndexChanged += new System.EventHandler(this.primaryRetCombBox_SelectedIndexChanged);
            this.primaryRetCombBox.TextUpdate += new System.EventHandler(this.PrimaryRetentioncomboBox_TextUpdate);
            this.primaryRetCombBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PrimarycomboBox_KeyDown);
            this.primaryRetCombBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PrimaryRetcomboBox_MouseDown);
            this.primaryRetCombBox.MouseLeave += new System.EventHandler(this.primaryRetCombBox_MouseLeave);
            this.primaryRetCombBox.MouseHover += new System.EventHandler(this.primaryRetCombBox_MouseHover);
            this.primaryRetCombBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.primaryRetCombBox_MouseMove);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label3, 2);
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.label3.Location = new System.Drawing.Point(200, 258);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(169, 25);
            this.label3.TabIndex = 41;
            this.label3.Text = "Fastening Method";
            // 
            // lblref
            // 
            this.lblref.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblref.AutoSize = true;
            this.lblref.Location = new System.Drawing.Point(211, 213);
            this.lblref.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblref.Name = "lblref";
            this.lblref.Size = new System.Drawing.Size(106, 45);
            this.lblref.TabIndex = 13;
            this.lblref.Text = "Reference Code";
            // 
            // ReferencecomboBox
            // 
            this.ReferencecomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ReferencecomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.tableLayoutPanel1.SetColumnSpan(this.ReferencecomboBox, 5);
            this.ReferencecomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReferencecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReferencecomboBox.FormattingEnabled = true;
            this.ReferencecomboBox.Location = new System.Drawing.Point(332, 215);
            this.ReferencecomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.ReferencecomboBox.Name = "ReferencecomboBox";
            this.ReferencecomboBox.Size = new System.Drawing.Size(391, 37);
            this.ReferencecomboBox.TabIndex = 14;
            this.ReferencecomboBox.SelectedIndexChanged += new System.EventHandler(this.ReferencecomboBox_SelectedIndexChanged_1);
            // 
            // DynamicAcesscheckBox
            // 
            this.DynamicAcesscheckBox.AutoSize = true;
            this.DynamicAcesscheckBox.Location = new System.Drawing.Point(1006, 171);
            this.DynamicAcesscheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.DynamicAcesscheckBox.Name = "DynamicAcesscheckBox";
            this.DynamicAcesscheckBox.Size = new System.Drawing.Size(16, 17);
            this.DynamicAcesscheckBox.TabIndex = 23;
            this.DynamicAcesscheckBox.UseVisualStyleBackColor = true;
            this.DynamicAcesscheckBox.Visible = false;
            // 
            // Heightlabel
            // 
            this.Heightlabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Heightlabel.AutoSize = true;
            this.Heightlabel.Location = new System.Drawing.Point(880, 307);
            this.Heightlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Heightlabel.Name = "Heightlabel";
            this.Heightlabel.Size = new System.Drawing.Size(68, 25);
            this.Heightlabel.TabIndex = 20;
            this.Heightlabel.Text = "Height";
            // 
            // HeighttextBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.HeighttextBox, 2);
            this.HeighttextBox.Location = new System.Drawing.Point(1006, 303);
            this.HeighttextBox.Margin = new System.Windows.Forms.Padding(2);
            this.HeighttextBox.MaxLength = 24;
            this.HeighttextBox.Name = "HeighttextBox";
            this.HeighttextBox.Size = new System.Drawing.Size(74, 30);
            this.HeighttextBox.TabIndex = 21;
            // 
            // itemTypecomboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.itemTypecomboBox, 6);
            this.itemTypecomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemTypecomboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.itemTypecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.itemTypecomboBox.FormattingEnabled = true;
            this.itemTypecomboBox.ItemHeight = 30;
            this.itemTypecomboBox.Location = new System.Drawing.Point(332, 2);
            this.itemTypecomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.itemTypecomboBox.Name = "itemTypecomboBox";
            this.itemTypecomboBox.Size = new System.Drawing.Size(441, 36);
            this.itemTypecomboBox.TabIndex = 1;
            this.itemTypecomboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ItemTypesCombo_DrawItem);
            this.itemTypecomboBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.ItemTypesCombo_MeasureItem);
            this.itemTypecomboBox.SelectedIndexChanged += new System.EventHandler(this.itemTypecomboBox_SelectedIndexChanged);
            this.itemTypecomboBox.TextUpdate += new System.EventHandler(this.ItemTypecomboBox_TextUpdate);
            this.itemTypecomboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.itemTypecomboBox_KeyDown);
            this.itemTypecomboBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ItemTypecomboBox_MouseDown);
            this.itemTypecomboBox.MouseLeave += new System.EventHandler(this.itemTypecomboBox_MouseLeave);
            this.itemTypecomboBox.MouseHover += new System.EventHandler(this.itemTypecomboBox_MouseHover);
            this.itemTypecomboBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.itemTypecomboBox_MouseMove);
            // 
            // canbeRemovedcheckBox
            // 
            this.canbeRemovedcheckBox.AutoSize = true;
            this.canbeRemovedcheckBox.Location = new System.Drawing.Point(652, 431);
            this.canbeRemovedcheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.canbeRemovedcheckBox.Name = "canbeRemovedcheckBox";
            this.canbeRemovedcheckBox.Size = new System.Drawing.Size(18, 17);
            this.canbeRemovedcheckBox.TabIndex = 31;
            this.canbeRemovedcheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label2, 2);
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.label2.Location = new System.Drawing.Point(827, 258);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(142, 25);
            this.label2.TabIndex = 19;
            this.label2.Text = "Optional Fields";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ItemTypelabel
            // 
            this.ItemTypelabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ItemTypelabel.AutoSize = true;
            this.ItemTypelabel.Location = new System.Drawing.Point(214, 7);
            this.ItemTypelabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ItemTypelabel.Name = "ItemTypelabel";
            this.ItemTypelabel.Size = new System.Drawing.Size(99, 25);
            this.ItemTypelabel.TabIndex = 0;
            this.ItemTypelabel.Text = "Item Type";
            // 
            // btnAddStandard
            // 
            this.btnAddStandard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddStandard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddStandard.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddStandard.ForeColor = System.Drawing.Color.White;
            this.btnAddStandard.Location = new System.Drawing.Point(1259, 3);
            this.btnAddStandard.Name = "btnAddStandard";
            this.btnAddStandard.Size = new System.Drawing.Size(30, 30);
            this.btnAddStandard.TabIndex = 5;
            this.btnAddStandard.Text = "+";
            this.btnAddStandard.UseVisualStyleBackColor = false;
            this.btnAddStandard.Click += new System.EventHandler(this.btnAddStandard_Click);
            // 
            // StandardcomboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.StandardcomboBox, 4);
            this.StandardcomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StandardcomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StandardcomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StandardcomboBox.FormattingEnabled = true;
            this.StandardcomboBox.Location = new System.Drawing.Point(1006, 2);
            this.StandardcomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.StandardcomboBox.Name = "StandardcomboBox";
            this.StandardcomboBox.Size = new System.Drawing.Size(248, 37);
            this.StandardcomboBox.TabIndex = 4;
            // 
            // btnAddItemType
            // 
            this.btnAddItemType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddItemType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddItemType.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddItemType.ForeColor = System.Drawing.Color.White;
            this.btnAddItemType.Location = new System.Drawing.Point(778, 3);
            this.btnAddItemType.Name = "btnAddItemType";
            this.btnAddItemType.Size = new System.Drawing.Size(30, 30);
            this.btnAddItemType.TabIndex = 2;
            this.btnAddItemType.Text = "+";
            this.btnAddItemType.UseVisualStyleBackColor = false;
            this.btnAddItemType.Click += new System.EventHandler(this.btnAddItemType_Click);
            // 
            // standardlabel
            // 
            this.standardlabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.standardlabel.AutoSize = true;
            this.standardlabel.Location = new System.Drawing.Point(868, 7);
            this.standardlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.standardlabel.Name = "standardlabel";
            this.standardlabel.Size = new System.Drawing.Size(92, 25);
            this.standardlabel.TabIndex = 3;
            this.standardlabel.Text = "Standard";
            // 
            // Zonelabel
            // 
            this.Zonelabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Zonelabel.AutoSize = true;
            this.Zonelabel.Location = new System.Drawing.Point(205, 84);
            this.Zonelabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Zonelabel.Name = "Zonelabel";
            this.Zonelabel.Size = new System.Drawing.Size(118, 40);
            this.Zonelabel.TabIndex = 6;
            this.Zonelabel.Text = "Zone/Section";
            this.Zonelabel.Click += new System.EventHandler(this.Zonelabel_Click);
            // 
            // weightlabel
            // 
            this.weightlabel.AutoSize = true;
            this.weightlabel.Location = new System.Drawing.Point(1146, 301);
            this.weightlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.weightlabel.Name = "weightlabel";
            this.weightlabel.Size = new System.Drawing.Size(74, 25);
            this.weightlabel.TabIndex = 24;
            this.weightlabel.Text = "Weight";
            // 
            // ZonecomboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.ZonecomboBox, 6);
            this.ZonecomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZonecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ZonecomboBox.FormattingEnabled = true;
            this.ZonecomboBox.Location = new System.Drawing.Point(332, 86);
            this.ZonecomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.ZonecomboBox.Name = "ZonecomboBox";
            this.ZonecomboBox.Size = new System.Drawing.Size(441, 37);
            this.ZonecomboBox.TabIndex = 7;
            this.ZonecomboBox.SelectedIndexChanged += new System.EventHandler(this.ZonecomboBox_SelectedIndexChanged);
            this.ZonecomboBox.TextUpdate += new System.EventHandler(this.zonesComBox_TextUpdate);
            this.ZonecomboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ZonecomboBox_KeyDown);
            this.ZonecomboBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ZonecomboBox_MouseDown);
            // 
            // AreacomboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.AreacomboBox, 6);
            this.AreacomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AreacomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AreacomboBox.FormattingEnabled = true;
            this.AreacomboBox.Location = new System.Drawing.Point(332, 126);
            this.AreacomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.AreacomboBox.Name = "AreacomboBox";
            this.AreacomboBox.Size = new System.Drawing.Size(441, 37);
            this.AreacomboBox.TabIndex = 9;
            this.AreacomboBox.SelectedIndexChanged += new System.EventHandler(this.AreacomboBox_SelectedIndexChanged);
            this.AreacomboBox.TextUpdate += new System.EventHandler(this.AreaComBox_TextUpdate);
            this.AreacomboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AreacomboBox_KeyDown);
            this.AreacomboBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AreacomboBox_MouseDown);
            // 
            // controlcomboBox
            // 
            this.controlcomboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.controlcomboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.tableLayoutPanel1.SetColumnSpan(this.controlcomboBox, 4);
            this.controlcomboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlcomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.controlcomboBox.FormattingEnabled = true;
            this.controlcomboBox.Items.AddRange(new object[] {
                    "1 Day",
                    "7 Days",
                    "30 Days",
                    "60 Days",
                    "90 Days",
                    "180 Days",
                    "365 Days",
                    "720 Days"});
            this.controlcomboBox.Location = new System.Drawing.Point(1006, 86);
            this.controlcomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.controlcomboBox.Name = "controlcomboBox";
            this.controlcomboBox.Size = new System.Drawing.Size(248, 37);
            this.controlcomboBox.TabIndex = 18;
            // 
            // Reflabel
            // 
            this.Reflabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Reflabel.AutoSize = true;
            this.Reflabel.Location = new System.Drawing.Point(201, 49);
            this.Reflabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Reflabel.Name = "Reflabel";
            this.Reflabel.Size = new System.Drawing.Size(126, 25);
            this.Reflabel.TabIndex = 12;
            this.Reflabel.Text = "Ref # / Item #";
            // 
            // levelcomboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.levelcomboBox, 6);
            this.levelcomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.levelcomboBox.FormattingEnabled = true;
            this.levelcomboBox.Location = new System.Drawing.Point(332, 171);
            this.levelcomboBox.Margin = new System.Windows.Forms.Padding(2);
            this.levelcomboBox.Name = "levelcomboBox";
            this.levelcomboBox.Size = new System.Drawing.Size(441, 37);
            this.levelcomboBox.TabIndex = 11;
            this.levelcomboBox.SelectedIndexChanged += new System.EventHandler(this.LevelcomboBox_SelectedIndexChanged);
            this.levelcomboBox.TextUpdate += new System.EventHandler(this.LevelsComBox_TextUpdate);
            this.levelcomboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LevelcomboBox_KeyDown);
            this.levelcomboBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LevelcomboBox_MouseDown);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 6);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 77.77778F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel2.Controls.Add(this.ReftextBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.chkAutoGenerate, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(333, 43);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(439, 38);
            this.tableLayoutPanel2.TabIndex = 39;
            // 
            // ReftextBox
            // 
            this.ReftextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReftextBox.Location = new System.Drawing.Point(2, 2);
            this.ReftextBox.Margin = new System.Windows.Forms.Padding(2);
            this.ReftextBox.Name = "ReftextBox";
            this.ReftextBox.Size = new System.Drawing.Size(337, 30);
            this.ReftextBox.TabIndex = 0;
            // 
            // chkAutoGenerate
            // 
            this.chkAutoGenerate.AutoSize = true;
            this.chkAutoGenerate.Location = new System.Drawing.Point(344, 3);
            this.chkAutoGenerate.Name = "chkAutoGenerate";
            this.chkAutoGenerate.Size = new System.Drawing.Size(75, 29);
            this.chkAutoGenerate.TabIndex = 1;
            this.chkAutoGenerate.Text = "Auto";
            this.chkAutoGenerate.UseVisualStyleBackColor = true;
            this.chkAutoGenerate.CheckedChanged += new System.EventHandler(this.chkAutoGenerate_CheckedChanged);
            // 
            // btnAddReference
            // 
            this.btnAddReference.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddReference.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddReference.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddReference.ForeColor = System.Drawing.Color.White;
            this.btnAddReference.Location = new System.Drawing.Point(728, 216);
            this.btnAddReference.Name = "btnAddReference";
            this.btnAddReference.Size = new System.Drawing.Size(30, 30);
            this.btnAddReference.TabIndex = 40;
            this.btnAddReference.Text = "+";
            this.btnAddReference.UseVisualStyleBackColor = false;
            this.btnAddReference.Click += new System.EventHandler(this.btnAddReference_Click);
            // 
            // safetyComBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.safetyComBox, 5);
            this.safetyComBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.safetyComBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.safetyComBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.safetyComBox.FormattingEnabled = true;
            this.safetyComBox.ItemHeight = 30;
            this.safetyComBox.Location = new System.Drawing.Point(332, 377);
            this.safetyComBox.Margin = new System.Windows.Forms.Padding(2);
            this.safetyComBox.Name = "safetyComBox";
            this.safetyComBox.Size = new System.Drawing.Size(391, 36);
            this.safetyComBox.TabIndex = 47;
            this.safetyComBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cboSafetySecuring_DrawItem);
            this.safetyComBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cboSafetySecuring_MeasureItem);
            this.safetyComBox.SelectedIndexChanged += new System.EventHandler(this.safetyComBox_SelectedIndexChanged);
            this.safetyComBox.TextUpdate += new System.EventHandler(this.safetyComBox_TextUpdate);
            this.safetyComBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SafetycomboBox_KeyDown);
            this.safetyComBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SafetycomboBox_MouseDown);
            this.safetyComBox.MouseLeave += new System.EventHandler(this.safetyComBox_MouseLeave);
            this.safetyComBox.MouseHover += new System.EventHandler(this.safetyComBox_MouseHover);
            this.safetyComBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.safetyComBox_MouseMove);
            // 
            // secondaryRetComBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.secondaryRetComBox, 5);
            this.secondaryRetComBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.secondaryRetComBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.secondaryRetComBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondaryRetComBox.FormattingEnabled = true;
            this.secondaryRetComBox.ItemHeight = 30;
            this.secondaryRetComBox.Location = new System.Drawing.Point(332, 340);
            this.secondaryRetComBox.Margin = new System.Windows.Forms.Padding(2);
            this.secondaryRetComBox.Name = "secondaryRetComBox";
            this.secondaryRetComBox.Size = new System.Drawing.Size(391, 36);
            this.secondaryRetComBox.TabIndex = 46;
            this.secondaryRetComBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.secondaryRetComBox_DrawItem);
            this.secondaryRetComBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.secondaryRetComBox_MeasureItem);
            this.secondaryRetComBox.SelectedIndexChanged += new System.EventHandler(this.secondaryRetComBox_SelectedIndexChanged);
            this.secondaryRetComBox.TextUpdate += new System.EventHandler(this.secondaryRetComBox_TextUpdate);
            this.secondaryRetComBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SecendorycomboBox_KeyDown);
            this.secondaryRetComBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SecondaryRetcomboBox_MouseDown);
            this.secondaryRetComBox.MouseLeave += new System.EventHandler(this.secondaryRetComBox_MouseLeave);
            this.secondaryRetComBox.MouseHover += new System.EventHandler(this.secondaryRetComBox_MouseHover);
            this.secondaryRetComBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.secondaryRetComBox_MouseMove);
            // 
            // safetyLbl
            // 
            this.safetyLbl.AutoSize = true;
            this.safetyLbl.Location = new System.Drawing.Point(200, 375);
            this.safetyLbl.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.safetyLbl.Name = "safetyLbl";
            this.safetyLbl.Size = new System.Drawing.Size(83, 38);
            this.safetyLbl.TabIndex = 44;
            this.safetyLbl.Text = "Safety Security";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(200, 338);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 37);
            this.label5.TabIndex = 43;
            this.label5.Text = "Secondary Retention";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(200, 301);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 37);
            this.label4.TabIndex = 42;
            this.label4.Text = "Primary Retention";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblComment
            // 
            this.lblComment.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(866, 381);
            this.lblComment.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(97, 25);
            this.lblComment.TabIndex = 55;
            this.lblComment.Text = "Comment";
            // 
            // commentRichTextBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.commentRichTextBox, 5);
            this.commentRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commentRichTextBox.Location = new System.Drawing.Point(1007, 378);
            this.commentRichTextBox.Name = "commentRichTextBox";
            this.tableLayoutPanel1.SetRowSpan(this.commentRichTextBox, 3);
            this.commentRichTextBox.Size = new System.Drawing.Size(329, 92);
            this.commentRichTextBox.TabIndex = 56;
            this.commentRichTextBox.Text = "";
            // 
            // weighttextBox
            // 
            this.weighttextBox.Location = new System.Drawing.Point(1258, 303);
            this.weighttextBox.Margin = new System.Windows.Forms.Padding(2);
            this.weighttextBox.MaxLength = 24;
            this.weighttextBox.Name = "weighttextBox";
            this.weighttextBox.Size = new System.Drawing.Size(68, 30);
            this.weighttextBox.TabIndex = 25;
            // 
            // FrequencytextBox
            // 
            this.FrequencytextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.FrequencytextBox, 3);
            this.FrequencytextBox.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.FrequencytextBox.Location = new System.Drawing.Point(1006, 126);
            this.FrequencytextBox.Margin = new System.Windows.Forms.Padding(2);
            this.FrequencytextBox.Name = "FrequencytextBox";
            this.FrequencytextBox.Size = new System.Drawing.Size(136, 30);
            this.FrequencytextBox.TabIndex = 16;
            // 
            // Frequencylabel
            // 
            this.Frequencylabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Frequencylabel.AutoSize = true;
            this.Frequencylabel.Location = new System.Drawing.Point(862, 134);
            this.Frequencylabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Frequencylabel.Name = "Frequencylabel";
            this.Frequencylabel.Size = new System.Drawing.Size(105, 25);
            this.Frequencylabel.TabIndex = 15;
            this.Frequencylabel.Text = "Frequency";
            // 
            // controllabel
            // 
            this.controllabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.controllabel.AutoSize = true;
            this.controllabel.Location = new System.Drawing.Point(872, 91);
            this.controllabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.controllabel.Name = "controllabel";
            this.controllabel.Size = new System.Drawing.Size(85, 25);
            this.controllabel.TabIndex = 17;
            this.controllabel.Text = "Controls";
            // 
            // addLevelBtn
            // 
            this.addLevelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.addLevelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addLevelBtn.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addLevelBtn.ForeColor = System.Drawing.Color.White;
            this.addLevelBtn.Location = new System.Drawing.Point(778, 172);
            this.addLevelBtn.Name = "addLevelBtn";
            this.addLevelBtn.Size = new System.Drawing.Size(30, 30);
            this.addLevelBtn.TabIndex = 53;
            this.addLevelBtn.Text = "+";
            this.addLevelBtn.UseVisualStyleBackColor = false;
            this.addLevelBtn.Click += new System.EventHandler(this.addLevelBtn_Click);
            // 
            // Levellabel
            // 
            this.Levellabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Levellabel.AutoSize = true;
            this.Levellabel.Location = new System.Drawing.Point(202, 169);
            this.Levellabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Levellabel.Name = "Levellabel";
            this.Levellabel.Size = new System.Drawing.Size(124, 44);
            this.Levellabel.TabIndex = 10;
            this.Levellabel.Text = "Sub Location/Level";
            this.Levellabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Arealabel
            // 
            this.Arealabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Arealabel.AutoSize = true;
            this.Arealabel.Location = new System.Drawing.Point(202, 124);
            this.Arealabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.Arealabel.Name = "Arealabel";
            this.Arealabel.Size = new System.Drawing.Size(123, 45);
            this.Arealabel.TabIndex = 8;
            this.Arealabel.Text = "Location/Area";
            // 
            // addAreaBtn
            // 
            this.addAreaBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.addAreaBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addAreaBtn.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addAreaBtn.ForeColor = System.Drawing.Color.White;
            this.addAreaBtn.Location = new System.Drawing.Point(778, 127);
            this.addAreaBtn.Name = "addAreaBtn";
            this.addAreaBtn.Size = new System.Drawing.Size(30, 30);
            this.addAreaBtn.TabIndex = 52;
            this.addAreaBtn.Text = "+";
            this.addAreaBtn.UseVisualStyleBackColor = false;
            this.addAreaBtn.Click += new System.EventHandler(this.addAreaBtn_Click);
            // 
            // addLocationsBtn
            // 
            this.addLocationsBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.addLocationsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addLocationsBtn.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.addLocationsBtn.ForeColor = System.Drawing.Color.White;
            this.addLocationsBtn.Location = new System.Drawing.Point(778, 87);
            this.addLocationsBtn.Name = "addLocationsBtn";
            this.addLocationsBtn.Size = new System.Drawing.Size(30, 30);
            this.addLocationsBtn.TabIndex = 51;
            this.addLocationsBtn.Text = "+";
            this.addLocationsBtn.UseVisualStyleBackColor = false;
            this.addLocationsBtn.Click += new System.EventHandler(this.addLocationsBtn_Click);
            // 
            // DynamicAcesslabel
            // 
            this.DynamicAcesslabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.DynamicAcesslabel.AutoSize = true;
            this.DynamicAcesslabel.Location = new System.Drawing.Point(827, 169);
            this.DynamicAcesslabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DynamicAcesslabel.Name = "DynamicAcesslabel";
            this.DynamicAcesslabel.Size = new System.Drawing.Size(175, 25);
            this.DynamicAcesslabel.TabIndex = 22;
            this.DynamicAcesslabel.Text = "Dynamic Access";
            this.DynamicAcesslabel.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(827, 338);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 37);
            this.label1.TabIndex = 28;
            this.label1.Text = "Tag/Drawing Ref #";
            // 
            // DrawingRefNoTextBox
            // 
            this.DrawingRefNoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.DrawingRefNoTextBox, 3);
            this.DrawingRefNoTextBox.Location = new System.Drawing.Point(1006, 340);
            this.DrawingRefNoTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.DrawingRefNoTextBox.Name = "DrawingRefNoTextBox";
            this.DrawingRefNoTextBox.Size = new System.Drawing.Size(136, 30);
            this.DrawingRefNoTextBox.TabIndex = 29;
            // 
            // RopeAceeslabel
            // 
            this.RopeAceeslabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.RopeAceeslabel.AutoSize = true;
            this.RopeAceeslabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RopeAceeslabel.Location = new System.Drawing.Point(332, 429);
            this.RopeAceeslabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.RopeAceeslabel.Name = "RopeAceeslabel";
            this.RopeAceeslabel.Size = new System.Drawing.Size(146, 44);
            this.RopeAceeslabel.TabIndex = 26;
            this.RopeAceeslabel.Text = "Rope Access Required";
            // 
            // RopeAceescheckBox
            // 
            this.RopeAceescheckBox.AutoSize = true;
            this.RopeAceescheckBox.Location = new System.Drawing.Point(482, 431);
            this.RopeAceescheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.RopeAceescheckBox.Name = "RopeAceescheckBox";
            this.RopeAceescheckBox.Size = new System.Drawing.Size(16, 17);
            this.RopeAceescheckBox.TabIndex = 27;
            this.RopeAceescheckBox.UseVisualStyleBackColor = true;
            // 
            // canbeRemovedlabel
            // 
            this.canbeRemovedlabel.AutoSize = true;
            this.canbeRemovedlabel.Location = new System.Drawing.Point(502, 429);
            this.canbeRemovedlabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.canbeRemovedlabel.Name = "canbeRemovedlabel";
            this.canbeRemovedlabel.Size = new System.Drawing.Size(98, 44);
            this.canbeRemovedlabel.TabIndex = 30;
            this.canbeRemovedlabel.Text = "|  Escape Route";
            // 
            // labelItemTag
            // 
            this.labelItemTag.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelItemTag.AutoSize = true;
            this.labelItemTag.Location = new System.Drawing.Point(870, 49);
            this.labelItemTag.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelItemTag.Name = "labelItemTag";
            this.labelItemTag.Size = new System.Drawing.Size(89, 25);
            this.labelItemTag.TabIndex = 57;
            this.labelItemTag.Text = "Item Tag";
            // 
            // txtItemTag
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.txtItemTag, 4);
            this.txtItemTag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtItemTag.Location = new System.Drawing.Point(1007, 43);
            this.txtItemTag.Name = "txtItemTag";
            this.txtItemTag.Size = new System.Drawing.Size(246, 30);
            this.txtItemTag.TabIndex = 58;
            // 
            // pictureNameTextBox2
            // 
            this.pictureNameTextBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox2.Multiline = true;
            this.pictureNameTextBox2.Name = "pictureNameTextBox2";
            this.pictureNameTextBox2.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox2.TabIndex = 0;
            // 
            // pictureNameTextBox1
            // 
            this.pictureNameTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pictureNameTextBox1.Location = new System.Drawing.Point(6, 0);
            this.pictureNameTextBox1.Multiline = true;
            this.pictureNameTextBox1.Name = "pictureNameTextBox1";
            this.pictureNameTextBox1.Size = new System.Drawing.Size(100, 35);
            this.pictureNameTextBox1.TabIndex = 0;
            // 
            // pictureNameTextBox3
            // 
            this.pictureNameTextBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox3.Multiline = true;
            this.pictureNameTextBox3.Name = "pictureNameTextBox3";
            this.pictureNameTextBox3.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox3.TabIndex = 0;
            // 
            // pictureNameTextBox4
            // 
            this.pictureNameTextBox4.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox4.Multiline = true;
            this.pictureNameTextBox4.Name = "pictureNameTextBox4";
            this.pictureNameTextBox4.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox4.TabIndex = 0;
            // 
            // pictureNameTextBox5
            // 
            this.pictureNameTextBox5.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox5.Multiline = true;
            this.pictureNameTextBox5.Name = "pictureNameTextBox5";
            this.pictureNameTextBox5.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox5.TabIndex = 0;
            // 
            // pictureNameTextBox6
            // 
            this.pictureNameTextBox6.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox6.Multiline = true;
            this.pictureNameTextBox6.Name = "pictureNameTextBox6";
            this.pictureNameTextBox6.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox6.TabIndex = 0;
            // 
            // pictureNameTextBox7
            // 
            this.pictureNameTextBox7.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox7.Multiline = true;
            this.pictureNameTextBox7.Name = "pictureNameTextBox7";
            this.pictureNameTextBox7.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox7.TabIndex = 0;
            // 
            // pictureNameTextBox8
            // 
            this.pictureNameTextBox8.Location = new System.Drawing.Point(0, 0);
            this.pictureNameTextBox8.Multiline = true;
            this.pictureNameTextBox8.Name = "pictureNameTextBox8";
            this.pictureNameTextBox8.Size = new System.Drawing.Size(100, 22);
            this.pictureNameTextBox8.TabIndex = 0;
            // 
            // IteminventorytabControl
            // 
            this.IteminventorytabControl.Controls.Add(this.itemDetailtabPage);
            this.IteminventorytabControl.Controls.Add(this.InspectiontabPage);
            this.IteminventorytabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IteminventorytabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IteminventorytabControl.Location = new System.Drawing.Point(10, 55);
            this.IteminventorytabControl.Margin = new System.Windows.Forms.Padding(2);
            this.IteminventorytabControl.Name = "IteminventorytabControl";
            this.IteminventorytabControl.SelectedIndex = 0;
            this.IteminventorytabControl.Size = new System.Drawing.Size(1302, 506);
            this.IteminventorytabControl.TabIndex = 0;
            this.IteminventorytabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.ItemDetailstabControl_Selected);
            // 
            // btnAddSafeteySecurings
            // 
            this.btnAddSafeteySecurings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddSafeteySecurings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSafeteySecurings.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSafeteySecurings.ForeColor = System.Drawing.Color.White;
            this.btnAddSafeteySecurings.Location = new System.Drawing.Point(1096, 83);
            this.btnAddSafeteySecurings.Name = "btnAddSafeteySecurings";
            this.btnAddSafeteySecurings.Size = new System.Drawing.Size(36, 34);
            this.btnAddSafeteySecurings.TabIndex = 10;
            this.btnAddSafeteySecurings.Text = "+";
            this.btnAddSafeteySecurings.UseVisualStyleBackColor = false;
            this.btnAddSafeteySecurings.Click += new System.EventHandler(this.btnAddSafeteySecurings_Click);
            // 
            // btnAddPrimary
            // 
            this.btnAddPrimary.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddPrimary.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddPrimary.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddPrimary.ForeColor = System.Drawing.Color.White;
            this.btnAddPrimary.Location = new System.Drawing.Point(1096, 3);
            this.btnAddPrimary.Name = "btnAddPrimary";
            this.btnAddPrimary.Size = new System.Drawing.Size(36, 34);
            this.btnAddPrimary.TabIndex = 6;
            this.btnAddPrimary.Text = "+";
            this.btnAddPrimary.UseVisualStyleBackColor = false;
            this.btnAddPrimary.Click += new System.EventHandler(this.btnAddPrimary_Click);
            // 
            // btnAddSecondary
            // 
            this.btnAddSecondary.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(91)))), ((int)(((byte)(137)))));
            this.btnAddSecondary.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSecondary.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSecondary.ForeColor = System.Drawing.Color.White;
            this.btnAddSecondary.Location = new System.Drawing.Point(1096, 43);
            this.btnAddSecondary.Name = "btnAddSecondary";
            this.btnAddSecondary.Size = new System.Drawing.Size(36, 34);
            this.btnAddSecondary.TabIndex = 7;
            this.btnAddSecondary.Text = "+";
            this.btnAddSecondary.UseVisualStyleBackColor = false;
            this.btnAddSecondary.Click += new System.EventHandler(this.btnAddSecondary_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // InventoryAddEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.IteminventorytabControl);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.addUpdateBtn);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "InventoryAddEditControl";
            this.Padding = new System.Windows.Forms.Padding(10, 5, 10, 10);
            this.Size = new System.Drawing.Size(1322, 619);
            this.Load += new System.EventHandler(this.InventoryAddEditControl_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.InspectiontabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PromptdataGridView)).EndInit();
            this.CondtiontableLayoutPanel.ResumeLayout(false);
            this.CondtiontableLayoutPanel.PerformLayout();
            this.itemDetailtabPage.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tlpArrowToolbar.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            this.PicturetableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itempictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItempictureBox8)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.IteminventorytabControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
