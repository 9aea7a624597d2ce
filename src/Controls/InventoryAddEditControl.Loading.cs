using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.Model;
using Newtonsoft.Json.Linq;
using Tulpep.NotificationWindow;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        /// <summary>
        /// Fills the form from _editItemInventoryModel. When isCopy is set, it first turns the
        /// model into an unsaved item with a unique reference number. Parent lists are bound before
        /// child values are selected, so each SelectedValue has a bound list to match against.
        /// </summary>
        private void EditFormLoaded()
        {
            // The three securing ids are read before any later line changes the retention or
            // safety combos, so the prompt query at 62 uses the selection present when loading
            // began. Convert.ToInt32 turns a null SelectedValue into 0.
            var mPrimarySecId = Convert.ToInt32(primaryRetCombBox.SelectedValue);
            var mSecondarySecId = Convert.ToInt32(SecondoryRetentioncomboBox.SelectedValue);
            var mSafetyId = Convert.ToInt32(safetyComBox.SelectedValue);
            int? mItemId;
            // In edit mode the item keeps its own ItemId and the action button reads "Update". A
            // copy keeps the default button text and starts with a null id.
            if (!isCopy)
            {
                mItemId = _editItemInventoryModel.ItemId;
                addUpdateBtn.Text = "Update";
            }
            else
            {
                // 1) Prepare the item for a fresh insert
                mItemId = null;
                // With mItemId at 0 the model reads as unsaved; ShowPictures, for example, reloads
                // pictures from the store only when mItemId is above 0.
                _editItemInventoryModel.mItemId = 0;
                // Appending to a null ReferenceNo yields just "(copied)", because string
                // concatenation treats null as empty.
                _editItemInventoryModel.ReferenceNo += "(copied)";

                // 2) Ensure Reference No is unique
                int cnt;
                // Keeps appending the suffix until no row in Inspection_Items has the same
                // ReferenceNo. Example: "P-10" becomes "P-10(copied)"; if that exists it becomes
                // "P-10(copied)(copied)", and the next count of 0 ends the loop.
                do
                {
                    // Each single quote in the reference is doubled, so a value such as O'Neil
                    // stays one SQL string literal inside the quotes.
                    cnt = Convert.ToInt32(
                        DALSQLite.GetSaclar(
                            "SELECT count(*) " +
                            "FROM Inspection_Items " +
                            "WHERE ReferenceNo = '" + (_editItemInventoryModel.ReferenceNo ?? string.Empty).Replace("'", "''") + "'",
                            null));

                    if (cnt > 0)
                        _editItemInventoryModel.ReferenceNo += "(copied)";
                }
                while (cnt > 0);

                _editItemInventoryModel.ItemId = 0;
            }

            // This runs for both branches, so after it a copy holds a null ItemId and an edit
            // keeps its original ItemId; the 0 set at 52 does not survive.
            _editItemInventoryModel.ItemId = mItemId;
            ItemType_OldValue = _editItemInventoryModel.mItemTypeID;
            itemTypecomboBox.SelectedValue = _editItemInventoryModel.mItemTypeID;

            // The standard list is filtered by item type and must be bound before
            // StandardcomboBox.SelectedValue is set at 77, since that value only takes effect when
            // it matches an Id in the bound list.
            GetIStandardOptionSetToSqlite(_editItemInventoryModel.mItemTypeID);
            // Only an edit loads the prompt grid and adds the Inspection tab; a copy opens without
            // either.
            if (!isCopy)
            {
                GetPromptsToSqlite(_editItemInventoryModel.mItemTypeID, mPrimarySecId, mSecondarySecId, mSafetyId);
                IteminventorytabControl.TabPages.Add(InspectiontabPage);
            }

            // Zone, area and level lists are bound top-down: areas are filtered by the model's
            // zone id and levels by its area id. The level selection follows later, at 90.
            GetZoneOptionSetToSqlite();
            GetAreaOptionSetToSqlite(_editItemInventoryModel.mZoneID);
            GetLevelOptionSetToSqlite(_editItemInventoryModel.mAreaId);
            ZonecomboBox.SelectedValue = _editItemInventoryModel.mZoneID;
            AreacomboBox.SelectedValue = _editItemInventoryModel.mAreaId;

            txtItemTag.Text = _editItemInventoryModel.ItemTag;
            commentRichTextBox.Text = _editItemInventoryModel.Comments;

            if (_editItemInventoryModel.mStandardId != null)
            {
                StandardcomboBox.SelectedValue = _editItemInventoryModel.mStandardId;
            }

            // An InspectorId of 0 is treated like null: the inspector combo keeps whatever
            // selection it already had.
            if (_editItemInventoryModel?.InspectorId != null && _editItemInventoryModel.InspectorId != 0)
            {
                InspectorComboBox.SelectedValue = _editItemInventoryModel.InspectorId;
            }

            // When no standard ends up selected, for example because the bound list is empty, the
            // combo shows this fixed text instead of a list entry.
            if (StandardcomboBox.SelectedValue == null)
            {
                StandardcomboBox.Text = "Drops Reliable Securing Rev 04";
            }

            levelcomboBox.SelectedValue = _editItemInventoryModel.mLevelId;
            ReftextBox.Text = _editItemInventoryModel.ReferenceNo;
            txtItemTag.Text = _editItemInventoryModel.ItemTag;
            ReferencecomboBox.Text = _editItemInventoryModel.ReferenceCode;
            DrawingRefNoTextBox.Text = _editItemInventoryModel.DrawingRefNo;
            commentRichTextBox.Text = _editItemInventoryModel.Comments;
            txtItemTag.Text = _editItemInventoryModel.ItemTag;
            // SelectedItem takes effect only if the combo holds an item equal to the model's
            // Control value; otherwise the selection is not set to it.
            controlcomboBox.SelectedItem = _editItemInventoryModel.Control;
            HeighttextBox.Text = _editItemInventoryModel.Height.ToString();
            weighttextBox.Text = _editItemInventoryModel.Weight.ToString();
            RopeAceescheckBox.Checked = _editItemInventoryModel.RopeAccessRequired;
            DynamicAcesscheckBox.Checked = _editItemInventoryModel.DynamicDropAccess;
            canbeRemovedcheckBox.Checked = _editItemInventoryModel.CanItemBeRemoved;
            // A null InspectionFrequency yields null here, and the TextBox shows that as empty.
            FrequencytextBox.Text = _editItemInventoryModel.InspectionFrequency?.ToShortDateString();

            if (_editItemInventoryModel.PrimaryRetention != null)
            {
                // FindString does a case-insensitive prefix match and returns the first hit.
                // Example: a stored "Wire" selects a "Wire rope" entry if it comes first. When
                // nothing matches it returns -1, and assigning -1 clears the selection.
                primaryRetCombBox.SelectedIndex = primaryRetCombBox.FindString(_editItemInventoryModel.PrimaryRetention);
            }

            if (_editItemInventoryModel.SecondaryRetention != null)
            {
                secondaryRetComBox.SelectedIndex = secondaryRetComBox.FindString(_editItemInventoryModel.SecondaryRetention);
            }

            // The same Saftey text goes into both the safety text box and the safety combo's Text.
            safteySecuritytextBox.Text = _editItemInventoryModel.Saftey;
            safetyComBox.Text = _editItemInventoryModel.Saftey;
            ConditionCombox.Text = _editItemInventoryModel.Condition;

            if (isCopy)
            {
                // Ensure the copy doesn't keep the source item's pictures,
                // so the copied item gets its own set on save.
                _editItemInventoryModel.Inspection_Item_Pictures?.Clear();

                // ItempictureBox1 is not touched here, so a copy shows only the first slot as the
                // place to add its own pictures.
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
                // An edit reloads and displays the stored pictures for the item.
                ShowPictures();
            }
        }


        /// <summary>
        /// Rebuilds all eight picture slots from Inspection_Item_Pictures. Every box is first reset
        /// to a hidden placeholder, then filled by list index. The slot after each loaded picture
        /// is revealed as the next upload place.
        /// </summary>
        private void ShowPictures()
        {
            // Load from item ID so we always get fresh data when opening the form
            if (_editItemInventoryModel != null && _editItemInventoryModel.mItemId > 0)
            {
                _editItemInventoryModel.Inspection_Item_Pictures = _itemPic.GetInspectionItemsPics(_editItemInventoryModel.mItemId);
            }
            // If mItemId is 0, Inspection_Item_Pictures will remain as-is (for new items)

            // Hide all picture boxes first
            ItempictureBox1.Visible = false;
            // Hiding every box first ensures no slot from an earlier display stays visible when
            // the new list is shorter.
            itempictureBox2.Visible = false;
            ItempictureBox3.Visible = false;
            ItempictureBox4.Visible = false;
            ItempictureBox5.Visible = false;
            ItempictureBox6.Visible = false;
            ItempictureBox7.Visible = false;
            ItempictureBox8.Visible = false;

            // Set default images and clear tags
            ItempictureBox1.Image = Properties.Resources.NoImages;
            // Tags are cleared with the images, so a slot that no longer has a picture does not
            // keep the previous file path.
            ItempictureBox1.Tag = null;
            itempictureBox2.Image = Properties.Resources.NoImages;
            itempictureBox2.Tag = null;
            ItempictureBox3.Image = Properties.Resources.NoImages;
            ItempictureBox3.Tag = null;
            ItempictureBox4.Image = Properties.Resources.NoImages;
            ItempictureBox4.Tag = null;
            ItempictureBox5.Image = Properties.Resources.NoImages;
            ItempictureBox5.Tag = null;
            ItempictureBox6.Image = Properties.Resources.NoImages;
            ItempictureBox6.Tag = null;
            ItempictureBox7.Image = Properties.Resources.NoImages;
            ItempictureBox7.Tag = null;
            ItempictureBox8.Image = Properties.Resources.NoImages;
            ItempictureBox8.Tag = null;

            // Load and display pictures from database
            var pictureBoxes = new[]
            {
                ItempictureBox1, itempictureBox2, ItempictureBox3, ItempictureBox4,
                ItempictureBox5, ItempictureBox6, ItempictureBox7, ItempictureBox8
            };

            // The array order matches the list order: picture index 0 goes to ItempictureBox1,
            // index 7 to ItempictureBox8.
            if (_editItemInventoryModel != null &&
                _editItemInventoryModel.Inspection_Item_Pictures != null &&
                _editItemInventoryModel.Inspection_Item_Pictures.Count > 0)
            {
                // Pictures after the eighth are not displayed, because the loop also stops at the
                // number of boxes.
                for (int idx = 0; idx < _editItemInventoryModel.Inspection_Item_Pictures.Count &&
                                  idx < pictureBoxes.Length; idx++)
                {
                    var picture = _editItemInventoryModel.Inspection_Item_Pictures[idx];

                    try
                    {
                        Image pictureImage = null;

                        // Binary data stored in the record takes priority; base64 or the local
                        // path is used only when the binary is missing or empty. The MemoryStream
                        // is left open, which Bitmap requires for as long as the image is in use.
                        if (picture.itemImageBinary != null && picture.itemImageBinary.Length > 0)
                        {
                            // Direct from database binary
                            pictureImage = new Bitmap(new MemoryStream(picture.itemImageBinary));
                        }
                        else
                        {
                            pictureImage = CommonMethods.LoadImageForDisplay(
                                picture.ImageBase64,
                                picture.LocalImagePath);
                        }

                        // A picture that cannot be loaded leaves its box hidden with the
                        // placeholder. Example: if picture 0 loads and picture 1 fails, box 2
                        // still shows as the empty slot that picture 0 revealed, and box 3 stays
                        // hidden.
                        if (pictureImage != null)
                        {
                            pictureBoxes[idx].Image = pictureImage;
                            pictureBoxes[idx].SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBoxes[idx].Visible = true;

                            // Store the image path in the tag
                            if (!string.IsNullOrWhiteSpace(picture.LocalImagePath))
                                pictureBoxes[idx].Tag = picture.LocalImagePath;
                            else if (!string.IsNullOrWhiteSpace(picture.PicturePath))
                                pictureBoxes[idx].Tag = picture.PicturePath;

                            // Show next picture box as available for upload
                            if (idx + 1 < pictureBoxes.Length)
                            {
                                pictureBoxes[idx + 1].Visible = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged for that picture alone, and the loop goes on to the
                        // next one.
                        CommonMethods.LogError(
                            $"Error loading image: {ex.Message}",
                            "InventoryAddEditControl.ShowPictures",
                            false);
                    }
                }
            }

            // Show first picture box so user can upload when there are no pictures
            if (_editItemInventoryModel == null ||
                _editItemInventoryModel.Inspection_Item_Pictures == null ||
                _editItemInventoryModel.Inspection_Item_Pictures.Count == 0)
            {
                // This applies only when the list is null or empty. When the list has entries but
                // none of them loads, no box is revealed.
                ItempictureBox1.Visible = true;
            }

            // Every box was given the placeholder image, so the open upload slot also gets an
            // editable comment box next to the loaded pictures.
            ShowPictureCommentBoxes();
        }

        /// <summary>
        /// Re-reads the pictures by mItemId and copies each picture's Comments into the matching
        /// comment box, up to eight. Boxes beyond the list count keep their current text, and a
        /// comment box that is still null is skipped.
        /// </summary>
        private void LoadPictureComments()
        {
            // Unlike ShowPictures, this reload does not check mItemId, so the list is replaced
            // with whatever the query returns for the current id.
            _editItemInventoryModel.Inspection_Item_Pictures = _itemPic.GetInspectionItemsPics(_editItemInventoryModel.mItemId);
            if (_editItemInventoryModel.Inspection_Item_Pictures == null) return;

            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 0 && pictureNameTextBox1 != null)
                pictureNameTextBox1.Text = _editItemInventoryModel.Inspection_Item_Pictures[0].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 1 && pictureNameTextBox2 != null)
                pictureNameTextBox2.Text = _editItemInventoryModel.Inspection_Item_Pictures[1].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 2 && pictureNameTextBox3 != null)
                pictureNameTextBox3.Text = _editItemInventoryModel.Inspection_Item_Pictures[2].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 3 && pictureNameTextBox4 != null)
                pictureNameTextBox4.Text = _editItemInventoryModel.Inspection_Item_Pictures[3].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 4 && pictureNameTextBox5 != null)
                pictureNameTextBox5.Text = _editItemInventoryModel.Inspection_Item_Pictures[4].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 5 && pictureNameTextBox6 != null)
                pictureNameTextBox6.Text = _editItemInventoryModel.Inspection_Item_Pictures[5].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 6 && pictureNameTextBox7 != null)
                pictureNameTextBox7.Text = _editItemInventoryModel.Inspection_Item_Pictures[6].Comments;
            if (_editItemInventoryModel.Inspection_Item_Pictures.Count > 7 && pictureNameTextBox8 != null)
                pictureNameTextBox8.Text = _editItemInventoryModel.Inspection_Item_Pictures[7].Comments;
        }

        /// <summary>
        /// Rebinds the area list for one zone. Each OptionSet shows its Value and is identified by
        /// its Id, as with the other lookup combos in this control.
        /// </summary>
        private void GetAreaOptionSetToSqlite(int mZoneId)
        {
            List<OptionSet> lstItems = _inspArea.GetAreaOptionSetToSqlite(mZoneId);
            AreacomboBox.DataSource = lstItems;
            AreacomboBox.DisplayMember = "Value";
            AreacomboBox.ValueMember = "Id";
        }

        private void GetIStandardOptionSetToSqlite(int mitemTypeId)
        {
            // Setting DataSource to null first drops the previous item type's list and selection
            // before the new list is bound.
            StandardcomboBox.DataSource = null;
            List<OptionSet> lstItems = _standard.GetStandardOptionSetByItemTypeToSqlite(mitemTypeId);
            StandardcomboBox.DataSource = lstItems;
            StandardcomboBox.DisplayMember = "Value";
            StandardcomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// Binds the inspectors for the current job. For a new item (mitemId 0) it also preselects
        /// the inspector held in FetchDataParam, but only when that inspector is in the job's list.
        /// </summary>
        private void GetInspectorOptionSetToSqlite()
        {
            InspectorComboBox.DataSource = null;
            List<OptionSet> lstItems = _inspector.GetInspectorOptionSetByJobToSqlite(FetchDataParam.jobNo);

            InspectorComboBox.DataSource = lstItems;
            InspectorComboBox.DisplayMember = "Value";
            InspectorComboBox.ValueMember = "Id";
            if (mitemId == 0)
            {
                var currentInspector = lstItems.FirstOrDefault(i => i.Id == FetchDataParam.inspectorId);
                if (currentInspector != null)
                {
                    InspectorComboBox.SelectedValue = currentInspector.Id;
                }
            }
        }
        /// <summary>
        /// Binds every item type; EditFormLoaded then selects the model's type through
        /// SelectedValue.
        /// </summary>
        public void GetItemTypeOptionSetToSqlite()
        {
            List<OptionSet> lstItems = _itemType.GetItemTypeOptionSetToSqlite();
            itemTypecomboBox.DataSource = lstItems;
            itemTypecomboBox.DisplayMember = "Value";
            itemTypecomboBox.ValueMember = "Id";
        }
        private void GetRefCodeOptionSet()
        {
            // A new RefCodeDAL is created on each call to load the reference codes.
            List<OptionSet> lstItems = new RefCodeDAL().GetOptionSet();
            ReferencecomboBox.DataSource = lstItems;
            ReferencecomboBox.DisplayMember = "Value";
            ReferencecomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// Unlike the OptionSet lists, conditions are bound using the column-name constants of
        /// inspectionConditionDAL as display and value members.
        /// </summary>
        private void GetInspectionConditions()
        {
            List<InspectionConditionModel> _list = inspectionConditionDAL.GetAll();

            ConditionCombox.DataSource = _list;
            ConditionCombox.DisplayMember = inspectionConditionDAL.COL_NAME;
            ConditionCombox.ValueMember = inspectionConditionDAL.COL_ID;

        }
        private void GetLevelOptionSetToSqlite(int mareaId)
        {
            // Levels are filtered by area id, so this must run again whenever the selected area
            // changes for the list to stay valid.
            List<OptionSet> lstItems = _insplevel.GetLevelOptionSetToSqlite(mareaId);
            levelcomboBox.DataSource = lstItems;
            levelcomboBox.DisplayMember = "Value";
            levelcomboBox.ValueMember = "Id";
        }

        private void GetPrimarySecuringOptionSetToSqlite()
        {
            // Binds the primary securing choices; EditFormLoaded selects among them by text prefix
            // rather than by Id.
            List<OptionSet> lstItems = _pSec.GetPrimarySecuringOptionSetToSqlite();
            primaryRetCombBox.DataSource = lstItems;
            primaryRetCombBox.DisplayMember = "Value";
            primaryRetCombBox.ValueMember = "Id";

        }

        private void GetSafetySecurings()
        {
            // A new SafetySecuring instance supplies the safety list; EditFormLoaded sets this
            // combo through its Text.
            List<OptionSet> lstItems = new SafetySecuring().GetSafetySecuringOptionSetToSqlite();
            safetyComBox.DataSource = lstItems;
            safetyComBox.DisplayMember = "Value";
            safetyComBox.ValueMember = "Id";

        }
        private void GetPromptByItemTypeIdToSqlite(int mitemtypeId)
        {
            // With AutoGenerateColumns turned off, the grid shows only the columns defined on it,
            // not every property of the bound rows.
            PromptdataGridView.DataSource = null;
            PromptdataGridView.AutoGenerateColumns = false;
            PromptdataGridView.DataSource = _prompt.GetPromptByItemTypeIdToSqlite(mitemtypeId, _editItemInventoryModel.mItemId);
        }
        /// <summary>
        /// Same grid binding as above, but the prompt query is also given the primary, secondary
        /// and safety securing ids read when the form loaded.
        /// </summary>
        private void GetPromptsToSqlite(int mitemtypeId, int mPSId, int mscsid, int mssid)
        {
            PromptdataGridView.DataSource = null;
            PromptdataGridView.AutoGenerateColumns = false;
            PromptdataGridView.DataSource = _prompt.GetPromptToSqlite(mitemtypeId, _editItemInventoryModel.mItemId, mPSId, mscsid, mssid);
        }
        /// <summary>
        /// Binds the secondary securing choices used by the prefix match in EditFormLoaded.
        /// </summary>
        private void GetSecondarySecuringOptionSetToSqlite()
        {
            List<OptionSet> lstItems = _sSec.GetSecondarySecuringOptionSetToSqlite();
            secondaryRetComBox.DataSource = lstItems;
            secondaryRetComBox.DisplayMember = "Value";
            secondaryRetComBox.ValueMember = "Id";

        }
        public void GetZoneOptionSetToSqlite()
        {
            // Zones are the top of the zone, area, level chain and take no parent id.
            List<OptionSet> lstItems = _inspZone.GetZoneOptionSetToSqlite();
            ZonecomboBox.DataSource = lstItems;
            ZonecomboBox.DisplayMember = "Value";
            ZonecomboBox.ValueMember = "Id";
        }

        /// <summary>
        /// Lets through control keys such as Backspace, digits and one decimal point. Example:
        /// typing "12.5" is accepted, while a second "." in "12.5" is rejected. The sender is cast
        /// to TextBox, so the same handler can serve any TextBox it is attached to.
        /// </summary>
        private void HeighttextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
            // only allow one decimal point
            if (e.KeyChar == '.'
                && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
        }

        private void ItemDetailstabControl_Selected(object sender, TabControlEventArgs e)
        {
            // The header label copies the caption of the tab that was just selected.
            itemInventoryheaderlabel.Text = e.TabPage.Text;
        }

        private void ItemInventorHeaderPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ItemInventoryAddEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reloads the inventory grid when the form closes, so any saved changes appear in the
            // list.
            loadItemInventoryGrid();
        }

        /// <summary>
        /// Asks whether to delete or replace the picture in slot picIndex. Any dialog result other
        /// than OK does nothing. The CustomDialog is disposed by the using block once the choice
        /// has been handled.
        /// </summary>
        private void ShowCustomDialog(int picIndex)
        {
            using (CustomDialog customDialog = new CustomDialog())
            {
                var result = customDialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    if (customDialog.Result == CustomDialog.DialogResultType.Delete)
                    {
                        // picIndex must be below the list count. The entry leaves the list only
                        // after DeleteSync returns above 0. RemoveAt then moves every later
                        // picture down one index, so ShowPictures fills the slots again.
                        var model = _editItemInventoryModel.Inspection_Item_Pictures[picIndex];
                        // DeleteSync takes a list, so the single picture is wrapped in a
                        // one-element list.
                        var models = new List<Inspection_Item_PicturesModel> { model };
                        int deleteRes = new Inspection_Item_Pictures().DeleteSync(models);
                        if (deleteRes > 0)
                        {
                            _editItemInventoryModel.Inspection_Item_Pictures.RemoveAt(picIndex);
                            ResetPictureBoxAndTextBox(picIndex);
                            // After the local removal, ShowPictures reloads the list from the
                            // store whenever mItemId is above 0, so the slots follow the saved
                            // state.
                            ShowPictures();
                            MessageBox.Show("Picture and its comment deleted successfully");
                        }
                        else
                        {
                            MessageBox.Show("Unable to delete picture at this time. Please try again later.");
                        }
                    }
                    else if (customDialog.Result == CustomDialog.DialogResultType.Upload)
                    {
                        // Upload goes to the same slot, so the chosen file replaces the existing
                        // picture.
                        ShowFileSelectionDialog(picIndex);
                    }
                }
            }
        }



        /// <summary>
        /// Click on the first slot. A picture whose PicturePath is a URL gets the delete-or-upload
        /// dialog. A local picture, or an empty slot, goes straight to file selection.
        /// </summary>
        private void ItempictureBox1_Click(object sender, EventArgs e)
        {
            // If a picture already exists for this slot
            if (_editItemInventoryModel.Inspection_Item_Pictures != null &&
     _editItemInventoryModel.Inspection_Item_Pictures.Count > 0)
            {
                // The slot is marked as selected before either dialog opens.
                SetSelectedSlot(0);

                // Image from a URL - offer delete or upload
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[0].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(0);
                }
                else
                {
                    // Local image - allow direct upload to replace
                    ShowFileSelectionDialog(0);
                }
            }
            else
            {
                ShowFileSelectionDialog(0);
            }
        }

        private void SetSelectedPhoto(int index)
        {

        }

        private void SetupPictureNameTextBoxes()
        {

            // Create text boxes for each picture slot
            pictureNameTextBox1 = CreatePictureTextBox();
            pictureNameTextBox2 = CreatePictureTextBox();
            pictureNameTextBox3 = CreatePictureTextBox();
            pictureNameTextBox4 = CreatePictureTextBox();
            pictureNameTextBox5 = CreatePictureTextBox();
            pictureNameTextBox6 = CreatePictureTextBox();
            pictureNameTextBox7 = CreatePictureTextBox();
            pictureNameTextBox8 = CreatePictureTextBox();

            // Add to the table layout - they go in the text boxes row (every other row)
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox1, 0, 1); // Row 1
            // Slot n goes into column 0, row 2n-1. Example: slot 4 lands in row 7.
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox2, 0, 3); // Row 3
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox3, 0, 5); // Row 5
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox4, 0, 7); // Row 7
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox5, 0, 9); // Row 9
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox6, 0, 11); // Row 11
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox7, 0, 13); // Row 13
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox8, 0, 15); // Row 15

            // Initially hide all text boxes but show first one
            pictureNameTextBox1.Visible = true;
            pictureNameTextBox2.Visible = false;
            pictureNameTextBox3.Visible = false;
            pictureNameTextBox4.Visible = false;
            pictureNameTextBox5.Visible = false;
            pictureNameTextBox6.Visible = false;
            pictureNameTextBox7.Visible = false;
            pictureNameTextBox8.Visible = false;
        }

        private TextBox CreatePictureTextBox()
        {
            // Builds one comment box that fills its table cell, with centred text and a single
            // border.
            var textBox = new TextBox
            {
                Dock = DockStyle.Fill,
                TextAlign = HorizontalAlignment.Center,
                Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular),
                BorderStyle = BorderStyle.FixedSingle
            };

            // In editMode the box starts read-only with the control background colour.
            // ShowPictureCommentBoxes and ShowFileSelectionDialog later set ReadOnly to false on
            // the boxes they show, but the colour stays as set here.
            if (editMode)
            {
                textBox.BackColor = SystemColors.Control;
                textBox.ReadOnly = true;
            }

            return textBox;
        }

        /// <summary>
        /// Shows/hides picture name text boxes based on which pictures are visible
        /// </summary>
        private void ShowPictureCommentBoxes()
        {
            // Hide all first
            pictureNameTextBox1.Visible = false;
            // Boxes that are hidden here keep their text and their ReadOnly state; only the
            // visible ones are made editable.
            pictureNameTextBox2.Visible = false;
            pictureNameTextBox3.Visible = false;
            pictureNameTextBox4.Visible = false;
            pictureNameTextBox5.Visible = false;
            pictureNameTextBox6.Visible = false;
            pictureNameTextBox7.Visible = false;
            pictureNameTextBox8.Visible = false;

            // Show text boxes for visible picture boxes
            if (ItempictureBox1.Visible && ItempictureBox1.Image != null)
            {
                pictureNameTextBox1.Visible = true;
                pictureNameTextBox1.ReadOnly = false;
            }
            if (itempictureBox2.Visible && itempictureBox2.Image != null)
            {
                pictureNameTextBox2.Visible = true;
                pictureNameTextBox2.ReadOnly = false;
            }
            if (ItempictureBox3.Visible && ItempictureBox3.Image != null)
            {
                pictureNameTextBox3.Visible = true;
                pictureNameTextBox3.ReadOnly = false;
            }
            if (ItempictureBox4.Visible && ItempictureBox4.Image != null)
            {
                pictureNameTextBox4.Visible = true;
                pictureNameTextBox4.ReadOnly = false;
            }
            if (ItempictureBox5.Visible && ItempictureBox5.Image != null)
            {
                pictureNameTextBox5.Visible = true;
                pictureNameTextBox5.ReadOnly = false;
            }
            if (ItempictureBox6.Visible && ItempictureBox6.Image != null)
            {
                pictureNameTextBox6.Visible = true;
                pictureNameTextBox6.ReadOnly = false;
            }
            if (ItempictureBox7.Visible && ItempictureBox7.Image != null)
            {
                pictureNameTextBox7.Visible = true;
                pictureNameTextBox7.ReadOnly = false;
            }
            if (ItempictureBox8.Visible && ItempictureBox8.Image != null)
            {
                pictureNameTextBox8.Visible = true;
                pictureNameTextBox8.ReadOnly = false;
            }
        }
        /// <summary>
        /// Shows file selection dialog for uploading pictures
        /// </summary>
        private void ShowFileSelectionDialog(int picIndex)
        {
            // Configures the shared openFileDialog for image files before every use, so earlier
            // settings do not carry over.
            openFileDialog.InitialDirectory = "C://Desktop";
            openFileDialog.Title = "Select image to be upload.";
            openFileDialog.Filter = "Image Only(*.jpg; *.jpeg; *.gif; *.bmp; *.png)|*.jpg; *.jpeg; *.gif; *.bmp; *.png";
            openFileDialog.FilterIndex = 1;
            try
            {
                // Cancelling shows a prompt and leaves the slot unchanged.
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    MessageBox.Show("Please upload an image.");
                    return;
                }

                // CheckFileExists is the dialog's option flag and is true by default, so this
                // branch runs unless the option was switched off; with it on, the dialog itself
                // only accepts an existing file.
                if (openFileDialog.CheckFileExists)
                {
                    string sourcePath = Path.GetFullPath(openFileDialog.FileName);
                    string displayFileName = Path.GetFileName(sourcePath);

                    // The slot reuses an existing picture record only when the list reaches
                    // picIndex. Example: with two pictures, picIndex 2 gives null, so pictureId is
                    // null and localId is 0, and the file is treated as a new picture.
                    var existingModel = _editItemInventoryModel != null &&
                                        _editItemInventoryModel.Inspection_Item_Pictures != null &&
                                        _editItemInventoryModel.Inspection_Item_Pictures.Count > picIndex
                        ? _editItemInventoryModel.Inspection_Item_Pictures[picIndex]
                        : null;
                    int? pictureId = existingModel?.PictureId;
                    int localId = existingModel?.mPictureId ?? 0;

                    // The chosen file is copied into a managed location named from the picture
                    // ids, and only that copy is shown and stored in the Tag; the source file is
                    // not referenced again.
                    string managedPath = CommonMethods.CopySelectedImageToManagedInspectionItemPath(
                        sourcePath,
                        pictureId,
                        localId);

                    // An empty result stops here, before any picture box or comment box is
                    // changed.
                    if (string.IsNullOrWhiteSpace(managedPath))
                    {
                        MessageBox.Show("Unable to copy selected image to local cache.");
                        return;
                    }

                    // The image is loaded without locking the managed file, so that file can be
                    // replaced later while the picture is on screen.
                    var newImg = CommonMethods.LoadImageFromFileWithoutLock(managedPath);
                    if (newImg == null)
                    {
                        MessageBox.Show("Unable to load selected image.");
                        return;
                    }

                    // Each case fills its own slot, uses the file name as a default comment and
                    // selects it for typing, then reveals the next slot and its comment box. The
                    // last slot has no next slot. Only the controls change; the model's picture
                    // list is left as it is, and the new path is kept in the Tag.
                    switch (picIndex)
                    {
                        case 0:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox1, newImg);
                            ItempictureBox1.Tag = managedPath;
                            pictureNameTextBox1.Text = displayFileName;
                            pictureNameTextBox1.SelectAll();
                            pictureNameTextBox1.Focus();
                            ItempictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                            // Only the first slot explicitly makes its own comment box visible;
                            // the other slots rely on the earlier case having revealed theirs.
                            pictureNameTextBox1.Visible = true;
                            itempictureBox2.Visible = true;
                            pictureNameTextBox2.Visible = true;
                            pictureNameTextBox1.ReadOnly = false;
                            pictureNameTextBox2.ReadOnly = false;
                            break;

                        case 1:
                            CommonMethods.ReplacePictureBoxImage(itempictureBox2, newImg);
                            itempictureBox2.Tag = managedPath;
                            pictureNameTextBox2.Text = displayFileName;
                            pictureNameTextBox2.SelectAll();
                            pictureNameTextBox2.Focus();
                            itempictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox3.Visible = true;
                            pictureNameTextBox3.Visible = true;
                            pictureNameTextBox2.ReadOnly = false;
                            pictureNameTextBox3.ReadOnly = false;
                            break;

                        case 2:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox3, newImg);
                            ItempictureBox3.Tag = managedPath;
                            pictureNameTextBox3.Text = displayFileName;
                            pictureNameTextBox3.SelectAll();
                            pictureNameTextBox3.Focus();
                            ItempictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox4.Visible = true;
                            pictureNameTextBox4.Visible = true;
                            pictureNameTextBox3.ReadOnly = false;
                            pictureNameTextBox4.ReadOnly = false;
                            break;

                        case 3:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox4, newImg);
                            ItempictureBox4.Tag = managedPath;
                            pictureNameTextBox4.Text = displayFileName;
                            pictureNameTextBox4.SelectAll();
                            pictureNameTextBox4.Focus();
                            ItempictureBox4.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox5.Visible = true;
                            pictureNameTextBox5.Visible = true;
                            pictureNameTextBox4.ReadOnly = false;
                            pictureNameTextBox5.ReadOnly = false;
                            break;

                        case 4:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox5, newImg);
                            ItempictureBox5.Tag = managedPath;
                            pictureNameTextBox5.Text = displayFileName;
                            pictureNameTextBox5.SelectAll();
                            pictureNameTextBox5.Focus();
                            ItempictureBox5.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox6.Visible = true;
                            pictureNameTextBox6.Visible = true;
                            pictureNameTextBox5.ReadOnly = false;
                            pictureNameTextBox6.ReadOnly = false;
                            break;

                        case 5:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox6, newImg);
                            ItempictureBox6.Tag = managedPath;
                            pictureNameTextBox6.Text = displayFileName;
                            pictureNameTextBox6.SelectAll();
                            pictureNameTextBox6.Focus();
                            ItempictureBox6.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox7.Visible = true;
                            pictureNameTextBox7.Visible = true;
                            pictureNameTextBox6.ReadOnly = false;
                            pictureNameTextBox7.ReadOnly = false;
                            break;

                        case 6:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox7, newImg);
                            ItempictureBox7.Tag = managedPath;
                            pictureNameTextBox7.Text = displayFileName;
                            pictureNameTextBox7.SelectAll();
                            pictureNameTextBox7.Focus();
                            ItempictureBox7.SizeMode = PictureBoxSizeMode.StretchImage;
                            ItempictureBox8.Visible = true;
                            pictureNameTextBox8.Visible = true;
                            pictureNameTextBox7.ReadOnly = false;
                            pictureNameTextBox8.ReadOnly = false;
                            break;

                        case 7:
                            CommonMethods.ReplacePictureBoxImage(ItempictureBox8, newImg);
                            ItempictureBox8.Tag = managedPath;
                            pictureNameTextBox8.Text = displayFileName;
                            pictureNameTextBox8.SelectAll();
                            pictureNameTextBox8.Focus();
                            ItempictureBox8.SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureNameTextBox8.ReadOnly = false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while copying or loading is shown to the user as the exception
                // message, and the slot keeps whatever it showed before.
                MessageBox.Show(ex.Message);
            }
        }

}
}
