/*
 * A start screen of six identically styled tiles laid out three by two; each click is passed on as
 * one of six events with this control as the sender, and MainForm decides what to open. On Load,
 * and each time RefreshData is called again, three tiles get a count read from the local database
 * under their label; the other three keep the fixed text SetTile gives them.
 */
using IxsaVo.DAL;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    /// <summary>
    /// The start screen: six tiles, each raising its event for MainForm. Item inventory, failed
    /// items and corrective actions show their local counts, reloaded by RefreshData.
    /// </summary>
    public class DashboardControl : UserControl
    {
        private Panel panel2;
        private Label lblDashboard;
        private TableLayoutPanel tableLayoutPanelTiles;
        private Button btnItemInventory;
        private Button btnFailedItemInventory;
        private Button btnCorrectiveActions;
        private Button btnOverdueInspection;
        private Button btnInspectionChecklist;
        private Button btnDailyMeeting;
        private System.ComponentModel.IContainer components = null;

        public event EventHandler OnItemInventoryClick;
        public event EventHandler OnFailedItemInventoryClick;
        public event EventHandler OnOverdueInspectionClick;
        public event EventHandler OnCorrectiveActionsClick;
        public event EventHandler OnInspectionChecklistClick;
        public event EventHandler OnDailyMeetingClick;

        /// <summary>
        /// Reused by every RefreshData call, only for the failed-items count; the other two counts
        /// come from static methods.
        /// </summary>
        Inspection_Items _inspItems = new Inspection_Items();

        public DashboardControl() => InitializeComponent();

        private void DashboardControl_Load(object sender, EventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Reads the counts again: items not deleted, items whose condition is 'Fail' (the
        /// failed-items list's total) and corrective actions not deleted.
        /// </summary>
        public void RefreshData()
        {
            // Only TotalRecords of the returned result is used, so this tile shows the same total
            // the failed-items list reports.
            int failedItems = _inspItems.GetFailedItemInventoryForGridSqlite(null, 1, 1).TotalRecords;
            // The newline puts the count on a second line of the tile, e.g. "Item Inventory\n42";
            // these texts replace the ones set in InitializeComponent, so a label change must be
            // made in both places.
            btnItemInventory.Text = "Item Inventory\n" + Inspection_Items.GetInspectionItemsCout();
            btnFailedItemInventory.Text = "Failed Items\n" + failedItems;
            btnCorrectiveActions.Text = "Corrective Actions\n" + Corrective_Actions.GetCorActionsCout();
        }

        private void btnItemInventory_Click(object sender, EventArgs e)
        {
            // The button's own EventArgs are passed on, but the sender becomes this control
            // instead of the button.
            OnItemInventoryClick?.Invoke(this, e);
        }

        private void btnFailedItemInventory_Click(object sender, EventArgs e)
        {
            OnFailedItemInventoryClick?.Invoke(this, e);
        }

        private void btnOverdueInspection_Click(object sender, EventArgs e)
        {
            OnOverdueInspectionClick?.Invoke(this, e);
        }

        private void btnCorrectiveActions_Click(object sender, EventArgs e)
        {
            OnCorrectiveActionsClick?.Invoke(this, e);
        }

        private void btnInspectionChecklist_Click(object sender, EventArgs e)
        {
            OnInspectionChecklistClick?.Invoke(this, e);
        }

        private void btnDailyMeeting_Click(object sender, EventArgs e)
        {
            OnDailyMeetingClick?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tiles share one look; only name, text, tab order and handler differ.
        /// </summary>
        private static void SetTile(Button tile, string name, string text, int tabIndex, EventHandler click)
        {
            tile.BackColor = Color.FromArgb(29, 91, 137);
            tile.Cursor = Cursors.Hand;
            tile.Dock = DockStyle.Fill;
            tile.FlatAppearance.BorderSize = 0;
            // Pressing keeps the base colour and hovering lightens it; UseVisualStyleBackColor is
            // turned off below so these flat colours are drawn instead of the system button look.
            tile.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            tile.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            tile.FlatStyle = FlatStyle.Flat;
            tile.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            tile.ForeColor = Color.White;
            tile.Margin = new Padding(10);
            tile.Name = name;
            tile.TabIndex = tabIndex;
            tile.Text = text;
            tile.UseVisualStyleBackColor = false;
            tile.Click += click;
        }

        /// <summary>
        /// The tile grid is added to Controls before the header panel because WinForms docks the
        /// last-added control first: the Top panel takes its 40 pixels and the Fill grid gets what
        /// is left; swapped, the grid would sit under the header.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.lblDashboard = new Label();
            this.tableLayoutPanelTiles = new TableLayoutPanel();
            this.btnItemInventory = new Button();
            this.btnFailedItemInventory = new Button();
            this.btnCorrectiveActions = new Button();
            this.btnOverdueInspection = new Button();
            this.btnInspectionChecklist = new Button();
            this.btnDailyMeeting = new Button();
            this.panel2.SuspendLayout();
            this.tableLayoutPanelTiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblDashboard);
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new Point(11, 6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(864, 40);
            this.panel2.TabIndex = 0;
            // 
            // lblDashboard
            // 
            this.lblDashboard.AutoSize = true;
            this.lblDashboard.Font = new Font("Microsoft Sans Serif", 13.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboard.Location = new Point(3, 8);
            this.lblDashboard.Name = "lblDashboard";
            this.lblDashboard.Size = new Size(109, 24);
            this.lblDashboard.TabIndex = 0;
            this.lblDashboard.Text = "Dashboard";
            // 
            // tiles
            // 
            SetTile(this.btnItemInventory, "btnItemInventory", "Item Inventory", 0, new EventHandler(this.btnItemInventory_Click));
            SetTile(this.btnFailedItemInventory, "btnFailedItemInventory", "Failed Items", 1, new EventHandler(this.btnFailedItemInventory_Click));
            SetTile(this.btnCorrectiveActions, "btnCorrectiveActions", "Corrective Actions", 2, new EventHandler(this.btnCorrectiveActions_Click));
            SetTile(this.btnOverdueInspection, "btnOverdueInspection", "Overdue Inspections", 3, new EventHandler(this.btnOverdueInspection_Click));
            SetTile(this.btnInspectionChecklist, "btnInspectionChecklist", "Inspection Checklist", 4, new EventHandler(this.btnInspectionChecklist_Click));
            SetTile(this.btnDailyMeeting, "btnDailyMeeting", "Daily Meeting", 5, new EventHandler(this.btnDailyMeeting_Click));
            // 
            // tableLayoutPanelTiles
            // 
            this.tableLayoutPanelTiles.ColumnCount = 3;
            this.tableLayoutPanelTiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanelTiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanelTiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.tableLayoutPanelTiles.Controls.Add(this.btnItemInventory, 0, 0);
            this.tableLayoutPanelTiles.Controls.Add(this.btnFailedItemInventory, 1, 0);
            this.tableLayoutPanelTiles.Controls.Add(this.btnCorrectiveActions, 2, 0);
            this.tableLayoutPanelTiles.Controls.Add(this.btnOverdueInspection, 0, 1);
            this.tableLayoutPanelTiles.Controls.Add(this.btnInspectionChecklist, 1, 1);
            this.tableLayoutPanelTiles.Controls.Add(this.btnDailyMeeting, 2, 1);
            this.tableLayoutPanelTiles.Dock = DockStyle.Fill;
            this.tableLayoutPanelTiles.Location = new Point(11, 46);
            this.tableLayoutPanelTiles.Name = "tableLayoutPanelTiles";
            this.tableLayoutPanelTiles.RowCount = 2;
            this.tableLayoutPanelTiles.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelTiles.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelTiles.Size = new Size(864, 497);
            this.tableLayoutPanelTiles.TabIndex = 1;
            // 
            // DashboardControl
            // 
            this.AutoScaleDimensions = new SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelTiles);
            this.Controls.Add(this.panel2);
            this.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "DashboardControl";
            this.Padding = new Padding(11, 6, 11, 13);
            this.Size = new Size(886, 556);
            this.Load += new EventHandler(this.DashboardControl_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanelTiles.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
