/*
 * Handlers for the inventory add/edit control that tie picture boxes, add buttons, option lists
 * and location prompts to the item being edited. Each picture box turns the file path kept in its
 * Tag into a picture entry on _editItemInventoryModel, with a byte copy of the image that may be
 * downscaled; slots are created on demand. Add buttons open modal dialogs and reload the matching
 * option lists once the dialog closes. Picking a real securing or retention option loads prompts
 * for the item type and the chosen options, while picking the placeholder reloads that list. Zone,
 * area and level buttons gather a name through LocationsPrompt, write to SQLite first, sync to the
 * server only when online, and then refresh the dependent dropdown.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.DosDesktopApp;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        private void ItempictureBox6_DragEnter(object sender, DragEventArgs e)
        {
            // Any drag over the box is marked as a copy, which lets the drop event run; what was
            // dragged is only read on drop.
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Dropped files go to FillPictureBoxes with the zero-based slot of this box, which is one
        /// less than its number, so box 6 fills slot 5.
        /// </summary>
        private void ItempictureBox6_DragDrop(object sender, DragEventArgs e)
        {
            // GetData with the FileDrop format yields the dropped file paths as a string array.
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(5, files);
        }
        private void ItempictureBox7_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Box 7 hands its dropped files to slot 6.
        /// </summary>
        private void ItempictureBox7_DragDrop(object sender, DragEventArgs e)
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(6, files);
        }

        private void ItempictureBox8_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Box 8 hands its dropped files to slot 7, the last of the eight slots whose Paint
        /// handlers are wired below.
        /// </summary>
        private void ItempictureBox8_DragDrop(object sender, DragEventArgs e)
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(7, files);
        }

        /// <summary>
        /// Returns the picture model at index. It first creates the inventory model, its picture
        /// list and any missing entries, so the index is always valid. Entries added as padding are
        /// empty models. Example: with 2 entries and index 5, the loop runs four times, leaving 6
        /// entries, and the sixth is returned.
        /// </summary>
        private Inspection_Item_PicturesModel EnsureInspectionItemPictureModel(int index)
        {
            if (_editItemInventoryModel == null)
                _editItemInventoryModel = new Inspection_ItemsModel();

            if (_editItemInventoryModel.Inspection_Item_Pictures == null)
                _editItemInventoryModel.Inspection_Item_Pictures = new List<Inspection_Item_PicturesModel>();

            // The <= test keeps adding until Count exceeds index, because a list with Count n only
            // holds indexes 0 to n-1.
            while (_editItemInventoryModel.Inspection_Item_Pictures.Count <= index)
            {
                _editItemInventoryModel.Inspection_Item_Pictures.Add(new Inspection_Item_PicturesModel());
            }

            return _editItemInventoryModel.Inspection_Item_Pictures[index];
        }

        /// <summary>
        /// Copies the path held in a picture box's Tag into the picture model at index, together
        /// with the file name and a byte copy of the image. Nothing changes when the box has no
        /// Tag, the path is blank, or the file no longer exists, so an empty box leaves its slot
        /// untouched and creates no padding.
        /// </summary>
        private void SavePictureBoxPathToModel(PictureBox pictureBox, int index)
        {
            if (pictureBox == null || pictureBox.Tag == null)
                return;

            var imagePath = pictureBox.Tag.ToString();
            if (string.IsNullOrWhiteSpace(imagePath) || !System.IO.File.Exists(imagePath))
                return;

            var model = EnsureInspectionItemPictureModel(index);
            // The same local path fills all three path fields, while Picture keeps only the file
            // name, so C:\img\a.jpg gives a.jpg.
            model.LocalImagePath = imagePath;
            model.PicturePath = imagePath;
            model.ThumbnailPath = imagePath;
            model.Picture = System.IO.Path.GetFileName(imagePath);
            // The bitmap is opened from the file and released by the using block once its bytes
            // have been taken.
            using (Image original = new Bitmap(imagePath))
            {
                Image image = original;
                // An image is resized only when it is wider than 500 and also taller than 400. A
                // 1000 by 300 image keeps its full size because its height is not over 400.
                if (image.Width > 500 && image.Height > 400)
                {
                    image = CommonMethods.ResizeImage(image, new Size(500, 400));
                }
                model.itemImageBinary = CommonMethods.ImageToByte(image);
                // ResizeImage hands back a separate image, which must be released here. The
                // original is left to the using block, so it is not disposed twice.
                if (!ReferenceEquals(image, original))
                    image.Dispose();
            }
            // ImageBase64 is cleared once itemImageBinary holds the new bytes, and isCUPic is set
            // to true for this slot.
            model.ImageBase64 = null;
            model.isCUPic = true;
        }

        /// <summary>
        /// Each Paint handler stores its own box into the picture list, with the box number minus
        /// one as the slot. The save runs on every repaint, so the model follows whatever path the
        /// Tag holds at that moment and rereads the file each time.
        /// </summary>
        private void ItempictureBox1_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox1, 0);
        }

        private void itempictureBox2_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(itempictureBox2, 1);
        }

        private void ItempictureBox3_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox3, 2);
        }

        private void ItempictureBox4_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox4, 3);
        }

        private void ItempictureBox5_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox5, 4);
        }

        private void ItempictureBox6_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox6, 5);
        }

        private void ItempictureBox7_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox7, 6);
        }

        private void ItempictureBox8_Paint(object sender, PaintEventArgs e)
        {
            SavePictureBoxPathToModel(ItempictureBox8, 7);
        }

        private void btnAddPrimary_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the primary securing list is reloaded
            // only after any additions made in it.
            frmPrimarySecurings instance = new frmPrimarySecurings();
            instance.ShowDialog();
            GetPrimarySecuringOptionSetToSqlite();
        }

        private void btnAddSecondary_Click(object sender, EventArgs e)
        {
            frmSecondarySecuring instance = new frmSecondarySecuring();
            // The same form serves both secondary and safety securings, and mode picks which kind
            // it edits.
            instance.mode = "SecondarySecuring";
            instance.ShowDialog();
            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddItemType_Click(object sender, EventArgs e)
        {
            // After the item type dialog closes, both the item type list and the secondary
            // securing list are reloaded.
            AddItemType addItemType = new AddItemType();
            addItemType.ShowDialog();
            GetItemTypeOptionSetToSqlite();
            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddStandard_Click(object sender, EventArgs e)
        {
            // SelectedValue must be a boxed int. When it is null or of another type, the user is
            // told an item type is required and no dialog opens.
            if (!(itemTypecomboBox.SelectedValue is int))
            {
                MessageBox.Show("Item Type is required.");
                return;
            }
            StandardAddEditForm standard = new StandardAddEditForm();
            // An item type must be selected, or the user is asked for one first. The same value
            // scopes the standards reloaded after the dialog.
            standard._selectedItemTypeId = (int)itemTypecomboBox.SelectedValue;
            standard.ShowDialog();
            GetIStandardOptionSetToSqlite((int)itemTypecomboBox.SelectedValue);
        }

        /// <summary>
        /// Keeps Condition from being set to Pass while any prompt row has a Fail result. Results
        /// cells are compared in lower case, so FAIL and fail both count, and the first match ends
        /// the scan. Other conditions, and an empty grid, are accepted as chosen.
        /// </summary>
        private void ConditionCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PromptdataGridView.Rows.Count > 0)
            {
                if (ConditionCombox.Text == "Pass")
                {
                    bool istestResultPass = true;
                    for (int i = 0; i < PromptdataGridView.Rows.Count; i++)
                    {
                        string result = CommonMethods.getstring(PromptdataGridView.Rows[i], "Results");
                        // Empty or missing results are skipped, so they never block a Pass.
                        if (!string.IsNullOrEmpty(result))
                        {
                            if (result.ToLower() == "fail")
                            {
                                istestResultPass = false;
                                break;
                            }
                        }
                    }
                    if (!istestResultPass)
                    {
                        // The text reverts to the Condition saved on _editItemInventoryModel, and
                        // the Pass choice is dropped without a message.
                        ConditionCombox.Text = this._editItemInventoryModel.Condition;
                    }
                }
            }
        }

        private void chkAutoGenerate_CheckedChanged(object sender, EventArgs e)
        {
            // Only checking the box fills in the next reference number from _item. Unchecking it
            // leaves the current text in the reference box.
            if (chkAutoGenerate.Checked == true)
            {
                ReftextBox.Text = _item.GetNextReferenceNo();
            }
        }

        private void btnAddSafeteySecurings_Click(object sender, EventArgs e)
        {
            // Opens the shared securing form in safety mode and reloads the safety securings once
            // it closes.
            frmSecondarySecuring instance = new frmSecondarySecuring();
            instance.mode = "SafetySecuring";
            instance.ShowDialog();
            GetSafetySecurings();
        }

        private void Zonelabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Draws one vertical line on the layout panel at the right edge of column 8, offset 20
        /// pixels to the left, starting at the bottom of row 5. The panel needs at least nine
        /// columns and ten rows, or indexing the width and height arrays throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Vertical line X-coordinate shifted 20px left
            int verticalLineX = -20;

            int columnCount = 8; // column index 8

            // Calculate X based on widths of columns 0 to 7
            int calcX = verticalLineX;
            // Adds the widths of columns 0 to 7 to the offset. With every column 50 wide, calcX is
            // -20 + 8 × 50 = 380.
            for (int i = 0; i < columnCount; i++)
            {
                calcX += tableLayoutPanel1.GetColumnWidths()[i];
            }
            // Adding the width of column 8 moves to its right edge, so in the example above 380 +
            // 50 gives x = 430.
            int columnWidth = tableLayoutPanel1.GetColumnWidths()[columnCount];
            int verticalLineX1 = calcX + columnWidth; // line at right edge of column index 8

            // Calculate vertical starting point
            int[] rowHeights = tableLayoutPanel1.GetRowHeights();

            // Sum height of rows 0 to 5
            int verticalLineY1 = 0;
            // With every row 30 high, the line starts at y = 6 × 30 = 180.
            for (int r = 0; r < 6; r++)
            {
                verticalLineY1 += rowHeights[r];
            }

            // Sum height of rows 4 to 9
            int verticalLineHeight = rowHeights[4] + rowHeights[5] + rowHeights[6] + rowHeights[7] + rowHeights[8] + rowHeights[9];

            // From y = 180 the line runs down six row heights, which is 180 pixels at 30 per row,
            // so it ends at y = 360. The pen is disposed after this single line.
            using (Pen linePen = new Pen(Color.Black, 1f))
            {
                g.DrawLine(linePen, verticalLineX1, verticalLineY1, verticalLineX1, verticalLineY1 + verticalLineHeight);
            }
        }

        private void PrimaryRetentioncomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is treated as the placeholder and does nothing here. A later selection loads
            // the prompts for the item type and this option, passed in the second argument, with 0
            // for the other two.
            if (PrimaryRetentioncomboBox.SelectedIndex > 0)
            {
                // Convert.ToInt32 turns a null SelectedValue into 0 instead of throwing.
                int itemid = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                int reteionOptionId = Convert.ToInt32(this.PrimaryRetentioncomboBox.SelectedValue);
                GetPromptsToSqlite(itemid, reteionOptionId, 0, 0);
            }
        }
        private void SecondoryRetentioncomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loads prompts for the item type, the option in PrimaryRetentioncomboBox and the
            // option chosen here. The safety argument stays 0.
            if (SecondoryRetentioncomboBox.SelectedIndex > 0)
            {
                int itemid = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                int setScurId = Convert.ToInt32(this.PrimaryRetentioncomboBox.SelectedValue);
                int reteionOptionId = Convert.ToInt32(this.SecondoryRetentioncomboBox.SelectedValue);
                GetPromptsToSqlite(itemid, setScurId, reteionOptionId, 0);
            }
        }
        private void btnAddReference_Click(object sender, EventArgs e)
        {
            // The reference code list is reloaded after the add dialog closes, so a new code can
            // be picked at once.
            AddReferneceForm addReferneceForm = new AddReferneceForm();
            addReferneceForm.ShowDialog();
            GetRefCodeOptionSet();
        }
        private void ReferencecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the organization setting on each selection, and acts for only one setting value.
        /// In that case a real option, with Id above 0 and a non-blank Value, replaces the
        /// reference box text with its value and a dash. For example, a value of AB gives AB-,
        /// ready for the rest of the reference to be typed after it.
        /// </summary>
        private void ReferencecomboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            var _organizationSettingDAL = new OrganizationSettingDAL();
            var setting = _organizationSettingDAL.Get();
            // Organization specific combo box logic
            if (setting == "SolnoLor")
            {
                var selected = ReferencecomboBox.SelectedItem as OptionSet;
                if (selected != null && selected.Id > 0 && !string.IsNullOrWhiteSpace(selected.Value))
                {
                    ReftextBox.Text = selected.Value + "-";
                }
            }
        }
        private void primaryRetCombBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A real primary securing loads prompts for the item type and that securing alone.
            // Choosing the placeholder reloads the primary list through ReloadOptions, but while
            // _reloadingOptions is set this handler starts no reload.
            if (primaryRetCombBox.SelectedIndex > 0)
            {
                int itemid = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                int setScurId = Convert.ToInt32(this.primaryRetCombBox.SelectedValue);
                GetPromptsToSqlite(itemid, setScurId, 0, 0);
            }
            else if (!_reloadingOptions)
            {
                ReloadOptions(GetPrimarySecuringOptionSetToSqlite);
            }
        }
        private void secondaryRetComBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loads prompts for the primary and secondary securing pair. The primary id is read
            // from primaryRetCombBox as it stands, whatever is selected there.
            if (secondaryRetComBox.SelectedIndex > 0)
            {
                int itemid = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                int setScurId = Convert.ToInt32(this.primaryRetCombBox.SelectedValue);
                int reteionOptionId = Convert.ToInt32(this.secondaryRetComBox.SelectedValue);
                GetPromptsToSqlite(itemid, setScurId, reteionOptionId, 0);
            }
            else if (!_reloadingOptions)
            {
                ReloadOptions(GetSecondarySecuringOptionSetToSqlite);
            }
        }
        private void safetyComBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a real safety option chosen, prompts are loaded for all four values at once:
            // item type, primary, secondary and safety. The placeholder reloads the safety list
            // through ReloadOptions, subject to the same flag.
            if (safetyComBox.SelectedIndex > 0)
            {
                int itemid = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                int setScurId = Convert.ToInt32(this.primaryRetCombBox.SelectedValue);
                int reteionOptionId = Convert.ToInt32(this.secondaryRetComBox.SelectedValue);

                int safetyOptionId = Convert.ToInt32(this.safetyComBox.SelectedValue);
                GetPromptsToSqlite(itemid, setScurId, reteionOptionId, safetyOptionId);
            }
            else if (!_reloadingOptions)
            {
                ReloadOptions(GetSafetySecurings);
            }
        }

        private void btnAddPrimarySecuring_Click(object sender, EventArgs e)
        {
            // Same flow as btnAddPrimary_Click: the primary list is reloaded after the modal
            // dialog closes.
            frmPrimarySecurings instance = new frmPrimarySecurings();
            instance.ShowDialog();
            GetPrimarySecuringOptionSetToSqlite();
        }

        private void btnAddSecondarySecuring_Click(object sender, EventArgs e)
        {
            frmSecondarySecuring instance = new frmSecondarySecuring();
            instance.mode = "SecondarySecuring";
            instance.ShowDialog();
            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddSafety_Click(object sender, EventArgs e)
        {
            // Same flow as btnAddSafeteySecurings_Click, reloading the safety securings after the
            // dialog.
            frmSecondarySecuring instance = new frmSecondarySecuring();
            instance.mode = "SafetySecuring";
            instance.ShowDialog();
            GetSafetySecurings();
        }
        /// <summary>
        /// Adds a zone. The name and order number come from the prompt, and the order number
        /// becomes ZoneOrder; the zone is saved locally, sent to the server when online, and the
        /// zone list is then refreshed.
        /// </summary>
        private void addLocationsBtn_Click(object sender, EventArgs e)
        {
            // Call the dialog in "Zones" mode with default numeric value 0.
            // The method returns:
            //    - name: the entered text,
            //    - value: for Zones, the numeric reference (e.g. from a numeric updown),
            //    - area and level texts: unused here, and
            //    - dr: the DialogResult.
            var (name, value, _, _, dr) = LocationsPrompt.ShowDialog(
                "Add Zone",
                true,     // isZone
                true,    // enableNumber
                false,    // enableAlphabets
                false,    // isLevel
                "",       // areaName
                "",       // levelName
                false,    // enableAreaTextbox
                false     // enableLeveltextbox
            );

            // If the user cancels, simply return.
            if (dr == DialogResult.Cancel)
                return;

            // Validate for Zone: the name must not be empty; the value (numeric) is optional.
            if (string.IsNullOrEmpty(name) && dr == DialogResult.OK)
            {
                MessageBox.Show("Please enter a Zone name.");
                return;
            }

            // Retrieve the currently logged-in user's id.
            string loggedInUserIdForAdd = GetLoginParameter.UserId;
            // The logged-in user and the current local time fill both the created and modified
            // fields, so a new zone starts with matching pairs.
            var inspectionZonesModel = new Inspection_ZonesModel
            {
                RigID = FetchDataParam.rigId,
                ZoneName = name,
                ZoneOrder = value,
                CreatedBy = loggedInUserIdForAdd,
                ModifiedBy = loggedInUserIdForAdd,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            try
            {
                // The local SQLite write comes first. The server only receives the zone when that
                // write returned a positive result and the connection check passes.
                int resultSqlit = _inspZone.InsertUpdateInspectionZonesSqlite(inspectionZonesModel);
                if (resultSqlit > 0 && InternetConnection.CheckForInternetConnection())
                {
                    var inspectionZonesReqList = new List<InspectionZoneRequestModel>()
                    {
                        new InspectionZoneRequestModel()
                        {
                            // ZoneID is sent as 0, and SyncId is read from the model after the
                            // local insert has run and converted to an int.
                            ZoneID=0,
                            SyncId = Convert.ToInt32(inspectionZonesModel.SyncId),
                            ZoneName = inspectionZonesModel.ZoneName,
                            RigID = inspectionZonesModel.RigID,
                            ZoneOrder = inspectionZonesModel.ZoneOrder,
                            CreatedOn = inspectionZonesModel.CreatedOn,
                            ModifiedOn = inspectionZonesModel.ModifiedOn,
                            CreatedBy = new UserInfo() { Id = inspectionZonesModel.CreatedBy },
                            ModifiedBy = new UserInfo() { Id = inspectionZonesModel.ModifiedBy }
                        }
                    };
                    // The one-element list sends just the new zone in a single Sync call, and the
                    // success message is shown after it returns.
                    _inspZone.Sync(inspectionZonesReqList);
                    MessageBox.Show("Zone saved successfully!");
                }
                else
                {
                    // This branch runs whenever the server sync was skipped, whether the
                    // connection check failed or the local write returned 0 or less.
                    MessageBox.Show("Offline Zone saved successfully!");
                }
                // Refresh the Zone dropdown options.
                GetZoneOptionSetToSqlite();
            }
            catch (Exception ex)
            {
                // An exception from the local write, the sync or the refresh ends here with its
                // message shown. If it comes before the refresh, the zone list is not reloaded.
                MessageBox.Show("Failed to add Zone.\n" + ex.Message);
            }
        }

       
        /// <summary>
        /// Adds an area under the selected zone. Index 0 or -1 means no real zone is chosen, so the
        /// user must pick one first. The prompt shows the zone name read-only and returns the area
        /// name in areaText.
        /// </summary>
        private void addAreaBtn_Click(object sender, EventArgs e)
        {
            if (ZonecomboBox.SelectedIndex <= 0)
            {
                MessageBox.Show("Please select a valid Zone first.");
                return;
            }

            // Call LocationsPrompt in "Area" mode.
            // Pass the selected Zone name to show its value (read-only) so that we can pair it with the entered Area.
            var (name, value, areaText, levelText, dr) = LocationsPrompt.ShowDialog(
                "Add Area",
                true,           // isZone
                false,          // enableNumber (no numeric boxes for Area)
                true,           // enableAlphabets
                false,          // isLevel
                ZonecomboBox.Text, // pass selected Zone name (shown as value label)
                "",             // levelName (unused here)
                true,           // enableAreaTextbox (for Area mode)
                false           // enableLeveltextbox (unused here)
            );

            if (dr == DialogResult.Cancel)
                return;

            if (string.IsNullOrEmpty(areaText) && dr == DialogResult.OK)
            {
                MessageBox.Show("Please enter an Area name.");
                return;
            }

            // Two zone ids are kept. zoneId is the combo box value, used for the duplicate check,
            // mZoneID and the refresh. ZoneID holds the value GetZoneIdByPK returns for it, and
            // that value is what the server request carries.
            int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
            int zoneOrderId = _inspArea.GetZoneIdByPK(zoneId);

            // Use areaText from the prompt as the Area name.
            if (_inspArea.IsExists(areaText, zoneId))
            {
                // The same area name within the same zone is rejected before anything is written.
                MessageBox.Show("This Area already exists. Please enter another.");
                return;
            }
            else
            {
                var inspectionAreaModel = new Inspection_AreasModel()
                {
                    AreaName = areaText,
                    ZoneID = zoneOrderId,
                    mZoneID = zoneId,
                    ZoneName = ZonecomboBox.Text,
                    IsSynced = false,
                    CreatedBy = GetLoginParameter.UserId,
                    ModifiedBy = GetLoginParameter.UserId,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };
                try
                {
                    int resultSqlit = _inspArea.InsertUpdateInspectionAreasSqlite(inspectionAreaModel);
                    // The result is reported right after the local write and before any sync, so
                    // this message does not depend on the connection.
                    if (resultSqlit > 0) MessageBox.Show("Area saved successfully!");
                    else MessageBox.Show("Failed to add Area.");
                    if (resultSqlit > 0 && InternetConnection.CheckForInternetConnection())
                    {
                        List<InspectionAreaRequestModel> inspectionAreasReqList = new List<InspectionAreaRequestModel>()
                        {
                             new InspectionAreaRequestModel()
                             {
                                 AreaId =0,
                                 SyncId = Convert.ToInt32(inspectionAreaModel.SyncId),
                                 AreaName=inspectionAreaModel.AreaName,
                                 ZoneID = inspectionAreaModel.ZoneID,
                                 ZoneName = inspectionAreaModel.ZoneName,
                                 CreatedOn = inspectionAreaModel.CreatedOn,
                                 ModifiedOn = inspectionAreaModel.ModifiedOn,
                                 CreatedBy = new UserInfo () { Id = inspectionAreaModel.CreatedBy },
                                 ModifiedBy = new UserInfo () { Id = inspectionAreaModel.ModifiedBy },
                                 CreatedById = inspectionAreaModel.CreatedBy,
                                 ModifiedById = inspectionAreaModel.ModifiedBy
                             }
                        };
                        _inspArea.Sync(inspectionAreasReqList);
                        int _areaId = _inspArea.GetAreaIdByName(areaText);
                    }
                    // The area list is reloaded for the selected zone after the write, whatever
                    // its result and whether or not a sync ran, so a new area can be picked at
                    // once.
                    if (zoneId > 0)
                    {
                        GetAreaOptionSetToSqlite(zoneId);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to add Area.\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Adds a level under the selected area. Both zone and area must be real selections. The
        /// prompt shows their names read-only and returns the level name in levelText.
        /// </summary>
        private void addLevelBtn_Click(object sender, EventArgs e)
        {
            // first validation
            if (ZonecomboBox.SelectedIndex <= 0 || AreacomboBox.SelectedIndex <= 0)
            {
                MessageBox.Show("Please select both a valid Zone and Area first.");
                return;
            }

            // call LocationsPrompt in "Level" mode.
            // Pass the selected Zone and Area names so that read-only labels display them.
            var (name, value, areaText, levelText, dr) = LocationsPrompt.ShowDialog(
                "Add Level",
                true,                  // isZone
                false,                 // enableNumber (false for Level mode)
                true,                  // enableAlphabets
                true,                  // isLevel
                ZonecomboBox.Text,     // pass selected Zone name
                AreacomboBox.Text,     // pass selected Area name
                true,                  // enableAreaTextbox
                true                   // enableLeveltextbox
            );

            if (dr == DialogResult.Cancel)
                return;

            if (string.IsNullOrEmpty(levelText) && dr == DialogResult.OK)
            {
                MessageBox.Show("Please enter a Level name.");
                return;
            }

            int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
            // The duplicate check looks for the level name within the area's combo box id.
            if (_insplevel.IsExists(levelText, areaId))
            {
                MessageBox.Show("This Level already exists. Please enter another.");
                return;
            }
            else
            {
                // As with areas, AreaID holds the value GetAreaIdByPK gives for the combo box id,
                // and the server request sends it. mAreaID keeps the combo box id itself.
                int finalAreaOrderId = _insplevel.GetAreaIdByPK(areaId);
                var inspectionLevelModel = new InspectionLevelsModel()
                {
                    LevelName = levelText,
                    AreaID = finalAreaOrderId,
                    mAreaID = areaId,
                    IsSynced = false,
                    CreatedBy = GetLoginParameter.UserId,
                    ModifiedBy = GetLoginParameter.UserId,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };

                try
                {
                    int resultSqlit = _insplevel.InsertUpdateInspectionLevelsSqlite(inspectionLevelModel);
                    if (resultSqlit > 0) MessageBox.Show("Level saved successfully!");
                    else MessageBox.Show("Failed to add Level.");
                    // Sync runs only after a positive local write and a passing connection check.
                    // The request carries LevelId 0, plus both UserInfo objects and plain id
                    // fields for the creating and modifying user.
                    if (resultSqlit > 0 && InternetConnection.CheckForInternetConnection())
                    {
                        List<InspectionLevelRequestModel> inspectionLevelsReqList = new List<InspectionLevelRequestModel>()
                        {
                             new InspectionLevelRequestModel()
                             {
                                 LevelId = 0,
                                 SyncId = Convert.ToInt32(inspectionLevelModel.SyncId),
                                 LevelName=  inspectionLevelModel.LevelName,
                                 AreaID = inspectionLevelModel.AreaID,
                                 CreatedOn = inspectionLevelModel.CreatedOn,
                                 ModifiedOn = inspectionLevelModel.ModifiedOn,
                                 CreatedBy = new UserInfo() { Id = inspectionLevelModel.CreatedBy },
                                 ModifiedBy = new UserInfo() { Id = inspectionLevelModel.ModifiedBy },

                                 CreatedById = inspectionLevelModel.CreatedBy,
                                 ModifiedById = inspectionLevelModel.ModifiedBy
                             }
                        };
                        _insplevel.Sync(inspectionLevelsReqList);
                    }
                    // The level list is reloaded for the selected area after the attempt, whatever
                    // the write result.
                    if (areaId > 0)
                    {
                        GetLevelOptionSetToSqlite(areaId);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to add Level.\n" + ex.Message);
                }
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        #region ComboBoxesHelper
        private void cboSafetySecuring_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Each owner-draw event builds a new ComboBoxesHelper and passes the event on. No
            // instance outlives the call, so no instance state carries from one event to the next.
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.DrwaItemforCombo(sender, e);
        }

        private void cboSafetySecuring_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Measuring goes through the helper as well, giving it each item's height before it is
            // drawn.
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.MeasureItemforCombo(sender, e);
        }
        private void ItemTypesCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.DrwaItemforCombo(sender, e);
        }

        private void ItemTypesCombo_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.MeasureItemforCombo(sender, e);
        }

        private void itemTypecomboBox_MouseHover(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void itemTypecomboBox_MouseLeave(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseLeave(sender, e);
        }

        private void ItemTypecomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Opening the list on mouse down saves a second click. The DroppedDown check leaves a
            // list that is already open alone.
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }
        private void ZonecomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }

        private void AreacomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }

        private void LevelcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }


        private void PrimaryRetcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }

        private void SecondaryRetcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }

        private void SafetycomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is ComboBox comboBox && !comboBox.DroppedDown)
            {
                comboBox.DroppedDown = true; // Open immediately on mouse down
            }
        }


        private void primaryRetCombBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.DrwaItemforCombo(sender, e);
        }

        private void primaryRetCombBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.MeasureItemforCombo(sender, e);
        }

        private void secondaryRetComBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.DrwaItemforCombo(sender, e);
        }

        private void secondaryRetComBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.MeasureItemforCombo(sender, e);
        }

        private void primaryRetCombBox_MouseHover(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void primaryRetCombBox_MouseLeave(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseLeave(sender, e);
        }

        private void secondaryRetComBox_MouseHover(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void secondaryRetComBox_MouseLeave(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseLeave(sender, e);
        }

        private void safetyComBox_MouseHover(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void safetyComBox_MouseLeave(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseLeave(sender, e);
        }

        private void primaryRetCombBox_MouseMove(object sender, MouseEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();

            // Mouse moves go to the hover handler, so the helper's hover logic runs as the pointer
            // moves over the box, not only after it rests.
            helper.ComboBox_MouseHover(sender, e);
        }

        private void itemTypecomboBox_MouseMove(object sender, MouseEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void secondaryRetComBox_MouseMove(object sender, MouseEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }

        private void safetyComBox_MouseMove(object sender, MouseEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.ComboBox_MouseHover(sender, e);
        }
        private void ItemTypecomboBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            // Typed text is handed to the helper's text-update handler, which the item type,
            // securing and location combo boxes all share.
            helper.comboBox_TextUpdate(sender, e);
        }

        private void PrimaryRetentioncomboBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }

        private void secondaryRetComBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }

        private void safetyComBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }
        private void zonesComBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }

        private void AreaComBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }
        private void LevelsComBox_TextUpdate(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            helper.comboBox_TextUpdate(sender, e);
        }

        private void ItemTypecomboBox_GotFocus(object sender, EventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();

            // Focusing the item type box, by tab or click, opens its list at once unless it is
            // already open.
            if (sender is ComboBox combo)
            {
                if (!combo.DroppedDown)
                {
                    combo.DroppedDown = true; // Open the list on focus
                }
            }
        }

        private void itemTypecomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            ComboBoxesHelper.ComboBoxesHelper helper = new ComboBoxesHelper.ComboBoxesHelper();
            // Key presses in the item type box are passed on to the helper's key handler.
            helper.ComboBox_KeyDown(sender, e);
        }
        #endregion
    }
}
