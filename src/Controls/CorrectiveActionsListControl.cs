/*
 * Shows corrective action records in a WinForms user control and lets the user filter them by
 * zone, area and search text, edit or delete a record, and export the listed rows to a PDF report.
 * Every grid DataTable comes from the DAL object ca, and each reload replaces the grid's
 * DataSource as a whole, so cell formatting and painting run again over the new rows. The hidden
 * mCarId column ties a grid row to its record: the photo thumbnail, the edit form, the delete call
 * and the PDF image all start from that value. After an edit is confirmed, the control reads the
 * item's open corrective actions straight from SQLite and sets the item's Condition to Pass or
 * Fail. Subscribers to OnUpdated read the edited model from updatedCorrectiveAction, which is set
 * just before the event fires.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Diagnostics;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;
using Font = iTextSharp.text.Font;


namespace IxsaVo.Controls
{
    public partial class CorrectiveActionsListControl : UserControl
    {
        private string _searchtext = "";
        /// <summary>
        /// Data access for corrective action lists, edit lookups and deletion; every grid reload in
        /// this control goes through its GetList overloads.
        /// </summary>
        DAL.Corrective_Actions ca = new DAL.Corrective_Actions();
        private Model.Inspection_ItemsModel _ispM = new Model.Inspection_ItemsModel();
        /// <summary>
        /// Supplies the zone option list that the constructor binds to ZonecomboBox.
        /// </summary>
        private DAL.InspectionZones _inspZone = new DAL.InspectionZones();
        /// <summary>
        /// Supplies the area list for one zone; it is rebound each time a real zone is chosen.
        /// </summary>
        private DAL.InspectionAreas _inspArea = new DAL.InspectionAreas();
        /// <summary>
        /// Raised after the edit dialog reports a change; by then the edited model is already in
        /// updatedCorrectiveAction.
        /// </summary>
        public event EventHandler OnUpdated;
        /// <summary>
        /// Holds the model from the last edit form that reported an update; it stays null until the
        /// first such edit.
        /// </summary>
        public Model.Corrective_ActionsModel updatedCorrectiveAction = null;
        private Dictionary<(int row, int col), Image> originalImages = new Dictionary<(int, int), Image>();
        /// <summary>
        /// Logo location read once in the constructor and used by every PDF export from this
        /// instance, so a later change to the setting is not seen here.
        /// </summary>
        private string orglogoUrl = "";

        public CorrectiveActionsListControl()
        {
            // Zone options are bound right after the designer controls exist, so the zone box has
            // its list before Load runs; a failed logo lookup shows a message box rather than
            // throwing.
            InitializeComponent();
            GetZoneOptionSetToSqlite();
            DAL.OrganizationSettingDAL organizationSettingDAL = new DAL.OrganizationSettingDAL();
            orglogoUrl = GetOrganizationLogoUrl();
        }

        /// <summary>
        /// Restyles the column headers over the designer values and does the first grid fill, so
        /// the grid stays empty until the control loads.
        /// </summary>
        private void CorrectiveActionsListControl_Load(object sender, EventArgs e)
        {
            CorrectiveActionsDataGrid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(29, 91, 137);
            CorrectiveActionsDataGrid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            // With header visual styles on, WinForms draws headers in the system theme and ignores
            // the BackColor set just above.
            CorrectiveActionsDataGrid.EnableHeadersVisualStyles = false;
            CorrectiveActionsDataGrid.ColumnHeadersHeight = 40;
            GetListForGrid();
        }

        /// <summary>
        /// Reloads without zone, area or search box values, so any call made while filters are
        /// chosen shows all rows even though the combo boxes still show their selection.
        /// </summary>
        public void GetListForGrid()
        {
            DataTable dt = ca.GetList(_searchtext);
            CorrectiveActionsDataGrid.DataSource = dt;
        }

        private void CorrectiveActionsDataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Suppresses grid data errors, such as a value the Photo image column cannot convert,
            // so a bad cell does not raise an exception.
            e.ThrowException = false;
        }

        private void Addbtn_Click(object sender, EventArgs e)
        {
            // Opens the add form modally and does not reload the grid afterwards, so a new record
            // shows only after a later reload. The ADD button is hidden in the designer.
            var form = new CorrectiveAddEditForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Supplies the Photo cell image from the first stored picture of the row's record, and
        /// falls back to the NoImages resource when there is no id, no picture, no loadable image
        /// or an error. Nothing is cached here, so each formatting pass of a Photo cell, on scroll
        /// or repaint, can query the picture table again.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // Only the Photo column is handled; every other column keeps the grid's default
            // formatting.
            if (CorrectiveActionsDataGrid.Columns[e.ColumnIndex].Name != "Photo")
                return;

            try
            {
                DataGridViewRow row = CorrectiveActionsDataGrid.Rows[e.RowIndex];
                int carId = 0;

                // The hidden mCarId cell carries the record id; a DBNull value leaves carId at 0,
                // which picks the placeholder below.
                if (row.Cells["mCarId"] != null && row.Cells["mCarId"].Value != DBNull.Value)
                {
                    carId = Convert.ToInt32(row.Cells["mCarId"].Value);
                }

                // An id of 0 or below, including a DBNull id, gets the placeholder without any
                // database query.
                if (carId <= 0)
                {
                    e.Value = Properties.Resources.NoImages;
                    e.FormattingApplied = true;
                    return;
                }

                DAL.Corrective_Actions_Pictures pictureDAL = new DAL.Corrective_Actions_Pictures();
                List<Model.Corrective_Actions_PicturesModel> list = pictureDAL.GetPicturesByCarId(carId);
                // Only the first picture, in the order GetPicturesByCarId returns them, is shown;
                // a record with three pictures shows one.
                Model.Corrective_Actions_PicturesModel picture = list.FirstOrDefault();

                if (picture != null)
                {
                    // Both the Base64 text and the local path go to the shared loader; a null
                    // result falls through to the placeholder.
                    Image thumb = Common.CommonMethods.LoadImageForDisplay(picture.ImageBase64, picture.LocalImagePath);

                    if (thumb != null)
                    {
                        e.Value = thumb;
                        e.FormattingApplied = true;
                        return;
                    }
                }

                e.Value = Properties.Resources.NoImages;
                e.FormattingApplied = true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a non-numeric mCarId, is logged and the cell still gets the
                // placeholder, so formatting does not throw out of the grid.
                Common.CommonMethods.LogError(ex.Message, "CorrectiveActionsListControl.CorrectiveActionsDataGrid_CellFormatting");
                e.Value = Properties.Resources.NoImages;
                e.FormattingApplied = true;
            }
        }

        private void CorrectiveActionsDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Draws the Edit and Delete icons itself. The grid paints the background, borders and
        /// selection but leaves out the content foreground, so the column's own image is not drawn
        /// under the centred icon.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                string columnName = CorrectiveActionsDataGrid.Columns[e.ColumnIndex].Name;

                if (columnName == "Edit" || columnName == "Delete")
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                    // Handled stops the grid from painting the cell a second time over the custom
                    // drawing.
                    e.Handled = true;

                    Image img = null;
                    if (columnName == "Edit")
                        img = Properties.Resources.icons8edit32;
                    else if (columnName == "Delete")
                        img = Properties.Resources.del;

                    if (img != null)
                    {
                        // The icon is 30 pixels when hoveredCells holds true for this cell,
                        // otherwise 20. In a 70 by 70 cell a 20-pixel icon starts (70 - 20) / 2 =
                        // 25 pixels in from the left and the top; a 30-pixel icon starts 20 in.
                        int size = hoveredCells.ContainsKey((e.RowIndex, e.ColumnIndex)) && hoveredCells[(e.RowIndex, e.ColumnIndex)] ? 30 : 20;
                        Rectangle rect = new Rectangle(
                            e.CellBounds.X + (e.CellBounds.Width - size) / 2,
                            e.CellBounds.Y + (e.CellBounds.Height - size) / 2,
                            size, size);
                        e.Graphics.DrawImage(img, rect);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the Edit and Delete cells their tooltip text; other columns get none from here.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var colName = CorrectiveActionsDataGrid.Columns[e.ColumnIndex].Name;

                switch (colName)
                {
                    case "Edit":
                        e.ToolTipText = "Edit";
                        break;
                    case "Delete":
                        e.ToolTipText = "Delete Corrective Action Record";
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches on the clicked column's DataPropertyName, EditBtn or Deletebtn, not on its
        /// Name; the record id is then read from the hidden mCarId cell of CurrentRow.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                int rowIndx = e.RowIndex;
                int colIndx = e.ColumnIndex;

                if (colIndx >= 0)
                {
                    var columnname = CorrectiveActionsDataGrid.Columns[e.ColumnIndex].DataPropertyName;
                    DataGridViewRow dataGridRow = CorrectiveActionsDataGrid.CurrentRow;

                    if (columnname == "EditBtn")
                    {
                        // An id of 0 or less skips the edit entirely, so no form opens for a row
                        // without a record id.
                        int _mCarId = Common.CommonMethods.getint(dataGridRow, "mCarId");

                        if (_mCarId > 0)
                        {
                            var form = new CorrectiveAddEditForm();
                            // The form is filled from a fresh database read by id, not from the
                            // values shown in the grid row.
                            form._CorActionM = ca.GetEditCorrectiveActionById(_mCarId);
                            form.editMode = true;
                            DialogResult result = form.ShowDialog();
                            // The condition update runs only when the dialog closes with OK;
                            // cancelling skips it but still reaches the reload below.
                            if (result == DialogResult.OK)
                            {
                                // The item's local mItemID; a missing one comes back as null and
                                // is passed on as 0, so the open-action check and the condition
                                // update then target item 0.
                                int? itemId = GetItemIdByCarId(_mCarId);
                                // Rows with Status = 1 count as open. If one or more are still
                                // open, the item is set to Fail without asking; if none are, the
                                // user is asked about Pass, and No leaves Condition unchanged.
                                bool hasOpenActions = CheckForOpenCorrectiveActions(itemId ?? 0);
                                if (!hasOpenActions)
                                {
                                    DialogResult result1 = MessageBox.Show("Do You Want to Change the Condition of Item to Pass?", "Confirm Action", MessageBoxButtons.YesNo);
                                    if (result1 == DialogResult.Yes)
                                    {
                                        UpdateCondition(itemId ?? 0);
                                    }
                                }
                                else
                                {
                                    UpdateConditionToFail(itemId ?? 0);
                                }
                            }

                            // The reload runs whatever the dialog result, so edited values show at
                            // once; it also drops any zone, area or search filter in effect.
                            GetListForGrid();

                            if (form.updated)
                            {
                                // The model is stored before the event fires so that handlers can
                                // read it from updatedCorrectiveAction.
                                updatedCorrectiveAction = form._CorActionM;
                                OnUpdated?.Invoke(this, null);
                            }
                        }
                    }
                    else if (columnname == "Deletebtn")
                    {
                        // Deletion needs a Yes, and the record id is read only after that
                        // confirmation.
                        DialogResult result = MessageBox.Show("Are you sure you want to delete the selected Corrective Action ?", "Confirm Action", MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            int mCarIdInfo = Common.CommonMethods.getint(dataGridRow, "mCarId");
                            // The id goes to the DAL call named for marking the record deleted;
                            // the grid then reloads and the detail log records the id, the
                            // logged-in user id and the local time.
                            ca.MarkCorrectiveActionAsDeletedById(mCarIdInfo);
                            GetListForGrid();
                            Common.CommonMethods.LogDetail($"Corrective Action Id: {mCarIdInfo}, User Id :{Model.GetLoginParameter.UserId}, Date Time : {DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss tt")}", "CorrectiveActionsDataGrid_CellClick -> Delete button");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hover state of icon cells, keyed by (row, column) position. Entries are set true or
        /// false but never removed, and because keys are positions, after a reload they refer to
        /// whichever row now sits at that index.
        /// </summary>
        private Dictionary<(int row, int col), bool> hoveredCells = new Dictionary<(int row, int col), bool>();

        /// <summary>
        /// Marks an Edit cell as hovered and invalidates just that cell, so CellPainting redraws
        /// its icon at 30 pixels, and switches the cursor to a hand. Delete cells are not tracked,
        /// so their icon stays at 20.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var colName = CorrectiveActionsDataGrid.Columns[e.ColumnIndex].Name;
                if (colName == "Edit")
                {
                    hoveredCells[(e.RowIndex, e.ColumnIndex)] = true;
                    CorrectiveActionsDataGrid.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    CorrectiveActionsDataGrid.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Undoes the enter handler for Edit cells: the flag goes false, the icon is repainted at
        /// 20 pixels and the cursor returns to default.
        /// </summary>
        private void CorrectiveActionsDataGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var colName = CorrectiveActionsDataGrid.Columns[e.ColumnIndex].Name;
                if (colName == "Edit")
                {
                    hoveredCells[(e.RowIndex, e.ColumnIndex)] = false;
                    CorrectiveActionsDataGrid.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    CorrectiveActionsDataGrid.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Stretches the image to exactly width by height with bicubic sampling and ignores the
        /// aspect ratio, so a 200 by 100 source resized to 40 by 40 is squeezed more across than
        /// down. The caller must dispose the new Bitmap.
        /// </summary>
        private Image ResizeImage(Image img, int width, int height)
        {
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, width, height);
            }
            return bmp;
        }

        private void UpdateCondition(int itemId)
        {
            // Sets the inspection item's Condition to Pass, matching on mItemId; an id with no
            // matching row changes nothing and raises no error.
            string query = "UPDATE Inspection_Items SET Condition = 'Pass' WHERE mItemId = @ItemId";

            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@ItemId", itemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private void UpdateConditionToFail(int itemId)
        {
            // Same statement as UpdateCondition but writes Fail; the edit path uses it when the
            // item still has open corrective actions.
            string query = "UPDATE Inspection_Items SET Condition = 'Fail' WHERE mItemId = @ItemId";

            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@ItemId", itemId);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private bool CheckForOpenCorrectiveActions(int itemId)
        {
            // True when at least one corrective action for the item has Status 1. COUNT(*) always
            // returns a row, so an unknown item gives 0 and false rather than null.
            string query = "SELECT COUNT(*) FROM Corrective_Actions WHERE mItemID = @ItemId AND Status = 1";

            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand(query, conn))
                {
                    cmd.Parameters.AddWithValue("@ItemId", itemId);
                    int openCount = Convert.ToInt32(cmd.ExecuteScalar());
                    return openCount > 0;
                }
            }
        }

        /// <summary>
        /// Returns the local mItemID of the corrective action with this local mcarID; null when
        /// there is none, when mItemID is NULL, or when the query throws. The error only goes to
        /// the console.
        /// </summary>
        public int? GetItemIdByCarId(int carId)
        {
            int? itemId = null;
            string query = "SELECT mItemID FROM Corrective_Actions WHERE mcarID = @carId";
            try
            {
                using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
                {
                    using (var cmd = new System.Data.SQLite.SQLiteCommand(query, conn))
                    {
                        cmd.Parameters.AddWithValue("@carId", carId);
                        object result = cmd.ExecuteScalar();
                        if (result != DBNull.Value && result != null)
                        {
                            itemId = Convert.ToInt32(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error retrieving ItemID: " + ex.Message);
            }
            return itemId;
        }

        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            // Re-queries on every keystroke using the live text and whichever filters are chosen.
            // Index 0 in either box counts as no selection, and an area is applied only together
            // with a zone.
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);

                // Filters by the live text box, as FilterDataGrid does, while GetListForGrid passes
                // _searchtext. That field is set only where it is declared.
                DataTable dt = ca.GetList(SearchtextBox.Text, zoneId, areaId);
                CorrectiveActionsDataGrid.DataSource = dt;
            }
            else if (ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                DataTable dt = ca.GetList(SearchtextBox.Text, zoneId, null);
                CorrectiveActionsDataGrid.DataSource = dt;
            }
            else
            {
                DataTable dt = ca.GetList(SearchtextBox.Text);
                CorrectiveActionsDataGrid.DataSource = dt;
            }
        }

        public void GetAreaOptionSetToSqlite(int zoneId)
        {
            // Binds the area list for one zone. DataSource is set before DisplayMember and
            // ValueMember, which must name the OptionSet Value and Id properties for SelectedValue
            // to return the id.
            List<DAL.OptionSet> _optionSet = _inspArea.GetAreaOptionSetToSqlite(zoneId);
            AreacomboBox.DataSource = _optionSet;
            AreacomboBox.DisplayMember = "Value";
            AreacomboBox.ValueMember = "Id";
        }

        public void GetZoneOptionSetToSqlite()
        {
            // Binds the zone list the same way; the constructor calls this.
            List<DAL.OptionSet> _optionSet = _inspZone.GetZoneOptionSetToSqlite();
            ZonecomboBox.DataSource = _optionSet;
            ZonecomboBox.DisplayMember = "Value";
            ZonecomboBox.ValueMember = "Id";
        }

        private void ZonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the area source first removes the areas of the previous zone. A real zone
            // (index above 0) loads its areas and filters by zone alone; index 0 reloads the
            // unfiltered list and leaves the area box empty.
            AreacomboBox.DataSource = null;

            if (ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                GetAreaOptionSetToSqlite(zoneId);
                FilterDataGrid(zoneId, null);
            }
            else
            {
                GetListForGrid();
            }
        }

        public void FilterDataGrid(int? zoneId, int? areaId)
        {
            // Always uses the current search box text; the zone handler passes null for areaId, so
            // no area goes to GetList.
            DataTable dt = ca.GetList(SearchtextBox.Text, zoneId, areaId);
            CorrectiveActionsDataGrid.DataSource = dt;
        }

        private void AreacomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picks filters the same way as the search handler and keeps the search text through
            // FilterDataGrid. With no zone chosen it falls back to GetListForGrid, which ignores
            // the search box.
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);

                FilterDataGrid(zoneId, areaId);
            }
            else if (ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                FilterDataGrid(zoneId, null);
            }
            else
            {
                GetListForGrid();
            }
        }

        private void clearBtn_Click(object sender, EventArgs e)
        {
            // Resets both boxes to their first entry and reloads. The search box keeps its text,
            // but that reload does not apply it.
            if (ZonecomboBox.Items.Count > 0)
            {
                // Changing the zone index fires ZonecomboBox_SelectedIndexChanged, which clears
                // the area list and reloads before the code below runs; if the zone is already at
                // 0, no event fires.
                ZonecomboBox.SelectedIndex = 0;
            }

            if (AreacomboBox.Items.Count > 0)
            {
                AreacomboBox.SelectedIndex = 0;
            }
            else
            {
                // With no area items, a placeholder pair with key 0 and text Area is added and
                // selected, which runs the area handler's unfiltered branch while the zone is at
                // index 0.
                AreacomboBox.Items.Add(new KeyValuePair<int, string>(0, "Area"));
                AreacomboBox.DisplayMember = "Value";
                AreacomboBox.ValueMember = "Id";
                AreacomboBox.SelectedIndex = 0;
            }

            // Reloads once more, whatever the handlers above have already done.
            GetListForGrid();
        }

        // ═══════════════ Corrective PDF image helpers ═══════════════

        private byte[] GetCorrectiveActionImageBytesForPdf(int mCarId)
        {
            // Returns the raw bytes of the record's first picture for the PDF. It tries the stored
            // binary first, then the local file if that file exists, then the Base64 text, and
            // returns null for an id of 0 or less, no picture, no usable source, or any logged
            // error.
            try
            {
                if (mCarId <= 0)
                    return null;

                DAL.Corrective_Actions_Pictures pictureDAL = new DAL.Corrective_Actions_Pictures();

                List<Model.Corrective_Actions_PicturesModel> list = pictureDAL.GetPicturesByCarId(mCarId);

                Model.Corrective_Actions_PicturesModel picture = list.FirstOrDefault();

                if (picture == null)
                    return null;

                // A non-empty binary wins even when a file path or Base64 text is also stored; a
                // record with only Base64 text reaches the last branch.
                if (picture.carImageBinary != null && picture.carImageBinary.Length > 0)
                    return picture.carImageBinary;

                if (!string.IsNullOrWhiteSpace(picture.LocalImagePath) &&
                    System.IO.File.Exists(picture.LocalImagePath))
                    return System.IO.File.ReadAllBytes(picture.LocalImagePath);

                // Text that is not valid Base64 throws FormatException, which is caught below, so
                // the PDF cell ends up empty.
                if (!string.IsNullOrWhiteSpace(picture.ImageBase64))
                    return Convert.FromBase64String(picture.ImageBase64);
            }
            catch (Exception ex)
            {
                Common.CommonMethods.LogError(ex.Message, "CorrectiveActionsListControl.GetCorrectiveActionImageBytesForPdf");
            }

            return null;
        }

        private void AddCorrectivePdfImageCell(PdfPTable table, byte[] imageBytes, float width, float height)
        {
            // Adds exactly one cell on every path, either the scaled image or an empty cell.
            // PdfPTable places cells by count, so one skipped cell would shift every later value
            // into the wrong column.
            if (imageBytes != null && imageBytes.Length > 0)
            {
                try
                {
                    iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(imageBytes);
                    // ScaleAbsolute forces the given size without keeping proportions; the export
                    // passes 40 by 40 points.
                    img.ScaleAbsolute(width, height);

                    PdfPCell cell = new PdfPCell(img)
                    {
                        Padding = 2f,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        VerticalAlignment = Element.ALIGN_MIDDLE
                    };

                    table.AddCell(cell);
                    return;
                }
                catch (Exception ex)
                {
                    // Bytes that are not a readable image are logged and fall through to the empty
                    // cell.
                    Common.CommonMethods.LogError(ex.Message, "CorrectiveActionsListControl.AddCorrectivePdfImageCell");
                }
            }

            table.AddCell("");
        }

        // ═══════════════ Corrective PDF ═══════════════

        private void btnCorrectivePDF_Click(object sender, EventArgs e)
        {
            // AllowUserToAddRows is off in the designer, so Rows.Count equals the number of data
            // rows and an empty list stops here before any file dialog opens.
            if (CorrectiveActionsDataGrid.Rows.Count == 0)
            {
                MessageBox.Show("No data available to export.", "Alert");
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "PDF File|*.pdf",
                Title = "Save Corrective Action Report"
            };

            // Cancelling the dialog ends the export without creating or changing any file.
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create))
                {
                    // A4 page with 20-point margins on all four sides.
                    Document doc = new Document(PageSize.A4, 20, 20, 20, 20);
                    PdfWriter writer = PdfWriter.GetInstance(doc, fs);

                    doc.Open();

                    // ===== HEADER =====
                    PdfPTable headerTable = new PdfPTable(3);
                    headerTable.WidthPercentage = 100;
                    // Relative widths: logo, title and date take 20, 60 and 20 percent of the
                    // table width.
                    headerTable.SetWidths(new float[] { 20f, 60f, 20f });
                    headerTable.SpacingBefore = 0;
                    headerTable.SpacingAfter = 0;
                    headerTable.DefaultCell.Padding = 2;
                    headerTable.DefaultCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    headerTable.DefaultCell.BorderColor = BaseColor.Gray;

                    // Logo Cell
                    string logoUrl = orglogoUrl;
                    iTextSharp.text.Image logo = null;

                    try
                    {
                        // Loads the logo from the URL read at construction and fits it within 80
                        // by 40 points, keeping its proportions; any failure, from an unparsable
                        // URL to a failed load, leaves logo null.
                        logo = iTextSharp.text.Image.GetInstance(new Uri(logoUrl));
                        logo.ScaleToFit(80, 40);
                        logo.Alignment = Element.ALIGN_LEFT;
                    }
                    catch
                    {
                        logo = null;
                    }

                    // Set page event for watermark
                    writer.PageEvent = new Common.WatermarkHelper("DRAFT");

                    // Without a logo, the cell shows the text Logo Not Found, so the header row
                    // still has its three cells.
                    PdfPCell logoCell = logo != null
                        ? new PdfPCell(logo)
                        : new PdfPCell(new Phrase("Logo Not Found"));

                    logoCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    logoCell.BorderColor = BaseColor.Gray;
                    logoCell.HorizontalAlignment = Element.ALIGN_LEFT;
                    logoCell.PaddingTop = 8;
                    logoCell.PaddingLeft = 12;
                    logoCell.FixedHeight = 55f;
                    headerTable.AddCell(logoCell);

                    // Title Cell
                    PdfPCell titleCell = new PdfPCell(new Phrase("CORRECTIVE ACTION REPORT", FontFactory.GetFont("Helvetica-Bold", 18)));
                    titleCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    titleCell.BorderColor = BaseColor.Gray;
                    titleCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    titleCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    headerTable.AddCell(titleCell);

                    // Date Cell
                    PdfPCell dateCell = new PdfPCell(new Phrase("Date of Issue: " + DateTime.Now.ToString("dd-MMM-yyyy"), FontFactory.GetFont("Helvetica", 8)));
                    dateCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    dateCell.BorderColor = BaseColor.Gray;
                    dateCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    dateCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    headerTable.AddCell(dateCell);

                    doc.Add(headerTable);

                    // ===== CLIENT/RIG/INSPECTOR INFO =====
                    PdfPTable infoTable = new PdfPTable(4);
                    infoTable.WidthPercentage = 100;
                    // Four columns of label, value, label and value, at 10, 40, 12 and 38 percent.
                    infoTable.SetWidths(new float[] { 10f, 40f, 12f, 38f });
                    infoTable.SpacingBefore = 0;
                    infoTable.SpacingAfter = 0;
                    infoTable.DefaultCell.Padding = 2;
                    infoTable.DefaultCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    infoTable.DefaultCell.BorderColor = BaseColor.Gray;

                    Font boldFont = FontFactory.GetFont("Helvetica-Bold", 10);
                    Font normalFont = FontFactory.GetFont("Helvetica", 10);

                    // The header values come from the session-wide FetchDataParam ids; each helper
                    // returns an empty string when its lookup finds no row.
                    string clientName = GetClientName(Model.FetchDataParam.clientId);
                    string rigName = GetRigName(Model.FetchDataParam.rigId);
                    string jobNumber = GetJobNumber(Model.FetchDataParam.jobNo.ToString());

                    DAL.FetchDataDetailsSession fetchDal = new DAL.FetchDataDetailsSession();
                    Model.FetchDataDetails fetchDt = fetchDal.GetSelectFetchDetail();
                    // A missing fetch record leaves the inspector blank instead of failing the
                    // export.
                    string inspector = fetchDt?.inspector ?? "";

                    // Local helpers give label cells bold text and value cells normal text, with
                    // the same grey border and padding.
                    void AddLabel(string text) { var c = new PdfPCell(new Phrase(text, boldFont)); c.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER; c.BorderColor = BaseColor.Gray; c.Padding = 2; infoTable.AddCell(c); }
                    void AddVal(string text) { var c = new PdfPCell(new Phrase(text, normalFont)); c.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER; c.BorderColor = BaseColor.Gray; c.Padding = 2; infoTable.AddCell(c); }

                    // Twelve cells in all make three full rows of four; iTextSharp leaves out an
                    // incomplete last row, so each row is padded with blank cells.
                    AddLabel("Client:");
                    AddVal(clientName);
                    AddLabel("Inspector:");
                    AddVal(inspector);

                    AddLabel("Rig Name:");
                    AddVal(rigName);
                    AddLabel("");
                    AddVal("");

                    AddLabel("Job No:");
                    AddVal(jobNumber);
                    AddVal("");
                    AddVal("");

                    doc.Add(infoTable);

                    // ===== GRID TABLE =====
                    var columnsToExport = CorrectiveActionsDataGrid.Columns
                        .Cast<DataGridViewColumn>()
                        .Where(c => c.HeaderText != "Action" && c.HeaderText != "" && c.HeaderText != "mItemId" && c.HeaderText != "ItemId" && c.HeaderText != "ThumbnailPath" && c.HeaderText != "carID" && c.HeaderText != "mcarID")
                        .ToList();

                    // Exported columns are picked by exact, case-sensitive header text. Action
                    // (Edit), the blank Delete header and the hidden mcarID and carID headers are
                    // dropped, leaving Photo, Item Type, Ref No, Location, Reason For Failure,
                    // Description, Severity and Status, so the table has 8 equally wide columns.
                    PdfPTable table = new PdfPTable(columnsToExport.Count);
                    table.WidthPercentage = 100;
                    table.SpacingBefore = 0;
                    table.SpacingAfter = 0;
                    table.DefaultCell.Padding = 2;
                    table.DefaultCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.RIGHT_BORDER;
                    table.DefaultCell.BorderColor = BaseColor.Gray;

                    // Header row
                    foreach (DataGridViewColumn col in columnsToExport)
                    {
                        var headerText = col.HeaderText;
                        // Header cells use white bold 8-point text on a dark blue fill.
                        Font headerFont = FontFactory.GetFont("Helvetica-Bold", 8, BaseColor.White);
                        PdfPCell cell = new PdfPCell(new Phrase(headerText, headerFont));
                        cell.BackgroundColor = new BaseColor(15, 31, 153);
                        cell.Padding = 3;
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                        table.AddCell(cell);
                    }

                    // Data rows
                    foreach (DataGridViewRow row in CorrectiveActionsDataGrid.Rows)
                    {
                        if (row.IsNewRow) continue;

                        // The record id is read once per row for the photo lookup; DBNull leaves
                        // it at 0, which yields an empty image cell.
                        int mCarId = 0;
                        if (row.Cells["mCarId"] != null && row.Cells["mCarId"].Value != DBNull.Value)
                        {
                            mCarId = Convert.ToInt32(row.Cells["mCarId"].Value);
                        }

                        foreach (DataGridViewColumn col in columnsToExport)
                        {
                            // The Photo cell's grid value is not used; the image is fetched from
                            // the database again, one picture query for each exported row.
                            if (col.Name == "Photo" || col.HeaderText == "Photo")
                            {
                                byte[] imageBytes = GetCorrectiveActionImageBytesForPdf(mCarId);
                                AddCorrectivePdfImageCell(table, imageBytes, 40, 40);
                                continue;
                            }

                            // Other columns export the raw cell Value through ToString, not the
                            // formatted grid text; null and DBNull become empty cells so the
                            // column count stays aligned.
                            var cellValue = row.Cells[col.Index];
                            if (cellValue.Value == null || cellValue.Value == DBNull.Value)
                            {
                                table.AddCell("");
                            }
                            else
                            {
                                table.AddCell(cellValue.Value.ToString());
                            }
                        }
                    }

                    doc.Add(table);
                    // The document is closed and its data written before the shell opens the file
                    // in the default PDF viewer.
                    doc.Close();
                    fs.Close();

                    Process.Start(new ProcessStartInfo
                    {
                        FileName = saveFileDialog.FileName,
                        UseShellExecute = true
                    });
                }

                MessageBox.Show("PDF exported successfully.", "Done");
            }
            catch (Exception ex)
            {
                // Any failure after the file dialog, whether in a lookup, the PDF build or the
                // write, ends in this message box, and the success message is skipped.
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        // ═══════════════ Data Helpers ═══════════════

        public string GetClientName(int clientId)
        {
            // Looks up the client name by id. No matching row leaves an empty string, and a NULL
            // name also gives one because DBNull.ToString returns an empty string.
            string clientName = "";
            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT ClientName FROM Clients WHERE ClientId=@id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", clientId);
                    object result = cmd.ExecuteScalar();
                    if (result != null) clientName = result.ToString();
                }
            }
            return clientName;
        }

        public string GetRigName(int rigId)
        {
            // Same pattern as GetClientName, for the rig name by RigId.
            string rigName = "";
            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT RigName FROM Rigs WHERE RigId=@id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", rigId);
                    object result = cmd.ExecuteScalar();
                    if (result != null) rigName = result.ToString();
                }
            }
            return rigName;
        }

        public string GetJobNumber(string jobNo)
        {
            // Matches JobNo as a string parameter; the export passes the session job number
            // converted with ToString.
            string jobNumber = "";
            using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT JobNumber FROM JobInfo WHERE JobNo=@jobNo", conn))
                {
                    cmd.Parameters.AddWithValue("@jobNo", jobNo);
                    object result = cmd.ExecuteScalar();
                    if (result != null) jobNumber = result.ToString();
                }
            }
            return jobNumber;
        }

        public string GetOrganizationLogoUrl()
        {
            // Reads the logo URL from the first row SQLite returns; with no ORDER BY, which row
            // that is can vary when the table holds several. NULL or no row gives an empty string,
            // and a query error shows a message box and also returns an empty string.
            string logoUrl = string.Empty;

            string query = "SELECT OrganiztionLogo1URL FROM OrganizationSetting LIMIT 1";

            try
            {
                using (var conn = new System.Data.SQLite.SQLiteConnection(Common.Connections.GetSqliteConnection()))
                {
                    using (var cmd = new System.Data.SQLite.SQLiteCommand(query, conn))
                    {
                        object result = cmd.ExecuteScalar();

                        if (result != null && result != DBNull.Value)
                        {
                            logoUrl = result.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error fetching logo URL: " + ex.Message);
            }

            return logoUrl;
        }
    }
}
