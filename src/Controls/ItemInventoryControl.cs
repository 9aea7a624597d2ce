/*
 * Shows a paged, filterable list of inspection items from the local SQLite store in a grid, and
 * exports the rows on screen to a PDF report. The constructor fills the zone list and caches the
 * logo URL. Load then picks the full or the failed-only query from ShowFailedOnly. Search text,
 * the zone, area and missing-results combos, and the page buttons all feed the shared fields
 * _searchtext and _currentPage. Each reload stores _totalRecords, which EnablePreNextbtn and
 * GetTotalPages use to set the pager. Edit, copy and add open an InventoryAddEditControl that is
 * handed out through OnActionClick, and that control's reload event calls back into this grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IxsaVo.DAL;
using IxsaVo.Model;
using IxsaVo.Properties;
using IxsaVo.Common;
using Newtonsoft.Json;
using System.Data.SQLite;
using System.Data;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Diagnostics; // Added for Process
using iTextSharp.text;
using iTextSharp.text.pdf;
using Image = System.Drawing.Image;
using Rectangle = iTextSharp.text.Rectangle;
using Font = iTextSharp.text.Font;

namespace IxsaVo.Controls
{
    public partial class ItemInventoryControl : UserControl
    {
        public ItemInventoryControl()
        {
            // InitializeComponent has to run first, because the next calls bind ZonecomboBox,
            // which it creates.
            InitializeComponent();
            // Only zones are loaded here. The area list stays empty until a zone is picked in
            // ZonecomboBox_SelectedIndexChanged.
            GetZoneOptionSetToSqlite();
            DAL.OrganizationSettingDAL orgDal = new DAL.OrganizationSettingDAL();
            // The logo URL is read once and cached for every later PDF export. A failed read shows
            // a message box and leaves it as an empty string.
            orglogoUrl = GetOrganizationLogoUrl();
        }

        /// <summary>
        /// Raised with a freshly built InventoryAddEditControl as the sender and null event args. A
        /// subscriber gets the control to show by casting the sender.
        /// </summary>
        public event EventHandler OnActionClick;
        /// <summary>
        /// Raised with null sender and args after a delete succeeds, so subscribers can refresh
        /// dependent views.
        /// </summary>
        public event EventHandler OnDeleteClick;
        /// <summary>
        /// Read only in Load and the reload paths, never in the constructor. Set it after
        /// construction and before the control first loads, since it picks both the title and which
        /// query runs.
        /// </summary>
        public bool ShowFailedOnly { get; set; } = false;

        Inspection_Items _InsItem = new Inspection_Items();
        Inspection_Item_Pictures _InsItemPic = new Inspection_Item_Pictures();
        Corrective_Actions _car = new Corrective_Actions();
        Corrective_Actions_Pictures _carPic = new Corrective_Actions_Pictures();
        /// <summary>
        /// 1-based page number. It is reset to 1 by search, zone, area and delete. Next and
        /// previous move it by one.
        /// </summary>
        int _currentPage = 1;
        string _searchtext = "";
        /// <summary>
        /// Total matching rows reported by the last query. It drives the next button and the page
        /// count label.
        /// </summary>
        int _totalRecords;
        InspectionZones _inspZone = new InspectionZones();
        InspectionAreas _inspArea = new InspectionAreas();
        Dictionary<(int, int), Image> originalImages = new Dictionary<(int, int), Image>();
        string orglogoUrl = "";
        /// <summary>
        /// Keyed by (row, column). A true entry makes CellPainting draw that button icon at 35
        /// pixels instead of 25.
        /// </summary>
        Dictionary<(int rowIndex, int columnIndex), bool> hoveredCells = new Dictionary<(int, int), bool>();

        private void ItemInventoryControl_Load(object sender, EventArgs e)
        {
            // EnableHeadersVisualStyles must be false, or the header colors set here are ignored
            // by the visual style renderer.
            IteminventorydataGridView.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(29, 91, 137);
            IteminventorydataGridView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            IteminventorydataGridView.EnableHeadersVisualStyles = false;
            IteminventorydataGridView.ColumnHeadersHeight = 40;
            // Fill mode stretches only the columns whose AutoSizeMode is not None. The Action,
            // Copy and Delete columns keep their designer widths.
            IteminventorydataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            
            if (ShowFailedOnly)
            {
                ItemInventory.Text = "Failed Item Inventory";
                GetFailedItemInventoryForGrid();
            }
            else
            {
                ItemInventory.Text = "Item Inventory";
                GetItemInventoryForGrid();
            }
        }

        private void Addbtn_Click(object sender, EventArgs e)
        {
            // mitemId 0 with isCopy false asks the add/edit control for a new item, unlike the
            // edit and copy paths that pass an existing id.
            InventoryAddEditControl  addEditControl = new InventoryAddEditControl();
            addEditControl.mitemId = 0;
            addEditControl.isCopy = false;
            // The add/edit control raises this event when it wants the grid refreshed. The handler
            // reloads with the current page and filters.
            addEditControl.loadItemInventoryGridDataEventHandler += loadItemInventoryGridDataEventHandler;
            OnActionClick?.Invoke(addEditControl, null);
        }

        /// <summary>
        /// Deletes the grid's current row after a Yes confirmation. The id to delete by depends on
        /// whether the row has a synced ItemId.
        /// </summary>
        public void DeleteDataGridView()
        {
            if (MessageBox.Show("Are you sure to delete this Record ?", "Confirm Deletion",
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // A DBNull ItemId means the row exists only locally. The delete call then gets 0
                // as the first id and the local mmItemId as the second.
                if (IteminventorydataGridView.CurrentRow.Cells["ItemId"].Value == DBNull.Value)
                {
                    // A return above 0 counts as success. With 0 or less, nothing is reloaded and
                    // no notice is shown.
                    if (_InsItem.DeleteInspectionItemsSyncSqliteForGrid(0, Convert.ToInt32(IteminventorydataGridView.CurrentRow.Cells["mmItemId"].Value)) > 0)
                    {
                        // Going back to page 1 keeps the pager from pointing past the end when the
                        // deleted row was the last one on a page.
                        _currentPage = 1;
                        if (ShowFailedOnly) GetFailedItemInventoryForGrid();
                        else GetItemInventoryForGrid();
                        IxsaVo.Common.alert.NotificationAlert(this, "Success", "Delete record successfully.", enums.enumType.Success);
                        OnDeleteClick?.Invoke(null, null);
                    }
                }
                else if (_InsItem.DeleteInspectionItemsSyncSqliteForGrid(Convert.ToInt32(IteminventorydataGridView.CurrentRow.Cells["ItemId"].Value), 0) > 0)
                {
                    _currentPage = 1;
                    if (ShowFailedOnly) GetFailedItemInventoryForGrid();
                    else GetItemInventoryForGrid();
                    IxsaVo.Common.alert.NotificationAlert(this, "Success", "Delete record successfully.", enums.enumType.Success);
                    OnDeleteClick?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Updates the page number label and the two pager buttons from _currentPage and
        /// _totalRecords. Every reload path must call it after setting _totalRecords.
        /// </summary>
        private void EnablePreNextbtn()
        {
            pageCount.Text = _currentPage.ToString();
            // Disabling previous on page 1 is what keeps _currentPage from dropping below 1, since
            // preBtn_Click does not check.
            if (_currentPage == 1)
                preBtn.Enabled = false;
            else
                preBtn.Enabled = true;

            // Next stays enabled while rows remain past this page. With 10 per page and 25
            // records, page 2 gives 20 < 25 and enables next, and page 3 gives 30 and disables it.
            if (Paging.RecordsPerPage() * _currentPage < _totalRecords)
                nextbtn.Enabled = true;
            else
                nextbtn.Enabled = false;
        }

        /// <summary>
        /// Reloads the full inventory for the current page. A selected zone, or zone plus area,
        /// routes through FilterDataGrid, and otherwise the unfiltered query runs with the
        /// missing-results flag.
        /// </summary>
        public void GetItemInventoryForGrid()
        {
            // Index 0 of each combo counts as no selection. An area without a zone is ignored and
            // falls to the unfiltered branch.
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                FilterDataGrid(zoneId, areaId);
            }
            else if(ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                FilterDataGrid(zoneId, null);
            }
            else
            {
                // The last argument is true only when the combo's selected item is the exact
                // string "Missing Results". Typed text that matches it does not count.
                iteminventoryResponsSqlite result = _InsItem.GetItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage(), null, null, MissingResultComboBox.SelectedItem as string == "Missing Results");
                IteminventorydataGridView.DataSource = result.iteminventoryList;
                _totalRecords = result.TotalRecords;
                EnablePreNextbtn();
                pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
            }
            // Sets the label again after any branch. The same text is produced here, also for the
            // FilterDataGrid paths, which set it themselves.
            pageDetaillabel.Text = "Page: " + _currentPage + " of " + GetTotalPages() + ", Total Records: " + _totalRecords;
        }

        /// <summary>
        /// Same branching as GetItemInventoryForGrid but against the failed-items query. Its
        /// unfiltered branch passes no missing-results flag.
        /// </summary>
        public void GetFailedItemInventoryForGrid()
        {
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                FilterDataGrid(zoneId, areaId);
            }
            else if(ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                FilterDataGrid(zoneId, null);
            }
            else
            {
                iteminventoryResponsSqlite result = _InsItem.GetFailedItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage());
                IteminventorydataGridView.DataSource = result.iteminventoryList;
                _totalRecords = result.TotalRecords;
                EnablePreNextbtn();
                pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
            }
            pageDetaillabel.Text = "Page: " + _currentPage + " of " + GetTotalPages() + ", Total Records: " + _totalRecords;
        }

        /// <summary>
        /// Rounds up so a partial last page counts: 25 records at 10 per page gives ceil(2.5) = 3.
        /// With 0 records it yields 0.
        /// </summary>
        private int GetTotalPages()
        {
            return (int)Math.Ceiling((decimal)_totalRecords / Convert.ToDecimal(Paging.RecordsPerPage()));
        }

        /// <summary>
        /// Dispatches edit, copy and delete by the clicked column's DataPropertyName (Editbtn,
        /// Copybtn, Deletebtn), not by its Name or header.
        /// </summary>
        private void IteminventorydataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row -1) and row header clicks (column -1) are skipped before any
            // column lookup.
            if (e.RowIndex < 0) return;
            int r = e.RowIndex, c = e.ColumnIndex;

            if (e.ColumnIndex < 0) return;

            string columnName = IteminventorydataGridView.Columns[e.ColumnIndex].DataPropertyName;
            // The ids are read from CurrentRow, not from e.RowIndex, so the actions work on
            // whichever row the grid treats as current.
            DataGridViewRow row = IteminventorydataGridView.CurrentRow;

            if (columnName == "Editbtn")
            {
                
                int mmItemId = CommonMethods.getint(row, "mmItemId");
                // Rows without a positive mmItemId open nothing, because the add/edit control is
                // keyed by that id.
                if (mmItemId > 0)
                {
                    InventoryAddEditControl addEditControl = new InventoryAddEditControl();
                    addEditControl.mitemId = mmItemId;
                    addEditControl.isCopy = false;
                    // editMode true with isCopy false opens the existing item for editing. The
                    // copy branch below flips both flags.
                    addEditControl.editMode = true;
                    addEditControl.loadItemInventoryGridDataEventHandler += loadItemInventoryGridDataEventHandler;
                    OnActionClick?.Invoke(addEditControl, null);
                }
            }
            else if (columnName == "Copybtn")
            {
                int mmItemId = CommonMethods.getint(row, "mmItemId");
                if (mmItemId > 0)
                {
                    InventoryAddEditControl addEditControl = new InventoryAddEditControl();
                    addEditControl.mitemId = mmItemId;
                    addEditControl.isCopy = true;
                    addEditControl.editMode = false;
                    addEditControl.loadItemInventoryGridDataEventHandler += loadItemInventoryGridDataEventHandler;
                    OnActionClick?.Invoke(addEditControl, null);
                }
            }
            else if (columnName == "Deletebtn")
            {
                // Delete works on CurrentRow too and asks for confirmation before changing
                // anything.
                DeleteDataGridView();
            }
        }

        private void IteminventorydataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
   
        }

        /// <summary>
        /// Custom-paints the three button columns as centered icons and drops the right border on
        /// the first two columns.
        /// </summary>
        private void IteminventorydataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
               // Remove right border only for the first two columns
            if ((e.ColumnIndex == 0 || ( e.ColumnIndex == 1 && e.RowIndex > -1)))
            {
                // Column 0 loses its right border in the header row as well, while column 1 loses
                // it only on data rows (RowIndex > -1).
                e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
            }
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                var column = IteminventorydataGridView.Columns[e.ColumnIndex];
                // Matches by column Name (Action, Copy, Delete), whereas CellClick matches the
                // same columns by DataPropertyName.
                string columnName = column.Name;

                // Check if the current column is one of the buttons
                if (columnName == "Action" || columnName == "Copy" || columnName == "Delete")
                {
                    // Fill the background so no gray background is visible
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background |
                                          DataGridViewPaintParts.Border |
                                          DataGridViewPaintParts.ContentBackground |
                                          DataGridViewPaintParts.ErrorIcon |
                                          DataGridViewPaintParts.Focus |
                                          DataGridViewPaintParts.SelectionBackground);
                    // Without Handled the grid would paint its own content over the icon drawn
                    // below.
                    e.Handled = true; // Prevent default painting

                    Image img = null;

                    // Select the corresponding image resource for each column
                    if (columnName == "Action")
                        img = Resources.icons8edit32;
                    else if (columnName == "Copy")
                        img = Resources.imgcopy32;
                    else if (columnName == "Delete")
                        img = Resources.del;

                    if (img != null)
                    {
                        // Check if the cell is being hovered over
                        int size = hoveredCells.ContainsKey((e.RowIndex, e.ColumnIndex)) && hoveredCells[(e.RowIndex, e.ColumnIndex)] ? 35 : 25;

                        // Calculate the position to draw the image at the center of the cell
                        System.Drawing.Rectangle imgRect = new System.Drawing.Rectangle(
                            e.CellBounds.X + (e.CellBounds.Width - size) / 2,
                            e.CellBounds.Y + (e.CellBounds.Height - size) / 2,
                            size, size);

                        // Draw the image on the cell
                        e.Graphics.DrawImage(img, imgRect);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a button cell as hovered and repaints only that cell, so CellPainting enlarges its
        /// icon. It also switches the cursor to a hand.
        /// </summary>
        private void IteminventorydataGridView_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var column = IteminventorydataGridView.Columns[e.ColumnIndex];
                string columnName = column.Name;

                // Only include Action, Copy and Delete columns
                if (columnName == "Action" || columnName == "Copy" || columnName == "Delete")
                {
                    // Entries are set to false on leave rather than removed, so the dictionary
                    // keeps one entry per cell ever hovered.
                    hoveredCells[(e.RowIndex, e.ColumnIndex)] = true;
                    IteminventorydataGridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    IteminventorydataGridView.Cursor = Cursors.Hand; // Set cursor to hand
                }
            }
        }

        /// <summary>
        /// Undoes the enter handler: clears the hover flag, repaints the cell at the normal icon
        /// size and restores the default cursor.
        /// </summary>
        private void IteminventorydataGridView_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var column = IteminventorydataGridView.Columns[e.ColumnIndex];
                string columnName = column.Name;

                // Only include Action, Copy and Delete columns
                if (columnName == "Action" || columnName == "Copy" || columnName == "Delete")
                {
                    hoveredCells[(e.RowIndex, e.ColumnIndex)] = false;
                    IteminventorydataGridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    IteminventorydataGridView.Cursor = Cursors.Default; // Reset cursor to default
                }
            }
        }

        /// <summary>
        /// Returns a new bitmap of the given size drawn with bicubic scaling. The source image is
        /// left as is and the caller owns the result.
        /// </summary>
        private Image ResizeImage(Image img, int width, int height)
        {
            Bitmap resized = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, width, height);
            }
            return resized;
        }

        /// <summary>
        /// Gives the three icon-only columns their tooltip text by column Name. Other cells and
        /// header cells get no text.
        /// </summary>
        private void IteminventorydataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // Use the column name instead of a fixed column index
                var column = IteminventorydataGridView.Columns[e.ColumnIndex];
                string columnName = column.Name;

                // Switch on the column name for the tooltip
                switch (columnName)
                {
                    case "Action":
                        e.ToolTipText = "Edit";
                        break;
                    case "Copy":
                        e.ToolTipText = "Copy";
                        break;
                    case "Delete":
                        e.ToolTipText = "Delete";
                        break;
                }
            }
        }

        private void ItemInventoryForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Called by the add/edit control when it signals a change. It reloads the same page and
        /// filters, so the user stays in place.
        /// </summary>
        private void loadItemInventoryGridDataEventHandler(object sender, InventoryAddEditControl.loadItemInventoryGridEventArgs ars)
        {
            if (ShowFailedOnly) GetFailedItemInventoryForGrid();
            else GetItemInventoryForGrid();
        }

        private void nextbtn_Click(object sender, EventArgs e)
        {
            // The upper bound comes from EnablePreNextbtn, which disables nextbtn on the last
            // page.
            _currentPage = _currentPage + 1;
            if (ShowFailedOnly) GetFailedItemInventoryForGrid();
            else GetItemInventoryForGrid();
        }

        private void preBtn_Click(object sender, EventArgs e)
        {
            // Can't go below 1 because EnablePreNextbtn disables preBtn on page 1.
            _currentPage = _currentPage - 1;
            if (ShowFailedOnly) GetFailedItemInventoryForGrid();
            else GetItemInventoryForGrid();
        }

        /// <summary>
        /// Runs a query on every keystroke and always restarts at page 1, since the match count can
        /// change.
        /// </summary>
        private void SearchtextBox_TextChanged(object sender, EventArgs e)
        {
            _currentPage = 1;
            _searchtext = SearchtextBox.Text;
            if (ShowFailedOnly) GetFailedItemInventoryForGrid();
            else GetItemInventoryForGrid();
        }

        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Swallows grid binding and formatting errors so a bad cell value does not raise an
            // exception dialog.
            e.ThrowException = false; // Prevent exception when setting a cell to DBNull
        }

        private void IteminventorydataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only data cells are formatted. Header cells have a negative row or column index.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return; // skip empty/new row
            // Let grid's built-in defaults handle DBNull safely

            if (IteminventorydataGridView.Columns[e.ColumnIndex].Name != "Photo") return; // no DBNull assignment

            // Replaces each Photo cell value with the item's first picture. This runs a picture
            // lookup every time the grid formats that cell.
            try
            {
                DataGridViewRow row = IteminventorydataGridView.Rows[e.RowIndex];
                int mmItemId = 0;
                // A missing or DBNull mmItemId leaves the id at 0, which falls to the placeholder
                // image below.
                if (row.Cells["mmItemId"] != null && row.Cells["mmItemId"].Value != DBNull.Value)
                {
                    mmItemId = Convert.ToInt32(row.Cells["mmItemId"].Value);
                }

                if (mmItemId <= 0)
                {
                    e.Value = Properties.Resources.NoImages;
                    e.FormattingApplied = true;
                    return;
                }

                var pics = _InsItemPic.GetInspectionItemsPics(mmItemId);
                var firstPic = pics.FirstOrDefault();

                if (firstPic != null)
                {
                    // The Base64 and local path of the first picture go to the loader. A null
                    // result falls through to the placeholder.
                    var image = CommonMethods.LoadImageForDisplay(firstPic.ImageBase64, firstPic.LocalImagePath);
                    if (image != null)
                    {
                        e.Value = image;
                        e.FormattingApplied = true;
                        return;
                    }
                }

                e.Value = Properties.Resources.NoImages;
                e.FormattingApplied = true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as the placeholder image, so one bad picture
                // does not break the rest of the grid.
                CommonMethods.LogError(ex.Message, "ItemInventoryControl.IteminventorydataGridView_CellFormatting", false);
                e.Value = Properties.Resources.NoImages;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Binds the area combo to the areas of one zone, showing Value and returning Id as
        /// SelectedValue.
        /// </summary>
        private void GetAreaOptionSetToSqlite(int zoneId)
        {
            List<OptionSet> optionSet = _inspArea.GetAreaOptionSetToSqlite(zoneId);
            AreacomboBox.DataSource = optionSet;
            AreacomboBox.DisplayMember = "Value";
            AreacomboBox.ValueMember = "Id";
        }

        /// <summary>
        /// Binds the zone combo. Index 0 of the returned list is treated throughout as no zone
        /// filter.
        /// </summary>
        private void GetZoneOptionSetToSqlite()
        {
            List<OptionSet> optionSet = _inspZone.GetZoneOptionSetToSqlite();
            ZonecomboBox.DataSource = optionSet;
            ZonecomboBox.DisplayMember = "Value";
            ZonecomboBox.ValueMember = "Id";
        }

        /// <summary>
        /// Shared by ZonecomboBox and MissingResultComboBox (wired in the designer), so it checks
        /// the sender's Name to tell which one changed.
        /// </summary>
        private void ZonecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A zone change drops the old area list, because those areas belong to the previous
            // zone. A missing-results change keeps the area list and its selection.
            if((sender as ComboBox).Name != MissingResultComboBox.Name)
                AreacomboBox.DataSource = null;
            
            var missingOnly = (MissingResultComboBox.SelectedItem as string == "Missing Results");

            if (ZonecomboBox.SelectedIndex > 0)
            {
                int? areaId = null;
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                // For a zone change the area list is reloaded and areaId stays null. For a
                // missing-results change the current area, if any, is kept in the filter.
                if((sender as ComboBox).Name != MissingResultComboBox.Name)
                    GetAreaOptionSetToSqlite(zoneId);
                else
                    if (AreacomboBox.SelectedIndex > 0)
                        areaId =  Convert.ToInt32(AreacomboBox.SelectedValue);
                // The page resets only on this filtered path. The unfiltered branch below reloads
                // at the current page.
                _currentPage = 1;
                FilterDataGrid(zoneId, areaId);
            }
            else
            {
                // The missing-results flag is passed on this path, in GetItemInventoryForGrid and in
                // FilterDataGrid. The other unfiltered reloads call the query without it.
                iteminventoryResponsSqlite result = ShowFailedOnly
                    ? _InsItem.GetFailedItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage())
                    : _InsItem.GetItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage(), null, null, missingOnly);
                IteminventorydataGridView.DataSource = result.iteminventoryList;
                _totalRecords = result.TotalRecords;
                EnablePreNextbtn();
                pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
            }
        }

        /// <summary>
        /// Applies zone and area together when both are picked, or zone alone. Page resets to 1 on
        /// the filtered paths.
        /// </summary>
        private void AreacomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                _currentPage = 1;
                FilterDataGrid(zoneId, areaId);
            }
            else if(ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                _currentPage = 1;
                FilterDataGrid(zoneId, null);
            }
            else
            {
                // Unlike GetItemInventoryForGrid, this unfiltered reload keeps the current page
                // instead of resetting it.
                iteminventoryResponsSqlite result = ShowFailedOnly
                    ? _InsItem.GetFailedItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage())
                    : _InsItem.GetItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage());
                IteminventorydataGridView.DataSource = result.iteminventoryList;
                _totalRecords = result.TotalRecords;
                EnablePreNextbtn();
                pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
            }
        }

        /// <summary>
        /// Runs the failed or full query with optional zone and area ids, then refreshes the grid,
        /// pager and label. Callers set _currentPage first.
        /// </summary>
        public void FilterDataGrid(int? zoneId, int? areaId)
        {
            iteminventoryResponsSqlite result;
            // Read here rather than passed in, so every filtered reload follows the combo's
            // current selection.
            var missingOnly = (MissingResultComboBox.SelectedItem as string == "Missing Results");
            // The failed-items query gets zone and area but not the missing-results flag.
            if (ShowFailedOnly) result = _InsItem.GetFailedItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage(), zoneId, areaId);
            else result = _InsItem.GetItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage(), zoneId, areaId, missingOnly);
            IteminventorydataGridView.DataSource = result.iteminventoryList;
            _totalRecords = result.TotalRecords;
            EnablePreNextbtn();
            pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
        }

        /// <summary>
        /// Puts every filter combo back on index 0, then reloads without zone, area or
        /// missing-results filters, keeping _searchtext and _currentPage as they are.
        /// </summary>
        private void clearBtn_Click(object sender, EventArgs e)
        {
            // Programmatically set selected index
            if (MissingResultComboBox.Items.Count > 0)
                MissingResultComboBox.SelectedIndex = 0;

            // Setting SelectedIndex raises SelectedIndexChanged when the index actually changes,
            // so the shared handlers may reload the grid before the explicit reload below.
            if (ZonecomboBox.Items.Count > 0)
                ZonecomboBox.SelectedIndex = 0;

            if (AreacomboBox.Items.Count > 0)
                AreacomboBox.SelectedIndex = 0;
            else
            {
                // Add an "Area" item and select it
                AreacomboBox.Items.Add(new KeyValuePair<int, string>(0, "Area"));
                // KeyValuePair exposes Value, so DisplayMember "Value" shows the placeholder text
                // "Area".
                AreacomboBox.DisplayMember = "Value";
                AreacomboBox.ValueMember = "Id";
                AreacomboBox.SelectedIndex = 0;
            }
            // Bind the data again
            iteminventoryResponsSqlite result;
            if (ShowFailedOnly) result = _InsItem.GetFailedItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage());
            else result = _InsItem.GetItemInventoryForGridSqlite(_searchtext, _currentPage, Paging.RecordsPerPage());
            IteminventorydataGridView.DataSource = result.iteminventoryList;
            _totalRecords = result.TotalRecords;
            EnablePreNextbtn();
            pageDetaillabel.Text = $"Page: {_currentPage} of {GetTotalPages()}, Total Records: {_totalRecords}";
        }

        /// <summary>
        /// Writes the rows currently in the grid, which is only the current page, to a user-chosen
        /// PDF file and opens it with the shell.
        /// </summary>
        private void btnExportpdf_Click(object sender, EventArgs e)
        {
            // Checks the grid's row count, not _totalRecords, so an empty current page blocks
            // export even if other pages exist.
            if (IteminventorydataGridView.Rows.Count == 0)
            {
                MessageBox.Show("No data available to export.", "Alert");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "PDF File|*.pdf";
            sfd.Title = "Save Inventory Report";

            // Cancelling the save dialog returns without creating a file.
            if (sfd.ShowDialog() != DialogResult.OK) return;

            try
            {
                // FileMode.Create overwrites an existing file at the chosen path.
                using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                {

                    // A4 with 20-point margins on every side. All three tables use WidthPercentage
                    // 100 of the space inside them.
                    Document doc = new Document(PageSize.A4, 20, 20, 20, 20);
                    PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                    doc.Open();

                    // -------- Header (Logo + Title + Date) --------
                    PdfPTable headerTable = new PdfPTable(3);
                    headerTable.WidthPercentage = 100;
                    // Relative widths: the logo and date cells get 20% each and the title 60%.
                    headerTable.SetWidths(new float[] { 20, 60, 20 });
                    headerTable.SpacingBefore = 0f;
                    headerTable.SpacingAfter = 0f;
                    headerTable.DefaultCell.Padding = 2;
                    headerTable.DefaultCell.Border = Rectangle.BOX;
                    headerTable.DefaultCell.BorderColor = BaseColor.Gray;

                    string logoUrl = orglogoUrl;
                    iTextSharp.text.Image logo = null;

                    try
                    {
                        // The logo is fetched from the cached URL at export time. Any failure to
                        // parse or load it leaves logo null and falls back to the text cell.
                        logo = iTextSharp.text.Image.GetInstance(new Uri(logoUrl));
                        logo.ScaleToFit(80f, 40f);
                        logo.Alignment = Element.ALIGN_LEFT;
                    }
                    catch
                    {
                        logo = null;
                    }

                    // Set after Open, so the page event takes effect from the page being written
                    // and every page after it.
                    writer.PageEvent = new WatermarkHelper("DRAFT");

                    PdfPCell logoCell = logo != null
                        ? new PdfPCell(logo)
                        : new PdfPCell(new Phrase("Logo Not Found"));

                    logoCell.Border = Rectangle.BOX;
                    logoCell.BorderColor = BaseColor.Gray;
                    logoCell.HorizontalAlignment = Element.ALIGN_LEFT;
                    logoCell.PaddingTop = 8f;        // ⬇ increase height from top
                    logoCell.PaddingLeft = 12f;  // ➡ move logo right inside cell
                    // The fixed height sets the whole header row's height, since every cell in a
                    // row shares the tallest height.
                    logoCell.FixedHeight = 55f;   // optional - forces taller header box
                    headerTable.AddCell(logoCell);

                    // Middle – Title
                    PdfPCell titleCell = new PdfPCell(
                        new Phrase("ITEM INVENTORY REPORT", FontFactory.GetFont("Helvetica-Bold", 18))
                    );
                    titleCell.Border = Rectangle.BOX;
                    titleCell.BorderColor = BaseColor.Gray;
                    titleCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    titleCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    headerTable.AddCell(titleCell);

                    // Right – Date
                    PdfPCell dateCell = new PdfPCell(
                        new Phrase("Date of Issue: " + System.DateTime.Now.ToString("dd-MMM-yyyy"),
                        FontFactory.GetFont("Helvetica", 8))
                    );
                    dateCell.Border = Rectangle.BOX;
                    dateCell.BorderColor = BaseColor.Gray;
                    dateCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    dateCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    headerTable.AddCell(dateCell);

                    doc.Add(headerTable);


                    // -------- Client / Rig / Job Details --------

                    PdfPTable detailsTable = new PdfPTable(4);
                    detailsTable.WidthPercentage = 100;
                    // Four columns as label/value pairs, for example Client: value | Inspector:
                    // value.
                    detailsTable.SetWidths(new float[] { 10, 40, 12, 38 });
                    detailsTable.SpacingBefore = 0f;
                    detailsTable.SpacingAfter = 0f;
                    detailsTable.DefaultCell.Padding = 2;
                    detailsTable.DefaultCell.Border = Rectangle.BOX;
                    detailsTable.DefaultCell.BorderColor = BaseColor.Gray;

                    // Fonts
                    var boldFont = FontFactory.GetFont("Helvetica-Bold", 10);
                    var normalFont = FontFactory.GetFont("Helvetica", 10);

                    PdfPCell CreateLabelCell(string text)
                    {
                        PdfPCell cell = new PdfPCell(new Phrase(text, boldFont));
                        cell.Border = Rectangle.BOX;
                        cell.BorderColor = BaseColor.Gray;
                        cell.Padding = 2;
                        return cell;
                    }

                    PdfPCell CreateValueCell(string text)
                    {
                        PdfPCell cell = new PdfPCell(new Phrase(text, normalFont));
                        cell.Border = Rectangle.BOX;
                        cell.BorderColor = BaseColor.Gray;
                        cell.Padding = 2;
                        return cell;
                    }

                    // Load data from DB or session
                    string client = GetClientName(FetchDataParam.clientId);
                    string rig = GetRigName(FetchDataParam.rigId);
                    string job = GetJobNumber(FetchDataParam.jobNo.ToString());

                    FetchDataDetailsSession fetchDataDetailsSession = new FetchDataDetailsSession();
                    FetchDataDetails fetchData = fetchDataDetailsSession.GetSelectFetchDetail();
                    // A null fetch detail or a null inspector leaves the cell blank instead of
                    // failing.
                    string inspector = fetchData?.inspector ?? "";

                    // Row 1
                    detailsTable.AddCell(CreateLabelCell("Client:"));
                    detailsTable.AddCell(CreateValueCell(client));

                    detailsTable.AddCell(CreateLabelCell("Inspector:"));
                    detailsTable.AddCell(CreateValueCell(inspector));

                    // Row 2
                    detailsTable.AddCell(CreateLabelCell("Rig Name:"));
                    detailsTable.AddCell(CreateValueCell(rig));

                    // Blank pairs fill out the four-cell row. PdfPTable only writes complete rows,
                    // so a row of fewer cells would be dropped.
                    detailsTable.AddCell(CreateLabelCell(""));
                    detailsTable.AddCell(CreateValueCell(""));

                    // Row 3
                    detailsTable.AddCell(CreateLabelCell("Job No:"));
                    detailsTable.AddCell(CreateValueCell(job));

                    detailsTable.AddCell(CreateValueCell("")); // Blank
                    detailsTable.AddCell(CreateValueCell("")); // Blank

                    doc.Add(detailsTable);

                    // ---------- TABLE: INVENTORY DATA ----------
                    var cols = (from DataGridViewColumn c in IteminventorydataGridView.Columns
                                where c.HeaderText != "Action"
                                   && c.HeaderText != "" 
                                      && c.HeaderText != "mItemId"
                                      && c.HeaderText != "ItemId"
                                      && c.HeaderText != "ThumbnailPath"
                                select c).ToList();

                    // With the designer headers this yields seven columns (Photo through Frequency
                    // Date). Copy is left out by its "Action" header, Action and Delete by their
                    // empty headers.
                    PdfPTable table = new PdfPTable(cols.Count);
                    table.WidthPercentage = 100;
                    table.SpacingBefore = 0f;
                    table.SpacingAfter = 0f;
                    table.DefaultCell.Padding = 2;
                    table.DefaultCell.Border = Rectangle.BOX;
                    table.DefaultCell.BorderColor = BaseColor.Gray;
                    
                    foreach (var col in cols)
                    {
                        // Header cells are white bold 8-point on a dark blue background, one per
                        // kept column, in grid column order.
                        Font hf = FontFactory.GetFont("Helvetica-Bold", 8, BaseColor.White);
                        PdfPCell hc = new PdfPCell(new Phrase(col.HeaderText, hf));
                        hc.BackgroundColor = new BaseColor(15, 31, 153);
                        hc.Padding = 3;
                        hc.HorizontalAlignment = Element.ALIGN_CENTER;
                        hc.VerticalAlignment = Element.ALIGN_MIDDLE;
                        table.AddCell(hc);
                    }
                    foreach (DataGridViewRow row in IteminventorydataGridView.Rows)
                    {
                        // Skips the grid's placeholder new row, which has no data behind it.
                        if (row.IsNewRow) continue;

                        // mItemId is needed to read the item's picture for the Photo column.
                        int pdfMItemId = 0;
                        if (row.Cells["mmItemId"] != null && row.Cells["mmItemId"].Value != DBNull.Value)
                        {
                            pdfMItemId = Convert.ToInt32(row.Cells["mmItemId"].Value);
                        }

                        // Each row must add exactly one cell per kept column, or later cells would
                        // shift into the wrong columns. The photo and empty-value paths each add
                        // one.
                        foreach (var col in cols)
                        {
                            // The PDF photo is read again from the picture store, not taken from
                            // the image shown in the grid.
                            if (col.Name == "Photo" || col.HeaderText == "Photo")
                            {
                                byte[] imageBytes = GetItemImageBytesForPdf(pdfMItemId);
                                AddPdfImageCell(table, imageBytes, 75f, 40f);
                            }
                            else
                            {
                                object value = null;
                                // Looks the cell up by column name first and falls back to the
                                // column's index.
                                if (row.Cells[col.Name] != null)
                                    value = row.Cells[col.Name].Value;
                                else if (col.Index >= 0 && col.Index < row.Cells.Count)
                                    value = row.Cells[col.Index].Value;

                                if (value == null || value == DBNull.Value)
                                {
                                    table.AddCell("");
                                }
                                else
                                {
                                    table.AddCell(value.ToString());
                                }
                            }
                        }
                    }

                    doc.Add(table);
                    // The document is closed before the file stream so all PDF content is flushed
                    // into it.
                    doc.Close();
                    fs.Close();
                    // UseShellExecute opens the saved PDF with the system's default handler for
                    // the file type.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = sfd.FileName,
                        UseShellExecute = true
                    });
                }

                // Shown only after the using block has disposed the stream, and only when no
                // exception occurred.
                MessageBox.Show("PDF exported successfully.", "Done");
            }
            catch (Exception ex)
            {
                // Any failure while writing, including a locked target file, lands here and only
                // shows the message.
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs one unpaged query with the same zone and area choice as the grid and the
        /// failed-only flag. It returns the whole list, or null when there are no records.
        /// </summary>
        public DataTable FilterDataForPDF()
        {
            iteminventoryResponsSqlite result;
            if (AreacomboBox.SelectedIndex > 0 && ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                int areaId = Convert.ToInt32(AreacomboBox.SelectedValue);
                result = _InsItem.GetItemInventoryPDFSqlite(_searchtext, zoneId, areaId, ShowFailedOnly);
            }
            else if(ZonecomboBox.SelectedIndex > 0)
            {
                int zoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
                result = _InsItem.GetItemInventoryPDFSqlite(_searchtext, zoneId, null, ShowFailedOnly);
            }
            else
            {
                result = _InsItem.GetItemInventoryPDFSqlite(_searchtext, null, null, ShowFailedOnly);
            }
            // Side effect: overwrites _totalRecords, which the grid pager also reads.
            _totalRecords = result.TotalRecords;
            if (_totalRecords > 0)
            {
                return result.iteminventoryList;
            }
            return null;
        }

        /// <summary>
        /// Returns the bytes of an item's first picture for the PDF, or null when the id is not
        /// positive, there is no picture, or reading fails.
        /// </summary>
        private byte[] GetItemImageBytesForPdf(int mItemId)
        {
            try
            {
                // Ids of 0 or below are rows without a local item, so no lookup is made.
                if (mItemId <= 0) return null;
                var pics = _InsItemPic.GetInspectionItemsPics(mItemId);
                var firstPic = pics.FirstOrDefault();
                if (firstPic == null) return null;

                // Precedence: BLOB -> local path -> Base64
                if (firstPic.itemImageBinary != null && firstPic.itemImageBinary.Length > 0)
                    return firstPic.itemImageBinary;

                // The path is used only if the file still exists. Otherwise Base64 is tried.
                if (!string.IsNullOrWhiteSpace(firstPic.LocalImagePath) &&
                    System.IO.File.Exists(firstPic.LocalImagePath))
                    return System.IO.File.ReadAllBytes(firstPic.LocalImagePath);

                if (!string.IsNullOrWhiteSpace(firstPic.ImageBase64))
                    return Convert.FromBase64String(firstPic.ImageBase64);
            }
            catch (Exception ex)
            {
                // Logged without rethrowing, so one unreadable picture just leaves a blank photo
                // cell.
                CommonMethods.LogError(ex.Message, "ItemInventoryControl.GetItemImageBytesForPdf", false);
            }
            return null;
        }

        /// <summary>
        /// Always adds exactly one cell, either the scaled image or an empty one, so the row's
        /// column alignment holds.
        /// </summary>
        private void AddPdfImageCell(PdfPTable table, byte[] imageBytes, float width, float height)
        {
            if (imageBytes != null && imageBytes.Length > 0)
            {
                try
                {
                    iTextSharp.text.Image pdfImage = iTextSharp.text.Image.GetInstance(imageBytes);
                    // ScaleAbsolute stretches to exactly width by height without keeping the
                    // aspect ratio. The export calls it with 75 by 40 points.
                    pdfImage.ScaleAbsolute(width, height);
                    PdfPCell imgCell = new PdfPCell(pdfImage)
                    {
                        Padding = 2,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        VerticalAlignment = Element.ALIGN_MIDDLE
                    };
                    table.AddCell(imgCell);
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "ItemInventoryControl.AddPdfImageCell", false);
                    table.AddCell("");
                }
            }
            else
            {
                table.AddCell("");
            }
        }

        /// <summary>
        /// Returns the ClientName for the id, or an empty string when no row matches. The id is
        /// passed as a SQL parameter.
        /// </summary>
        public string GetClientName(int clientId)
        {
            string clientName = "";

            using (SQLiteConnection conn = new SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT ClientName FROM Clients WHERE ClientId=@id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", clientId);
                    object result = cmd.ExecuteScalar();

                    // ExecuteScalar returns null when the query finds no row. A DBNull value turns
                    // into an empty string through ToString.
                    if (result != null)
                        clientName = result.ToString();
                }
            }
            return clientName;
        }

        /// <summary>
        /// Same pattern as GetClientName against the Rigs table. It returns an empty string when no
        /// rig matches.
        /// </summary>
        public string GetRigName(int rigId)
        {
            string rigName = "";

            using (SQLiteConnection conn = new SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT RigName FROM Rigs WHERE RigId=@id", conn))
                {
                    cmd.Parameters.AddWithValue("@id", rigId);
                    object result = cmd.ExecuteScalar();

                    if (result != null)
                        rigName = result.ToString();
                }
            }
            return rigName;
        }

        /// <summary>
        /// Looks up JobNumber by the JobNo string. The caller converts its job number to text
        /// first.
        /// </summary>
        public string GetJobNumber(string jobNo)
        {
            string jobNumber = "";

            using (SQLiteConnection conn = new SQLiteConnection(Common.Connections.GetSqliteConnection()))
            {
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT JobNumber FROM JobInfo WHERE JobNo=@jobNo", conn))
                {
                    cmd.Parameters.AddWithValue("@jobNo", jobNo);
                    object result = cmd.ExecuteScalar();

                    if (result != null)
                        jobNumber = result.ToString();
                }
            }
            return jobNumber;
        }

        /// <summary>
        /// Returns the first organization setting row's logo URL, or an empty string when there is
        /// no row, the value is DBNull, or the query fails.
        /// </summary>
        public string GetOrganizationLogoUrl()
        {
            string logoUrl = "";
            string query = "SELECT OrganiztionLogo1URL FROM OrganizationSetting LIMIT 1";

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(Common.Connections.GetSqliteConnection()))
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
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
                // The constructor calls this, so a failure shows this message while the control is
                // being created.
                MessageBox.Show("Error fetching logo URL: " + ex.Message);
            }

            return logoUrl;
        }
        private BackgroundWorker imgThread;

    }
}
