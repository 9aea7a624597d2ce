/*
 * Runs the item editor's picture section and its lookup lists. Up to eight PictureBox slots, each
 * paired with a comment TextBox in PicturetableLayoutPanel, line up by index with
 * _ispM.Inspection_Item_Pictures, and several combo boxes and the prompt grid are bound to option
 * lists read through data-access objects. ShowPictures rebuilds every slot from that list, stores
 * each picture's path in the slot's Tag, and then ShowPictureCommentBoxes makes the comment boxes
 * match the visible slots. Clicking a slot opens a delete/upload dialog when the picture's
 * PicturePath is a URL, and otherwise goes to the file picker, which copies the chosen file into a
 * managed local path and fills the slot. The comment boxes come from SetupPictureNameTextBoxes and
 * are used without null checks, so that method must run before ShowPictures or any slot click.
 */
using IxsaVo.BLL;
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.Kernal;
using IxsaVo.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using static IxsaVo.Common.CommonMethods;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        /// <summary>
        /// Rebuilds all eight slots from scratch. Every slot is hidden and reset to the placeholder
        /// with no Tag, and then list entries fill the slots in order. Each picture that loads also
        /// reveals the next slot as an empty place to add one, so with three pictures slots 1 to 4
        /// are visible. When a picture fails to load, the error is logged, its slot keeps the
        /// placeholder, and the loop carries on.
        /// </summary>
        private void ShowPictures()
        {
            // The list is fetched again only for an item with a positive mItemId. Otherwise
            // whatever list _ispM already holds is shown as it is.
            if (_ispM != null && _ispM.mItemId > 0)
            {
                _ispM.Inspection_Item_Pictures = _itemPic.GetInspectionItemsPics(_ispM.mItemId);
            }

            // Hide all PictureBox controls initially
            ItempictureBox1.Visible = false;
            itempictureBox2.Visible = false;
            ItempictureBox3.Visible = false;
            ItempictureBox4.Visible = false;
            ItempictureBox5.Visible = false;
            ItempictureBox6.Visible = false;
            ItempictureBox7.Visible = false;
            ItempictureBox8.Visible = false;

            // Reset all image boxes and tags first
            ItempictureBox1.Image = Properties.Resources.NoImages;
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

            // Create an array of PictureBox controls for easier manipulation
            PictureBox[] pictureBoxes = {
                ItempictureBox1, itempictureBox2, ItempictureBox3, ItempictureBox4,
                ItempictureBox5, ItempictureBox6, ItempictureBox7, ItempictureBox8
            };

            // Load pictures if available
            if (_ispM != null && _ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 0)
            {
                // The bound i < pictureBoxes.Length drops entries past the eighth, so a list of
                // ten shows only its first eight pictures.
                for (int i = 0; i < _ispM.Inspection_Item_Pictures.Count && i < pictureBoxes.Length; i++)
                {
                    var pic = _ispM.Inspection_Item_Pictures[i];
                    try
                    {
                        Image imageToShow = null;

                        // Cached binary data first, otherwise server base64 or local file
                        if (pic.itemImageBinary != null && pic.itemImageBinary.Length > 0)
                        {
                            // Bytes already in itemImageBinary take priority, so a cached copy is
                            // shown even when base64 or a path is also set. The MemoryStream is
                            // left open because a Bitmap built from a stream needs that stream for
                            // as long as the image lives.
                            imageToShow = new Bitmap(new MemoryStream(pic.itemImageBinary));
                        }
                        else
                        {
                            imageToShow = CommonMethods.LoadImageForDisplay(pic.ImageBase64, pic.LocalImagePath);
                        }

                        // A null image from either source is skipped without a message. The slot
                        // keeps the placeholder, gets no Tag, and this entry does not reveal the
                        // next slot.
                        if (imageToShow != null)
                        {
                            pictureBoxes[i].Image = imageToShow;
                            pictureBoxes[i].SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBoxes[i].Visible = true;

                            // Store the local path for later uploads
                            if (!string.IsNullOrWhiteSpace(pic.LocalImagePath))
                                pictureBoxes[i].Tag = pic.LocalImagePath;
                            else if (!string.IsNullOrWhiteSpace(pic.PicturePath))
                                pictureBoxes[i].Tag = pic.PicturePath;

                            // Show next picture box if exists
                            if (i + 1 < pictureBoxes.Length)
                            {
                                // Because each loaded picture reveals only its successor, the
                                // visible slots end one past the last picture that loaded. A
                                // failed entry in the middle can therefore leave a visible
                                // placeholder between two pictures.
                                pictureBoxes[i + 1].Visible = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are only logged here, so one unreadable image does not stop later
                        // entries from loading or interrupt the user with a dialog.
                        CommonMethods.LogError("Error loading image: " + ex.Message, "InventoryAddEditControl.ShowPictures", false);
                    }
                }
            }

            // If no pictures exist, just show the first one for adding a new picture
            if (_ispM == null || _ispM.Inspection_Item_Pictures == null || _ispM.Inspection_Item_Pictures.Count == 0)
            {
                // This also runs when _ispM is null. In that case only the first slot stays
                // visible, and through ShowPictureCommentBoxes only the first comment box.
                ItempictureBox1.Visible = true;
            }

            // Show picture comment boxes only for available pictures
            ShowPictureCommentBoxes();
        }


        /// <summary>
        /// Fetches the picture list again through _itemPic and copies each entry's Comments into
        /// the comment box at the same index, up to eight. Boxes past the end of the list keep
        /// their current text. Each box is null-checked, so if SetupPictureNameTextBoxes has not
        /// run yet, no text is set.
        /// </summary>
        private void LoadPictureComments()
        {
            _ispM.Inspection_Item_Pictures = _itemPic.GetInspectionItemsPics(_ispM.mItemId);
            // A null list leaves every comment box unchanged.
            if (_ispM.Inspection_Item_Pictures == null) return;
            if (_ispM.Inspection_Item_Pictures.Count > 0 && pictureNameTextBox1 != null) pictureNameTextBox1.Text = _ispM.Inspection_Item_Pictures[0].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 1 && pictureNameTextBox2 != null) pictureNameTextBox2.Text = _ispM.Inspection_Item_Pictures[1].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 2 && pictureNameTextBox3 != null) pictureNameTextBox3.Text = _ispM.Inspection_Item_Pictures[2].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 3 && pictureNameTextBox4 != null) pictureNameTextBox4.Text = _ispM.Inspection_Item_Pictures[3].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 4 && pictureNameTextBox5 != null) pictureNameTextBox5.Text = _ispM.Inspection_Item_Pictures[4].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 5 && pictureNameTextBox6 != null) pictureNameTextBox6.Text = _ispM.Inspection_Item_Pictures[5].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 6 && pictureNameTextBox7 != null) pictureNameTextBox7.Text = _ispM.Inspection_Item_Pictures[6].Comments;
            if (_ispM.Inspection_Item_Pictures.Count > 7 && pictureNameTextBox8 != null) pictureNameTextBox8.Text = _ispM.Inspection_Item_Pictures[7].Comments;
        }
        /// <summary>
        /// Binds the areas for one zone. Each OptionSet's Value is displayed and its Id becomes
        /// SelectedValue, the same pairing used by every OptionSet combo in this file.
        /// </summary>
        private void GetAreaOptionSetToSqlite(int mZoneId)
        {
            List<OptionSet> list = _inspArea.GetAreaOptionSetToSqlite(mZoneId);
            AreacomboBox.DataSource = list;
            AreacomboBox.DisplayMember = "Value";
            AreacomboBox.ValueMember = "Id";
        }
        private void GetIStandardOptionSetToSqlite(int mitemTypeId)
        {
            // Setting DataSource to null first unbinds the previous item type's standards before
            // the new list is bound.
            StandardcomboBox.DataSource = null;
            List<OptionSet> list = _standard.GetStandardOptionSetByItemTypeToSqlite(mitemTypeId);
            StandardcomboBox.DataSource = list;
            StandardcomboBox.DisplayMember = "Value";
            StandardcomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// Also called by itemTypecomboBox_SelectedIndexChanged, which detaches itself around this
        /// call because assigning a new DataSource changes the combo's selection.
        /// </summary>
        public void GetItemTypeOptionSetToSqlite()
        {
            List<OptionSet> list = _itemType.GetItemTypeOptionSetToSqlite();
            itemTypecomboBox.DataSource = list;
            itemTypecomboBox.DisplayMember = "Value";
            itemTypecomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// Unlike most lookups here, this one creates its own RefCodeDAL on each call instead of
        /// using a field.
        /// </summary>
        private void GetRefCodeOptionSet()
        {
            RefCodeDAL refCodeDAL = new RefCodeDAL();
            List<OptionSet> list = refCodeDAL.GetOptionSet();
            ReferencecomboBox.DataSource = list;
            ReferencecomboBox.DisplayMember = "Value";
            ReferencecomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// The display and value members come from the DAL's COL_NAME and COL_ID rather than the
        /// Value/Id names, because the rows are InspectionConditionModel objects, not OptionSet
        /// entries.
        /// </summary>
        private void GetInspectionConditions()
        {
            List<InspectionConditionModel> list = inspectionConditionDAL.GetAll();
            ConditionCombox.DataSource = list;
            ConditionCombox.DisplayMember = inspectionConditionDAL.COL_NAME;
            ConditionCombox.ValueMember = inspectionConditionDAL.COL_ID;
        }
        /// <summary>
        /// Levels depend on an area, so this is bound for one area id at a time.
        /// </summary>
        private void GetLevelOptionSetToSqlite(int mareaId)
        {
            List<OptionSet> list = _insplevel.GetLevelOptionSetToSqlite(mareaId);
            levelcomboBox.DataSource = list;
            levelcomboBox.DisplayMember = "Value";
            levelcomboBox.ValueMember = "Id";
        }
        private void GetPrimarySecuringOptionSetToSqlite()
        {
            List<OptionSet> list = _pSec.GetPrimarySecuringOptionSetToSqlite();
            primaryRetCombBox.DataSource = list;
            primaryRetCombBox.DisplayMember = "Value";
            primaryRetCombBox.ValueMember = "Id";
        }

        /// <summary>
        /// Like GetRefCodeOptionSet, this creates a fresh SafetySecuring object on each call.
        /// </summary>
        private void GetSafetySecurings()
        {
            SafetySecuring safetySecuring = new SafetySecuring();

            List<OptionSet> list = safetySecuring.GetSafetySecuringOptionSetToSqlite();
            safetyComBox.DataSource = list;
            safetyComBox.DisplayMember = "Value";
            safetyComBox.ValueMember = "Id";
        }
        /// <summary>
        /// AutoGenerateColumns is turned off before binding so the grid keeps its own columns
        /// instead of adding one per property. Prompts are looked up by item type together with
        /// _ispM.mItemId, so _ispM must not be null here.
        /// </summary>
        private void GetPromptByItemTypeIdToSqlite(int mitemtypeId)
        {
            PromptdataGridView.DataSource = null;
            PromptdataGridView.AutoGenerateColumns = false;
            PromptdataGridView.DataSource = _prompt.GetPromptByItemTypeIdToSqlite(mitemtypeId, _ispM.mItemId);
        }
        /// <summary>
        /// A narrower form of GetPromptByItemTypeIdToSqlite. The prompt query also receives mPSId,
        /// mscsid and mssid along with the item type and _ispM.mItemId.
        /// </summary>
        private void GetPromptsToSqlite(int mitemtypeId, int mPSId, int mscsid, int mssid)
        {
            PromptdataGridView.DataSource = null;
            PromptdataGridView.AutoGenerateColumns = false;

            PromptdataGridView.DataSource = _prompt.GetPromptToSqlite(mitemtypeId, _ispM.mItemId, mPSId, mscsid, mssid);
        }
        private void GetSecondarySecuringOptionSetToSqlite()
        {
            List<OptionSet> list = _sSec.GetSecondarySecuringOptionSetToSqlite();
            secondaryRetComBox.DataSource = list;
            secondaryRetComBox.DisplayMember = "Value";
            secondaryRetComBox.ValueMember = "Id";
        }
        /// <summary>
        /// Of the zone, area and level lists, only zones load without a parent id; areas take a
        /// zone id and levels take an area id.
        /// </summary>
        public void GetZoneOptionSetToSqlite()
        {
            List<OptionSet> list = _inspZone.GetZoneOptionSetToSqlite();
            ZonecomboBox.DataSource = list;
            ZonecomboBox.DisplayMember = "Value";
            ZonecomboBox.ValueMember = "Id";
        }
        /// <summary>
        /// Lets through control keys such as Backspace, digits and '.', so '12.5' can be typed.
        /// Letters and '-' are refused, so only non-negative values can be typed this way.
        /// </summary>
        private void HeighttextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }

            // only allow one decimal point
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                // Text still holds the content from before this key, so a '.' is refused whenever
                // the box already has one anywhere: after '3.1', another '.' is dropped.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Copies the selected tab's caption into the header label.
        /// </summary>
        private void ItemDetailstabControl_Selected(object sender, TabControlEventArgs e)
        {
            itemInventoryheaderlabel.Text = e.TabPage.Text;
        }
        private void ItemInventorHeaderPanel_Paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Closing refreshes the inventory grid through loadItemInventoryGrid, so the list picks up
        /// any saves made while the editor was open.
        /// </summary>
        private void ItemInventoryAddEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            loadItemInventoryGrid();
        }

        /// <summary>
        /// Offers delete or replace for the picture at picIndex; a dialog closed without OK does
        /// nothing. The click handlers call it only after confirming the list has an entry at
        /// picIndex, which the Delete branch then indexes directly.
        /// </summary>
        private void ShowCustomDialog(int picIndex)
        {
            using (var dlg = new CustomDialog())
            {
                DialogResult result = dlg.ShowDialog();

                if (result == DialogResult.OK)
                {
                    if (dlg.Result == CustomDialog.DialogResultType.Delete)
                    {
                        var picture = _ispM.Inspection_Item_Pictures[picIndex];
                        // DeleteSync receives a one-item list. The delete counts as done only when
                        // it returns a value above zero, and only then are the list and slots
                        // changed, so a failed delete leaves the UI as it was.
                        int r = new Inspection_Item_Pictures().DeleteSync(new List<Inspection_Item_PicturesModel> { picture });
                        if (r > 0)
                        {
                            // Removing the entry shifts every later picture down one index in the
                            // list, so the slots are rebuilt with ShowPictures to match it again.
                            _ispM.Inspection_Item_Pictures.RemoveAt(picIndex);
                            // ResetPictureBoxAndTextBox clears this slot's comment text, which
                            // ShowPictures never touches. ShowPictures then redraws every slot,
                            // fetching the list again first when mItemId is positive.
                            ResetPictureBoxAndTextBox(picIndex);
                            ShowPictures();
                            MessageBox.Show("Picture and its comment deleted successfully");
                        }
                        else
                        {
                            MessageBox.Show("Unable to delete picture at this time. Please try again later.");
                        }
                    }
                    else if (dlg.Result == CustomDialog.DialogResultType.Upload)
                    {
                        // Show the file selection dialog for a new image upload
                        ShowFileSelectionDialog(picIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on the first slot. If the list has an entry at index 0, it passes 0 to
        /// SetSelectedSlot and branches on PicturePath; with no entry it goes straight to the file
        /// picker. _ispM must not be null here. The other seven slot handlers follow the same flow
        /// with their own index.
        /// </summary>
        private void ItempictureBox1_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 0)
            {
                SetSelectedSlot(0);
                string picturePath = _ispM.Inspection_Item_Pictures[0].PicturePath;
                // Only URL paths get the dialog. A picture held only at a local path cannot be
                // deleted from here, only replaced through the file picker.
                if (CommonMethods.IsUrl(picturePath))
                {
                    // If the image is from a URL, show the delete/upload dialog
                    ShowCustomDialog(0);
                }
                else
                {
                    // Else, show the file selection dialog for a new image upload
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

        /// <summary>
        /// Creates the eight comment boxes and places them in column 0 of PicturetableLayoutPanel
        /// at odd rows. Box n goes to row 2n-1, so box 4 sits in row 7. Only the first box is
        /// visible at the start.
        /// </summary>
        private void SetupPictureNameTextBoxes()
        {
            pictureNameTextBox1 = CreatePictureTextBox();
            pictureNameTextBox2 = CreatePictureTextBox();
            pictureNameTextBox3 = CreatePictureTextBox();
            pictureNameTextBox4 = CreatePictureTextBox();
            pictureNameTextBox5 = CreatePictureTextBox();
            pictureNameTextBox6 = CreatePictureTextBox();
            pictureNameTextBox7 = CreatePictureTextBox();
            pictureNameTextBox8 = CreatePictureTextBox();

            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox1, 0, 1);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox2, 0, 3);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox3, 0, 5);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox4, 0, 7);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox5, 0, 9);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox6, 0, 11);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox7, 0, 13);
            PicturetableLayoutPanel.Controls.Add(pictureNameTextBox8, 0, 15);

            pictureNameTextBox1.Visible = true;
            pictureNameTextBox2.Visible = false;
            pictureNameTextBox3.Visible = false;
            pictureNameTextBox4.Visible = false;
            pictureNameTextBox5.Visible = false;
            pictureNameTextBox6.Visible = false;
            pictureNameTextBox7.Visible = false;
            pictureNameTextBox8.Visible = false;
        }

        /// <summary>
        /// Factory method to create a TextBox with common settings
        /// </summary>
        private TextBox CreatePictureTextBox()
        {
            // Each call builds a new TextBox with its own new Font, so the eight boxes share no
            // instances.
            TextBox tb = new TextBox
            {
                Dock = DockStyle.Fill,
                TextAlign = HorizontalAlignment.Center,
                Font = new Font("Segoe UI", 9, FontStyle.Regular),
                BorderStyle = BorderStyle.FixedSingle
            };

            // Set read-only mode in edit mode
            if (editMode)
            {
                // editMode is read when the box is created, so the boxes take whatever mode is set
                // at that moment. ShowPictureCommentBoxes, ShowFileSelectionDialog and
                // ResetPictureBoxAndTextBox later set ReadOnly to false on boxes they touch, and
                // only ResetPictureBoxAndTextBox also sets BackColor back to Window.
                tb.BackColor = System.Drawing.SystemColors.Control;
                tb.ReadOnly = true;
            }

            return tb;
        }
        /// <summary>
        /// Hides all eight comment boxes, then shows and unlocks each one whose slot is visible and
        /// has a non-null Image. The empty slot that ShowPictures reveals past the last picture
        /// holds the placeholder rather than null, so its comment box is shown as well.
        /// </summary>
        private void ShowPictureCommentBoxes()
        {
            pictureNameTextBox1.Visible = false;
            pictureNameTextBox2.Visible = false;
            pictureNameTextBox3.Visible = false;
            pictureNameTextBox4.Visible = false;
            pictureNameTextBox5.Visible = false;
            pictureNameTextBox6.Visible = false;
            pictureNameTextBox7.Visible = false;
            pictureNameTextBox8.Visible = false;

            // Only show the comment textbox if the associated pictureBox exists and has an image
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
        /// Lets the user pick an image for slot picIndex. The file is copied to a managed local
        /// path, loaded back from that copy and shown in the slot, with the file name as the
        /// default comment. Only controls change here: the picture list is not updated, and the
        /// slot's Tag holds the managed path.
        /// </summary>
        private void ShowFileSelectionDialog(int picIndex)
        {
            openFileDialog.InitialDirectory = "C://Desktop";
            openFileDialog.Title = "Select image to be upload.";
            openFileDialog.Filter = "Image Only(*.jpg; *.jpeg; *.gif; *.bmp; *.png)|*.jpg; *.jpeg; *.gif; *.bmp; *.png";
            openFileDialog.FilterIndex = 1;

            try
            {
                // Cancelling the picker shows a prompt instead. Any exception from copying or
                // loading ends in a message box with the exception's text.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (openFileDialog.CheckFileExists)
                    {
                        // The full path is passed on for the copy, and fileName alone becomes the
                        // slot's default comment.
                        string filePath = System.IO.Path.GetFullPath(openFileDialog.FileName);
                        string fileName = Path.GetFileName(filePath);

                        Inspection_Item_PicturesModel existingPicture = null;
                        // An existing entry is looked up only when the list already reaches
                        // picIndex. For a new slot past the end of the list, a null PictureId and
                        // 0 are passed instead.
                        if (_ispM != null && _ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > picIndex)
                        {
                            existingPicture = _ispM.Inspection_Item_Pictures[picIndex];
                        }

                        // The copy is made first and the image is loaded from that copy, so the
                        // slot shows exactly the cached file. An empty path stops here with a
                        // message and leaves the slot unchanged.
                        string managedLocalPath = CommonMethods.CopySelectedImageToManagedInspectionItemPath(
                            filePath,
                            existingPicture?.PictureId,
                            existingPicture != null ? existingPicture.mPictureId : 0);

                        if (string.IsNullOrWhiteSpace(managedLocalPath))
                        {
                            MessageBox.Show("Unable to copy selected image to local cache.");
                            return;
                        }

                        // The image is read back from the cached copy. A null result stops with a
                        // message after the copy has already been written.
                        Image imageData = CommonMethods.LoadImageFromFileWithoutLock(managedLocalPath);
                        if (imageData == null)
                        {
                            MessageBox.Show("Unable to load selected image.");
                            return;
                        }

                        // Each case fills slot picIndex, selects and focuses its comment so typing
                        // replaces the file name, and reveals the next slot and its comment box as
                        // the next place to add. Case 7 is the last slot and reveals nothing. Case
                        // 0 alone also makes its own comment box visible. An index outside 0 to 7
                        // matches no case, so nothing on screen changes even though the file was
                        // copied.
                        switch (picIndex)
                        {
                            case 0:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox1, imageData);
                                ItempictureBox1.Tag = managedLocalPath;
                                pictureNameTextBox1.Text = fileName;
                                pictureNameTextBox1.SelectAll();
                                pictureNameTextBox1.Focus();
                                ItempictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                                pictureNameTextBox1.Visible = true;
                                itempictureBox2.Visible = true;
                                pictureNameTextBox2.Visible = true;
                                pictureNameTextBox1.ReadOnly = false;
                                pictureNameTextBox2.ReadOnly = false;
                                break;
                            case 1:
                                CommonMethods.ReplacePictureBoxImage(itempictureBox2, imageData);
                                itempictureBox2.Tag = managedLocalPath;
                                pictureNameTextBox2.Text = fileName;
                                pictureNameTextBox2.SelectAll();
                                pictureNameTextBox2.Focus();
                                itempictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox3.Visible = true;
                                pictureNameTextBox3.Visible = true;
                                pictureNameTextBox2.ReadOnly = false;
                                pictureNameTextBox3.ReadOnly = false;
                                break;
                            case 2:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox3, imageData);
                                ItempictureBox3.Tag = managedLocalPath;
                                pictureNameTextBox3.Text = fileName;
                                pictureNameTextBox3.SelectAll();
                                pictureNameTextBox3.Focus();
                                ItempictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox4.Visible = true;
                                pictureNameTextBox4.Visible = true;
                                pictureNameTextBox3.ReadOnly = false;
                                pictureNameTextBox4.ReadOnly = false;
                                break;
                            case 3:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox4, imageData);
                                ItempictureBox4.Tag = managedLocalPath;
                                pictureNameTextBox4.Text = fileName;
                                pictureNameTextBox4.SelectAll();
                                pictureNameTextBox4.Focus();
                                ItempictureBox4.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox5.Visible = true;
                                pictureNameTextBox5.Visible = true;
                                pictureNameTextBox4.ReadOnly = false;
                                pictureNameTextBox5.ReadOnly = false;
                                break;
                            case 4:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox5, imageData);
                                ItempictureBox5.Tag = managedLocalPath;
                                pictureNameTextBox5.Text = fileName;
                                pictureNameTextBox5.SelectAll();
                                pictureNameTextBox5.Focus();
                                ItempictureBox5.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox6.Visible = true;
                                pictureNameTextBox6.Visible = true;
                                pictureNameTextBox5.ReadOnly = false;
                                pictureNameTextBox6.ReadOnly = false;
                                break;
                            case 5:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox6, imageData);
                                ItempictureBox6.Tag = managedLocalPath;
                                pictureNameTextBox6.Text = fileName;
                                pictureNameTextBox6.SelectAll();
                                pictureNameTextBox6.Focus();
                                ItempictureBox6.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox7.Visible = true;
                                pictureNameTextBox7.Visible = true;
                                pictureNameTextBox6.ReadOnly = false;
                                pictureNameTextBox7.ReadOnly = false;
                                break;
                            case 6:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox7, imageData);
                                ItempictureBox7.Tag = managedLocalPath;
                                pictureNameTextBox7.Text = fileName;
                                pictureNameTextBox7.SelectAll();
                                pictureNameTextBox7.Focus();
                                ItempictureBox7.SizeMode = PictureBoxSizeMode.StretchImage;
                                ItempictureBox8.Visible = true;
                                pictureNameTextBox8.Visible = true;
                                pictureNameTextBox7.ReadOnly = false;
                                pictureNameTextBox8.ReadOnly = false;
                                break;
                            case 7:
                                CommonMethods.ReplacePictureBoxImage(ItempictureBox8, imageData);
                                ItempictureBox8.Tag = managedLocalPath;
                                pictureNameTextBox8.Text = fileName;
                                pictureNameTextBox8.SelectAll();
                                pictureNameTextBox8.Focus();
                                ItempictureBox8.SizeMode = PictureBoxSizeMode.StretchImage;
                                pictureNameTextBox8.ReadOnly = false;
                                break;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Please upload an image.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the first slot for index 1. Only an existing second entry with a URL
        /// PicturePath opens the delete/upload dialog.
        /// </summary>
        private void itempictureBox2_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 1)
            {
                SetSelectedSlot(1);
                string picturePath = _ispM.Inspection_Item_Pictures[1].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(1);
                }
                else
                {
                    ShowFileSelectionDialog(1);
                }
            }
            else
            {
                ShowFileSelectionDialog(1);
            }
        }

        /// <summary>
        /// Index 2 version of the slot flow; a list with two or fewer entries sends the click
        /// straight to the file picker.
        /// </summary>
        private void ItempictureBox3_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 2)
            {
                SetSelectedSlot(2);
                string picturePath = _ispM.Inspection_Item_Pictures[2].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(2);
                }
                else
                {
                    ShowFileSelectionDialog(2);
                }
            }
            else
            {
                ShowFileSelectionDialog(2);
            }
        }

        /// <summary>
        /// Index 3 version; the fourth entry is consulted only when Count is above 3.
        /// </summary>
        private void ItempictureBox4_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 3)
            {
                SetSelectedSlot(3);
                string picturePath = _ispM.Inspection_Item_Pictures[3].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(3);
                }
                else
                {
                    ShowFileSelectionDialog(3);
                }
            }
            else
            {
                ShowFileSelectionDialog(3);
            }
        }

        /// <summary>
        /// Index 4 version; with five or more entries, a URL at index 4 opens the dialog, and
        /// anything else opens the picker.
        /// </summary>
        private void ItempictureBox5_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 4)
            {
                SetSelectedSlot(4);
                string picturePath = _ispM.Inspection_Item_Pictures[4].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(4);
                }
                else
                {
                    ShowFileSelectionDialog(4);
                }
            }
            else
            {
                ShowFileSelectionDialog(4);
            }
        }

        /// <summary>
        /// Index 5 version of the same branching, needing Count above 5 to inspect the entry.
        /// </summary>
        private void ItempictureBox6_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 5)
            {
                SetSelectedSlot(5);
                string picturePath = _ispM.Inspection_Item_Pictures[5].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(5);
                }
                else
                {
                    ShowFileSelectionDialog(5);
                }
            }
            else
            {
                ShowFileSelectionDialog(5);
            }
        }

        /// <summary>
        /// Index 6 version of the same branching, needing Count above 6.
        /// </summary>
        private void ItempictureBox7_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 6)
            {
                SetSelectedSlot(6);
                string picturePath = _ispM.Inspection_Item_Pictures[6].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(6);
                }
                else
                {
                    ShowFileSelectionDialog(6);
                }
            }
            else
            {
                ShowFileSelectionDialog(6);
            }
        }

        /// <summary>
        /// Index 7, the last slot; it needs all eight entries before the entry's PicturePath is
        /// checked.
        /// </summary>
        private void ItempictureBox8_Click(object sender, EventArgs e)
        {
            if (_ispM.Inspection_Item_Pictures != null && _ispM.Inspection_Item_Pictures.Count > 7)
            {
                SetSelectedSlot(7);
                string picturePath = _ispM.Inspection_Item_Pictures[7].PicturePath;
                if (CommonMethods.IsUrl(picturePath))
                {
                    ShowCustomDialog(7);
                }
                else
                {
                    ShowFileSelectionDialog(7);
                }
            }
            else
            {
                ShowFileSelectionDialog(7);
            }
        }

        /// <summary>
        /// Returns one slot to its empty state: placeholder image, no Tag, and a blank, visible,
        /// editable comment box with a Window background. An index outside 0 to 7 leaves both
        /// locals null, so nothing changes.
        /// </summary>
        private void ResetPictureBoxAndTextBox(int index)
        {
            PictureBox pictureBox = null;
            TextBox textBox = null;
            switch (index)
            {
                case 0:
                    pictureBox = ItempictureBox1;
                    textBox = pictureNameTextBox1;
                    break;
                case 1:
                    pictureBox = itempictureBox2;
                    textBox = pictureNameTextBox2;
                    break;
                case 2:
                    pictureBox = ItempictureBox3;
                    textBox = pictureNameTextBox3;
                    break;
                case 3:
                    pictureBox = ItempictureBox4;
                    textBox = pictureNameTextBox4;
                    break;
                case 4:
                    pictureBox = ItempictureBox5;
                    textBox = pictureNameTextBox5;
                    break;
                case 5:
                    pictureBox = ItempictureBox6;
                    textBox = pictureNameTextBox6;
                    break;
                case 6:
                    pictureBox = ItempictureBox7;
                    textBox = pictureNameTextBox7;
                    break;
                case 7:
                    pictureBox = ItempictureBox8;
                    textBox = pictureNameTextBox8;
                    break;
            }
            if (pictureBox != null)
            {
                pictureBox.Image = Properties.Resources.NoImages;
                pictureBox.Tag = null;
                // Unlike the reset at the top of ShowPictures, this leaves the slot visible so it
                // can take a new upload.
                pictureBox.Visible = true;
            }
            if (textBox != null)
            {
                textBox.Text = string.Empty;
                textBox.Visible = true;
                textBox.ReadOnly = false;
                textBox.BackColor = System.Drawing.SystemColors.Window;
            }
        }

        /// <summary>
        /// Index 0 counts as no real selection. Any later entry reloads standards and prompts for
        /// its Id. For a saved item (mitemId &gt; 0) whose type differs from ItemType_OldValue, the
        /// user must confirm; then the item's corrective actions and action results are deleted,
        /// ItemType_OldValue moves to the new id, and addUpdateBtn is clicked in code to save.
        /// </summary>
        private void itemTypecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (itemTypecomboBox.SelectedIndex > 0)
            {
                // SelectedValue is the OptionSet Id, which GetItemTypeOptionSetToSqlite set as the
                // ValueMember.
                int newItemTypeId = Convert.ToInt32(itemTypecomboBox.SelectedValue);

                // Always update dependent dropdowns
                GetIStandardOptionSetToSqlite(newItemTypeId);
                // Both lists load before any confirmation, so answering No keeps the new type's
                // standards and prompts on screen while no data is removed.
                GetPromptByItemTypeIdToSqlite(newItemTypeId);

                // Only prompt for deletion if the item type has actually changed compared to what was loaded initially
                if (ItemType_OldValue != newItemTypeId && mitemId > 0)
                {
                    string message = "Changing the item type will permanently delete all associated corrective actions and action results. Do you want to continue?";
                    DialogResult dialogResult = MessageBox.Show(message, "Confirm Status Change", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    if (dialogResult == DialogResult.Yes)
                    {
                        // 1. Delete corrective actions and action results
                        _inspRes.DeleteCorrectiveActionFromSQLLite(mitemId, 0);
                        // The two deletes run before the save, so the saved item keeps no
                        // corrective actions or action results from the old type.
                        _inspRes.DeleteActionResultFromSQLLiteById(mitemId);

                        // 2. Update the ItemType_OldValue to perform this action only once
                        ItemType_OldValue = newItemTypeId;

                        // 3. Save the item immediately so the UI state matches the database
                        addUpdateBtn.PerformClick();
                    }
                }
            }
            else
            {
                // Choosing index 0 rebinds the whole list. The handler is detached around the
                // rebind because assigning DataSource changes the selection, which would otherwise
                // re-enter this method and find index 0 again.
                itemTypecomboBox.SelectedIndexChanged -= itemTypecomboBox_SelectedIndexChanged;
                GetItemTypeOptionSetToSqlite();
                itemTypecomboBox.SelectedIndexChanged += itemTypecomboBox_SelectedIndexChanged;
            }
        }
        /// <summary>
        /// Raises loadItemInventoryGridDataEventHandler with this control as sender and new empty
        /// args. The delegate is invoked directly, so it must have a subscriber when this runs.
        /// </summary>
        protected void loadItemInventoryGrid()
        {
            loadItemInventoryGridEventArgs args = new loadItemInventoryGridEventArgs();
            loadItemInventoryGridDataEventHandler(this, args);
        }

        /// <summary>
        /// Highlights the chosen Pass, Fail or Na cell in one prompt row. Those three columns are
        /// first set to white, skipping any the grid lacks, and then the cell at
        /// selectedColumnIndex is painted yellow; clicking Fail after Pass leaves only Fail yellow.
        /// </summary>
        private void ResetButtonColors(int rowIndex, int selectedColumnIndex)
        {
            string[] buttonColumnNames = { "Pass", "Fail", "Na" };

            foreach (var colName in buttonColumnNames)
            {
                if (PromptdataGridView.Columns.Contains(colName))
                {
                    PromptdataGridView.Rows[rowIndex].Cells[colName].Style.BackColor = Color.White;
                }
            }

            // The chosen cell is found by index rather than by name, so any in-range column index
            // gets painted, even one that is not among the three.
            PromptdataGridView.Rows[rowIndex].Cells[selectedColumnIndex].Style.BackColor = Color.Yellow;

            // Force UI repaint so changes are visible immediately
            PromptdataGridView.InvalidateRow(rowIndex);
            PromptdataGridView.Update();
        }
    }
}
