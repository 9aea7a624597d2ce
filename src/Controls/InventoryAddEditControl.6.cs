/*
 * Adds, edits or copies one inspection inventory item through a tabbed form. On load it shows or
 * hides fields according to an organization setting string and fills the option combo boxes from
 * local SQLite-backed DAL classes. When mitemId is positive it reads the stored item into _ispM,
 * and EditFormLoaded pushes that item's values into the controls. The save button checks the form,
 * copies control values back into _ispM, may create a standard through SaveStandard, writes the
 * item and its pictures locally, then loads inspection prompts and opens the inspection tab. _ispM
 * is the one model that load, edit and save all share, and mitemId, editMode and isCopy are read
 * during Load, so they must be set before the control is shown.
 */
using IxsaVo.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IxsaVo.CustomEventArgs;
using IxsaVo.DataModel;
using IxsaVo.DAL;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using static IxsaVo.DAL.InspectionResults;
using MessageBox = System.Windows.Forms.MessageBox;


namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        #region Properties

        public delegate void UpdateDelegate();
        public event UpdateDelegate loadItemInventoryGridDataEventHandler;

        private ItemType _itemType = new ItemType();
        private Standard _standard = new Standard();
        private InspectionZones _inspZone = new InspectionZones();
        private InspectionAreas _inspArea = new InspectionAreas();
        private InspectionLevels _insplevel = new InspectionLevels();
        private PrimarySecuring _pSec = new PrimarySecuring();
        private SecondarySecuring _sSec = new SecondarySecuring();
        private InspectionPrompt _prompt = new InspectionPrompt();
        /// <summary>
        /// Item DAL used to read an item for editing, to check for duplicate refs and to insert or
        /// update the item row.
        /// </summary>
        private Inspection_Items _item = new Inspection_Items();
        private Inspection_Item_Pictures _itemPic = new Inspection_Item_Pictures();
        private InspectionResults _inspRes = new InspectionResults();
        /// <summary>
        /// Working model of the item. It is filled from the database when an item is opened,
        /// overwritten from the controls on save, and passed as the sender of OnAddEdit.
        /// </summary>
        private Inspection_ItemsModel _ispM = new Inspection_ItemsModel();

        private InspectionCondition inspectionConditionDAL = new InspectionCondition();


        private InspectionDataModel _inspectionDataModel = new InspectionDataModel();


        /// <summary>
        /// These static fields belong to the class, so every instance of the control shares a
        /// single value rather than holding one per form.
        /// </summary>
        public static int mInspectionResultId;

        public static int? inspectionResultId;

        public static int? itemId;

        public static int mItemId;

        /// <summary>
        /// Local id of the item to open. Load fetches and fills the form only when it is above
        /// zero; zero or less leaves an empty form for a new item.
        /// </summary>
        public int mitemId;

        protected Thread getImageThread;
        /// <summary>
        /// Read once in Load; when true the auto-generate check box is disabled.
        /// </summary>
        public bool editMode = false;
        /// <summary>
        /// When true, EditFormLoaded turns the loaded item into a new copy instead of editing it in
        /// place.
        /// </summary>
        public bool isCopy = false;

        // Up buttons collection
        private Button[] _btnUps;

        // Down buttons collection
        private Button[] _btnDowns;

        /// <summary>
        /// Parallel array to hold each Label per slot (1..8)
        /// </summary>
        private Label[] _picorderLabels = new Label[8];

        /// <summary>
        /// Tracks which slot is selected (0..7). Default -1 when none selected.
        /// </summary>
        private int _selectedPhotoIndex = -1;

        /// <summary>
        /// Item type id of the item loaded in EditFormLoaded, captured before the item type box is
        /// set.
        /// </summary>
        private int ItemType_OldValue = 0;

        private int _highlightedRowIndex = -1;



        // ------------------- Win32 API to close a message box automatically -------------------
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// FindWindow and SendMessage are used together by ShowTimedMessageBox to locate a message
        /// box by its caption and close it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Standard Win32 message value asking a window to close, as if its close button were
        /// pressed.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;

        public static int _inspectionPromptId;
        public static int _minspectionPromptId;

        #endregion

        #region Controls

        private IContainer components = null;
        private Button addUpdateBtn;
        private OpenFileDialog openFileDialog;
        private Panel panel1;
        private Label itemInventoryheaderlabel;
        private Button backBtn;
        private Label PrimaryRetentionlabel;
        private Button btnAddSafeteySecurings;
        private Button btnAddPrimary;
        private ComboBox PrimaryRetentioncomboBox;
        private Label secondaryretentionlabel;
        private ComboBox SecondoryRetentioncomboBox;
        private Label Safteylabel;
        private Button btnAddSecondary;
        private TextBox safteySecuritytextBox;
        private TabPage InspectiontabPage;
        private DataGridView PromptdataGridView;
        private TableLayoutPanel CondtiontableLayoutPanel;
        private Label Condtionlabel;
        public ComboBox ConditionCombox;
        private TabPage itemDetailtabPage;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btnAddSecondarySecuring;
        private Button btnAddPrimarySecuring;
        private Label safetyLbl;
        private Label label5;
        private Label label4;
        private Label label3;
        private CheckBox DynamicAcesscheckBox;
        private Label DynamicAcesslabel;
        private Label Heightlabel;
        private CheckBox RopeAceescheckBox;
        private TextBox HeighttextBox;
        private Label canbeRemovedlabel;
        private Label label2;
        private Label ItemTypelabel;
        private Button btnAddStandard;
        private TextBox weighttextBox;
        private ComboBox StandardcomboBox;
        private Label label1;
        private Button btnAddItemType;
        private Label standardlabel;
        private Label Zonelabel;
        private Label weightlabel;
        private Label Arealabel;
        private Label Reflabel;
        private Label Levellabel;
        private ComboBox levelcomboBox;
        private DateTimePicker FrequencytextBox;
        private Label Frequencylabel;
        private Label controllabel;
        private TableLayoutPanel PicturetableLayoutPanel;
        private PictureBox itempictureBox2;
        private PictureBox ItempictureBox1;
        private PictureBox ItempictureBox3;
        private PictureBox ItempictureBox4;
        private PictureBox ItempictureBox5;
        private PictureBox ItempictureBox6;
        private PictureBox ItempictureBox7;
        private PictureBox ItempictureBox8;
        public TabControl IteminventorytabControl;
        private Button addLocationsBtn;
        private Button btnAddSafety;
        private Button addAreaBtn;
        private TextBox DrawingRefNoTextBox;
        private ImageList imageList1;
        private TextBox pictureNameTextBox1;
        private TextBox pictureNameTextBox2;
        private TextBox pictureNameTextBox3;
        private TextBox pictureNameTextBox4;
        private TextBox pictureNameTextBox5;
        private TextBox pictureNameTextBox6;
        private TextBox pictureNameTextBox7;
        private TextBox pictureNameTextBox8;
        private Label lblComment;
        private RichTextBox commentRichTextBox;
        private Label lblref;
        private Button btnAddReference;
        private DataGridViewTextBoxColumn inspectionpromptID;
        private DataGridViewTextBoxColumn Prompt;
        private DataGridViewButtonColumn Pass;
        private DataGridViewButtonColumn Fail;
        private DataGridViewButtonColumn Na;
        private DataGridViewTextBoxColumn Results;
        private DataGridViewTextBoxColumn mins_res_ID;
        private DataGridViewTextBoxColumn ins_res_ID;
        private DataGridViewTextBoxColumn mInspectionpromptID;
        private ComboBox primaryRetCombBox;
        private ComboBox ReferencecomboBox;
        private ComboBox itemTypecomboBox;
        private CheckBox canbeRemovedcheckBox;
        private ComboBox ZonecomboBox;
        private ComboBox AreacomboBox;
        private ComboBox controlcomboBox;
        private TableLayoutPanel tableLayoutPanel2;
        private TextBox ReftextBox;
        private CheckBox chkAutoGenerate;
        private ComboBox safetyComBox;
        private ComboBox secondaryRetComBox;
        private Button addLevelBtn;
        private Label RopeAceeslabel;
        private Panel pnlLeft;
        private Panel pnlPictures;
        private Label labelItemTag;
        private TextBox txtItemTag;
        private ErrorProvider errorProvider1;
        private Button btnUp1;
        private Button btnDown1;
        private TableLayoutPanel tlpArrowToolbar;

        #endregion


        public event EventHandler OnCancel;
        /// <summary>
        /// Raised after a successful save, with _ispM as the sender and null event args.
        /// </summary>
        public event EventHandler OnAddEdit;


        /// <summary>
        /// Only designer setup runs here; data loading waits for the Load event, so fields assigned
        /// after construction are honoured.
        /// </summary>
        public InventoryAddEditControl()
        {
            InitializeComponent();
        }

        private void InventoryAddEditControl_Load(object sender, EventArgs e)
        {

            SetupGridFormatting();
            InitializeOrderLabels();

            // The reference handler is detached while the lists are filled and any stored item is
            // pushed into the form, then reattached at the end of Load, so filling
            // ReferencecomboBox and setting its text do not run the handler.
            this.ReferencecomboBox.SelectedIndexChanged -= new System.EventHandler(this.ReferencecomboBox_SelectedIndexChanged_1);

            //Wire up every key input and focus validation event
            HeighttextBox.KeyPress += TextBox_Double_KeyPress;
            // Both numeric boxes share the same key and validation handlers; their text is parsed
            // again with the current culture when saving.
            HeighttextBox.Validating += TextBox_Double_Validating;

            weighttextBox.KeyPress += TextBox_Double_KeyPress;
            weighttextBox.Validating += TextBox_Double_Validating;

            // Check Organization Settings and adjust ui
            string currentSettings = new OrganizationSettingDAL().Get();
            // Exact, case-sensitive string comparison; any other value, including null, takes the
            // default branch. Each of the three branches sets the same eleven controls, so the
            // result does not depend on earlier visibility.
            if (currentSettings == "SolnoLor")
            {
                // This setting hides standard, safety and item tag inputs and shows the reference
                // code picker instead.
                standardlabel.Visible = false;
                StandardcomboBox.Visible = false;
                btnAddStandard.Visible = false;
                safetyLbl.Visible = false;
                safetyComBox.Visible = false;
                btnAddSafety.Visible = false;
                labelItemTag.Visible = false;
                txtItemTag.Visible = false;
                lblref.Visible = true;
                ReferencecomboBox.Visible = true;
                btnAddReference.Visible = true;
            }
            else if (currentSettings == "Calvevik")
            {
                // This setting shows standard, safety and item tag and hides the reference code
                // picker.
                standardlabel.Visible = true;
                StandardcomboBox.Visible = true;
                btnAddStandard.Visible = true;
                safetyLbl.Visible = true;
                safetyComBox.Visible = true;
                btnAddSafety.Visible = true;
                lblref.Visible = false;
                ReferencecomboBox.Visible = false;
                btnAddReference.Visible = false;
                labelItemTag.Visible = true;
                txtItemTag.Visible = true;
            }
            else
            {
                // Default visual properties
                standardlabel.Visible = true;
                StandardcomboBox.Visible = true;
                btnAddStandard.Visible = true;
                safetyLbl.Visible = true;
                safetyComBox.Visible = true;
                btnAddSafety.Visible = true;
                lblref.Visible = false;
                labelItemTag.Visible = false;
                txtItemTag.Visible = false;
                ReferencecomboBox.Visible = false;
                btnAddReference.Visible = false;
            }

            // AllowDrop only lets drag events reach each of the eight slots; a slot still needs
            // drag handlers to accept dropped data.
            ItempictureBox1.AllowDrop = true;
            itempictureBox2.AllowDrop = true;
            ItempictureBox3.AllowDrop = true;
            ItempictureBox4.AllowDrop = true;
            ItempictureBox5.AllowDrop = true;
            ItempictureBox6.AllowDrop = true;
            ItempictureBox7.AllowDrop = true;
            ItempictureBox8.AllowDrop = true;
            
            // All eight slots share one paint handler, which tells the slots apart by its sender.
            ItempictureBox1.Paint += ItempictureBox_Paint;
            itempictureBox2.Paint += ItempictureBox_Paint;
            ItempictureBox3.Paint += ItempictureBox_Paint;
            ItempictureBox4.Paint += ItempictureBox_Paint;
            ItempictureBox5.Paint += ItempictureBox_Paint;
            ItempictureBox6.Paint += ItempictureBox_Paint;
            ItempictureBox7.Paint += ItempictureBox_Paint;
            ItempictureBox8.Paint += ItempictureBox_Paint;

            // Disable auto-generate when in edit mode
            chkAutoGenerate.Enabled = editMode ? false : true;

            this.AllowDrop = true;

            itemInventoryheaderlabel.Text = "Item Details";

            // Starts each load with a fresh inspection data model.
            _inspectionDataModel = new InspectionDataModel();
            
            // Option lists are filled before EditFormLoaded, because it selects stored values by
            // id or text inside these lists and a selection can only match items already present.
            GetInspectionConditions();
            GetItemTypeOptionSetToSqlite();
            GetRefCodeOptionSet();
            GetZoneOptionSetToSqlite();
            GetPrimarySecuringOptionSetToSqlite();
            GetSafetySecurings();
            GetSecondarySecuringOptionSetToSqlite();
            // The inspection tab starts hidden; it is added back when an existing item is opened
            // for edit, or after the first successful save.
            IteminventorytabControl.TabPages.Remove(this.InspectiontabPage);
            if (mitemId > 0)
            {
                // If no item is found, _ispM becomes null and EditFormLoaded is skipped, so the
                // form stays empty.
                _ispM = _item.GetEditItemInventory(mitemId);

                if (_ispM != null) { EditFormLoaded(); }
            }
            
            // Reattached only now, after all programmatic changes to the reference box are done.
            ReferencecomboBox.SelectedIndexChanged += ReferencecomboBox_SelectedIndexChanged_1;

            // Picture slot setup runs after any stored item has been pushed into the form.
            SetupPictureNameTextBoxes();
            LoadPictureComments();
            ShowPictureCommentBoxes();
            RefreshOrderLabels();
        }

        /// <summary>
        /// Creates a standard from the text typed in StandardcomboBox, under the standard type
        /// looked up by the name "Drops Reliable Securing", and ties it to the item type held in
        /// _ispM. The row is written locally first and pushed to the server only when the insert
        /// returns a positive id and a connection is found. It returns the standard re-read by name
        /// and the model's local id, or null when anything inside the try throws.
        /// </summary>
        private StandardModel SaveStandard()
        {
            StandardTypeModel standardType = new StandardType().Get("Drops Reliable Securing");
            StandardModel newStandard = new StandardModel()
            {
                ItemtypeID = _ispM.ItemTypeID,
                mItemtypeID = _ispM.mItemTypeID,
                Name = StandardcomboBox.Text,
                Standardtypeid = standardType.StandardID,
                StandardTypeName = standardType.StandardName,
            };
            try
            {
                // Local insert or update; the returned id decides whether a sync is attempted.
                int mstdId = new Standard().InsertUpdateStandardSqlite(newStandard);
                // Offline, or when the insert reports no id, the standard stays local only.
                if (mstdId > 0 && InternetConnection.CheckForInternetConnection() == true)
                {
                    // Sync takes a list, so the single new standard is wrapped as a one-element
                    // request list; creator and modifier are sent both as ids and as UserInfo
                    // objects carrying only the id.
                    List<StandardRequestModel> standards = new List<StandardRequestModel>();
                    standards.Add(new StandardRequestModel()
                    {
                        StandardID = newStandard.StandardID,
                        Standardtypeid = newStandard.Standardtypeid,
                        StandardTypeName = newStandard.StandardTypeName,
                        Name = newStandard.Name,
                        ItemtypeID = newStandard.ItemtypeID,
                        ItemTypeName = newStandard.ItemTypeName,
                        CreatedOn = newStandard.CreatedOn,
                        ModifiedOn = newStandard.ModifiedOn,
                        SyncId = Convert.ToInt32(newStandard.SyncId),
                        CreatedBy = new UserInfo() { Id = newStandard.CreatedById },
                        ModifiedBy = new UserInfo() { Id = newStandard.ModifiedById },
                        CreatedById = newStandard.CreatedById,
                        ModifiedById = newStandard.ModifiedById
                    });
                    new Standard().Sync(standards);
                }
                // Re-read so the caller gets the stored copy, including the server StandardID when
                // one has been assigned.
                newStandard = new Standard().GetStandardModel(newStandard.Name, newStandard.mStandardID);
                return newStandard;
            }
            catch (Exception)
            {
                // Null tells addUpdateBtn_Click to keep the item's existing standard ids.
                return null;
            }
        }

        /// <summary>
        /// Checks the form in a fixed order (ref present, ref unique, required drop-downs chosen,
        /// at least one picture) and shows the first failing message. It then copies every control
        /// into _ispM and saves the item, its pictures and its prompts. No branch returns early, so
        /// both buttons are re-enabled at the end unless an exception escapes.
        /// </summary>
        private void addUpdateBtn_Click(object sender, EventArgs e)
        {
            // Both buttons are disabled while saving so a second click cannot start another save
            // or leave mid-save.
            backBtn.Enabled = false;
            addUpdateBtn.Enabled = false;

            // Check Organization Settings
            string currentSettings = new OrganizationSettingDAL().Get();

            //if reference number is not add in the text field
            if (string.IsNullOrWhiteSpace(ReftextBox.Text))
            {
                // Nothing is saved; execution falls through to re-enabling the buttons.
                MessageBox.Show("Ref No is required!");
            }
            else
            {
                // The ref values are copied into the model before the duplicate check, so they
                // stay in _ispM even if a later check fails.
                _ispM.ReferenceNo = ReftextBox.Text;
                _ispM.DrawingRefNo = DrawingRefNoTextBox.Text;
                //If duplicate entry found
                if (_item.IsduplicateItemInspectionsSqlite(_ispM.mItemId, _ispM.ReferenceNo))
                {
                    // The check is given the item's local id together with the entered ref.
                    MessageBox.Show("Ref no already exists.");
                }
                //else if any of the required combobox has not been populated
                else if (!((itemTypecomboBox.SelectedIndex > 0) && (ZonecomboBox.SelectedIndex > 0) && (AreacomboBox.SelectedIndex > 0) && (levelcomboBox.SelectedIndex > 0)) || (controlcomboBox.SelectedIndex <= -1))
                {
                    // Item type, zone, area and level count as chosen only above index 0, while
                    // control only needs some selection (index 0 or more). For example, zone left
                    // at index 0 fails, and control at index -1 fails.
                    MessageBox.Show("ItemType, Zone, Area, level and Controls DropDowns are required");
                }
                else if (_ispM.Inspection_Item_Pictures == null || _ispM.Inspection_Item_Pictures.Count <= 0)
                {
                    // The picture list is built by the picture slots; a new item or a copy starts
                    // without any pictures.
                    MessageBox.Show("Please add at least 1 picture");
                }
                else
                {
                    //Add reference code
                    if (ReferencecomboBox.SelectedIndex > 0)
                    {
                        // When no reference code is chosen, any code already held in _ispM is kept
                        // unchanged.
                        _ispM.ReferenceCode = ReferencecomboBox.Text;
                    }

                    //Copy ItemType value to model
                    _ispM.mItemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                    // Check if standard needs to be added/updated.
                    if (StandardcomboBox.SelectedIndex > 0)
                    {
                        // Without a list selection, the previous mStandardId stays. For a new item
                        // with typed text, SelectedIndex is -1 and the id is null, so SaveStandard
                        // creates a standard. When editing an item that already has a standard,
                        // typed text creates nothing because the id is non-zero.
                        _ispM.mStandardId = Convert.ToInt32(StandardcomboBox.SelectedValue);
                    }
                    // A missing local id sends the current standard text to SaveStandard. This
                    // means typing a new standard name creates a new standard record.
                    if (_ispM.mStandardId == 0 || _ispM.mStandardId == null)
                    {
                        // Valid New Standard
                        StandardModel newStandard = SaveStandard();
                        // On a null result the item is saved with whatever standard ids it already
                        // had.
                        if (newStandard != null)
                        {
                            _ispM.StandardId = newStandard.StandardID;
                            _ispM.mStandardId = newStandard.mStandardID;
                        }
                    }

                    //Copy zone level data to the model before saving
                    _ispM.mLevelId = Convert.ToInt32(levelcomboBox.SelectedValue);
                    // SelectedItem is not null here, because the check above needs control index 0
                    // or more.
                    _ispM.Control = controlcomboBox.SelectedItem.ToString();
                    
                    // Blank or unparsable text leaves the model's previous height.
                    // NumberStyles.Any with the current culture accepts group separators, currency
                    // symbols and exponents; for example, "1,5" gives 1.5 under a comma-decimal
                    // culture.
                    if(!String.IsNullOrWhiteSpace(HeighttextBox.Text))
                    {
                        double height;
                        if (double.TryParse(HeighttextBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out height))
                        {
                            _ispM.Height = height;
                        }
                    }

                    // Same parse rules as height; a failed parse keeps the earlier weight.
                    if (!String.IsNullOrWhiteSpace(weighttextBox.Text))
                    {
                        double weight;
                        if (double.TryParse(weighttextBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out weight))
                        {
                            _ispM.Weight = weight;
                        }
                    }
                    // An empty comment or tag box leaves the value the model already held.
                    if (!String.IsNullOrWhiteSpace(commentRichTextBox.Text)) { _ispM.Comments = commentRichTextBox.Text; }
                    if (!String.IsNullOrWhiteSpace(txtItemTag.Text)) { _ispM.ItemTag = txtItemTag.Text; }
                    _ispM.RopeAccessRequired = RopeAceescheckBox.Checked;
                    _ispM.DynamicDropAccess = DynamicAcesscheckBox.Checked;
                    _ispM.CanItemBeRemoved = canbeRemovedcheckBox.Checked;
                    // Index 0 or -1 stores null; otherwise the item's display text is stored, not
                    // its id. For example, a retention chosen at index 2 stores that entry's text.
                    _ispM.PrimaryRetention = primaryRetCombBox.SelectedIndex <= 0 ? null : primaryRetCombBox.GetItemText(primaryRetCombBox.SelectedItem);
                    _ispM.SecondaryRetention = secondaryRetComBox.SelectedIndex <= 0 ? null : secondaryRetComBox.GetItemText(secondaryRetComBox.SelectedItem);
                    _ispM.Saftey = safetyComBox.SelectedIndex <= 0 ? null : safetyComBox.GetItemText(safetyComBox.SelectedItem);
                    // Every save through this form marks the item as existing.
                    _ispM.Status = "Existing";
                    _ispM.InspectionFrequency = FrequencytextBox.Value;
                    // With no condition chosen, the item is saved as "Acceptable".
                    if (ConditionCombox.SelectedIndex >= 0)
                    {
                        _ispM.Condition = ConditionCombox.Text;
                    }
                    else
                    {
                        _ispM.Condition = "Acceptable";
                    }
                    

                    //Save or Update the Item Inspection
                    int itemId = _item.AddUpdateInspectionItemsSqlite(_ispM);
                    // -1 means the item was not saved; no message is shown and the rest of the
                    // save is skipped. The local itemId here hides the static field of the same
                    // name.
                    if (itemId != -1)
                    {
                        // The new local id, and the server item id from the model, are stamped on
                        // every picture so the pictures link to this item.
                        _ispM.mItemId = itemId;
                        foreach (Inspection_Item_PicturesModel ipic in _ispM.Inspection_Item_Pictures)
                        {
                            ipic.mItemId = itemId;
                            ipic.ItemId = _ispM.ItemId;
                        }
                        // Picture comments are matched by position: picture 0 takes text box 1 and
                        // so on up to picture 7 and box 8. Pictures past the eighth keep their own
                        // comments.
                        if(_ispM.Inspection_Item_Pictures.Count > 0)
                        {
                            // Save Comments to images
                            if(_ispM.Inspection_Item_Pictures != null)
                            {
                                if(_ispM.Inspection_Item_Pictures.Count > 0)
                                    _ispM.Inspection_Item_Pictures[0].Comments = pictureNameTextBox1.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 1)
                                    _ispM.Inspection_Item_Pictures[1].Comments = pictureNameTextBox2.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 2)
                                    _ispM.Inspection_Item_Pictures[2].Comments = pictureNameTextBox3.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 3)
                                    _ispM.Inspection_Item_Pictures[3].Comments = pictureNameTextBox4.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 4)
                                    _ispM.Inspection_Item_Pictures[4].Comments = pictureNameTextBox5.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 5)
                                    _ispM.Inspection_Item_Pictures[5].Comments = pictureNameTextBox6.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 6)
                                    _ispM.Inspection_Item_Pictures[6].Comments = pictureNameTextBox7.Text;
                                if (_ispM.Inspection_Item_Pictures.Count > 7)
                                    _ispM.Inspection_Item_Pictures[7].Comments = pictureNameTextBox8.Text;
                            }
                            // The picture list is replaced by the list the DAL returns.
                            _ispM.Inspection_Item_Pictures = _itemPic.AddUpdateInspectionItemPicturesSqlite(_ispM.Inspection_Item_Pictures);
                        }

                        // These casts run whether or not a placeholder is selected. They assume
                        // each combo box holds OptionSet items; if a box has no selected item,
                        // the id is taken as 0.
                        int primarySecuringId = (primaryRetCombBox.SelectedItem as OptionSet)?.Id ?? 0;
                        int secondarySecuringId = (secondaryRetComBox.SelectedItem as OptionSet)?.Id ?? 0;
                        int safetyTypeId = (safetyComBox.SelectedItem as OptionSet)?.Id ?? 0;
                        // Prompts are loaded for the saved item type and the three securing ids
                        // read above.
                        GetPromptsToSqlite(_ispM.mItemTypeID, primarySecuringId, secondarySecuringId, safetyTypeId);

                        // Added only when the details tab is the sole page, so repeated saves do
                        // not add the inspection tab twice.
                        if (IteminventorytabControl.TabPages.Count == 1)
                        {
                            IteminventorytabControl.TabPages.Add(this.InspectiontabPage);
                        }

                        // Both messages block until the user closes them or the two-second timer
                        // closes them.
                        if (!InternetConnection.CheckForInternetConnection())
                            ShowTimedMessageBox("Record saved locally. If an internet connection is available, the record will be automatically synchronized with the server, or you can manually sync it when online.", "Information", 2000); // auto closes after 2 seconds
                        else
                            ShowTimedMessageBox("Record saved ...", "Information", 2000); // auto closes after 2 seconds

                        // After saving, the inventory grid is reloaded, the inspection tab (index
                        // 1, which exists by now) is shown, and listeners are told through
                        // OnAddEdit. The UI thread then sleeps one second and the button is
                        // relabelled, while _ispM keeps the saved local id for the next click.
                        loadItemInventoryGrid();
                        IteminventorytabControl.SelectedIndex = 1;
                        OnAddEdit?.Invoke(_ispM, null);
                        System.Threading.Thread.Sleep(1000);
                        this.addUpdateBtn.Text = "Update";
                    }
                }
            }
            addUpdateBtn.Enabled = true;
            backBtn.Enabled = true;
        }

        // Method to show a message box that automatically closes after a specified timeout
        private void ShowTimedMessageBox(string text, string caption, int timeout)
        {
            // A Windows Forms timer ticks on the UI thread, and MessageBox.Show runs a modal
            // message loop, so the Tick still fires while the box is open. Tick posts WM_CLOSE to
            // the window found by caption, which ends the Show call. For example, with a timeout
            // of 2000 the box closes after about two seconds unless the user closes it first.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = timeout; // e.g., 3000 ms = 3 seconds
            timer.Tick += (s, e) =>
            {
                // The box is found by its caption, so any other top-level window with the same
                // title could be closed instead. Once the user has closed the box, the timer is
                // stopped and nothing is sent.
                IntPtr hWnd = FindWindow(null, caption);
                if (hWnd != IntPtr.Zero)
                {
                    SendMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
                timer.Stop();
            };
            timer.Start();
            // Blocks until the box closes by either route; the dialog result is ignored.
            System.Windows.Forms.MessageBox.Show(text, caption);
            // Stops the timer when the user closed the box before the first tick.
            timer.Stop();
        }


        /// <summary>
        /// Changing the area always empties the level list first. A real area (index above 0) loads
        /// its levels; the placeholder or no selection instead reloads the area list for the
        /// current zone.
        /// </summary>
        private void AreacomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            levelcomboBox.DataSource = null;
            if (AreacomboBox.SelectedIndex > 0 )
            {
                int mAreaID = Convert.ToInt32(AreacomboBox.SelectedValue);
                GetLevelOptionSetToSqlite(mAreaID);
            }
            else
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                GetAreaOptionSetToSqlite(zoneId);
            }
        }


        /// <summary>
        /// Only when the level box has no selection at all, for example after its list was emptied,
        /// is it refilled from the area currently selected.
        /// </summary>
        private void LevelcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (levelcomboBox.SelectedIndex < 0 )
            {
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                GetLevelOptionSetToSqlite(areaId);
            }
        }

        /// <summary>
        /// Pushes _ispM into the controls. In copy mode it first turns the item into a new record:
        /// it clears the ids, makes the ref unique and drops the pictures. In edit mode it keeps
        /// the ids, adds the inspection tab, loads prompts and shows the stored pictures. Lists are
        /// filled before each selection is made, because every selection is matched against the
        /// items already in its list.
        /// </summary>
        private void EditFormLoaded()
        {
            //Get the Prompts for the item type
            //also to see if the ItemType combobox is changed after loading
            int primarySecuringId = Convert.ToInt32(primaryRetCombBox.SelectedValue);
            int secondarySecuringId = Convert.ToInt32(SecondoryRetentioncomboBox.SelectedValue);
            int safetyTypeId = Convert.ToInt32(safetyComBox.SelectedValue);
            int? editItemId;

            //Check for Copy mode
            if (isCopy == false)
            {
                // Edit mode keeps the server item id and relabels the save button.
                editItemId = _ispM.ItemId;
                addUpdateBtn.Text = "Update";
            }
            else
            {
                // Copy mode clears the local and server ids and gives the ref a "(copied)" suffix.
                editItemId = null;
                _ispM.mItemId = 0;
                _ispM.ReferenceNo = _ispM.ReferenceNo + "(copied)";
                int counter = 0; bool Isduplicate = true;
                // Appends "(copied)" until no row has the ref. For example, "A1" becomes
                // "A1(copied)", and if that exists too, "A1(copied)(copied)". Single quotes are
                // doubled before the ref is placed in the query text.
                while(Isduplicate)
                {
                    counter=Convert.ToInt32(DALSQLite.GetSaclar("SELECT count(*) FROM Inspection_Items WHERE ReferenceNo = '" + _ispM.ReferenceNo.Replace("'", "''") + "'", null));
                    if (counter > 0)
                        _ispM.ReferenceNo = _ispM.ReferenceNo + "(copied)";
                    else 
                        Isduplicate = false;
                }
                //Item Id should be reset to zero.
                _ispM.ItemId = 0;
            }


            // This overrides the zero set above, so in copy mode ItemId ends as null.
            _ispM.ItemId = editItemId;

            ItemType_OldValue = _ispM.mItemTypeID;
            itemTypecomboBox.SelectedValue = _ispM.mItemTypeID;
            // Standards for the item type are loaded here so the standard selection below has
            // items to match.
            GetIStandardOptionSetToSqlite(_ispM.mItemTypeID);
            // A copy gets the inspection tab only after its first save.
            if (isCopy == false)
            {
                IteminventorytabControl.TabPages.Add(this.InspectiontabPage);
            }
            // Zone, area and level lists are filled in that order before their values are
            // selected. Level is selected last, because a change of area selection handled by
            // AreacomboBox_SelectedIndexChanged empties and refills the level list.
            GetZoneOptionSetToSqlite();
            GetAreaOptionSetToSqlite(_ispM.mZoneID);
            GetLevelOptionSetToSqlite(_ispM.mAreaId);
            ZonecomboBox.SelectedValue = _ispM.mZoneID;
            AreacomboBox.SelectedValue = _ispM.mAreaId;
            txtItemTag.Text = _ispM.ItemTag; ;
            commentRichTextBox.Text = _ispM.Comments;
            if (_ispM.mStandardId != null)
            {
                StandardcomboBox.SelectedValue = _ispM.mStandardId;
            }
            // When the stored standard id is null or matches no item, the box falls back to the
            // fixed text "Drops Reliable Securing Rev 04".
            if (StandardcomboBox.SelectedValue == null)
            {
                StandardcomboBox.Text = "Drops Reliable Securing Rev 04";
            }
            levelcomboBox.SelectedValue = _ispM.mLevelId;
            ReftextBox.Text = _ispM.ReferenceNo;
            txtItemTag.Text = _ispM.ItemTag;
            ReferencecomboBox.Text = _ispM.ReferenceCode;
            DrawingRefNoTextBox.Text = _ispM.DrawingRefNo;
            commentRichTextBox.Text = _ispM.Comments;
            txtItemTag.Text = _ispM.ItemTag;
            // Matched against the combo's items; a stored value not in the list leaves the box
            // without a selection.
            controlcomboBox.SelectedItem = _ispM.Control;
            // ToString uses the current culture, the same culture the save parses with, so the
            // values come back as the numbers that were stored.
            HeighttextBox.Text = _ispM.Height.ToString();
            weighttextBox.Text = _ispM.Weight.ToString();
            RopeAceescheckBox.Checked = _ispM.RopeAccessRequired;
            DynamicAcesscheckBox.Checked = _ispM.DynamicDropAccess;
            canbeRemovedcheckBox.Checked = _ispM.CanItemBeRemoved;
            FrequencytextBox.Text = _ispM.InspectionFrequency.ToString();
            // FindString makes a case-insensitive prefix match and returns the first hit, or -1,
            // which clears the selection. For example, "Clamp" selects an entry "Clamp bracket" if
            // that comes first.
            if (_ispM.PrimaryRetention != null) primaryRetCombBox.SelectedIndex = primaryRetCombBox.FindString(_ispM.PrimaryRetention);
            if (_ispM.SecondaryRetention != null) secondaryRetComBox.SelectedIndex = secondaryRetComBox.FindString(_ispM.SecondaryRetention);
            safteySecuritytextBox.Text = _ispM.Saftey;
            safetyComBox.Text = _ispM.Saftey;
            // The securing ids are read again from the boxes now that the stored retention texts
            // are selected.
            primarySecuringId = (primaryRetCombBox.SelectedItem as OptionSet)?.Id ?? 0;
            secondarySecuringId = (secondaryRetComBox.SelectedItem as OptionSet)?.Id ?? 0;
            safetyTypeId = (safetyComBox.SelectedItem as OptionSet)?.Id ?? 0;
            // A copy loads its prompts only after it is saved.
            if (isCopy == false)
            {
                GetPromptsToSqlite(_ispM.mItemTypeID, primarySecuringId, secondarySecuringId, safetyTypeId);
            }
            ConditionCombox.Text = _ispM.Condition;
            //Load pictures from disc for View and Edit mode
            if (isCopy == true)
            {
                // A copy keeps only the first picture slot visible and an empty picture list, so
                // at least one new picture must be added before the save check passes.
                if (_ispM.Inspection_Item_Pictures != null) 
                { _ispM.Inspection_Item_Pictures.Clear(); }
                itempictureBox2.Visible = false;
                ItempictureBox3.Visible = false;
                ItempictureBox4.Visible = false;
                ItempictureBox5.Visible = false;
                ItempictureBox6.Visible = false;
                ItempictureBox7.Visible = false;
                ItempictureBox8.Visible = false;
            }
            else
            {
                // In edit mode the stored pictures are shown in their slots.
                ShowPictures();
            }
            
            
        }

    }
}
