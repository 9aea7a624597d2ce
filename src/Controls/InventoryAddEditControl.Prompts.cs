/*
 * Manages picture slots and the inspection prompt grid of the inventory add/edit control, and
 * writes prompt results and item condition to SQLite. A click on a picture slot opens one of two
 * dialogs, chosen by whether that slot's stored picture path is a URL. Dropping files on a slot
 * fills it and the slots after it. A click on a Pass, Fail or NA grid button saves an
 * Inspection_Results row through _inspRes, saves _editItemInventoryModel through _item, and raises
 * OnAddEdit. A Fail click also opens CorrectiveAddEditForm and then sets the Condition combo from
 * the count of Corrective_Actions rows with Status 1. The item-type and zone combos reload the
 * option lists that depend on them.
 */
using AutoUpdaterDotNET;
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        /// <summary>
        /// Slot 1 click. When the list holds an entry at index 1, for example Count 2, the slot is
        /// selected and the dialog depends on whether that entry's path is a URL. When the list is
        /// null or shorter, for example Count 1, the file picker opens and SetSelectedSlot is not
        /// called. Slots 2 to 7 below follow the same pattern with their own index.
        /// </summary>
        private void itempictureBox2_Click(object sender, EventArgs e)
        {
            // Handle slot 1 - needs index 1 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 1)
            {
                SetSelectedSlot(1); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[1].PicturePath;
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
        /// Slot 2 click. Count must be at least 3 before entry 2 is read. Otherwise the file picker
        /// opens without selecting the slot.
        /// </summary>
        private void ItempictureBox3_Click(object sender, EventArgs e)
        {
            // Handle slot 2 - needs index 2 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 2)
            {
                SetSelectedSlot(2); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[2].PicturePath;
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
        /// Slot 3 click. Entry 3 is read only when Count is at least 4. Otherwise the file picker
        /// opens.
        /// </summary>
        private void ItempictureBox4_Click(object sender, EventArgs e)
        {
            // Handle slot 3 - needs index 3 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 3)
            {
                SetSelectedSlot(3); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[3].PicturePath;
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
        /// Slot 4 click. Entry 4 is read only when Count is at least 5. Otherwise the file picker
        /// opens.
        /// </summary>
        private void ItempictureBox5_Click(object sender, EventArgs e)
        {
            // Handle slot 4 - needs index 4 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 4)
            {
                SetSelectedSlot(4); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[4].PicturePath;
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
        /// Slot 5 click. Entry 5 is read only when Count is at least 6. Otherwise the file picker
        /// opens.
        /// </summary>
        private void ItempictureBox6_Click(object sender, EventArgs e)
        {
            // Handle slot 5 - needs index 5 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 5)
            {
                SetSelectedSlot(5); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[5].PicturePath;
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
        /// Slot 6 click. Entry 6 is read only when Count is at least 7. Otherwise the file picker
        /// opens.
        /// </summary>
        private void ItempictureBox7_Click(object sender, EventArgs e)
        {
            // Handle slot 6 - needs index 6 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 6)
            {
                SetSelectedSlot(6); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[6].PicturePath;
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
        /// Slot 7 click, the last slot handled here. Entry 7 is read only when Count is at least 8.
        /// Otherwise the file picker opens.
        /// </summary>
        private void ItempictureBox8_Click(object sender, EventArgs e)
        {
            // Handle slot 7 - needs index 7 to exist in list
            if (_editItemInventoryModel.Inspection_Item_Pictures != null && _editItemInventoryModel.Inspection_Item_Pictures.Count > 7)
            {
                SetSelectedSlot(7); // Set this slot as selected
                string picturePath = _editItemInventoryModel.Inspection_Item_Pictures[7].PicturePath;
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
        /// Returns one picture slot to its empty state. The slot's box shows the NoImages resource
        /// and has no Tag. Its name box is empty, editable and drawn with the normal window
        /// background. Indexes 0 to 7 map to boxes 1 to 8. Any other index matches no case, so both
        /// locals stay null and nothing changes.
        /// </summary>
        private void ResetPictureBoxAndTextBox(int index)
        {
            PictureBox picBox = null;
            TextBox txtBox = null;

            // Map index to corresponding PictureBox and TextBox
            switch (index)
            {
                case 0:
                    picBox = ItempictureBox1;
                    txtBox = pictureNameTextBox1;
                    break;
                case 1:
                    picBox = itempictureBox2;
                    txtBox = pictureNameTextBox2;
                    break;
                case 2:
                    picBox = ItempictureBox3;
                    txtBox = pictureNameTextBox3;
                    break;
                case 3:
                    picBox = ItempictureBox4;
                    txtBox = pictureNameTextBox4;
                    break;
                case 4:
                    picBox = ItempictureBox5;
                    txtBox = pictureNameTextBox5;
                    break;
                case 5:
                    picBox = ItempictureBox6;
                    txtBox = pictureNameTextBox6;
                    break;
                case 6:
                    picBox = ItempictureBox7;
                    txtBox = pictureNameTextBox7;
                    break;
                case 7:
                    picBox = ItempictureBox8;
                    txtBox = pictureNameTextBox8;
                    break;
            }

            // The Tag is cleared along with the image because FillPictureBoxes keeps the picture's
            // file path in Tag.
            if (picBox != null)
            {
                picBox.Image = Properties.Resources.NoImages;
                picBox.Tag = null;
                picBox.Visible = true;
            }

            if (txtBox != null)
            {
                txtBox.Text = string.Empty;
                txtBox.Visible = true;
                txtBox.ReadOnly = false;
                txtBox.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// Only a selected index above 0 counts as a chosen type. Index 0 and -1 go to the reload
        /// branch.
        /// </summary>
        private void itemTypecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (itemTypecomboBox.SelectedIndex > 0)
            {
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                // The standard option set and the prompt list for the new type load before the
                // confirmation below, whatever the user answers.
                GetIStandardOptionSetToSqlite(itemTypeID);
                GetPromptByItemTypeIdToSqlite(itemTypeID);
                // The warning only appears when the type differs from ItemType_OldValue and the
                // item already has a positive mitemId, so a new, unsaved item never sees it.
                if (ItemType_OldValue != itemTypeID && mitemId > 0)
                {
                    string message = "Changing the item type will permanently delete all associated corrective actions and action results. Do you want to continue?";
                    DialogResult result = MessageBox.Show(message, "Confirm Status Change", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result == DialogResult.Yes)
                    {
                        // Passing 0 as the second argument removes corrective actions at the item
                        // level, not for a single result. Action results for the item are deleted
                        // next.
                        _inspRes.DeleteCorrectiveActionFromSQLLite(mitemId, 0);
                        _inspRes.DeleteActionResultFromSQLLiteById(mitemId);
                        // ItemType_OldValue is updated only on Yes, so later changes are compared
                        // against the type that was last confirmed. The Add/Update button is then
                        // clicked in code to save the item with its new type. Answering No leaves
                        // ItemType_OldValue at the old type, and no rows are deleted.
                        ItemType_OldValue =itemTypeID;
                        addUpdateBtn.PerformClick();
                    }
                }
            }
            else if (!_reloadingOptions)
            {
                // Reselecting the placeholder reloads the item-type list. This branch is skipped
                // while _reloadingOptions is set.
                ReloadOptions(GetItemTypeOptionSetToSqlite);
            }
        }

        /// <summary>
        /// Raises loadItemInventoryGridDataEventHandler with this control as sender and new, empty
        /// args. backBtn_Click calls it before OnCancel, so the listener refreshes the inventory
        /// grid before the control is dismissed.
        /// </summary>
        protected void loadItemInventoryGrid()
        {
            loadItemInventoryGridEventArgs eventArgs = new loadItemInventoryGridEventArgs();
            loadItemInventoryGridDataEventHandler(this, eventArgs);
        }

        /// <summary>
        /// Resets whichever of the Pass, Fail and Na columns exist in the row to white. The cell at
        /// selectedColumnIndex then becomes yellow, whatever result that column stands for. Update
        /// after InvalidateRow repaints at once instead of waiting for the next paint message.
        /// </summary>
        private void ResetButtonColors(int rowIndex, int selectedColumnIndex)
        {
            string[] buttons = { "Pass", "Fail", "Na" };
            foreach (string button in buttons)
            {
                if (PromptdataGridView.Columns.Contains(button))
                {
                    PromptdataGridView.Rows[rowIndex].Cells[button].Style.BackColor = Color.White;
                }
            }

            PromptdataGridView.Rows[rowIndex].Cells[selectedColumnIndex].Style.BackColor = Color.Yellow;
            PromptdataGridView.InvalidateRow(rowIndex);
            PromptdataGridView.Update();
        }

        /// <summary>
        /// Colours one row's result buttons: Pass green, Fail red, Na yellow, the other two white.
        /// Any other value of selected leaves all three white. All three columns must exist,
        /// because the name lookups are not checked for null.
        /// </summary>
        private void ApplyButtonColors(DataGridViewRow row, string selected)
        {
            int passIdx = PromptdataGridView.Columns["Pass"].Index;
            int failIdx = PromptdataGridView.Columns["Fail"].Index;
            int naIdx = PromptdataGridView.Columns["Na"].Index;

            // reset all
            row.Cells[passIdx].Style.BackColor = Color.White;
            row.Cells[failIdx].Style.BackColor = Color.White;
            row.Cells[naIdx].Style.BackColor = Color.White;

            // apply new color
            if (selected == "Pass") row.Cells[passIdx].Style.BackColor = Color.Green;
            else if (selected == "Fail") row.Cells[failIdx].Style.BackColor = Color.Red;
            else if (selected == "Na") row.Cells[naIdx].Style.BackColor = Color.Yellow;

            PromptdataGridView.InvalidateRow(row.Index);
        }

        /// <summary>
        /// Each column is cast only after an is check, so a result column of another type keeps its
        /// style and nothing throws.
        /// </summary>
        private void SetupGridFormatting()
        {
            // Use the flat button style for the result columns, which shows their back colours
            if (PromptdataGridView.Columns["Pass"] is DataGridViewButtonColumn)
                ((DataGridViewButtonColumn)PromptdataGridView.Columns["Pass"]).FlatStyle = FlatStyle.Flat;

            if (PromptdataGridView.Columns["Fail"] is DataGridViewButtonColumn)
                ((DataGridViewButtonColumn)PromptdataGridView.Columns["Fail"]).FlatStyle = FlatStyle.Flat;

            if (PromptdataGridView.Columns["Na"] is DataGridViewButtonColumn)
                ((DataGridViewButtonColumn)PromptdataGridView.Columns["Na"]).FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// When the event is handled, the default painting is skipped, so the cell must first paint
        /// its own background, content and border before the outline is drawn over it.
        /// </summary>
        private void PromptdataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Draw a red border around the highlighted row's cells
            if (e.RowIndex >= 0 && e.RowIndex == _highlightedRowIndex)
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                using (Pen pen = new Pen(Color.OrangeRed, 2))
                {
                    // Width and Height are reduced by 1 so the right and bottom edges of the
                    // rectangle fall inside the cell bounds.
                    e.Graphics.DrawRectangle(
                        pen,
                        e.CellBounds.Left,
                        e.CellBounds.Top,
                        e.CellBounds.Width - 1,
                        e.CellBounds.Height - 1
                    );
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Invalidates the whole grid, not only the new row, so the previously highlighted row is
        /// repainted without its outline.
        /// </summary>
        public void SetHighlightedRow(int rowIndex)
        {
            _highlightedRowIndex = rowIndex;
            PromptdataGridView.Invalidate(); // Trigger repaint
        }

        public void ClearHighlight()
        {
            _highlightedRowIndex = -1;
            PromptdataGridView.Invalidate(); // Trigger repaint
        }

        /// <summary>
        /// Handles a click on any cell of a prompt row. It highlights the row, requires a
        /// Condition, and for a button column saves the matching result. For Fail it also runs the
        /// corrective-action flow. Finally it reselects the clicked cell.
        /// </summary>
        private void PromptdataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header row are ignored.
            if (e.RowIndex < 0) return;

            int rowIndex = e.RowIndex;
            int columnIndex = e.ColumnIndex;

            // Visually highlight the selected row
            SetHighlightedRow(e.RowIndex);

            // The row header reports column -1. Clicking it highlights the row but saves nothing.
            if (e.ColumnIndex >= 0)
            {
                // With no Condition selected the handler stops before any database write. The row
                // highlight set above stays.
                if (ConditionCombox.SelectedIndex <= -1)
                {
                    MessageBox.Show("Condition is required.");
                    return;
                }

                // The cells at positions 2, 3 and 4 get the Tag "Reset" on every click, even when
                // the click is on another column or the prompt has no mInspectionpromptID.
                PromptdataGridView.Rows[rowIndex].Cells[2].Tag = "Reset";
                PromptdataGridView.Rows[rowIndex].Cells[3].Tag = "Reset";
                PromptdataGridView.Rows[rowIndex].Cells[4].Tag = "Reset";

                // The branch below is chosen by the column's DataPropertyName, not by its header
                // text or column name.
                string buttonclick1 = PromptdataGridView.Columns[e.ColumnIndex].DataPropertyName;

                // The model's Condition and Status are changed here. They reach the database only
                // through the AddUpdateInspectionItemsSqlite call inside a result branch.
                _editItemInventoryModel.Condition = ConditionCombox.Text;

                var dataGridViewRow = PromptdataGridView.CurrentRow;

                // The grid row supplies each prompt and result id. After a save, the mIns_res_ID
                // cell holds the returned id, so the next click on this row reads it back and
                // passes it to AddUpdateInspectionResultsSqlite again.
                Inspection_Results inspectionResult = new Inspection_Results
                {
                    ItemID = this._editItemInventoryModel.ItemId,
                    mItemID = this._editItemInventoryModel.mItemId
                };
                _editItemInventoryModel.Status = "Existing";
                inspectionResult.InspectionpromptID = CommonMethods.getint(dataGridViewRow, "inspectionpromptID");
                inspectionResult.mInspectionpromptID = CommonMethods.getint(dataGridViewRow, "mInspectionpromptID");
                inspectionResult.ins_res_ID = CommonMethods.getint(dataGridViewRow, "ins_res_ID");
                inspectionResult.mIns_res_ID = CommonMethods.getint(dataGridViewRow, "mIns_res_ID");
                // The three retention ids are read from the combos on every click. Only the Fail
                // branch uses them, to seed the corrective-action form.
                int itemtype = Convert.ToInt32(this.itemTypecomboBox.SelectedValue);
                var primaryRet = Convert.ToInt32(this.primaryRetCombBox.SelectedValue);
                var secondayRet = Convert.ToInt32(this.SecondoryRetentioncomboBox.SelectedValue);
                var safetyRet = Convert.ToInt32(this.safetyComBox.SelectedValue);

                // A row without a positive mInspectionpromptID is never saved. The click only
                // reaches the reselection at the end.
                if (inspectionResult.mInspectionpromptID > 0)
                {
                    // The result stored before this click decides whether the Pass branch must
                    // first ask to remove a corrective action.
                    string oldResult = CommonMethods.getstring(this.PromptdataGridView.Rows[rowIndex], "Results");

                    if (buttonclick1 == "Pass")
                    {
                        // Pass is coloured first, before the confirmation. The No path recolours
                        // the row as Fail and returns.
                        ApplyButtonColors(dataGridViewRow, "Pass");

                        // Answering No leaves the prompt failed and saves nothing.
                        if (!string.IsNullOrEmpty(oldResult) && oldResult.ToLower().Trim() == "fail")
                        {
                            string message = "A Corrective Action has been created for this Item Prompt. Selecting Pass will permanently delete the Corrective Action associated with this prompt. Do you want to continue?";
                            DialogResult result = MessageBox.Show(message, "Confirm Status Change", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                            if (result == DialogResult.Yes)
                            {
                                // Only the corrective action linked to this item and this result
                                // id is deleted.
                                _inspRes.DeleteCorrectiveActionFromSQLLite(inspectionResult.mItemID, inspectionResult.mIns_res_ID);
                            }
                            else
                            {
                                ApplyButtonColors(dataGridViewRow, "Fail");
                                return;
                            }
                        }

                        inspectionResult.Results = "Pass";
                        dataGridViewRow.Cells["Results"].Value = inspectionResult.Results;

                        // mIns_res_ID takes the returned id even when that id is 0. The grid cell
                        // is updated only when the id is positive.
                        inspectionResult.mIns_res_ID = _inspRes.AddUpdateInspectionResultsSqlite(inspectionResult);
                        if (inspectionResult.mIns_res_ID > 0)
                        {
                            dataGridViewRow.Cells["mIns_res_ID"].Value = inspectionResult.mIns_res_ID;
                        }

                        _item.AddUpdateInspectionItemsSqlite(_editItemInventoryModel);

                        // evaluate condition
                        bool allPassed = true;
                        for (int r = 0; r < this.PromptdataGridView.Rows.Count; r++)
                        {
                            string cellValue = CommonMethods.getstring(this.PromptdataGridView.Rows[r], "Results");
                            if (!string.IsNullOrEmpty(cellValue))
                            {
                                if (cellValue.ToLower() == "fail")
                                {
                                    allPassed = false;
                                    break;
                                }
                            }
                        }

                        if (allPassed)
                        {
                            ConditionCombox.Text = "Pass";
                        }

                        PromptdataGridView.InvalidateRow(dataGridViewRow.Index);
                        this.PromptdataGridView.Update();
                        this.PromptdataGridView.Refresh();
                        OnAddEdit?.Invoke(null, null);

                        PromptdataGridView.InvalidateRow(dataGridViewRow.Index);
                        this.PromptdataGridView.Update();
                        this.PromptdataGridView.Refresh();
                        OnAddEdit?.Invoke(null, null);
                    }
                    else if (buttonclick1 == "Fail")
                    {
                        // Condition becomes Fail at once, before the corrective-action dialog
                        // opens. The checks after the dialog may switch it back to Pass.
                        inspectionResult.Results = "Fail";
                        dataGridViewRow.Cells["Results"].Value = inspectionResult.Results;
                        ConditionCombox.Text = "Fail";

                        {
                            // The returned id goes into the control-level field
                            // mInspectionResultId. It is copied into the local result only when
                            // positive.
                            mInspectionResultId = _inspRes.AddUpdateInspectionResultsSqlite(inspectionResult);
                            if (mInspectionResultId > 0)
                            {
                                dataGridViewRow.Cells["mIns_res_ID"].Value = mInspectionResultId;
                                inspectionResult.mIns_res_ID = mInspectionResultId;
                            }

                            // These ids are stored in control fields, not locals. The mItemId used
                            // by the condition checks after the dialog comes from here.
                            inspectionResultId = inspectionResult.mIns_res_ID;
                            _inspectionPromptId = inspectionResult.InspectionpromptID;
                            _minspectionPromptId = inspectionResult.mInspectionpromptID;
                            itemId = inspectionResult.ItemID;
                            mItemId = inspectionResult.mItemID;

                            PromptdataGridView.InvalidateRow(dataGridViewRow.Index);
                            _item.AddUpdateInspectionItemsSqlite(_editItemInventoryModel);

                            // Show Corrective Add Edit dialog
                            CorrectiveAddEditForm CorrectiveaddEdit = new CorrectiveAddEditForm();
                            // The three retention selections pass to the corrective-action form
                            // before it is shown modally.
                            CorrectiveaddEdit.PsId = primaryRet;
                            CorrectiveaddEdit.ScsId = secondayRet;
                            CorrectiveaddEdit.SsId = safetyRet;
                            var outvalue = CorrectiveaddEdit.ShowDialog();
                            // ShowDialog does not dispose a form when it closes, so the form is
                            // disposed here once its result is read.
                            CorrectiveaddEdit.Dispose();
                            if (outvalue == System.Windows.Forms.DialogResult.OK)
                            {

                                // An unsaved item (mItemId 0) returns before the condition checks
                                // and before OnAddEdit is raised.
                                if (mItemId == 0) return;

                                // After OK, the Corrective_Actions count for the item decides the
                                // branch. None with Status 1 leads to a question about switching
                                // to Pass. At least one writes Fail to the database.
                                bool hasOpenActions = CheckForOpenCorrectiveActions(mItemId);

                                if (!hasOpenActions)
                                {
                                    var confirmResult = MessageBox.Show(
                                        "Do You Want to Change the Condition of Item to Pass??",
                                        "Confirm Action",
                                        MessageBoxButtons.YesNo
                                    );

                                    if (confirmResult == DialogResult.Yes)
                                    {
                                        // Only on Yes is Condition in Inspection_Items set to
                                        // Pass. No leaves the combo on the Fail set before the
                                        // dialog and writes nothing.
                                        UpdateCondition(mItemId);
                                        if (ConditionCombox != null)
                                        {
                                            // The change handler is detached while SelectedValue
                                            // is set in code, so
                                            // ConditionCombox_SelectedIndexChanged does not run
                                            // for this update. It is attached again right after.
                                            ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                            ConditionCombox.SelectedValue = (int)ConditionType.Pass;
                                            ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                        }
                                    }
                            
                                }
                                else
                                {
                                    // Open corrective actions remain, so Inspection_Items is set
                                    // to Fail and the combo follows with its handler detached.
                                    UpdateConditionToFail(mItemId);
                                    if (ConditionCombox != null)
                                    {
                                        ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                        ConditionCombox.SelectedValue = (int)ConditionType.Fail;
                                        ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                    }
                                }
                            }
                            else
                            {
                                // When the dialog is cancelled, no condition is written to the
                                // database. Only the combo is set, to Fail if any Status 1
                                // corrective action exists and to Pass otherwise.
                                if (mItemId == 0) return;
                                bool hasOpenActions = CheckForOpenCorrectiveActions(mItemId);
                                if (hasOpenActions)
                                {
                                    ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                    ConditionCombox.SelectedValue = (int)ConditionType.Fail;
                                    ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                }
                                else
                                {
                                    ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                    ConditionCombox.SelectedValue = (int)ConditionType.Pass;
                                    ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                }
                            }

                            OnAddEdit?.Invoke(null, null);
                        }
                    }
                    else if (buttonclick1 == "NA")
                    {
                        // The result is stored as "Na". CellFormatting compares against that exact
                        // spelling when it colours the Na button. The item condition is not
                        // re-evaluated for this result.
                        inspectionResult.Results = "Na";
                        dataGridViewRow.Cells["Results"].Value = inspectionResult.Results;

                        inspectionResult.mIns_res_ID = _inspRes.AddUpdateInspectionResultsSqlite(inspectionResult);
                        if (inspectionResult.mIns_res_ID > 0)
                        {
                            dataGridViewRow.Cells["mIns_res_ID"].Value = inspectionResult.mIns_res_ID;
                        }

                        _item.AddUpdateInspectionItemsSqlite(_editItemInventoryModel);

                        PromptdataGridView.InvalidateRow(dataGridViewRow.Index);
                        this.PromptdataGridView.Update();
                        this.PromptdataGridView.Refresh();
                        OnAddEdit?.Invoke(null, null);
                    }

                    PromptdataGridView.InvalidateRow(rowIndex);
                }

                // The clicked row and cell are selected again after the saves and any dialog, so
                // the grid's current cell stays on the clicked cell.
                PromptdataGridView.ClearSelection();
                PromptdataGridView.Rows[rowIndex].Selected = true;
                PromptdataGridView.CurrentCell = PromptdataGridView.Rows[rowIndex].Cells[columnIndex];
            }
        }
        /// <summary>
        /// Sets Condition to 'Pass' for every Inspection_Items row whose mItemId matches. The id is
        /// passed as a SQL parameter, not joined into the query text. The connection and command
        /// are disposed when the using blocks end.
        /// </summary>
        private void UpdateCondition(int mitemId)
        {
            string query = @"UPDATE Inspection_Items SET Condition = 'Pass' WHERE mItemId = @mItemId";

            using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", mitemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Same as UpdateCondition, except that it writes 'Fail' for the matching mItemId.
        /// </summary>
        private void UpdateConditionToFail(int mitemId)
        {
            string query = @"UPDATE Inspection_Items SET Condition = 'Fail' WHERE mItemId = @mItemId";

            using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", mitemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Counts the Corrective_Actions rows for the item whose Status equals 1. It returns true
        /// for a count of 1 or more and false for 0. ExecuteScalar's result is converted to an int
        /// before the comparison.
        /// </summary>
        private bool CheckForOpenCorrectiveActions(int itemId)
        {
            string query = @"SELECT COUNT(*) FROM Corrective_Actions WHERE mItemID = @mItemId AND Status = 1";

            using (SQLiteConnection conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", itemId);
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    return count > 0;
                }
            }
        }

        private void PromptdataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Computes each cell's colours at format time from the row's Results value. Colours
        /// therefore follow the stored result even after the grid rebuilds cell styles.
        /// </summary>
        private void PromptdataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            // Get row + results
            var row = PromptdataGridView.Rows[e.RowIndex];
            var val = row.Cells["Results"].Value;
            // A null Results cell becomes an empty string, so no button is coloured for an
            // unanswered prompt.
            string rowResult = val == null ? string.Empty : val.ToString();

            int passIdx = PromptdataGridView.Columns["Pass"].Index;
            int failIdx = PromptdataGridView.Columns["Fail"].Index;
            int naIdx = PromptdataGridView.Columns["Na"].Index;

            // Default to white for all cells (covers unselected buttons)
            e.CellStyle.BackColor = Color.White;
            // Selected cells keep the grid's default selection colour, so the Pass, Fail and Na
            // colours show only when the cell is not selected.
            e.CellStyle.SelectionBackColor = PromptdataGridView.DefaultCellStyle.SelectionBackColor;

            // Only colour the button that matches the row's stored result
            if (e.ColumnIndex == passIdx && rowResult == "Pass")
            {
                e.CellStyle.BackColor = Color.Green;
                e.CellStyle.ForeColor = Color.White;
            }
            else if (e.ColumnIndex == failIdx && rowResult == "Fail")
            {
                e.CellStyle.BackColor = Color.Red;
                e.CellStyle.ForeColor = Color.White;
            }
            else if (e.ColumnIndex == naIdx && rowResult == "Na")
            {
                e.CellStyle.BackColor = Color.Yellow;
                e.CellStyle.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Filters the characters typed into the weight box. Control keys such as Backspace always
        /// pass. Digits pass. A '.' passes only when the text does not contain one yet.
        /// </summary>
        private void weighttextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allow only numbers and one decimal point
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
            // Prevent multiple decimal points
            if (e.KeyChar == '.' && (sender as System.Windows.Forms.TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Area and level lists are cleared before the new zone is read, so neither shows options
        /// from the previous zone. Only the area list is reloaded here.
        /// </summary>
        private void ZonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            AreacomboBox.DataSource = null;
            levelcomboBox.DataSource = null;

            if (ZonecomboBox.SelectedIndex > 0)
            {
                // Index 0 is not treated as a zone. A real selection's value is converted to an
                // int id.
                int zoneID = Convert.ToInt32(ZonecomboBox.SelectedValue); // Use Convert.ToInt32 to handle potential nulls
                GetAreaOptionSetToSqlite(zoneID);
            }
            else if (!_reloadingOptions)
            {
                // Choosing index 0 or clearing the selection reloads the zone list, except while
                // _reloadingOptions is set.
                ReloadOptions(GetZoneOptionSetToSqlite);
            }
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            // The grid reload event is raised first. OnCancel then fires with this control as
            // sender and null args.
            loadItemInventoryGrid();
            OnCancel?.Invoke(this, null);
        }

        /// <summary>
        /// Fills picture boxes from dropped file paths, starting at slot picIndex. Each box gets
        /// its image and keeps the path in Tag, and the next box is made visible. How many files
        /// are used depends on the slot. Slot 0 takes up to eight files. Slot 1 takes up to three
        /// (boxes 2 to 4). Slots 2 to 6 take up to two. Any other index fills box 8 only. Extra
        /// files are ignored, and a null array changes nothing.
        /// </summary>
        private void FillPictureBoxes(int picIndex, string[] pictures)
        {
            if (pictures != null)
            {
                // Example: dropping three files on slot 0 fills boxes 1 to 3 and makes boxes 2 to
                // 4 visible. Box 4 stays empty, ready for the next picture.
                if (picIndex == 0)
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox1, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox1.Tag = pictures[0].ToString();
                    itempictureBox2.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(itempictureBox2, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        itempictureBox2.Tag = pictures[1].ToString();
                        ItempictureBox3.Visible = true;
                    }
                    if (pictures.Length > 2)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox3, CommonMethods.LoadImageFromFileWithoutLock(pictures[2].ToString()));
                        ItempictureBox3.Tag = pictures[2].ToString();
                        ItempictureBox4.Visible = true;
                    }
                    if (pictures.Length > 3)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox4, CommonMethods.LoadImageFromFileWithoutLock(pictures[3].ToString()));
                        ItempictureBox4.Tag = pictures[3].ToString();
                        ItempictureBox5.Visible = true;
                    }
                    if (pictures.Length > 4)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox5, CommonMethods.LoadImageFromFileWithoutLock(pictures[4].ToString()));
                        ItempictureBox5.Tag = pictures[4].ToString();
                        ItempictureBox6.Visible = true;
                    }
                    if (pictures.Length > 5)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox6, CommonMethods.LoadImageFromFileWithoutLock(pictures[5].ToString()));
                        ItempictureBox6.Tag = pictures[5].ToString();
                        ItempictureBox7.Visible = true;
                    }
                    if (pictures.Length > 6)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox7, CommonMethods.LoadImageFromFileWithoutLock(pictures[6].ToString()));
                        ItempictureBox7.Tag = pictures[6].ToString();
                        ItempictureBox8.Visible = true;
                    }
                    if (pictures.Length > 7)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox8, CommonMethods.LoadImageFromFileWithoutLock(pictures[7].ToString()));
                        ItempictureBox8.Tag = pictures[7].ToString();
                    }
                }
                else if (picIndex == 1)
                {
                    // From slot 1, a third file fills box 4, but box 5 is not made visible.
                    CommonMethods.ReplacePictureBoxImage(itempictureBox2, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    itempictureBox2.Tag = pictures[0].ToString();
                    ItempictureBox3.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox3, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox3.Tag = pictures[1].ToString();
                        ItempictureBox4.Visible = true;
                    }
                    if (pictures.Length > 2)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox4, CommonMethods.LoadImageFromFileWithoutLock(pictures[2].ToString()));
                        ItempictureBox4.Tag = pictures[2].ToString();
                    }
                }
                else if (picIndex == 2)
                {
                    // From slot 2 onward, each branch fills at most the dropped slot and the one
                    // after it.
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox3, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox3.Tag = pictures[0].ToString();
                    ItempictureBox4.Visible = true;

                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox4, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox4.Tag = pictures[1].ToString();
                    }
                }
                else if (picIndex == 3)
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox4, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox4.Tag = pictures[0].ToString();
                    ItempictureBox5.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox5, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox5.Tag = pictures[1].ToString();
                    }
                }
                else if (picIndex == 4)
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox5, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox5.Tag = pictures[0].ToString();
                    ItempictureBox6.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox6, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox6.Tag = pictures[1].ToString();
                    }
                }
                else if (picIndex == 5)
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox6, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox6.Tag = pictures[0].ToString();
                    ItempictureBox7.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox7, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox7.Tag = pictures[1].ToString();
                    }
                }
                else if (picIndex == 6)
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox7, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox7.Tag = pictures[0].ToString();
                    ItempictureBox8.Visible = true;
                    if (pictures.Length > 1)
                    {
                        CommonMethods.ReplacePictureBoxImage(ItempictureBox8, CommonMethods.LoadImageFromFileWithoutLock(pictures[1].ToString()));
                        ItempictureBox8.Tag = pictures[1].ToString();
                    }
                }
                else
                {
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox8, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox8.Tag = pictures[0].ToString();
                }
            }
        }

        private void ItempictureBox1_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over box 1 is shown as a copy, whatever its data format.
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox1_DragDrop(object sender, DragEventArgs e)
        {
            // GetData returns null when the dragged data has no file list. FillPictureBoxes then
            // does nothing.
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropping on box 1 starts filling at slot 0.
            FillPictureBoxes(0, pictures);
        }

        /// <summary>
        /// Every drag over box 2 is shown as a copy.
        /// </summary>
        private void itempictureBox2_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void itempictureBox2_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropping on box 2 starts at slot 1 and uses up to three files.
            FillPictureBoxes(1, pictures);
        }

        private void ItempictureBox3_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over box 3 is shown as a copy.
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox3_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropping on box 3 starts at slot 2 and uses up to two files.
            FillPictureBoxes(2, pictures);
        }

        private void ItempictureBox4_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over box 4 is shown as a copy.
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox4_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropping on box 4 starts at slot 3 and uses up to two files.
            FillPictureBoxes(3, pictures);
        }

        private void ItempictureBox5_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over box 5 is shown as a copy.
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox5_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Dropping on box 5 starts at slot 4 and uses up to two files.
            FillPictureBoxes(4, pictures);
        }
    }
}
