/*
 * Provides the add and edit screen for one inventory item. On load it picks which fields to show
 * from the stored organization setting and fills the option lists from the local database. When
 * mitemId is positive, it also loads that item into _editItemInventoryModel. The add/update button
 * checks the form, copies the control values into that same model, and saves the item and then its
 * pictures locally. It then loads inspection prompts for the chosen item type and securings, shows
 * the inspection tab and raises OnAddEdit. Area and level lists are chained: an area choice
 * reloads levels, and clearing the area reloads areas through a reentrancy guard.
 */
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IxsaVo.RequestModel;
using IxsaVo.DataModel;
using IxsaVo.Common;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        #region Declarations
        /// <summary>
        /// Data-access helpers are created once with the control and reused by its handlers. _item
        /// saves and looks up items, and _itemPic saves their pictures.
        /// </summary>
        ItemType _itemType = new ItemType();
        Standard _standard = new Standard();
        InspectionZones _inspZone = new InspectionZones();
        InspectionAreas _inspArea = new InspectionAreas();
        InspectionLevels _insplevel = new InspectionLevels();
        PrimarySecuring _pSec = new PrimarySecuring();
        SecondarySecuring _sSec = new SecondarySecuring();
        InspectionPrompt _prompt = new InspectionPrompt();
        Inspection_Items _item = new Inspection_Items();
        Inspection_Item_Pictures _itemPic = new Inspection_Item_Pictures();
        InspectionResults _inspRes = new InspectionResults();
        protected Thread getImageThread;
        /// <summary>
        /// _editItemInventoryModel is the one model shared by load, save and the picture code.
        /// addUpdateBtn_Click writes the control values into it, and after a save it stores the
        /// returned local id in mItemId. The next click therefore passes that id back to the save
        /// and to the duplicate check.
        /// </summary>
        Inspection_ItemsModel _editItemInventoryModel = new Inspection_ItemsModel();
        public static int mInspectionResultId;//mobile
        public static int? inspectionResultId;//desktop
        public static int? itemId;//desktop
        public static int mItemId;//mobile
        /// <summary>
        /// Set by the caller before the control loads. A value above zero makes the load fetch and
        /// show that item, while zero or less leaves a blank form with the default model.
        /// </summary>
        public int mitemId;//mobile
        public bool isCopy;
        private Button[] _btnUps;
        private Button[] _btnDowns;
        /// <summary>
        /// The standard Win32 WM_CLOSE message. ShowTimedMessageBox sends it to its own box to
        /// close it as if the user had closed it.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;

        /// <summary>
        /// FindWindow and SendMessage come from user32. ShowTimedMessageBox uses them to locate its
        /// box by title and close it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        public static int _inspectionPromptId;
        public static int _minspectionPromptId;

        public event UpdateDelegate loadItemInventoryGridDataEventHandler;
        InspectionCondition inspectionConditionDAL = new InspectionCondition();
        Inspector _inspector = new Inspector();

        InspectionDataModel _inspectionDataModel = new InspectionDataModel();
        /// <summary>
        /// Read once during load to enable or disable the auto-generate check box, so it must be
        /// set before the control is shown.
        /// </summary>
        public bool editMode = false;
        /// <summary>
        /// Holds one order label per picture slot, eight in all, matching the eight picture boxes.
        /// </summary>
        Label[] _picorderLabels = new Label[8];
        private int _selectedPhotoIndex = -1;
        private int ItemType_OldValue = 0;
        private int _highlightedRowIndex = -1;



        public event EventHandler OnCancel;
        /// <summary>
        /// Raised after a successful save, with the saved model as sender and null event args.
        /// </summary>
        public event EventHandler OnAddEdit;


        #endregion

        #region Controls
        private System.ComponentModel.IContainer components = null;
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
        private Label lblInspector;
        private ComboBox InspectorComboBox;
        #endregion

        #region Constructor
        public InventoryAddEditControl()
        {
            InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Load event for the control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InventoryAddEditControl_Load(object sender, EventArgs e)
        {
            // Grid formatting and the picture order labels are set up before any data is loaded,
            // so the rows and pictures filled later use them.
            SetupGridFormatting();
            InitializeOrderLabels();
            // The reference handler is detached while the option lists are filled, so loading
            // ReferencecomboBox does not fire it. It is attached again after any edit item has
            // been loaded.
            ReferencecomboBox.SelectedIndexChanged -= new EventHandler(ReferencecomboBox_SelectedIndexChanged_1);
            // Height and weight share one numeric key-press handler and one validating handler.
            // Both boxes therefore accept and check input the same way.
            HeighttextBox.KeyPress += new KeyPressEventHandler(TextBox_Double_KeyPress);
            HeighttextBox.Validating += new CancelEventHandler(TextBox_Double_Validating);
            weighttextBox.KeyPress += new KeyPressEventHandler(TextBox_Double_KeyPress);
            weighttextBox.Validating += new CancelEventHandler(TextBox_Double_Validating);
            // The organization name from settings picks one of three field layouts. Names are
            // compared exactly, case included, and any other value, null among them, gets the
            // default layout.
            var organizationName = new OrganizationSettingDAL().Get();
            // First layout: standard, safety, item tag and inspector are hidden, and the reference
            // combo and its add button are shown.
            if (organizationName == "SolnoLor")
            {
                this.standardlabel.Visible = false;
                this.StandardcomboBox.Visible = false;
                this.btnAddStandard.Visible = false;
                this.safetyLbl.Visible = false;
                this.safetyComBox.Visible = false;
                this.btnAddSafety.Visible = false;
                this.labelItemTag.Visible = false;
                this.txtItemTag.Visible = false;
                this.lblref.Visible = true;
                this.ReferencecomboBox.Visible = true;
                this.btnAddReference.Visible = true;
                this.InspectorComboBox.Visible = false;
                this.lblInspector.Visible = false;
            }
            else if (organizationName == "Calvevik")
            {
                // Second layout: standard, safety, inspector and item tag are shown, and the
                // reference combo is hidden.
                this.standardlabel.Visible = true;
                this.StandardcomboBox.Visible = true;
                this.btnAddStandard.Visible = true;
                this.safetyLbl.Visible = true;
                this.safetyComBox.Visible = true;
                this.btnAddSafety.Visible = true;
                this.lblref.Visible = false;
                this.ReferencecomboBox.Visible = false;
                this.btnAddReference.Visible = false;
                this.InspectorComboBox.Visible = true;
                this.lblInspector.Visible = true;
                this.labelItemTag.Visible = true;
                this.txtItemTag.Visible = true;
            }
            else
            {
                // Default layout: standard and safety are shown, and reference, item tag and
                // inspector are hidden.
                this.standardlabel.Visible = true;
                this.StandardcomboBox.Visible = true;
                this.btnAddStandard.Visible = true;
                this.safetyLbl.Visible = true;
                this.safetyComBox.Visible = true;
                this.btnAddSafety.Visible = true;
                this.lblref.Visible = false;
                this.labelItemTag.Visible = false;
                this.txtItemTag.Visible = false;
                this.ReferencecomboBox.Visible = false;
                this.btnAddReference.Visible = false;
                this.InspectorComboBox.Visible = false;
                this.lblInspector.Visible = false;
            }

            // All eight picture boxes accept drops and share one Paint handler, so dragging and
            // painting behave the same in every slot.
            ItempictureBox1.AllowDrop = true;
            itempictureBox2.AllowDrop = true;
            ItempictureBox3.AllowDrop = true;
            ItempictureBox4.AllowDrop = true;
            ItempictureBox5.AllowDrop = true;
            ItempictureBox6.AllowDrop = true;
            ItempictureBox7.AllowDrop = true;
            ItempictureBox8.AllowDrop = true;
            ItempictureBox1.Paint += ItempictureBox_Paint;
            itempictureBox2.Paint += ItempictureBox_Paint;
            ItempictureBox3.Paint += ItempictureBox_Paint;
            ItempictureBox4.Paint += ItempictureBox_Paint;
            ItempictureBox5.Paint += ItempictureBox_Paint;
            ItempictureBox6.Paint += ItempictureBox_Paint;
            ItempictureBox7.Paint += ItempictureBox_Paint;
            ItempictureBox8.Paint += ItempictureBox_Paint;
            // In edit mode auto-generate is turned off. The flag is read only at this point.
            chkAutoGenerate.Enabled = !editMode;
            this.AllowDrop = true;
            itemInventoryheaderlabel.Text = "Item Details";
            // A fresh inspection data model replaces the one created with the field each time the
            // control loads.
            _inspectionDataModel = new InspectionDataModel();
            // The option lists are filled before any item is loaded, so the lists already exist
            // when EditFormLoaded runs. The level list is not filled here; it follows the area
            // selection.
            GetInspectionConditions();
            GetItemTypeOptionSetToSqlite();
            GetRefCodeOptionSet();
            GetZoneOptionSetToSqlite();
            GetPrimarySecuringOptionSetToSqlite();
            GetSafetySecurings();
            GetSecondarySecuringOptionSetToSqlite();
            GetInspectorOptionSetToSqlite();

            // The inspection tab is taken out at load and comes back only after a successful save,
            // when addUpdateBtn_Click finds one tab left.
            IteminventorytabControl.TabPages.Remove(InspectiontabPage);
            // The edit path runs only when mitemId is positive and the lookup returns a model.
            // Otherwise the form stays blank and the model created with the field is kept.
            if (mitemId > 0)
            {
                _editItemInventoryModel = _item.GetEditItemInventory(mitemId);
                if (_editItemInventoryModel != null)
                {
                    EditFormLoaded();
                }
            }
            ReferencecomboBox.SelectedIndexChanged += new EventHandler(ReferencecomboBox_SelectedIndexChanged_1);
            // Picture name boxes, their comments and the order labels are set up last, after any
            // edit model and its pictures are in place.
            SetupPictureNameTextBoxes();
            LoadPictureComments();
            ShowPictureCommentBoxes();
            RefreshOrderLabels();
        }

        /// <summary>
        /// Creates a standard from the text typed in StandardcomboBox and ties it to the model's
        /// item type ids, which the caller has already set from the item type combo. It uses a
        /// standard type looked up by a fixed name, saves locally, and pushes to the server when
        /// online. It then reads the standard back and returns it; on an exception inside the try
        /// it shows the message and returns null, so the caller leaves the item's standard ids as
        /// they were.
        /// </summary>
        private StandardModel SaveStandard()
        {
            var standardModelObj = new StandardType().Get("Drops Reliable Securing");
            var StandardModelObj = new StandardModel
            {
                ItemtypeID = _editItemInventoryModel.ItemTypeID,
                mItemtypeID = _editItemInventoryModel.mItemTypeID,
                Name = StandardcomboBox.Text,
                Standardtypeid = standardModelObj.StandardID,
                StandardTypeName = standardModelObj.StandardName
            };
            try
            {
                // A positive id means the local save succeeded, and only then is a server sync
                // attempted.
                int standardId = new Standard().InsertUpdateStandardSqlite(StandardModelObj);
                if (standardId > 0)
                {
                    // The connection is checked first. When offline, the standard stays only in
                    // the local store.
                    var checkInternetConnection = InternetConnection.CheckForInternetConnection();
                    if (checkInternetConnection)
                    {
                        // The sync request is a one-element list copied from the saved model.
                        // CreatedBy and ModifiedBy carry only the user ids, and SyncId is
                        // converted to int.
                        List<StandardRequestModel> _standardModel = new List<StandardRequestModel>
                        {
                            new StandardRequestModel()
                             {
                                StandardID=StandardModelObj.StandardID,
                                Standardtypeid=StandardModelObj.Standardtypeid,
                                StandardTypeName=StandardModelObj.StandardTypeName,
                                 Name=StandardModelObj.Name,
                                ItemtypeID=StandardModelObj.ItemtypeID,
                                ItemTypeName=StandardModelObj.ItemTypeName,
                                CreatedOn =StandardModelObj.CreatedOn,
                                 ModifiedOn=StandardModelObj.ModifiedOn,
                                 SyncId=Convert.ToInt32(StandardModelObj.SyncId),
                                CreatedBy=new UserInfo { Id=StandardModelObj.CreatedById},
                                ModifiedBy=new UserInfo { Id=StandardModelObj.ModifiedById},
                                 CreatedById=StandardModelObj.CreatedById,
                                 ModifiedById=StandardModelObj.ModifiedById
                            }
                        };
                         new Standard().Sync(_standardModel);
                    }

                }
                // The standard is read back by name and local id, and that object, not the one
                // built above, is returned with its ids.
                StandardModelObj = new Standard().GetStandardModel(StandardModelObj.Name, StandardModelObj.mStandardID);

                return StandardModelObj;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Standard could not be saved: " + ex.Message);
                return null; // Return null if an exception occurs during the standard save or retrieval process
            }
        }
        #region Events
        /// <summary>
        /// Add and update button clickk event 
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Event Arguments</param>
        private void addUpdateBtn_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the save runs and are enabled again at the end of
            // the method, whichever check stops it.
            backBtn.Enabled = false;
            addUpdateBtn.Enabled = false;
            var organizationName = new OrganizationSettingDAL().Get();
            // Checks run in order and stop at the first failure: ref no present, ref no not a
            // duplicate, the required dropdowns chosen, and at least one picture. Each failure
            // shows one message and saves nothing.
            if (string.IsNullOrWhiteSpace(ReftextBox.Text) )
            {
                MessageBox.Show("Ref No is required!");
            }
            else
            {
                // The ref no and drawing ref no are written to the model before the remaining
                // checks, so they stay on it even when a later check fails.
                _editItemInventoryModel.ReferenceNo = ReftextBox.Text;
                _editItemInventoryModel.DrawingRefNo = DrawingRefNoTextBox.Text;
                // The duplicate check gets the model's local item id along with the ref no. For
                // the required dropdowns, item type, zone, area and level treat index 0 as no
                // choice. The control list accepts index 0, so only -1 fails it.
                if (_item.IsduplicateItemInspectionsSqlite(_editItemInventoryModel.mItemId, _editItemInventoryModel.ReferenceNo))
                    MessageBox.Show("Ref no already exists.");
                else if ((!(itemTypecomboBox.SelectedIndex > 0) || !(ZonecomboBox.SelectedIndex > 0) || !(AreacomboBox.SelectedIndex > 0) || !(levelcomboBox.SelectedIndex > 0)) || !(controlcomboBox.SelectedIndex > -1))
                    MessageBox.Show("ItemType, Zone, Area, level and Controls DropDowns are required");
                else if (_editItemInventoryModel.Inspection_Item_Pictures == null || !(_editItemInventoryModel.Inspection_Item_Pictures.Count > 0))
                    MessageBox.Show("Please add at least 1 picture");
                else
                {
                    // The reference code is copied only for a real entry, index above 0. Otherwise
                    // the model keeps the value it already had.
                    if (ReferencecomboBox.SelectedIndex > 0)
                        _editItemInventoryModel.ReferenceCode = ReferencecomboBox.Text;
                    _editItemInventoryModel.mItemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                    // A standard picked from the list sets mStandardId. With index 0 or typed text
                    // the model's existing id stays, so an edited item with a stored standard
                    // keeps it and skips the creation below.
                    if (StandardcomboBox.SelectedIndex>0)
                    {
                        _editItemInventoryModel.mStandardId = Convert.ToInt32(StandardcomboBox.SelectedValue);
                    }
                     // A standard is created from the typed text when the local id is missing.
                     // Both ids are then overwritten with the ones SaveStandard returns.
                     if (_editItemInventoryModel.mStandardId == null || _editItemInventoryModel.mStandardId == 0)
                    {
                        StandardModel standardmodelNew = SaveStandard();
                        if (standardmodelNew != null)
                        {
                            _editItemInventoryModel.StandardId = standardmodelNew.StandardID;
                            _editItemInventoryModel.mStandardId = standardmodelNew.mStandardID;
                        }
                    }
                    // Level and control are read without their own check because the validation
                    // above already guarantees a selection. For example, control index 0 still
                    // yields a SelectedItem.
                    _editItemInventoryModel.mLevelId = Convert.ToInt32(levelcomboBox.SelectedValue);
                    _editItemInventoryModel.Control = controlcomboBox.SelectedItem.ToString();
                    // The inspector is set only for a real choice. Index 0 leaves any inspector
                    // already on the model unchanged.
                    if (InspectorComboBox.SelectedIndex>0)
                    {
                        _editItemInventoryModel.InspectorId=Convert.ToInt32(InspectorComboBox.SelectedValue);
                    }
                    // Height and weight are parsed with the current culture and any number style,
                    // so "1,5" reads as 1.5 under a comma-decimal culture. Blank or unparsable
                    // text leaves the model's previous value in place.
                    if (!String.IsNullOrWhiteSpace(HeighttextBox.Text))
                    {
                        double height;
                        if (double.TryParse(HeighttextBox.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out height))
                        {
                            _editItemInventoryModel.Height = height;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(weighttextBox.Text))
                    {
                        double weight;
                        if (double.TryParse(weighttextBox.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out weight))
                        {
                            _editItemInventoryModel.Weight = weight;
                        }
                    }
                    // Comments and item tag are copied only when they are not blank. A cleared box
                    // therefore leaves the earlier value on the model.
                    if (!String.IsNullOrWhiteSpace(commentRichTextBox.Text))
                    {
                       
                        _editItemInventoryModel.Comments = commentRichTextBox.Text;
                    }
                    if (!String.IsNullOrWhiteSpace(txtItemTag.Text))
                    {
                        _editItemInventoryModel.ItemTag = txtItemTag.Text;
                    }

                    _editItemInventoryModel.RopeAccessRequired = RopeAceescheckBox.Checked;
                    _editItemInventoryModel.DynamicDropAccess = DynamicAcesscheckBox.Checked;
                    _editItemInventoryModel.CanItemBeRemoved = (canbeRemovedcheckBox.Checked);
                    // Each securing field is null when the combo sits at index 0 or has no
                    // selection. Otherwise it holds the displayed text of the chosen item.
                    _editItemInventoryModel.PrimaryRetention = primaryRetCombBox.SelectedIndex <= 0 ? null : primaryRetCombBox.GetItemText(primaryRetCombBox.SelectedItem ?? null);
                    _editItemInventoryModel.SecondaryRetention = secondaryRetComBox.SelectedIndex <= 0 ? null : secondaryRetComBox.GetItemText(secondaryRetComBox.SelectedItem);
                    _editItemInventoryModel.Saftey = safetyComBox.SelectedIndex <= 0 ? null : safetyComBox.GetItemText(safetyComBox.SelectedItem);
                    // Every save through this path marks the item as Existing and takes the
                    // frequency from the date picker's value.
                    _editItemInventoryModel.Status = "Existing";
                    _editItemInventoryModel.InspectionFrequency = FrequencytextBox.Value;
                    // When no condition is chosen, the condition defaults to "Acceptable".
                    if (ConditionCombox.SelectedIndex >= 0)
                        _editItemInventoryModel.Condition = ConditionCombox.Text;
                    else _editItemInventoryModel.Condition = "Acceptable";
                    int itemId = _item.AddUpdateInspectionItemsSqlite(_editItemInventoryModel); //save item in database
                    if (itemId != -1)//it will be -1 if duplicate is present
                    {
                        // The returned local id goes onto the model and onto every picture,
                        // together with the model's server item id. The pictures are therefore
                        // saved against this item.
                        _editItemInventoryModel.mItemId = itemId;
                        foreach (Inspection_Item_PicturesModel i in _editItemInventoryModel.Inspection_Item_Pictures)
                        {
                            i.mItemId = itemId;
                            i.ItemId = _editItemInventoryModel.ItemId;
                        }
                        //if any pictures is Added will insert it in db
                        if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 0)
                        {
                            // Pictures take their comments from the name boxes by position: the
                            // first picture gets box 1, and so on up to the eighth. With three
                            // pictures, only boxes 1 to 3 are read.
                            if (_editItemInventoryModel.Inspection_Item_Pictures != null)
                            {
                                if(_editItemInventoryModel.Inspection_Item_Pictures.Count > 0)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[0].Comments = pictureNameTextBox1.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 1)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[1].Comments = pictureNameTextBox2.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 2)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[2].Comments = pictureNameTextBox3.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 3)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[3].Comments = pictureNameTextBox4.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 4)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[4].Comments = pictureNameTextBox5.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 5)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[5].Comments = pictureNameTextBox6.Text;
                                }
                                if(_editItemInventoryModel.Inspection_Item_Pictures.Count > 6)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[6].Comments = pictureNameTextBox7.Text;
                                }
                                if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 7)
                                {
                                    _editItemInventoryModel.Inspection_Item_Pictures[7].Comments = pictureNameTextBox8.Text;
                                }
                            }
                            // The list returned by the picture save replaces the model's list.
                            // Later saves and the display then work from what the store returned.
                            _editItemInventoryModel.Inspection_Item_Pictures = _itemPic.AddUpdateInspectionItemPicturesSqlite(_editItemInventoryModel.Inspection_Item_Pictures);
                        }
                        // A securing list with no selection gives an id of 0.
                        // Their ids, with the item type, choose which prompts are loaded.
                        int primaryregionId = primaryRetCombBox.SelectedItem == null ? 0 : ((OptionSet)primaryRetCombBox.SelectedItem).Id;
                        // A combo whose selected item is not an OptionSet would fail this cast.
                        // The lists are therefore expected to be bound to OptionSet items.
                        int secondaryregionId = secondaryRetComBox.SelectedItem == null ? 0 : ((OptionSet)secondaryRetComBox.SelectedItem).Id;
                        int safetyId = safetyComBox.SelectedItem == null ? 0 : ((OptionSet)safetyComBox.SelectedItem).Id;

                        //get Prompts when itemtype secondary ret and safety is selected 
                        GetPromptsToSqlite(_editItemInventoryModel.mItemTypeID, primaryregionId, secondaryregionId, safetyId);
                        // The inspection tab is added only when one tab is left, so repeated saves
                        // never add it twice.
                        if (IteminventorytabControl.TabPages.Count == 1)//if inspection tab is not added
                        {
                            IteminventorytabControl.TabPages.Add(InspectiontabPage);
                        }
                        // The message follows the connection state at this moment, and either box
                        // closes itself after two seconds.
                        if (!InternetConnection.CheckForInternetConnection())
                        {
                            ShowTimedMessageBox("Record saved locally. If an internet connection is available, the record will be automatically synchronized with the server, or you can manually sync it when online.", "Information", 2000);
                        }
                        else
                        {
                            ShowTimedMessageBox("Record saved ...", "Information", 2000);

                        }
                        // The parent grid is refreshed before the view switches to the inspection
                        // tab at index 1. OnAddEdit then receives the saved model.
                        loadItemInventoryGrid();


                        IteminventorytabControl.SelectedIndex = 1;
                        if (OnAddEdit != null)
                            OnAddEdit(_editItemInventoryModel, null);
                        Thread.Sleep(1000);
                        // After the first successful save the button reads Update. Further clicks
                        // resave the same model with its stored local id.
                        addUpdateBtn.Text = "Update";

                    }
                }
            }
            addUpdateBtn.Enabled = true;
            backBtn.Enabled = true;
        }
        #endregion 

        /// <summary>
        /// Shows a message box that closes itself after the given timeout
        /// </summary>
        private void ShowTimedMessageBox(string text, string caption, int timeout)
        {
            // The WinForms timer ticks on the UI thread while MessageBox.Show runs its modal loop,
            // so the tick can fire with the box still open. For example, a timeout of 2000 closes
            // the box after about two seconds.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = timeout;
            timer.Tick += (s, e) =>
            {
                // The box is found by its window title alone, so the tick closes the first
                // top-level window whose title equals the caption. If the user has already closed
                // the box, no window is found and nothing is sent.
                // Where user32.dll has no FindWindow (Linux under Mono) the box waits for OK.
                try
                {
                    IntPtr messageBoxHandle = FindWindow(null, caption);
                    if (messageBoxHandle != IntPtr.Zero)
                    {
                        SendMessage(messageBoxHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                catch (EntryPointNotFoundException) { }
                catch (DllNotFoundException) { }
                // The timer stops after its first tick, so each call closes at most one box.
                timer.Stop();
            };
            timer.Start();
            // The call blocks until the box closes, either by the user or by the timer tick.
            MessageBox.Show(text, caption);
        }

        /// <summary>
        /// Mono raises SelectedIndexChanged again while a combo's DataSource is being replaced,
        /// where Windows Forms ignores a DataSource change made inside that event; a handler that
        /// reloads its own list through here therefore reloads it once instead of endlessly.
        /// </summary>
        private bool _reloadingOptions;
        /// <summary>
        /// Runs the reload with the guard set and clears the guard in finally. An exception inside
        /// reload therefore does not block later reloads.
        /// </summary>
        private void ReloadOptions(Action reload)
        {
            _reloadingOptions = true;
            try { reload(); }
            finally { _reloadingOptions = false; }
        }

        /// <summary>
        /// Levels are cleared first so a level from the previous area cannot stay selected.
        /// </summary>
        private void AreacomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            levelcomboBox.DataSource = null;
            // A real area, index above 0, loads that area's levels. Index 0 or no selection
            // reloads the areas for the selected zone, unless a reload is already running.
            if (AreacomboBox.SelectedIndex > 0)
            {
                var areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                GetLevelOptionSetToSqlite(areaId);
            }
            else if (!_reloadingOptions)
            {
                var zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);//Get area from mZone id bc it is the drop down of grid not api
                ReloadOptions(() => GetAreaOptionSetToSqlite(zoneId));
            }
        }


        /// <summary>
        /// Reacts only when no level is selected, index -1, by reloading levels for the current
        /// area's value. Choosing a level does nothing here.
        /// </summary>
        private void LevelcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (levelcomboBox.SelectedIndex < 0)
            {
                var areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                GetLevelOptionSetToSqlite(areaId);
            }
        }

    }
}
