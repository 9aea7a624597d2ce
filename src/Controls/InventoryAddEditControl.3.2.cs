/*
 * Backs an inspection item edit screen: a grid of inspection prompts with Pass, Fail and Na button
 * columns, a condition combo, lookup combos and eight picture boxes. A click on a button cell
 * writes the answer into the row's Results cell, saves the result and the item through _inspRes
 * and _item, and brings the condition combo in line with the answers. A Fail answer also opens the
 * corrective action dialog, then counts open corrective actions in SQLite to set the stored
 * condition. CellFormatting colours the button cells from Results, and CellPainting outlines the
 * row held in _highlightedRowIndex. Dropped image files fill consecutive picture boxes, and each
 * box's Paint handler copies its file into _ispM.Inspection_Item_Pictures.
 */
using IxsaVo.Common;
using IxsaVo.Functions;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        /// <summary>
        /// Gives immediate colour feedback during a click: the row's three button cells are reset
        /// to white, then only the one matching selected is coloured. Any other string, such as
        /// "Reset" or an empty value, leaves all three white. CellFormatting also sets the back
        /// colour on each format pass from the row's Results value, so once the row is reformatted
        /// the colours shown follow Results and not this call.
        /// </summary>
        private void ApplyButtonColors(DataGridViewRow row, string selected)
        {
            // The columns are found by name, so the grid must have columns named Pass, Fail and
            // Na; if one is missing, the indexer returns null and reading Index throws.
            int passIndex = PromptdataGridView.Columns["Pass"].Index;
            int failIndex = PromptdataGridView.Columns["Fail"].Index;
            int naIndex = PromptdataGridView.Columns["Na"].Index;

            // Reset colors
            row.Cells[passIndex].Style.BackColor = Color.White;
            row.Cells[failIndex].Style.BackColor = Color.White;
            row.Cells[naIndex].Style.BackColor = Color.White;

            // Highlight based on selection
            if (selected == "Pass")
                row.Cells[passIndex].Style.BackColor = Color.Green;
            else if (selected == "Fail")
                row.Cells[failIndex].Style.BackColor = Color.Red;
            else if (selected == "Na")
                row.Cells[naIndex].Style.BackColor = Color.Yellow;

            // Refresh the row
            PromptdataGridView.InvalidateRow(row.Index);
        }

        /// <summary>
        /// Flat style lets the button cells show the back colours set by CellFormatting
        /// and ApplyButtonColors.
        /// </summary>
        private void SetupGridFormatting()
        {
            // Use the flat style on the button columns (allows custom colors)
            if (PromptdataGridView.Columns["Pass"] is DataGridViewButtonColumn passCol)
                passCol.FlatStyle = FlatStyle.Flat;
            // Each column is checked with its own type pattern, so a column that is missing or is
            // not a button column is skipped instead of throwing.
            if (PromptdataGridView.Columns["Fail"] is DataGridViewButtonColumn failCol)
                failCol.FlatStyle = FlatStyle.Flat;
            if (PromptdataGridView.Columns["Na"] is DataGridViewButtonColumn naCol)
                naCol.FlatStyle = FlatStyle.Flat;
        }

        // Handle custom cell painting for highlighted row
        private void PromptdataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The RowIndex >= 0 test keeps header cells out. This matters after ClearHighlight:
            // header cells have row index -1, which would otherwise equal the cleared
            // _highlightedRowIndex and get outlined.
            if (e.RowIndex >= 0 && e.RowIndex == _highlightedRowIndex)
            {
                // Paints every part the usual way first, including the back colours chosen in
                // CellFormatting, so the outline only adds to the normal look.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                // Draw a border around the highlighted cell
                using (Pen p = new Pen(Color.OrangeRed, 2))
                {
                    // Subtracting 1 from width and height keeps the right and bottom edges inside
                    // the cell. Each cell of the row gets its own rectangle, so the row shows as a
                    // chain of outlined cells.
                    e.Graphics.DrawRectangle(p, e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Width - 1, e.CellBounds.Height - 1);
                }
                // The normal content is painted first and the border is drawn over it.
                e.Handled = true; // Prevent default painting
            }
        }

        /// <summary>
        /// Stores the index with no range check; an index that matches no row just leaves every row
        /// unoutlined. The whole grid is invalidated, not one row, so the row that lost the
        /// highlight is repainted without its border too.
        /// </summary>
        public void SetHighlightedRow(int rowIndex)
        {
            _highlightedRowIndex = rowIndex;
            PromptdataGridView.Invalidate(); // Force redraw
        }

        /// <summary>
        /// -1 matches no data row, because CellPainting also requires RowIndex &gt;= 0.
        /// </summary>
        public void ClearHighlight()
        {
            _highlightedRowIndex = -1;
            PromptdataGridView.Invalidate();
        }

        /// <summary>
        /// Handles a click on a prompt row. It highlights the row and requires a condition to be
        /// chosen. It builds an Inspection_Results from the item ids in _ispM and the hidden id
        /// columns of the row. Then it branches on the clicked column's DataPropertyName. Pass and
        /// Na save at once. Pass may first delete a corrective action. Fail saves, then runs the
        /// corrective action dialog and syncs the item condition with the open actions in the
        /// database. Unless a branch returns early, the clicked cell is selected again at the end.
        /// </summary>
        private void PromptdataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row clicks (row -1) do nothing at all. A click on the row-header column
            // (column -1) still highlights the row but saves nothing.
            if (e.RowIndex >= 0)
            {
                int currentRowIndex = e.RowIndex;
                int currentColumnIndex = e.ColumnIndex;

                SetHighlightedRow(e.RowIndex);
                if (e.ColumnIndex >= 0)
                    { 
                    // SelectedIndex -1 means no condition is chosen. The message is shown and
                    // nothing is saved, but the row stays highlighted from the call above.
                    if (ConditionCombox.SelectedIndex <= -1)
                    {
                        MessageBox.Show("Condition is required.");
                    }
                    else
                    {

                        PromptdataGridView.Rows[currentRowIndex].Cells[2].Tag = "Reset";
                        PromptdataGridView.Rows[currentRowIndex].Cells[3].Tag = "Reset";
                        PromptdataGridView.Rows[currentRowIndex].Cells[4].Tag = "Reset";
                        // The branch is picked by an exact, case-sensitive match of this
                        // DataPropertyName against the strings tested below. A column matching
                        // none of them, such as a text column, saves nothing but still reaches the
                        // reselection at the end.
                        var selectedHeader = this.PromptdataGridView.Columns[e.ColumnIndex].DataPropertyName;
                        // The condition is copied into _ispM before any save, so every item save
                        // in the branches below stores the condition shown at the moment of the
                        // click. Changes the branches later make to the combo are not part of that
                        // save.
                        _ispM.Condition = ConditionCombox.Text;
                        DataGridViewRow currentRow = PromptdataGridView.CurrentRow;
                        Inspection_Results m_insp = new Inspection_Results()
                        {                         
                            ItemID = _ispM.ItemId,
                            mItemID = _ispM.mItemId
                        };
                        // Set on the shared item model before any branch runs, so each later
                        // AddUpdateInspectionItemsSqlite call carries it.
                        _ispM.Status = "Existing";
                        m_insp.InspectionpromptID = CommonMethods.getint(currentRow, "inspectionpromptID");
                        m_insp.mInspectionpromptID = CommonMethods.getint(currentRow, "mInspectionpromptID");
                        m_insp.ins_res_ID = CommonMethods.getint(currentRow, "ins_res_ID");
                        m_insp.mIns_res_ID = CommonMethods.getint(currentRow, "mIns_res_ID");

                        // These four values are read before the branch is picked, so they apply to
                        // Pass and Na clicks as well. Convert.ToInt32 gives 0 for a null
                        // SelectedValue (nothing selected) and throws for a value that cannot be
                        // converted. Only the Fail branch uses the three securing ids, passing
                        // them to the corrective action form.
                        int intItemType = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                        int intPrimaryReT = Convert.ToInt32(primaryRetCombBox.SelectedValue);
                        int intSecondoryReT = Convert.ToInt32(SecondoryRetentioncomboBox.SelectedValue);
                        int intSafty = Convert.ToInt32(safetyComBox.SelectedValue);
                        // Only allow condition change if an inspection prompt exists
                        if (m_insp.mInspectionpromptID > 0)
                        {
                            // Read before this click changes anything, so it holds the prompt's
                            // previous answer. The Pass branch uses it to see whether the prompt
                            // was failed.
                            string strResults = CommonMethods.getstring(PromptdataGridView.Rows[currentRowIndex], "Results");



                            // Pass branch: the button turns green before any confirmation, so the
                            // colour has to be put back if the user declines.
                            if (selectedHeader == "Pass")
                            {
                                // Immediate color for Pass
                                ApplyButtonColors(currentRow, "Pass");
                                // The user is asked for confirmation only when the prompt was
                                // previously failed. Answering No leaves the prompt failed and
                                // saves nothing.
                                if (!string.IsNullOrEmpty(strResults) && strResults.ToLower().Trim() == "fail")
                                {
                                    var userResponse = "A Corrective Action has been created for this Item Prompt. Selecting Pass will permanently delete the Corrective Action associated with this prompt. Do you want to continue?";
                                    DialogResult result = MessageBox.Show(userResponse, "Confirm Status Change", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                                    if (result == DialogResult.Yes)
                                    {
                                        // The corrective action is deleted, keyed by the item's
                                        // mItemID and the result's mIns_res_ID, before the new
                                        // Pass result is saved.
                                        _inspRes.DeleteCorrectiveActionFromSQLLite(m_insp.mItemID, m_insp.mIns_res_ID);
                                    }
                                    else
                                    {
                                        // Puts the red colour back over the green applied above
                                        // and returns before any save or reselection. The Results
                                        // cell was not touched, so it still reads Fail.
                                        ApplyButtonColors(currentRow, "Fail");
                                        return;
                                    }
                                }
                                // Writing Results to the grid cell is what keeps the colour after
                                // a repaint (CellFormatting reads it). It is also what the
                                // all-pass scan below and the condition combo's handler read.
                                m_insp.Results = "Pass";
                                currentRow.Cells["Results"].Value = m_insp.Results;
                                // The save returns the result's id, and only a positive id is
                                // written into the hidden mIns_res_ID cell. A later click on this
                                // row then reads that id back into m_insp.mIns_res_ID instead of
                                // the earlier value.
                                m_insp.mIns_res_ID = _inspRes.AddUpdateInspectionResultsSqlite(m_insp);
                                if (m_insp.mIns_res_ID > 0)
                                {
                                    currentRow.Cells["mIns_res_ID"].Value = m_insp.mIns_res_ID;
                                }
                                _item.AddUpdateInspectionItemsSqlite(_ispM);
                                // Check if all prompts in the UI are passed
                                bool allPassesInUI = true;
                                // Scans every row's Results. Only "fail", in any letter case,
                                // blocks the Pass condition; an empty Results counts as not
                                // failed. Example: rows Pass, empty, Na give allPassesInUI = true,
                                // while Pass, FAIL gives false and leaves the combo unchanged.
                                for (int i = 0; i < PromptdataGridView.Rows.Count; i++)
                                {
                                    string strUiResult = CommonMethods.getstring(PromptdataGridView.Rows[i], "Results");
                                    if (!string.IsNullOrEmpty(strUiResult))
                                    {
                                        if (strUiResult.ToLower() == "fail")
                                        {
                                            allPassesInUI = false;
                                            break;
                                        }
                                    }
                                }
                                if (allPassesInUI)
                                {
                                    // Changes only the combo text. The item row was already saved
                                    // above with the condition copied before this click.
                                    ConditionCombox.Text = "Pass";
                                }

                                // Refresh the row to show the new color immediately
                                PromptdataGridView.InvalidateRow(currentRow.Index);
                                // Update paints the invalidated row at once and Refresh repaints
                                // the whole grid. OnAddEdit is raised with null sender and args.
                                // This whole sequence runs twice, so listeners get two
                                // notifications for each Pass click.
                                PromptdataGridView.Update();
                                PromptdataGridView.Refresh();
                                OnAddEdit?.Invoke(null, null);
                                PromptdataGridView.InvalidateRow(currentRow.Index);
                                PromptdataGridView.Update();
                                PromptdataGridView.Refresh();
                                OnAddEdit?.Invoke(null, null);
                            }
                            else if (selectedHeader == "Fail")
                            {

                                // Fail branch: no confirmation is asked. Results and the combo
                                // text change to Fail at once, but the item save below still uses
                                // the condition copied into _ispM at the start of the click.
                                m_insp.Results = "Fail";
                                currentRow.Cells["Results"].Value = m_insp.Results;
                                ConditionCombox.Text = "Fail";
                                // The save and the corrective action dialog run for any existing
                                // prompt.
                                if (m_insp.mInspectionpromptID > 0)
                                {
                                    // Unlike the Pass and Na branches, the returned id goes into
                                    // the mInspectionResultId field first and is copied back into
                                    // m_insp only when positive. Otherwise the result keeps the id
                                    // read from the row.
                                    mInspectionResultId = _inspRes.AddUpdateInspectionResultsSqlite(m_insp);
                                    if (mInspectionResultId > 0)
                                    {
                                        currentRow.Cells["mIns_res_ID"].Value = mInspectionResultId;
                                        m_insp.mIns_res_ID = mInspectionResultId;
                                    }
                                    // The result, prompt and item ids are copied into control
                                    // fields before the corrective action dialog opens. That makes
                                    // them the state left from the last Fail click.
                                    inspectionResultId = m_insp.mIns_res_ID;

                                    _inspectionPromptId = m_insp.InspectionpromptID;
                                    _minspectionPromptId = m_insp.mInspectionpromptID;
                                    itemId = m_insp.ItemID;
                                    mItemId = m_insp.mItemID;
                                    PromptdataGridView.InvalidateRow(currentRow.Index);
                                  
                                    _item.AddUpdateInspectionItemsSqlite(_ispM);
                                    // The three securing ids come from the combos read before the
                                    // branch; each is 0 when its combo has nothing selected.
                                    CorrectiveAddEditForm frm = new CorrectiveAddEditForm();
                                    // These values are set on the form before the dialog opens.
                                    frm.PsId = intPrimaryReT;
                                    frm.ScsId = intSecondoryReT;
                                    frm.SsId = intSafty;
                                    // Blocks until the corrective action form closes. Everything
                                    // after this depends only on whether it returned OK.
                                    DialogResult dialogResult = frm.ShowDialog();

                                    if (dialogResult == DialogResult.OK)
                                    {
                                        // mItemId is the field set from m_insp.mItemID just above.
                                        // An id of 0 returns at once, which skips the OnAddEdit
                                        // call and the row reselection at the end of the click.
                                        int? mItemIdd = mItemId;

                                        if (mItemIdd == null || mItemIdd == 0)
                                        {
                                            // Bail out if no valid itemId
                                            return;
                                        }
                                        // Queries the database after the dialog closes, so actions
                                        // the dialog added or closed are counted.
                                        bool hasOpenActions = CheckForOpenCorrectiveActions((int)mItemIdd);

                                        if (hasOpenActions == false)
                                        {
                                            // The user is asked only when no open actions remain.
                                            // Answering No leaves the stored condition as the
                                            // earlier item save wrote it and the combo showing
                                            // Fail from this branch.
                                            DialogResult resulttt = MessageBox.Show(
                                                "Do You Want to Change the Condition of Item to Pass??",
                                                "Confirm Action",
                                                MessageBoxButtons.YesNo);

                                            if (resulttt == DialogResult.Yes)
                                            {
                                                // Writes the Pass condition straight to
                                                // Inspection_Items with its own SQL, separate from
                                                // the item model save.
                                                UpdateCondition((int)mItemIdd);
                                                if (ConditionCombox != null)
                                {
                                    // The handler is detached while SelectedValue is set.
                                    // Otherwise ConditionCombox_SelectedIndexChanged would run its
                                    // all-pass check, find this row's Results of Fail and put the
                                    // text back to _ispM.Condition. It is attached again right
                                    // after.
                                    ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                    ConditionCombox.SelectedValue = 1;
                                    ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                }
                            }
                                        }
                                        else
                                        {
                                            // Open corrective actions remain, so the stored
                                            // condition is forced to Fail and the combo value is
                                            // set without running its handler.
                                            UpdateConditionToFail((int)mItemIdd);

                                if (ConditionCombox != null)
                                {
                                    ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                    ConditionCombox.SelectedValue = 2;
                                    ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                }
                            }
                                    }
                                    else // Cancel or any other result from the dialog
                                    {
                                        // Cancel or any other dialog result: the same id guard
                                        // applies. The database is not written here; only the
                                        // combo is lined up with whether open actions exist. With
                                        // none open, the combo gets value 1 while this row's
                                        // Results still reads Fail.
                                        int? mItemIdd = mItemId;

                                        if (mItemIdd == null || mItemIdd == 0)
                                        {
                                            // Bail out if no valid itemId
                                            return;
                                        }
                                        bool hasOpenActions = CheckForOpenCorrectiveActions((int)mItemIdd);
                                        if (hasOpenActions)
                                        {
                                            // Revert combo box to Fail since there are still open actions
                                            ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                            ConditionCombox.SelectedValue = 2;
                                            ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                        }
                                        else
                                        {
                                            // Revert combo box to Pass since all actions are closed
                                            ConditionCombox.SelectedIndexChanged -= ConditionCombox_SelectedIndexChanged;
                                            ConditionCombox.SelectedValue = 1;
                                            ConditionCombox.SelectedIndexChanged += ConditionCombox_SelectedIndexChanged;
                                        }
                                    }

                                    // Raised once after the dialog handling. It is skipped when
                                    // one of the id guards returns early.
                                    OnAddEdit?.Invoke(null, null);
                                }
                            }
                            else if (selectedHeader == "NA")
                            {
                                // Na branch: it saves like Pass but asks no confirmation and
                                // deletes no corrective action, even when the prompt was Fail
                                // before. The condition combo is left unchanged.
                                m_insp.Results = "Na";
                                currentRow.Cells["Results"].Value = m_insp.Results;
                                m_insp.mIns_res_ID = _inspRes.AddUpdateInspectionResultsSqlite(m_insp);
                                if (m_insp.mIns_res_ID > 0)
                                {
                                    currentRow.Cells["mIns_res_ID"].Value = m_insp.mIns_res_ID;
                                }
                                _item.AddUpdateInspectionItemsSqlite(_ispM);

                                // Refresh the row to show the new color immediately
                                PromptdataGridView.InvalidateRow(currentRow.Index);
                                PromptdataGridView.Update();
                                PromptdataGridView.Refresh();
                                OnAddEdit?.Invoke(null, null);
                            }
                            // Reached by every branch that does not return, including a click on a
                            // column matching none of the three answers.
                            PromptdataGridView.InvalidateRow(currentRowIndex);
                        }


                        // Runs even when mInspectionpromptID is not positive and nothing was
                        // saved. It selects the clicked cell again after the refreshes above.
                        PromptdataGridView.ClearSelection();
                        PromptdataGridView.Rows[currentRowIndex].Selected = true;
                        PromptdataGridView.CurrentCell = PromptdataGridView.Rows[currentRowIndex].Cells[currentColumnIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new connection for each call and passes the id as a parameter. The update hits
        /// every Inspection_Items row with that mItemId; when none match, it changes nothing and
        /// raises no error.
        /// </summary>
        private void UpdateCondition(int mitemId)
        {
            string query = "UPDATE Inspection_Items SET Condition = 'Pass' WHERE mItemId = @mItemId";

            using (var conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", mitemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Same as UpdateCondition except for the literal condition written.
        /// </summary>
        private void UpdateConditionToFail(int mitemId)
        {
            string query = "UPDATE Inspection_Items SET Condition = 'Fail' WHERE mItemId = @mItemId";

            using (var conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", mitemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Counts Corrective_Actions rows for the item whose Status is 1; the parameter is compared
        /// with the mItemID column. Example: two such rows give count 2 and return true; none give
        /// false.
        /// </summary>
        private bool CheckForOpenCorrectiveActions(int itemId)
        {
            string query = @"SELECT COUNT(*) FROM Corrective_Actions WHERE mItemID = @mItemId AND Status = 1";

            using (var conn = new SQLiteConnection(Connections.GetSqliteConnection()))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@mItemId", itemId);
                    // SQLite returns COUNT(*) as a 64-bit integer; Convert.ToInt32 narrows it for
                    // the comparison.
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    return count > 0;
                }
            }
        }

        /// <summary>
        /// Does nothing; the button columns are handled in PromptdataGridView_CellClick.
        /// </summary>
        private void PromptdataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// Runs for every cell as it is formatted and decides the button colours from the row's
        /// Results cell. Only the button cell whose column matches the Results value is coloured;
        /// every other cell, including non-button columns, gets a white back colour.
        /// </summary>
        private void PromptdataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells have a negative index and there is no data row to read Results from.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            var row = PromptdataGridView.Rows[e.RowIndex];
            // A null value becomes empty and colours nothing. The comparisons below are exact and
            // case-sensitive, so only "Pass", "Fail" and "Na", as CellClick writes them, give a
            // colour.
            var results = row.Cells["Results"].Value?.ToString() ?? string.Empty;

            int passIndex = PromptdataGridView.Columns["Pass"].Index;
            int failIndex = PromptdataGridView.Columns["Fail"].Index;
            int naIndex = PromptdataGridView.Columns["Na"].Index;

            // Always reset the back color to white before conditional check
            e.CellStyle.BackColor = Color.White;
            // Resets the selection colour to the grid default, so a selected button cell shows the
            // selection colour, not its green, red or yellow.
            e.CellStyle.SelectionBackColor = PromptdataGridView.DefaultCellStyle.SelectionBackColor;

            if (e.ColumnIndex == passIndex && results == "Pass")
            {
                e.CellStyle.BackColor = Color.Green;
                e.CellStyle.ForeColor = Color.White;
            }
            else if (e.ColumnIndex == failIndex && results == "Fail")
            {
                e.CellStyle.BackColor = Color.Red;
                e.CellStyle.ForeColor = Color.White;
            }
            else if (e.ColumnIndex == naIndex && results == "Na")
            {
                e.CellStyle.BackColor = Color.Yellow;
                e.CellStyle.ForeColor = Color.Black;
            }
        }


        private void weighttextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keeps control keys such as Backspace, digits and '.'. The second test blocks a '.'
            // whenever the text already holds one. Example: in "12.5", a typed '.' is refused, but
            // '7' gives "12.57".
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;  // Block invalid characters
            }

            // Prevent entering a decimal point more than once
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The Area and level lists are unbound first, so they never show entries for a zone that
        /// is no longer selected. Only an index above 0 loads areas for the zone; index 0 or no
        /// selection reloads the zone list instead.
        /// </summary>
        private void ZonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            AreacomboBox.DataSource = null;
            levelcomboBox.DataSource = null;
            if (ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                GetAreaOptionSetToSqlite(zoneId);
            }
            else
            {
                GetZoneOptionSetToSqlite();
            }
        }

        /// <summary>
        /// The inventory grid is reloaded before OnCancel is raised, with null event args.
        /// </summary>
        private void backBtn_Click(object sender, EventArgs e)
        {
            loadItemInventoryGrid();
            OnCancel?.Invoke(this, null);
        }

        /// <summary>
        /// Fills picture boxes starting at the zero-based box that got the drop: file i goes to box
        /// picIndex + i. Each filled box shows the next box and stores its file path in Tag, where
        /// SavePictureBoxPathToModel later reads it. How many files are used depends on the start
        /// box: up to eight from the first box, three from the second, two from the third through
        /// seventh and one from the last. Extra files are ignored, and a null array does nothing.
        /// </summary>
        private void FillPictureBoxes(int picIndex, string[] pictures)
        {
            if (pictures != null)
            {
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
                    // A drop on the second box fills it and at most the next two boxes.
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
                    // From the third box through the seventh, each branch fills at most the target
                    // box and the one after it.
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
                    // Covers the last box and any picIndex above 7; only the first dropped file is
                    // used.
                    CommonMethods.ReplacePictureBoxImage(ItempictureBox8, CommonMethods.LoadImageFromFileWithoutLock(pictures[0].ToString()));
                    ItempictureBox8.Tag = pictures[0].ToString();
                }
            }
        }

        private void ItempictureBox1_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts every drag as a copy, whatever the data. Non-file data reaches DragDrop,
            // where GetData returns null and FillPictureBoxes does nothing.
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox1_DragDrop(object sender, DragEventArgs e)
        {
            // FileDrop data is an array of full paths, in the order the files were dragged.
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(0, pictures);
        }

        private void itempictureBox2_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void itempictureBox2_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(1, pictures);
        }

        private void ItempictureBox3_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }   

        private void ItempictureBox3_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(2, pictures);
        }

        private void ItempictureBox4_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox4_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(3, pictures);
        }

        private void ItempictureBox5_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox5_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(4, pictures);
        }

        private void ItempictureBox6_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox6_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(5, pictures);
        }

        private void ItempictureBox7_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox7_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(6, pictures);
        }

        private void ItempictureBox8_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void ItempictureBox8_DragDrop(object sender, DragEventArgs e)
        {
            string[] pictures = (string[])e.Data.GetData(DataFormats.FileDrop);
            FillPictureBoxes(7, pictures);
        }

        /// <summary>
        /// Creates _ispM and its picture list if either is null, then pads the list with empty
        /// models until index exists. Example: index 3 with one entry adds three, giving a count of
        /// 4, and returns the fourth entry. The returned model sits in the shared list, so changes
        /// to it are visible to whatever saves _ispM.
        /// </summary>
        private Inspection_Item_PicturesModel EnsureInspectionItemPictureModel(int index)
        {
            if (_ispM == null) _ispM = new Inspection_ItemsModel();
            if (_ispM.Inspection_Item_Pictures == null) _ispM.Inspection_Item_Pictures = new List<Inspection_Item_PicturesModel>();

            while (_ispM.Inspection_Item_Pictures.Count <= index)
            {
                _ispM.Inspection_Item_Pictures.Add(new Inspection_Item_PicturesModel());
            }

            return _ispM.Inspection_Item_Pictures[index];
        }

        /// <summary>
        /// Copies the image file named by the box's Tag into the item's picture model at index. It
        /// does nothing when Tag is null, blank or names a file that no longer exists, so empty
        /// boxes add no entry. The same path goes into all three path fields, and the bare file
        /// name into Picture.
        /// </summary>
        private void SavePictureBoxPathToModel(PictureBox pictureBox, int index)
        {
            if (pictureBox == null || pictureBox.Tag == null) return;

            string sourcePath = pictureBox.Tag.ToString();
            if (string.IsNullOrWhiteSpace(sourcePath) || !File.Exists(sourcePath)) return;

            Inspection_Item_PicturesModel picModel = EnsureInspectionItemPictureModel(index);
            picModel.LocalImagePath = sourcePath;
            picModel.PicturePath = sourcePath;
            picModel.ThumbnailPath = sourcePath;
            picModel.Picture = Path.GetFileName(sourcePath);

            // The Bitmap is read from the file path and disposed by the using block. It is resized
            // only when it is wider than 500 and taller than 400 at once. Example: 1000x800 is
            // resized to fit 500x400; 800x300 keeps its size.
            using (Image original = new Bitmap(sourcePath))
            {
                Image img = original;
                if (img.Width > 500 && img.Height > 400)
                    img = CommonMethods.ResizeImage(img, new Size(500, 400));

                picModel.itemImageBinary = CommonMethods.ImageToByte(img);
                // Only the resized copy is disposed here; the original is disposed by the using
                // block, so neither is disposed twice.
                if (!ReferenceEquals(img, original))
                    img.Dispose();
            }
            // Clears any Base64 copy and flags the picture after the binary has been set.
            picModel.ImageBase64 = null;
            picModel.isCUPic = true;
        }

        /// <summary>
        /// Each Paint handler passes its box with a zero-based index, box n to index n - 1. Because
        /// this runs on every repaint, the file is read and encoded again each time the box is
        /// drawn.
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
            // Each add button opens its dialog modally, then reloads the matching option list
            // whatever the dialog returned, so new entries show up in the combo.
            frmPrimarySecurings frmPrimarySecurings = new frmPrimarySecurings();
            frmPrimarySecurings.ShowDialog();
            GetPrimarySecuringOptionSetToSqlite();
        }

        private void btnAddSecondary_Click(object sender, EventArgs e)
        {
            frmSecondarySecuring frmSecondarySecuring = new frmSecondarySecuring();
            // The same form serves secondary and safety securings; mode is set before ShowDialog
            // to choose which.
            frmSecondarySecuring.mode = "SecondarySecuring";
            frmSecondarySecuring.ShowDialog();
            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddItemType_Click(object sender, EventArgs e)
        {
            AddItemType addItemType = new AddItemType();
            addItemType.ShowDialog();
            // After adding an item type, both the item type list and the secondary securing list
            // are reloaded.
            GetItemTypeOptionSetToSqlite();
            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddStandard_Click(object sender, EventArgs e)
        {
            // The is-int test also fails when nothing is selected (null), so the message covers
            // both cases.
            if (!(itemTypecomboBox.SelectedValue is int))
            {
                MessageBox.Show("Item Type is required.");
                return;
            }
            StandardAddEditForm standardAddEditForm = new StandardAddEditForm();
            // A direct cast is used, so SelectedValue must be a boxed int here; otherwise the user
            // is asked to choose an item type first.
            standardAddEditForm._selectedItemTypeId = (int)itemTypecomboBox.SelectedValue;
            standardAddEditForm.ShowDialog();

            // Reloads the standards for the same item type that was passed to the form.
            GetIStandardOptionSetToSqlite((int)itemTypecomboBox.SelectedValue);
        }

        /// <summary>
        /// Keeps the user from choosing Pass while a prompt is failed. With rows present and Pass
        /// chosen, any row whose Results is "fail" in any case puts the text back to
        /// _ispM.Condition, the value copied at the last prompt click or loaded with the item. Code
        /// that sets the combo itself detaches this handler first so this check is skipped.
        /// </summary>
        private void ConditionCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PromptdataGridView.Rows.Count <= 0) return;
            if (ConditionCombox.Text == "Pass")
            {
                bool allPasses = true;
                for (int i = 0; i < PromptdataGridView.Rows.Count; i++)
                {
                    string strUiResult = CommonMethods.getstring(PromptdataGridView.Rows[i], "Results");
                    if (!string.IsNullOrEmpty(strUiResult))
                    {
                        if (strUiResult.ToLower() == "fail")
                        {
                            allPasses = false;
                            break;
                        }
                    }
                }
                if (!allPasses)
                {
                    ConditionCombox.Text = this._ispM.Condition;
                }
            }
        }

        private void chkAutoGenerate_CheckedChanged(object sender, EventArgs e)
        {
            // A reference number is generated only when the box becomes checked; unchecking leaves
            // the generated text in place.
            if (chkAutoGenerate.Checked == true)
            {                              
                ReftextBox.Text = this._item.GetNextReferenceNo();                             
            }
        }

        private void btnAddSafeteySecurings_Click(object sender, EventArgs e)
        {
            // Opens the shared securing form in safety mode, then reloads the safety securing
            // options.
            frmSecondarySecuring frmSecondarySecuring = new frmSecondarySecuring();
            frmSecondarySecuring.mode = "SafetySecuring";
            frmSecondarySecuring.ShowDialog();
            GetSafetySecurings();
        }

        private void Zonelabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Draws a vertical line near the right edge of column 8, counting from 0. x starts at -20
        /// and adds columns 0 through 7; xEnd adds column 8's width. The line starts below rows 0
        /// through 5 and is as long as rows 4 through 9 together. Example: all columns 100 wide and
        /// all rows 30 high give xEnd = 880, from y 180 to 360. The panel needs at least nine
        /// columns and ten rows, or the array reads throw.
        /// </summary>
        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Define the coordinates where your vertical line should be drawn
            int xPos = -20;

            // Calculate the X position of the end of the ninth column
            int specificColumn = 8;

            int x = xPos;

            for (int i = 0; i < specificColumn; i++)
            {
                x += tableLayoutPanel1.GetColumnWidths()[i];
            }

            int width = tableLayoutPanel1.GetColumnWidths()[specificColumn];
            int xEnd = x + width;

            int[] rowHeights = tableLayoutPanel1.GetRowHeights();
            int startY = 0;
            for (int i = 0; i < 6; i++)//till 6th Row height
            {
                startY += rowHeights[i];
            }

            int LineHeight = rowHeights[4] + rowHeights[5] + rowHeights[6] + rowHeights[7] + rowHeights[8] + rowHeights[9];
            using (Pen pen = new Pen(Color.Black, 1))
            {
                g.DrawLine(pen, xEnd, startY, xEnd, startY + LineHeight);
            }
        }

    }

}
