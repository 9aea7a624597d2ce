/*
 * Runs the main window of an inspection client. It hosts one swappable screen at a time in a
 * content panel, shows job details and sync counts, and runs its main long operations on a single
 * BackgroundWorker. Button, menu and dialog handlers set the static ProgressBar mode flags and
 * start the worker. DoWork reads those flags and chooses between uploading unsynced local rows,
 * refreshing master lists, loading default data, or a paged, resumable job fetch that records its
 * progress in a fetch-session row. RunWorkerCompleted restores the UI, then may close the form,
 * show a deferred resume prompt, or start picture downloads on a separate task guarded by a
 * volatile flag. The static FetchDataParam fields (rig, job, client, session, resume page) are
 * shared state read and written throughout, and two static labels let static helpers update the
 * sync counts from any thread.
 */
using AutoUpdaterDotNET;
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.enums;
using IxsaVo.Model;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static IxsaVo.FetchDialogForm;
using Entity = IxsaVo.Model.Entity;
using Label = System.Windows.Forms.Label;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using ProgressBar = IxsaVo.Model.ProgressBar;


namespace IxsaVo
{
    /// <summary>
    /// Much of the state this form depends on lives in static members of other classes
    /// (FetchDataParam, ProgressBar, CommonAppServices) and in its own two static labels. Any
    /// second instance would therefore share that state with this one.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Static so the static count helpers can reach it. It starts as a detached Label and is
        /// pointed at the designer's SyncedLabel in MainForm_Load, so count updates made before
        /// Load land on a label that is never shown.
        /// </summary>
        public static Label syncItemlabel = new Label();
        /// <summary>
        /// Corrective-action counterpart of syncItemlabel, written by SycnCorActionCountLabel and
        /// bound to SyncedCorlabel in Load.
        /// </summary>
        public static Label syncCorlabel = new Label();
        /// <summary>
        /// Data-access helpers are created once per form and reused by the handlers below.
        /// ClearAllDataAndSession and the fetch branch of DoWork call their Delete methods. The
        /// sync and fetch paths call their Sync and bulk-insert methods.
        /// </summary>
        private Inspector _inspector = new Inspector();
        private Jobs _Jobs = new Jobs();
        private Standard _stand = new Standard();
        private StandardType _standtype = new StandardType();
        private Rigs _rig = new Rigs();
        private Login _obj = new Login();
        private Clients _client = new Clients();
        private ItemType _ItemType = new ItemType();
        private CorrectiveActionStatus _correctiveActionStatus = new CorrectiveActionStatus();
        private InspectionPrompt _inspectionPrompt = new InspectionPrompt();
        private InspectionZones _inspectionZones = new InspectionZones();
        private InspectionAreas _inspectionAreas = new InspectionAreas();
        private InspectionLevels _inspectionLevels = new InspectionLevels();
        private Inspection_Items _inspItems = new Inspection_Items();
        private Inspection_Item_Pictures _inspItemPic = new Inspection_Item_Pictures();
        private InspectionResults _inspectionResults = new InspectionResults();
        private Corrective_Actions _corActions = new Corrective_Actions();
        private Corrective_Actions_Pictures _corActionsPic = new Corrective_Actions_Pictures();
        private PrimarySecuring _primarySecuring = new PrimarySecuring();
        private SecondarySecuring _secondarySecuring = new SecondarySecuring();
        /// <summary>
        /// Reads and writes fetch-session rows. It covers creating a session, progress and status
        /// updates, image-download status, and looking up the latest incomplete or image-pending
        /// session for the current rig and job.
        /// </summary>
        private FetchDataDetailsSession _fetchDataParam = new FetchDataDetailsSession();
        /// <summary>
        /// Set just before the picture-download task is queued and cleared in that task's finally
        /// block, or in the outer catch if queuing throws. It stops a second download run from
        /// starting and holds back the automatic resume in Load and RunWorkerCompleted. It is
        /// volatile because the UI thread, the worker and the download task all read or write it.
        /// </summary>
        private volatile bool _isBackgroundImageDownloadRunning = false;
        /// <summary>
        /// Set when the user agrees to cancel a running operation while closing. RunWorkerCompleted
        /// sees it, clears it and posts Close, so the form goes through FormClosing again once the
        /// worker is idle.
        /// </summary>
        private volatile bool _closeAfterCancelRequested = false;
        /// <summary>
        /// Set when a fetch cancellation starts, either from FormClosing or from
        /// ThrowIfFetchCancellationRequested. RunWorkerCompleted clears it only on the branch that
        /// neither closes the form nor shows the recovery prompt.
        /// </summary>
        private volatile bool _isFetchCancellationInProgress = false;
        /// <summary>
        /// Set in Load when an incomplete fetch exists but the worker is already busy, as it is
        /// after a default-data download has just been started. RunWorkerCompleted then shows the
        /// recovery prompt instead of Load.
        /// </summary>
        private bool _pendingStartupFetchRecoveryPrompt = false;

        /// <summary>
        /// Menu-strip label added at runtime. It stays hidden until Load finds a pending update
        /// version; clicking it asks Program to start the update.
        /// </summary>
        private ToolStripLabel _updateMenuItem;
        /// <summary>
        /// Ticks every 600 ms and flips _blinkState so the update label alternates between two
        /// reds. Only Load starts it, and only when an update is pending.
        /// </summary>
        private System.Windows.Forms.Timer _blinkTimer;
        private bool _blinkState = true;

        /// <summary>
        /// Notification list created in Load. unreadCount drives the badge text; AddNotification
        /// raises it and MsgClicked lowers it, never below zero.
        /// </summary>
        private IxsaVo.Controls.NotificationPanel notifPanel;
        private int unreadCount = 0;

        /// <summary>
        /// The designer fields below are created, positioned and wired to their handlers in
        /// InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BackgroundWorker ProcessingbackgroundWorker;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem logOutToolStripMenuItem;
        private ToolStripMenuItem itemInventoryToolStripMenuItem;
        public Panel SyncDetailpanel;
        private Label SyncedCorlabel;
        private Label SyncedLabel;
        /// <summary>
        /// SyncButton is a Label with a Click handler, so Enabled is its only busy guard.
        /// SyncButton_Click turns it off and EnableControl turns it back on.
        /// </summary>
        private Label SyncButton;
        private Button btnDashboard;
        private CheckBox chkAutoSyncEnabled;
        private ToolStripMenuItem dashboardToolStripMenuItem;
        private ToolStripMenuItem correctiveActionsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem standardsToolStripMenuItem;
        private ToolStripMenuItem standardTypesToolStripMenuItem;
        private ToolStripMenuItem zonesToolStripMenuItem;
        private ToolStripMenuItem areasToolStripMenuItem;
        private ToolStripMenuItem levelsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem jobInfoToolStripMenuItem;
        private ToolStripMenuItem primaryRetentionToolStripMenuItem;
        private ToolStripMenuItem secondaryRetentionToolStripMenuItem;
        private ToolStripMenuItem itemTypesToolStripMenuItem;
        private ToolStripMenuItem inspectionPromptsToolStripMenuItem;
        private ToolStripMenuItem Locations;
        private Panel pnlContent;
        private System.Windows.Forms.ProgressBar LoadingProgressBar;
        private Label Processinglabel;
        private Panel ProgressBarPanel;
        private ToolStripMenuItem serverSetupToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem backupToolStripMenuItem;
        private Label JobNumberlabel;
        private Label Clientlabel;
        private Label RigLabel;
        private Label Inspectorlabel;
        private Label jobdatalabel;
        private Label ClientDatalabel;
        private Label Rigdatalabel;
        private Label InspectorDatalabel;
        private Label label1;
        private Label lblVersion;
        private TableLayoutPanel tableLayoutPanelTitleGuide;
        private Label DrillPipeInspectionTitleLabel;
        private Button Fetchdatabtn;
        public Panel Detailpanel;
        private Label label2;
        private PictureBox pictureBoxUserGuide;
        private Label lblBadge;
        private IxsaVo.Controls.NotificationItemControl notificationItemControl1;
        private PictureBox pictureBox1;
        private ToolTip toolTip;

        public MainForm()
        {
            // Builds the designer layout first, because the update label and blink timer below
            // attach to menuStrip1, which InitializeComponent creates.
            InitializeComponent();

            _updateMenuItem = new ToolStripLabel
            {
                Text = "⚠  Outdated Version — Click to Update",
                ForeColor = Color.Red,
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                Visible = false,
                Alignment = ToolStripItemAlignment.Left,
                Padding = new Padding(10, 0, 10, 0),
            };
            // The cursor is set on the whole menu strip because a ToolStripItem has no Cursor
            // property of its own; leaving the label restores the default.
            _updateMenuItem.MouseEnter += (s, e) => menuStrip1.Cursor = Cursors.Hand;
            _updateMenuItem.MouseLeave += (s, e) => menuStrip1.Cursor = Cursors.Default;
            _updateMenuItem.Click += (s, e) => Program.TriggerUpdateFromDashboard();

            menuStrip1.Items.Add(_updateMenuItem);

            _blinkTimer = new System.Windows.Forms.Timer { Interval = 600 };
            _blinkTimer.Tick += (s, e) =>
            {
                _blinkState = !_blinkState;
                // Alternates between pure red and Color.FromArgb(255, 120, 120). Refresh repaints
                // the strip immediately, so the change shows on each 600 ms tick.
                _updateMenuItem.ForeColor = _blinkState
                    ? Color.Red
                    : Color.FromArgb(255, 120, 120);
                menuStrip1.Refresh();
            };

            // A notification item docked to fill the form. Its click goes to MsgClicked, the same
            // handler the notification panel uses in Load.
            IxsaVo.Controls.NotificationItemControl item = new IxsaVo.Controls.NotificationItemControl();
            item.Dock = DockStyle.Fill;

            item.OnNotificationClick += MsgClicked;

            Controls.Add(item);
        }

        /// <summary>
        /// Logs out. It stops the jobs hub, drops the login session, empties the local lookup, job
        /// and inspection tables, resets the static fetch identifiers and deletes cached images.
        /// Only then does it show the login form and hide this one.
        /// </summary>
        private void ClearAllDataAndSession()
        {

            // The hub is created in Load, so the null-conditional call also covers a logout that
            // happens before it exists.
            CommonAppServices.InspJobsHub?.Stop();
            _obj.LoginClearSession();
            _inspector.DeleteInspectorToSqlite();
            _rig.DeleteRigToSqlite();
            _Jobs.DeleteJobInspectorToSqlite();
            _Jobs.DeleteActiveJobsToSqlite();
            _client.DeleteClientToSqlite();
            _standtype.DeleteStandardTypeToSqlite();
            _ItemType.DeleteItemTypeToSqlite();
            _inspectionPrompt.DeleteInspectionPromptToSqlite();
            _stand.DeleteStandardToSqlite();
            _fetchDataParam.DeleteFetchDataParamSession();
            _correctiveActionStatus.DeleteCorrectiveActionStatusToSqlite();
            // Inspection tables are cleared in the same order the fresh-fetch branch of DoWork
            // uses: corrective action pictures, corrective actions, results, item pictures, items,
            // then levels, areas and zones.
            _corActionsPic.DeleteCorrectiveActionsPicturesToSqlite();
            _corActions.DeleteCorrectiveActionsToSqlite();
            _inspectionResults.DeleteInspectionResultsToSqlite();
            _inspItemPic.DeleteInspectionItemPicturesToSqlite();
            _inspItems.DeleteInspectionItemsToSqlite();
            _inspectionLevels.DeleteInspectionLevelsToSqlite();
            _inspectionAreas.DeleteInspectionAreasToSqlite();
            _inspectionZones.DeleteInspectionZonesToSqlite();
            _primarySecuring.DeletePrimarySecuringToSqlite();
            _secondarySecuring.DeleteSecondarySecuringToSqlite();
            new SyncResult().ClearAll();
            // Zeroing these makes every later rigId, jobNo or clientId > 0 check treat the app as
            // having no fetched job. Load then shows zero counts, Sync refuses to start, and no
            // resume or image recovery is attempted.
            FetchDataParam.rigId = 0;
            FetchDataParam.jobNo = 0;
            FetchDataParam.clientId = 0;
            FetchDataParam.fetchSessionId = 0;
            FetchDataParam.hasIncompleteFetchSession = false;
            FetchDataParam.isResumeFetchRequested = false;
            FetchDataParam.resumeFromPage = 0;
            CommonMethods.DeleteAllImageCache();

            // Runs last so the login form appears only after local data is gone. This form is
            // hidden, not closed, so FormClosing and its exit prompt do not run.
            loginFomshow();
        }

        /// <summary>
        /// Called from DoWork on the worker thread, so each control goes through
        /// InvokeEnableDisableControl. The wait cursor is application-wide and is cleared again by
        /// EnableControl or RunWorkerCompleted.
        /// </summary>
        private void disableControl()
        {
            System.Windows.Forms.Application.UseWaitCursor = true;
            InvokeEnableDisableControl(SyncButton, false);
            InvokeEnableDisableControl(Fetchdatabtn, false);
            InvokeEnableDisableControl(pnlContent, false);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Counterpart of disableControl. It is called from RunWorkerCompleted on the UI thread, so
        /// it sets Enabled directly without Invoke.
        /// </summary>
        private void EnableControl()
        {
            System.Windows.Forms.Application.UseWaitCursor = false;
            SyncButton.Enabled = true;
            Fetchdatabtn.Enabled = true;
            pnlContent.Enabled = true;
        }
        /// <summary>
        /// Opens the fetch dialog only when an internet connection is found; otherwise it shows an
        /// information alert and stops. The dialog's two events start fetch or refresh runs through
        /// UpdateFetchDataEventHandler and UpdateRefreshDataEventHandler.
        /// </summary>
        private void Fetchdatabtn_Click(object sender, EventArgs e)
        {
            if (!InternetConnection.CheckForInternetConnection())
            {
                alert.NotificationAlert(this, "Information", "Please Connect Your System to Internet.", enumType.Info);
            }
            else
            {
                // Replaces whatever screen is showing with a fresh dashboard before the modal
                // dialog opens.
                btnDashboard_Click(null, null);
                FetchDialogForm fetchDialogForm = new FetchDialogForm(this);
                fetchDialogForm.UpdateFetchDataEventHandler += new FetchDialogForm.UpdateDelegate(UpdateFetchDataEventHandler);
                fetchDialogForm.UpdateRefreshDataEventHandler += new FetchDialogForm.UpdateRefreshDelegate(UpdateRefreshDataEventHandler);
                fetchDialogForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // The dialog is modal, owned by this form and centred on it by CenterParent.
                fetchDialogForm.ShowDialog(this);
            }
        }
        /// <summary>
        /// Fills the four job detail labels from a fetch-detail row, or blanks all four when the
        /// row is null. It goes through SynclableInvokeText because BulkInspectionItem calls it
        /// from the worker thread.
        /// </summary>
        private void FetchDetailLabel(FetchDataDetails fetchDataDetails)
        {
            if (fetchDataDetails != null)
            {
                SynclableInvokeText(Rigdatalabel, fetchDataDetails.rig);
                SynclableInvokeText(ClientDatalabel, fetchDataDetails.client);
                SynclableInvokeText(InspectorDatalabel, fetchDataDetails.inspector);
                SynclableInvokeText(jobdatalabel, fetchDataDetails.job);
            }
            else
            {
                SynclableInvokeText(Rigdatalabel, "");
                SynclableInvokeText(ClientDatalabel, "");
                SynclableInvokeText(InspectorDatalabel, "");
                SynclableInvokeText(jobdatalabel, "");
            }
        }
        /// <summary>
        /// Designer layout. The worker is set to report progress and support cancellation, and
        /// FormClosing and Load are wired at the end. Docked controls are laid out from the last
        /// one added: menuStrip1 takes the top edge, Detailpanel sits below it, SyncDetailpanel
        /// below that, and pnlContent fills the rest. ProgressBarPanel, added first, stays on top
        /// of pnlContent, which is why it can show over the content. The title and version texts
        /// set here are replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            toolTip = new ToolTip(components);
            pictureBoxUserGuide = new PictureBox();
            ProcessingbackgroundWorker = new BackgroundWorker();
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            dashboardToolStripMenuItem = new ToolStripMenuItem();
            correctiveActionsToolStripMenuItem = new ToolStripMenuItem();
            itemInventoryToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripSeparator();
            jobInfoToolStripMenuItem = new ToolStripMenuItem();
            itemTypesToolStripMenuItem = new ToolStripMenuItem();
            inspectionPromptsToolStripMenuItem = new ToolStripMenuItem();
            Locations = new ToolStripMenuItem();
            standardTypesToolStripMenuItem = new ToolStripMenuItem();
            standardsToolStripMenuItem = new ToolStripMenuItem();
            zonesToolStripMenuItem = new ToolStripMenuItem();
            areasToolStripMenuItem = new ToolStripMenuItem();
            levelsToolStripMenuItem = new ToolStripMenuItem();
            primaryRetentionToolStripMenuItem = new ToolStripMenuItem();
            secondaryRetentionToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem2 = new ToolStripSeparator();
            serverSetupToolStripMenuItem = new ToolStripMenuItem();
            backupToolStripMenuItem = new ToolStripMenuItem();
            logOutToolStripMenuItem = new ToolStripMenuItem();
            testToolStripMenuItem = new ToolStripMenuItem();
            SyncDetailpanel = new Panel();
            lblBadge = new Label();
            notificationItemControl1 = new IxsaVo.Controls.NotificationItemControl();
            pictureBox1 = new PictureBox();
            chkAutoSyncEnabled = new CheckBox();
            btnDashboard = new Button();
            SyncedCorlabel = new Label();
            SyncedLabel = new Label();
            SyncButton = new Label();
            pnlContent = new Panel();
            LoadingProgressBar = new System.Windows.Forms.ProgressBar();
            Processinglabel = new Label();
            ProgressBarPanel = new Panel();
            JobNumberlabel = new Label();
            Clientlabel = new Label();
            RigLabel = new Label();
            Inspectorlabel = new Label();
            jobdatalabel = new Label();
            ClientDatalabel = new Label();
            Rigdatalabel = new Label();
            InspectorDatalabel = new Label();
            label1 = new Label();
            lblVersion = new Label();
            tableLayoutPanelTitleGuide = new TableLayoutPanel();
            DrillPipeInspectionTitleLabel = new Label();
            Fetchdatabtn = new Button();
            Detailpanel = new Panel();
            label2 = new Label();
            ((System.ComponentModel.ISupportInitialize)pictureBoxUserGuide).BeginInit();
            menuStrip1.SuspendLayout();
            SyncDetailpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ProgressBarPanel.SuspendLayout();
            tableLayoutPanelTitleGuide.SuspendLayout();
            Detailpanel.SuspendLayout();
            SuspendLayout();
            // 
            // toolTip
            // 
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 200;
            toolTip.ShowAlways = true;
            // 
            // pictureBoxUserGuide
            // 
            pictureBoxUserGuide.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBoxUserGuide.Cursor = Cursors.Hand;
            pictureBoxUserGuide.Image = Properties.Resources.information;
            pictureBoxUserGuide.Location = new Point(1189, 43);
            pictureBoxUserGuide.Margin = new Padding(3, 2, 3, 2);
            pictureBoxUserGuide.Name = "pictureBoxUserGuide";
            pictureBoxUserGuide.Size = new Size(32, 30);
            pictureBoxUserGuide.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxUserGuide.TabIndex = 39;
            pictureBoxUserGuide.TabStop = false;
            toolTip.SetToolTip(pictureBoxUserGuide, "User Guide");
            pictureBoxUserGuide.Click += new EventHandler(openPdf);
            // 
            // ProcessingbackgroundWorker
            // 
            this.ProcessingbackgroundWorker.WorkerReportsProgress = true;
            this.ProcessingbackgroundWorker.WorkerSupportsCancellation = true;
            this.ProcessingbackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ProcessingbackgroundWorker_DoWork);
            this.ProcessingbackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.ProcessingbackgroundWorker_ProgressChanged);
            this.ProcessingbackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.ProcessingbackgroundWorker_RunWorkerCompleted);
            // 
            // menuStrip1
            // 
            menuStrip1.ImageScalingSize = new Size(20, 20);
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new Padding(5, 2, 0, 2);
            menuStrip1.Size = new Size(1563, 30);
            menuStrip1.TabIndex = 21;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { dashboardToolStripMenuItem, correctiveActionsToolStripMenuItem, itemInventoryToolStripMenuItem, toolStripMenuItem1, jobInfoToolStripMenuItem, itemTypesToolStripMenuItem, inspectionPromptsToolStripMenuItem, Locations, standardTypesToolStripMenuItem, standardsToolStripMenuItem, zonesToolStripMenuItem, areasToolStripMenuItem, levelsToolStripMenuItem, primaryRetentionToolStripMenuItem, secondaryRetentionToolStripMenuItem, toolStripMenuItem2, serverSetupToolStripMenuItem, backupToolStripMenuItem, logOutToolStripMenuItem, testToolStripMenuItem });
            fileToolStripMenuItem.Image = IxsaVo.Properties.Resources.icons8_menu_30;
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(66, 26);
            fileToolStripMenuItem.Text = "File";
            // 
            // dashboardToolStripMenuItem
            // 
            dashboardToolStripMenuItem.Name = "dashboardToolStripMenuItem";
            dashboardToolStripMenuItem.Size = new Size(241, 26);
            dashboardToolStripMenuItem.Text = "Dashboard";
            dashboardToolStripMenuItem.Click += new EventHandler(dashboardToolStripMenuItem_Click);
            // 
            // correctiveActionsToolStripMenuItem
            // 
            correctiveActionsToolStripMenuItem.Name = "correctiveActionsToolStripMenuItem";
            correctiveActionsToolStripMenuItem.Size = new Size(241, 26);
            correctiveActionsToolStripMenuItem.Text = "Corrective Actions";
            correctiveActionsToolStripMenuItem.Click += new EventHandler(correctiveActionsToolStripMenuItem_Click);
            // 
            // itemInventoryToolStripMenuItem
            // 
            itemInventoryToolStripMenuItem.Name = "itemInventoryToolStripMenuItem";
            itemInventoryToolStripMenuItem.Size = new Size(241, 26);
            itemInventoryToolStripMenuItem.Text = "Item Inventory";
            itemInventoryToolStripMenuItem.Click += new EventHandler(itemInventoryToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(238, 6);
            // 
            // jobInfoToolStripMenuItem
            // 
            jobInfoToolStripMenuItem.Name = "jobInfoToolStripMenuItem";
            jobInfoToolStripMenuItem.Size = new Size(241, 26);
            jobInfoToolStripMenuItem.Text = "Job Info";
            jobInfoToolStripMenuItem.Click += new EventHandler(jobInfoToolStripMenuItem_Click);
            // 
            // itemTypesToolStripMenuItem
            // 
            itemTypesToolStripMenuItem.Name = "itemTypesToolStripMenuItem";
            itemTypesToolStripMenuItem.Size = new Size(241, 26);
            itemTypesToolStripMenuItem.Text = "Item Types && Checklist";
            itemTypesToolStripMenuItem.Click += new EventHandler(itemTypesToolStripMenuItem_Click);
            // 
            // inspectionPromptsToolStripMenuItem
            // 
            inspectionPromptsToolStripMenuItem.Name = "inspectionPromptsToolStripMenuItem";
            inspectionPromptsToolStripMenuItem.Size = new Size(241, 26);
            inspectionPromptsToolStripMenuItem.Text = "Inspection Prompts";
            inspectionPromptsToolStripMenuItem.Visible = false;
            inspectionPromptsToolStripMenuItem.Click += new EventHandler(inspectionPromptsToolStripMenuItem_Click);
            // 
            // Locations
            // 
            Locations.Name = "Locations";
            Locations.Size = new Size(241, 26);
            Locations.Text = "Locations";
            Locations.Click += new EventHandler(Locations_Click);
            // 
            // standardTypesToolStripMenuItem
            // 
            standardTypesToolStripMenuItem.Name = "standardTypesToolStripMenuItem";
            standardTypesToolStripMenuItem.Size = new Size(241, 26);
            standardTypesToolStripMenuItem.Text = "Standard Types";
            standardTypesToolStripMenuItem.Click += new EventHandler(standardTypesToolStripMenuItem_Click);
            // 
            // standardsToolStripMenuItem
            // 
            standardsToolStripMenuItem.Name = "standardsToolStripMenuItem";
            standardsToolStripMenuItem.Size = new Size(241, 26);
            standardsToolStripMenuItem.Text = "Standards";
            standardsToolStripMenuItem.Click += new EventHandler(standardsToolStripMenuItem_Click);
            // 
            // zonesToolStripMenuItem
            // 
            zonesToolStripMenuItem.Name = "zonesToolStripMenuItem";
            zonesToolStripMenuItem.Size = new Size(241, 26);
            zonesToolStripMenuItem.Text = "Zones";
            zonesToolStripMenuItem.Visible = false;
            zonesToolStripMenuItem.Click += new EventHandler(zonesToolStripMenuItem_Click);
            // 
            // areasToolStripMenuItem
            // 
            areasToolStripMenuItem.Name = "areasToolStripMenuItem";
            areasToolStripMenuItem.Size = new Size(241, 26);
            areasToolStripMenuItem.Text = "Areas";
            areasToolStripMenuItem.Visible = false;
            areasToolStripMenuItem.Click += new EventHandler(areasToolStripMenuItem_Click);
            // 
            // levelsToolStripMenuItem
            // 
            levelsToolStripMenuItem.Name = "levelsToolStripMenuItem";
            levelsToolStripMenuItem.Size = new Size(241, 26);
            levelsToolStripMenuItem.Text = "Levels";
            levelsToolStripMenuItem.Visible = false;
            levelsToolStripMenuItem.Click += new EventHandler(levelsToolStripMenuItem_Click);
            // 
            // primaryRetentionToolStripMenuItem
            // 
            primaryRetentionToolStripMenuItem.Name = "primaryRetentionToolStripMenuItem";
            primaryRetentionToolStripMenuItem.Size = new Size(241, 26);
            primaryRetentionToolStripMenuItem.Text = "Primary Retention";
            primaryRetentionToolStripMenuItem.Click += new EventHandler(primaryRetentionToolStripMenuItem_Click);
            // 
            // secondaryRetentionToolStripMenuItem
            // 
            secondaryRetentionToolStripMenuItem.Name = "secondaryRetentionToolStripMenuItem";
            secondaryRetentionToolStripMenuItem.Size = new Size(241, 26);
            secondaryRetentionToolStripMenuItem.Text = "Secondary Retention";
            secondaryRetentionToolStripMenuItem.Click += new EventHandler(secondaryRetentionToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            toolStripMenuItem2.Name = "toolStripMenuItem2";
            toolStripMenuItem2.Size = new Size(238, 6);
            // 
            // serverSetupToolStripMenuItem
            // 
            serverSetupToolStripMenuItem.Name = "serverSetupToolStripMenuItem";
            serverSetupToolStripMenuItem.Size = new Size(241, 26);
            serverSetupToolStripMenuItem.Text = "Server Setup";
            serverSetupToolStripMenuItem.Click += new EventHandler(serverSetupToolStripMenuItem_Click);
            // 
            // backupToolStripMenuItem
            // 
            backupToolStripMenuItem.Name = "backupToolStripMenuItem";
            backupToolStripMenuItem.Size = new Size(241, 26);
            backupToolStripMenuItem.Text = "Backup/Restore";
            backupToolStripMenuItem.Click += new EventHandler(backupToolStripMenuItem_Click);
            // 
            // logOutToolStripMenuItem
            // 
            logOutToolStripMenuItem.Name = "logOutToolStripMenuItem";
            logOutToolStripMenuItem.Size = new Size(241, 26);
            logOutToolStripMenuItem.Text = "Log Out";
            logOutToolStripMenuItem.Click += new EventHandler(logOutToolStripMenuItem_Click);
            // 
            // testToolStripMenuItem
            // 
            testToolStripMenuItem.Name = "testToolStripMenuItem";
            testToolStripMenuItem.Size = new Size(241, 26);
            testToolStripMenuItem.Text = "Test";
            testToolStripMenuItem.Visible = false;
            testToolStripMenuItem.Click += new EventHandler(testToolStripMenuItem_Click);
            // 
            // SyncDetailpanel
            // 
            SyncDetailpanel.BackColor = Color.FromArgb(205, 206, 207);
            SyncDetailpanel.Controls.Add(lblBadge);
            SyncDetailpanel.Controls.Add(notificationItemControl1);
            SyncDetailpanel.Controls.Add(pictureBox1);
            SyncDetailpanel.Controls.Add(chkAutoSyncEnabled);
            SyncDetailpanel.Controls.Add(btnDashboard);
            SyncDetailpanel.Controls.Add(SyncedCorlabel);
            SyncDetailpanel.Controls.Add(SyncedLabel);
            SyncDetailpanel.Controls.Add(SyncButton);
            SyncDetailpanel.Dock = DockStyle.Top;
            SyncDetailpanel.Location = new Point(0, 130);
            SyncDetailpanel.Margin = new Padding(4);
            SyncDetailpanel.Name = "SyncDetailpanel";
            SyncDetailpanel.Size = new Size(1563, 63);
            SyncDetailpanel.TabIndex = 35;
            // 
            // lblBadge
            // 
            lblBadge.AutoSize = true;
            lblBadge.Location = new Point(1156, 6);
            lblBadge.Name = "lblBadge";
            lblBadge.Size = new Size(44, 16);
            lblBadge.TabIndex = 10;
            lblBadge.Text = "label3";
            lblBadge.Visible = false;
            // 
            // notificationItemControl1
            // 
            notificationItemControl1.BackColor = Color.White;
            notificationItemControl1.BorderStyle = BorderStyle.FixedSingle;
            notificationItemControl1.Icon = (Image)resources.GetObject("notificationItemControl1.Icon");
            notificationItemControl1.Location = new Point(1244, 5);
            notificationItemControl1.Margin = new Padding(0, 0, 0, 5);
            notificationItemControl1.Message = "";
            notificationItemControl1.Name = "notificationItemControl1";
            notificationItemControl1.Padding = new Padding(11, 10, 11, 10);
            notificationItemControl1.Size = new Size(29, 24);
            notificationItemControl1.TabIndex = 9;
            notificationItemControl1.TimeText = "";
            notificationItemControl1.Title = "";
            notificationItemControl1.Visible = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.notification32;
            pictureBox1.Location = new Point(1189, 11);
            pictureBox1.Margin = new Padding(3, 2, 3, 2);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(53, 38);
            pictureBox1.TabIndex = 8;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // chkAutoSyncEnabled
            // 
            chkAutoSyncEnabled.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            chkAutoSyncEnabled.AutoSize = true;
            chkAutoSyncEnabled.Checked = true;
            chkAutoSyncEnabled.CheckState = CheckState.Checked;
            chkAutoSyncEnabled.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            chkAutoSyncEnabled.ForeColor = Color.FromArgb(29, 91, 137);
            chkAutoSyncEnabled.Location = new Point(1326, 11);
            chkAutoSyncEnabled.Margin = new Padding(4);
            chkAutoSyncEnabled.Name = "chkAutoSyncEnabled";
            chkAutoSyncEnabled.Size = new Size(130, 32);
            chkAutoSyncEnabled.TabIndex = 7;
            chkAutoSyncEnabled.Text = "Auto Sync";
            chkAutoSyncEnabled.UseVisualStyleBackColor = true;
            // 
            // btnDashboard
            // 
            btnDashboard.BackColor = Color.SteelBlue;
            btnDashboard.Cursor = Cursors.Hand;
            btnDashboard.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            btnDashboard.FlatAppearance.MouseOverBackColor = Color.FromArgb(29, 91, 137);
            btnDashboard.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            btnDashboard.ForeColor = Color.Transparent;
            btnDashboard.Location = new Point(9, 6);
            btnDashboard.Margin = new Padding(4);
            btnDashboard.Name = "btnDashboard";
            btnDashboard.RightToLeft = System.Windows.Forms.RightToLeft.No;
            btnDashboard.Size = new Size(173, 50);
            btnDashboard.TabIndex = 6;
            btnDashboard.Text = "Dashboard";
            btnDashboard.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            btnDashboard.UseVisualStyleBackColor = false;
            btnDashboard.Click += new EventHandler(btnDashboard_Click);
            // 
            // SyncedCorlabel
            // 
            SyncedCorlabel.AutoSize = true;
            SyncedCorlabel.Cursor = Cursors.Hand;
            SyncedCorlabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SyncedCorlabel.Location = new Point(240, 33);
            SyncedCorlabel.Name = "SyncedCorlabel";
            SyncedCorlabel.Size = new Size(152, 25);
            SyncedCorlabel.TabIndex = 5;
            SyncedCorlabel.Text = "SyncedCorlabel";
            SyncedCorlabel.TextChanged += new EventHandler(SyncedCorlabel_TextChanged);
            SyncedCorlabel.Click += new EventHandler(SyncedCorlabel_Click);
            // 
            // SyncedLabel
            // 
            SyncedLabel.AutoSize = true;
            SyncedLabel.Cursor = Cursors.Hand;
            SyncedLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            SyncedLabel.ForeColor = SystemColors.ControlText;
            SyncedLabel.Location = new Point(240, 5);
            SyncedLabel.Name = "SyncedLabel";
            SyncedLabel.Size = new Size(127, 25);
            SyncedLabel.TabIndex = 3;
            SyncedLabel.Text = "SyncedLabel";
            SyncedLabel.TextChanged += new EventHandler(SyncedLabel_TextChanged);
            SyncedLabel.Click += new EventHandler(SyncedLabel_Click);
            // 
            // SyncButton
            // 
            SyncButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SyncButton.AutoSize = true;
            SyncButton.Cursor = Cursors.Hand;
            SyncButton.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            SyncButton.ForeColor = Color.FromArgb(29, 91, 137);
            SyncButton.Location = new Point(1468, 11);
            SyncButton.Name = "SyncButton";
            SyncButton.Size = new Size(56, 28);
            SyncButton.TabIndex = 4;
            SyncButton.Text = "Sync";
            SyncButton.Click += new EventHandler(SyncButton_Click);
            // 
            // pnlContent
            // 
            pnlContent.AutoScroll = true;
            pnlContent.BackColor = Color.White;
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Location = new Point(0, 193);
            pnlContent.Margin = new Padding(4);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(1563, 446);
            pnlContent.TabIndex = 36;
            pnlContent.Paint += new PaintEventHandler(pnlContent_Paint);
            // 
            // LoadingProgressBar
            // 
            LoadingProgressBar.Location = new Point(8, 33);
            LoadingProgressBar.Margin = new Padding(4);
            LoadingProgressBar.Name = "LoadingProgressBar";
            LoadingProgressBar.Size = new Size(384, 28);
            LoadingProgressBar.TabIndex = 0;
            // 
            // Processinglabel
            // 
            Processinglabel.AutoSize = true;
            Processinglabel.Location = new Point(133, 10);
            Processinglabel.Margin = new Padding(4, 0, 4, 0);
            Processinglabel.Name = "Processinglabel";
            Processinglabel.Size = new Size(103, 16);
            Processinglabel.TabIndex = 1;
            Processinglabel.Text = "Processing...0%";
            // 
            // ProgressBarPanel
            // 
            ProgressBarPanel.Anchor = AnchorStyles.Top;
            ProgressBarPanel.BackColor = SystemColors.ButtonHighlight;
            ProgressBarPanel.BorderStyle = BorderStyle.FixedSingle;
            ProgressBarPanel.Controls.Add(Processinglabel);
            ProgressBarPanel.Controls.Add(LoadingProgressBar);
            ProgressBarPanel.Location = new Point(571, 267);
            ProgressBarPanel.Margin = new Padding(4);
            ProgressBarPanel.Name = "ProgressBarPanel";
            ProgressBarPanel.Size = new Size(399, 72);
            ProgressBarPanel.TabIndex = 19;
            ProgressBarPanel.Visible = false;
            // 
            // JobNumberlabel
            // 
            JobNumberlabel.AutoSize = true;
            JobNumberlabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            JobNumberlabel.ForeColor = SystemColors.HighlightText;
            JobNumberlabel.Location = new Point(371, 18);
            JobNumberlabel.Name = "JobNumberlabel";
            JobNumberlabel.Size = new Size(141, 26);
            JobNumberlabel.TabIndex = 17;
            JobNumberlabel.Text = "JobNumber:";
            // 
            // Clientlabel
            // 
            Clientlabel.AutoSize = true;
            Clientlabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Clientlabel.ForeColor = SystemColors.HighlightText;
            Clientlabel.Location = new Point(371, 63);
            Clientlabel.Name = "Clientlabel";
            Clientlabel.Size = new Size(144, 26);
            Clientlabel.TabIndex = 18;
            Clientlabel.Text = "ClientName:";
            // 
            // RigLabel
            // 
            RigLabel.AutoSize = true;
            RigLabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            RigLabel.ForeColor = SystemColors.HighlightText;
            RigLabel.Location = new Point(779, 16);
            RigLabel.Name = "RigLabel";
            RigLabel.Size = new Size(118, 26);
            RigLabel.TabIndex = 19;
            RigLabel.Text = "RigName:";
            // 
            // Inspectorlabel
            // 
            Inspectorlabel.AutoSize = true;
            Inspectorlabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            Inspectorlabel.ForeColor = SystemColors.HighlightText;
            Inspectorlabel.Location = new Point(779, 63);
            Inspectorlabel.Name = "Inspectorlabel";
            Inspectorlabel.Size = new Size(117, 26);
            Inspectorlabel.TabIndex = 20;
            Inspectorlabel.Text = "Inspector:";
            // 
            // jobdatalabel
            // 
            jobdatalabel.AutoSize = true;
            jobdatalabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            jobdatalabel.ForeColor = SystemColors.ControlLightLight;
            jobdatalabel.Location = new Point(515, 20);
            jobdatalabel.Margin = new Padding(4, 0, 4, 0);
            jobdatalabel.Name = "jobdatalabel";
            jobdatalabel.Size = new Size(0, 26);
            jobdatalabel.TabIndex = 21;
            // 
            // ClientDatalabel
            // 
            ClientDatalabel.AutoSize = true;
            ClientDatalabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ClientDatalabel.ForeColor = SystemColors.ButtonHighlight;
            ClientDatalabel.Location = new Point(515, 65);
            ClientDatalabel.Margin = new Padding(4, 0, 4, 0);
            ClientDatalabel.Name = "ClientDatalabel";
            ClientDatalabel.Size = new Size(0, 26);
            ClientDatalabel.TabIndex = 22;
            // 
            // Rigdatalabel
            // 
            Rigdatalabel.AutoSize = true;
            Rigdatalabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Rigdatalabel.ForeColor = SystemColors.ButtonHighlight;
            Rigdatalabel.Location = new Point(900, 20);
            Rigdatalabel.Margin = new Padding(4, 0, 4, 0);
            Rigdatalabel.Name = "Rigdatalabel";
            Rigdatalabel.Size = new Size(0, 26);
            Rigdatalabel.TabIndex = 23;
            // 
            // InspectorDatalabel
            // 
            InspectorDatalabel.AutoSize = true;
            InspectorDatalabel.Font = new Font("Microsoft Sans Serif", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            InspectorDatalabel.ForeColor = SystemColors.ButtonHighlight;
            InspectorDatalabel.Location = new Point(900, 65);
            InspectorDatalabel.Margin = new Padding(4, 0, 4, 0);
            InspectorDatalabel.Name = "InspectorDatalabel";
            InspectorDatalabel.Size = new Size(0, 26);
            InspectorDatalabel.TabIndex = 24;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.ForeColor = SystemColors.HighlightText;
            label1.Location = new Point(23, 62);
            label1.Name = "label1";
            label1.Size = new Size(79, 20);
            label1.TabIndex = 25;
            label1.Text = "Version:";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblVersion.ForeColor = SystemColors.ButtonHighlight;
            lblVersion.Location = new Point(109, 64);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(34, 20);
            lblVersion.TabIndex = 26;
            lblVersion.Text = "4.0";
            // 
            // tableLayoutPanelTitleGuide
            // 
            tableLayoutPanelTitleGuide.ColumnCount = 2;
            tableLayoutPanelTitleGuide.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 83.33334F));
            tableLayoutPanelTitleGuide.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
            tableLayoutPanelTitleGuide.Controls.Add(DrillPipeInspectionTitleLabel, 0, 0);
            tableLayoutPanelTitleGuide.Location = new Point(12, 16);
            tableLayoutPanelTitleGuide.Margin = new Padding(3, 2, 3, 2);
            tableLayoutPanelTitleGuide.Name = "tableLayoutPanelTitleGuide";
            tableLayoutPanelTitleGuide.RowCount = 1;
            tableLayoutPanelTitleGuide.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanelTitleGuide.Size = new Size(340, 43);
            tableLayoutPanelTitleGuide.TabIndex = 39;
            // 
            // DrillPipeInspectionTitleLabel
            // 
            DrillPipeInspectionTitleLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            DrillPipeInspectionTitleLabel.ForeColor = SystemColors.HighlightText;
            DrillPipeInspectionTitleLabel.Location = new Point(11, 5);
            DrillPipeInspectionTitleLabel.Margin = new Padding(11, 5, 3, 0);
            DrillPipeInspectionTitleLabel.Name = "DrillPipeInspectionTitleLabel";
            DrillPipeInspectionTitleLabel.Size = new Size(227, 30);
            DrillPipeInspectionTitleLabel.TabIndex = 2;
            DrillPipeInspectionTitleLabel.Text = "Solnolor DropsTrack";
            // 
            // Fetchdatabtn
            // 
            Fetchdatabtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Fetchdatabtn.BackColor = Color.SteelBlue;
            Fetchdatabtn.Cursor = Cursors.Hand;
            Fetchdatabtn.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            Fetchdatabtn.FlatAppearance.MouseOverBackColor = Color.FromArgb(29, 91, 137);
            Fetchdatabtn.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            Fetchdatabtn.ForeColor = Color.Transparent;
            Fetchdatabtn.Location = new Point(1380, 38);
            Fetchdatabtn.Margin = new Padding(4);
            Fetchdatabtn.Name = "Fetchdatabtn";
            Fetchdatabtn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            Fetchdatabtn.Size = new Size(148, 44);
            Fetchdatabtn.TabIndex = 40;
            Fetchdatabtn.Text = "Fetch Data";
            Fetchdatabtn.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            Fetchdatabtn.UseVisualStyleBackColor = false;
            Fetchdatabtn.Click += new EventHandler(Fetchdatabtn_Click);
            // 
            // Detailpanel
            // 
            Detailpanel.BackColor = Color.FromArgb(29, 91, 137);
            Detailpanel.Controls.Add(label2);
            Detailpanel.Controls.Add(pictureBoxUserGuide);
            Detailpanel.Controls.Add(Fetchdatabtn);
            Detailpanel.Controls.Add(tableLayoutPanelTitleGuide);
            Detailpanel.Controls.Add(lblVersion);
            Detailpanel.Controls.Add(label1);
            Detailpanel.Controls.Add(InspectorDatalabel);
            Detailpanel.Controls.Add(Rigdatalabel);
            Detailpanel.Controls.Add(ClientDatalabel);
            Detailpanel.Controls.Add(jobdatalabel);
            Detailpanel.Controls.Add(Inspectorlabel);
            Detailpanel.Controls.Add(RigLabel);
            Detailpanel.Controls.Add(Clientlabel);
            Detailpanel.Controls.Add(JobNumberlabel);
            Detailpanel.Dock = DockStyle.Top;
            Detailpanel.Location = new Point(0, 30);
            Detailpanel.Margin = new Padding(4);
            Detailpanel.Name = "Detailpanel";
            Detailpanel.Size = new Size(1563, 100);
            Detailpanel.TabIndex = 30;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.ForeColor = SystemColors.HighlightText;
            label2.Location = new Point(1228, 47);
            label2.Name = "label2";
            label2.Size = new Size(101, 22);
            label2.TabIndex = 41;
            label2.Text = "User Guide";
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1563, 639);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Controls.Add(ProgressBarPanel);
            Controls.Add(pnlContent);
            Controls.Add(SyncDetailpanel);
            Controls.Add(Detailpanel);
            Controls.Add(menuStrip1);
            IsMdiContainer = true;
            Margin = new Padding(3, 2, 3, 2);
            Name = "MainForm";
            Text = "Drops Track";
            WindowState = FormWindowState.Maximized;
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            Load += new EventHandler(MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)pictureBoxUserGuide).EndInit();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            SyncDetailpanel.ResumeLayout(false);
            SyncDetailpanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ProgressBarPanel.ResumeLayout(false);
            ProgressBarPanel.PerformLayout();
            tableLayoutPanelTitleGuide.ResumeLayout(false);
            Detailpanel.ResumeLayout(false);
            Detailpanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        /// <summary>
        /// Invoke waits until the UI thread has applied the change, so a worker caller continues
        /// only after the control is enabled or disabled.
        /// </summary>
        private static void InvokeEnableDisableControl(Control control, bool isEnabled)
        {
            if (control.InvokeRequired)
            {
                control.Invoke((MethodInvoker)delegate
                {
                    control.Enabled = isEnabled;
                });
            }
            else
            {
                control.Enabled = isEnabled;
            }
        }
        /// <summary>
        /// Menu entry that reuses the dashboard's inventory handler. The null sender and arguments
        /// are not read there.
        /// </summary>
        private void itemInventoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnItemInventoryClicked(null, null);
        }
        /// <summary>
        /// Shows a new LoginForm and hides this form rather than closing it.
        /// </summary>
        private void loginFomshow()
        {
            LoginForm form = new LoginForm();
            form.Show();
            this.Hide();
        }
        /// <summary>
        /// Logs out without asking when the count the status label reports as synced has reached
        /// the total number of inspection items, and asks first otherwise. For example, 8 of 10
        /// prompts, while 10 of 10 or 0 of 0 does not. Only inspection item counts are compared,
        /// not pictures or corrective actions. A backup is written before data is cleared on both
        /// paths.
        /// </summary>
        private void logOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Inspection_Items.GetInspectionItemsUnSyncCount() >= Inspection_Items.GetInspectionItemsCout())
            {
                CommonMethods.CreateUpdateBackup();
                ClearAllDataAndSession();
            }
            else
            {
                if (MessageBox.Show("Are you sure you want to Logout \n Note: All Offline entered data may not be available next time when you login as a superadmin so please sync data before logout.", "Alert", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    CommonMethods.CreateUpdateBackup();
                    ClearAllDataAndSession();
                }
            }

        }
        /// <summary>
        /// Intercepts only user-initiated closes; other close reasons pass through untouched. While
        /// the worker is busy the close is always cancelled, and cancellation may be requested
        /// first. RunWorkerCompleted then posts Close, which brings the user back here through the
        /// idle branch and its exit prompt.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
           if (e.CloseReason == CloseReason.UserClosing)
            {
               if (ProcessingbackgroundWorker.IsBusy)

                {
                    DialogResult confirmResult = MessageBox.Show(
                         "A process is still running.\n\n" +
                         "Do you want to cancel it safely and then close the application?",
                         "Cancel Running Process?",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Question);

                    if (confirmResult == DialogResult.Yes)
                    {
                        // Both flags are set before CancelAsync. The first makes
                        // RunWorkerCompleted call Close; the second marks that a cancellation is
                        // under way.
                        _closeAfterCancelRequested = true;
                        _isFetchCancellationInProgress = true;
                        // CancelAsync only sets CancellationPending. In the fetch branch
                        // ThrowIfFetchCancellationRequested checks it between steps, so the
                        // current API call or page finishes first. The sync, refresh and
                        // default-data branches do not check it and run to the end.
                        ProcessingbackgroundWorker.CancelAsync();

                        alert.NotificationAlert(
                            this,
                            "Information",
                            "Cancellation requested. The app will close after the current step stops safely.",
                            enumType.Info);
                    }

                    _blinkTimer?.Stop();
                    _blinkTimer?.Dispose();
                    // The close is cancelled even after Yes, because the worker must stop before
                    // the form can go.
                    e.Cancel = true;
                    return;

                }
                else
                {
                    if (MessageBox.Show("Are you sure you want to exit? After fetching data, please confirm that all images have been downloaded.", "Exit Program?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        _blinkTimer?.Stop();
                        _blinkTimer?.Dispose();
                        // Application.Exit closes all of the application's forms and ends the
                        // message loop, not just this window.
                        System.Windows.Forms.Application.Exit();
                    }
                    else
                    {

                        _blinkTimer?.Stop();
                        _blinkTimer?.Dispose();

                        e.Cancel = true;
                        return;
                    }
                }

            }
        }
        private void MainForm_Load(object sender, EventArgs e)
        {

            // The column check runs before anything else in Load queries the database.
            EnsureDBUpdatesRequired();

            notifPanel = new IxsaVo.Controls.NotificationPanel();
            this.Controls.Add(notifPanel);
            notifPanel.NotificationClicked += MsgClicked;

            // Job notifications from other inspectors; without a reachable hub the program goes on without them.
            CommonAppServices.InspJobsHub = new InspectionJobsHub();
            // Subscribing before Start means a message that arrives as soon as the connection
            // opens already has a handler. JobsHub_OnNotificationReceived moves it to the UI
            // thread.
            CommonAppServices.InspJobsHub.OnNotificationReceived += JobsHub_OnNotificationReceived;
            // Task.Run keeps the connection attempt off the UI thread, so Load carries on while it
            // runs.
            Task.Run(() => CommonAppServices.InspJobsHub.Start());


            // Program supplies PendingUpdateVersion. A non-empty value shows the banner with that
            // version and starts the blink timer.
            if (!string.IsNullOrEmpty(IxsaVo.Program.PendingUpdateVersion))
            {
                _updateMenuItem.Text = "⚠ You are using an OUTDATED VERSION | A new Version "
                    + IxsaVo.Program.PendingUpdateVersion + " of DROPS - Desktop is available. — Click to Update";
                _updateMenuItem.Visible = true;
                _blinkTimer.Start();
            }


            DrillPipeInspectionTitleLabel.Text = CommonMethods.APP_TITLE;
            lblVersion.Text = CommonMethods.APP_VERSION;
            // The title bar shows the application title followed by its version in square
            // brackets.
            this.Text = CommonMethods.APP_TITLE + " [" + CommonMethods.APP_VERSION + "]";

            // From here on the static count helpers write to the labels that are actually
            // displayed.
            syncItemlabel = SyncedLabel;
            syncCorlabel = SyncedCorlabel;

            // An empty session lookup means no session row exists yet. One is added for the
            // current user and the default-data download starts. menuStrip1 stays disabled until
            // RunWorkerCompleted.
            if (string.IsNullOrEmpty(_obj.IsAvailableLoginSession()))
            {
                _obj.AddLoginSession(GetLoginParameter.SystemUser);
                // DoWork picks its branch from these flags. IsDefaultData is true and the others
                // are false, so the default-data branch runs.
                ProgressBar.IsSync = false;
                ProgressBar.IsImportExcell = false;
                ProgressBar.IsExportExcell = false;
                ProgressBar.IsFetchData = false;
                ProgressBar.IsDefaultData = true;
                ProgressBar.IsRefreshData = false;
                menuStrip1.Enabled = false;
                ProgressBarPanel.Visible = true;
                System.Windows.Forms.Application.UseWaitCursor = true;
                if (ProcessingbackgroundWorker.IsBusy) { ProcessingbackgroundWorker.CancelAsync(); }
                ProcessingbackgroundWorker.RunWorkerAsync();
            }

            // Any one non-zero identifier counts as a fetched job here, while SyncButton_Click
            // requires all three.
            if (FetchDataParam.rigId > 0 || FetchDataParam.jobNo > 0 || FetchDataParam.clientId > 0)
            {
                // Each label takes five counts; the fifth is the number of downloaded pictures
                // appended to the text.
                SycnInspItemCountLabel(Inspection_Items.GetInspectionItemsUnSyncCount(), Inspection_Items.GetInspectionItemsCout(), Inspection_Item_Pictures.GetInspItemPicUnSyncCount(), Inspection_Item_Pictures.GetInspItemPicCount(), Inspection_Item_Pictures.GetDownLoadItemPicCount());
                SycnCorActionCountLabel(Corrective_Actions.GetCorActionsUnSyncCount(), Corrective_Actions.GetCorActionsCout(), Corrective_Actions_Pictures.GetCorActionsPicUnSyncCount(), Corrective_Actions_Pictures.GetCorActionsPicCout(), Inspection_Item_Pictures.GetDownLoadCAPicsCount());
                // Job, client, rig and inspector names come from the stored fetch detail row.
                FetchDetailLabel(_fetchDataParam.GetSelectFetchDetail());
            }
            else
            {
                // With no fetched job both labels show zeros and turn green, because 0 equals 0.
                SycnCorActionCountLabel(0, 0, 0, 0, 0);
                SycnInspItemCountLabel(0, 0, 0, 0, 0);
            }

            // The recovery prompt is posted with BeginInvoke so it runs after Load has returned.
            // If the worker is busy, as it is right after the default-data download starts above,
            // the prompt waits for RunWorkerCompleted through _pendingStartupFetchRecoveryPrompt.
            if (FetchDataParam.hasIncompleteFetchSession)
            {
                if (!ProcessingbackgroundWorker.IsBusy)
                {
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        PromptAndHandleIncompleteFetchOnLoad();
                    }));
                }
                else
                {
                    _pendingStartupFetchRecoveryPrompt = true;
                }
            }

            // Loads the dashboard into the content panel as the starting screen.
            btnDashboard_Click(null, null);

            // Startup resume for pending images after app restart.
            if (!FetchDataParam.hasIncompleteFetchSession &&
                !ProcessingbackgroundWorker.IsBusy &&
                !_isBackgroundImageDownloadRunning &&
                FetchDataParam.rigId > 0 &&
                FetchDataParam.jobNo > 0 &&
                FetchDataParam.clientId > 0)
            {
                // This needs all three identifiers, no incomplete fetch, an idle worker and no
                // download run. ResumePendingImageDownloadsIfAny(false) then works on the latest
                // session of this job that still has image work.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    ResumePendingImageDownloadsIfAny(false);
                }));
            }
        }
        /// <summary>
        /// Shows the clicked notification and lowers the unread count, stopping at zero and hiding
        /// the badge there. Notifications with a blank message are ignored and leave the count
        /// unchanged. The cast throws for any sender that is not a NotificationItemControl; a null
        /// sender passes the cast and is rejected by the check.
        /// </summary>
        private void MsgClicked(object sender, EventArgs e)
        {
            var ctrl = (IxsaVo.Controls.NotificationItemControl)sender;
            if (ctrl != null && !string.IsNullOrWhiteSpace(ctrl.Message))
            {
                MessageBox.Show($"Clicked:\n{ctrl.Title}\n{ctrl.Message}");
                // Example: with 2 unread, one click leaves 1 and the badge shows "1". A second
                // click leaves 0, hides the badge and sets its text to "0".
                unreadCount--;
                if (unreadCount <= 0)
                {
                    unreadCount = 0;
                    lblBadge.Visible = false;
                }
                lblBadge.Text = unreadCount.ToString();
            }
        }
        /// <summary>
        /// Adds an item to the panel and raises the unread badge. JobsHub_OnNotificationReceived
        /// calls it on the UI thread.
        /// </summary>
        public void AddNotification(string title, string message)
        {
            var item = new IxsaVo.Controls.NotificationItemControl();
            item.Title = title;
            item.Message = message;

            notifPanel.AddNotification(item);

            unreadCount++;
            lblBadge.Text = unreadCount.ToString();
            lblBadge.Visible = true;
        }

        /// <summary>
        /// Accepts either a plain path or a connection-string fragment. Removing "Data Source=" and
        /// every semicolon turns "Data Source=C:\Data\app.db;" into "C:\Data\app.db", and that
        /// file's directory is checked. If no allow rule gives Everyone write access, a Full
        /// Control allow rule for the world SID is added to the directory. Any failure, such as
        /// lacking the right to change the ACL, is shown in a message box rather than thrown.
        /// </summary>
        private void GrantAccess(string filePath)
        {

            try
            {

                filePath = filePath.Replace("Data Source=", "");
                filePath = filePath.Replace(";", "");
                FileInfo fileInfo = new FileInfo(filePath);
                DirectoryInfo dInfo = fileInfo.Directory;
                string dname = dInfo.FullName;
                bool exists = Directory.Exists(dname);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                // Rules are read with account names (NTAccount) so HasPermission can compare them
                // with the text "Everyone".
                AuthorizationRuleCollection rules = dSecurity.GetAccessRules(true, true, typeof(NTAccount));
                if (!HasPermission(rules, "Everyone", dname))
                {
                    // The rule is built from WellKnownSidType.WorldSid, not from a name.
                    // ObjectInherit and ContainerInherit extend it to files and subfolders, and
                    // NoPropagateInherit limits it to the directory's direct children.
                    dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
                    dInfo.SetAccessControl(dSecurity);
                    // The success message appears only when the rule was actually added, not when
                    // write access was already present.
                    MessageBox.Show("System Initialized Successfully");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to Grand Permission.\n" + ex.Message);
            }



        }
        /// <summary>
        /// Returns true at the first rule for the named account, compared case-insensitively, whose
        /// rights include WriteData and whose type is not Deny. A Deny rule for the account is
        /// skipped; it does not make the answer false. Each rule is cast to FileSystemAccessRule,
        /// the type a directory ACL returns.
        /// </summary>
        private bool HasPermission(AuthorizationRuleCollection rules, string accountName, string path)
        {
            bool hasAccess = false;
            foreach (AuthorizationRule rule in rules)
            {
                if (rule.IdentityReference.Value.Equals(accountName, StringComparison.CurrentCultureIgnoreCase))
                {
                    FileSystemAccessRule fileSystemRule = (FileSystemAccessRule)rule;
                    if ((fileSystemRule.FileSystemRights & FileSystemRights.WriteData) > 0)
                    {
                        if (fileSystemRule.AccessControlType != AccessControlType.Deny)
                        {
                            hasAccess = true;
                            break;
                        }
                    }
                }
            }
            return hasAccess;
        }
        /// <summary>
        /// Runs on the worker thread and chooses its work from the static ProgressBar flags. IsSync
        /// and IsRefreshData are each checked on their own, then IsDefaultData or, failing that,
        /// IsFetchData. Each branch counts its non-empty steps into noofactivities, divides 100 by
        /// that count and adds one share per step through UpdateProgressBar. Without internet
        /// nothing runs, an alert is shown and the run ends with neither error nor cancellation.
        /// </summary>
        private void ProcessingbackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            decimal percentage = 0.0m;
            decimal incrementPer = 0.0m;
            // Starts at 1 so the sync, refresh and default-data branches have one share to report
            // straight after the percentage is computed, before any step runs. The fetch branch
            // resets it to 0 and counts its own steps.
            int noofactivities = 1;
            bool hasInternet = InternetConnection.CheckForInternetConnection();
            if (hasInternet)
            {
                if (ProgressBar.IsSync)
                {
                    disableControl();
                    // Each kind of pending upload adds one activity when its count is above zero.
                    // For example, if only these first two counts are non-zero, that gives 1 + 2 =
                    // 3 activities and 33.3% per step.
                    noofactivities = (Inspection_Items.GetInspectionItemsUnSyncCount() > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (Inspection_Item_Pictures.GetInspItemPicUnSyncCount() > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (Corrective_Actions.GetCorActionsUnSyncCount() > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (Corrective_Actions_Pictures.GetCorActionsPicUnSyncCount() > 0) ? noofactivities + 1 : noofactivities;
                    // Pending deletions are read now but sent last, after all uploads.
                    List<Entity> unsyncdeleteInspectionsSqliteItem = _inspItems.GetUnsyncdeleteInspectionsSqliteItem();
                    noofactivities = (unsyncdeleteInspectionsSqliteItem.Count > 0) ? noofactivities + 1 : noofactivities;
                    List<Entity> unsyncdeleteCorrectiveActionsSqliteItem = _corActions.GetUnsyncdeleteCorrectiveActionsSqliteItem();
                    noofactivities = (unsyncdeleteCorrectiveActionsSqliteItem.Count > 0) ? noofactivities + 1 : noofactivities;
                    List<Entity> unsyncDeleteInspectionResultSqliteItem = _inspItems.GetUnsyncDeleteInspectionResultSqliteItem();
                    noofactivities = (unsyncDeleteInspectionResultSqliteItem.Count > 0) ? noofactivities + 1 : noofactivities;
                    List<RequestModel.InspectionZoneRequestModel> inspectionZones = IxsaVo.DAL.InspectionZones.GetUnSyncInspectionZones();
                    // Zones, areas and levels are sent before the remaining master lists are read.
                    if (inspectionZones.Count > 0)
                    {
                        new IxsaVo.DAL.InspectionZones().Sync(inspectionZones);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    List<RequestModel.InspectionAreaRequestModel> inspectionAreas = IxsaVo.DAL.InspectionAreas.GetUnSyncInspectionAreas();
                    if (inspectionAreas.Count > 0)
                    {
                        new IxsaVo.DAL.InspectionAreas().Sync(inspectionAreas);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    List<RequestModel.InspectionLevelRequestModel> inspectionLevels = IxsaVo.DAL.InspectionLevels.GetUnSyncInspectionLevels();
                    if (inspectionLevels.Count > 0)
                    {
                        new IxsaVo.DAL.InspectionLevels().Sync(inspectionLevels);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    List<RequestModel.PrimarySecuringRequestModel> primarySecurings = IxsaVo.DAL.PrimarySecuring.GetUnSyncPrimarySecuring();
                    List<RequestModel.PrimarySecuringRequestModel> secondarySecurings = IxsaVo.DAL.SecondarySecuring.GetUnSyncSecondarySecuring();
                    List<RequestModel.StandardTypeRequestModel> standardTypes = IxsaVo.DAL.StandardType.GetUnSyncStandardTypes();
                    List<RequestModel.ItemTypeRequestModel> itemTypes = IxsaVo.DAL.ItemType.GetUnSyncItemTypes();
                    noofactivities = (itemTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectionZones.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectionAreas.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectionLevels.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (primarySecurings.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (secondarySecurings.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (standardTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    // Example: 4 activities give 25.0. 7 activities give 100 / 7 = 14.2857,
                    // rounded to 14.3, so seven reports reach 100.1, which UpdateProgressBar
                    // reports as 100.
                    percentage = Math.Round((Convert.ToDecimal(100.0m) / noofactivities), 1);
                    incrementPer = UpdateProgressBar(percentage, incrementPer);
                    if (primarySecurings.Count > 0)
                    {
                        new IxsaVo.DAL.PrimarySecuring().Sync(primarySecurings);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (secondarySecurings.Count > 0)
                    {
                        new IxsaVo.DAL.SecondarySecuring().Sync(secondarySecurings);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (itemTypes.Count > 0)
                    {
                        new IxsaVo.DAL.ItemType().Sync(itemTypes);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    List<RequestModel.InspectionPromptRequestModel> inspectionPrompts = IxsaVo.DAL.InspectionPrompt.GetUnSyncInspectionPrompts();
                    if (inspectionPrompts.Count > 0)
                    {
                        // Prompts are sent without a progress report and are not counted among the
                        // activities.
                        new IxsaVo.DAL.InspectionPrompt().Sync(inspectionPrompts);
                    }
                    if (standardTypes.Count > 0)
                    {
                        new IxsaVo.DAL.StandardType().Sync(standardTypes);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    List<RequestModel.StandardRequestModel> standards = IxsaVo.DAL.Standard.GetUnSyncStandards();
                    noofactivities = (standards.Count > 0) ? noofactivities + 1 : noofactivities;
                    if (standards.Count > 0)
                    {
                        new IxsaVo.DAL.Standard().Sync(standards);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    // Inspection Items

                    List<Inspection_ItemsModel> inspectionItems = _inspItems.GetUnSyncInspectionItems();
                    if (inspectionItems.Count > 0)
                    {
                        // The item sync returns a session summary with success and failure counts
                        // and error details. Failures are shown in a warning box but do not stop
                        // the remaining uploads.
                        var session = _inspItems.Sync(inspectionItems);
                        if (session.HasFailures)
                        {
                            if (session.ErrorDetails != null && session.ErrorDetails.Count > 0)
                            {
                                string msg1 = session.IsFullFailure
                                    ? $"Inspection Items sync failed. {session.FailedCount} item(s) could not be synced.({session.DominantError} - ) ({session.DominantErrorMessage})"
                                    : $"Inspection Items sync partially completed.\n" +
                                      $"✔ {session.SuccessCount} succeeded\n" +
                                      $"✖ {session.FailedCount} failed ({session.DominantError} - ) ({session.DominantErrorMessage})";
                                MessageBox.Show(msg1, "Sync Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else if (session.LocalErrors != null && session.LocalErrors.Count > 0)
                            {
                                string msg1 = session.IsFullFailure
                                    ? $"Inspection Items sync failed. {session.FailedCount} item(s) could not be synced.({session.DominantError} - )  ({ session.LocalErrorMessage})"
                                    : $"Inspection Items sync partially completed.\n" +
                                      $"✔ {session.SuccessCount} succeeded\n" +
                                      $"✖ {session.FailedCount} failed ({session.DominantError} - ) ({session.LocalErrorMessage})";
                                MessageBox.Show(msg1, "Sync Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else
                            {
                                string msg = session.IsFullFailure
                                    ? $"Inspection Items sync failed. {session.FailedCount} item(s) could not be synced.({session.DominantError} - ) ({session.DominantError})"
                                    : $"Inspection Items sync partially completed.\n" +
                                      $"✔ {session.SuccessCount} succeeded\n" +
                                      $"✖ {session.FailedCount} failed ({session.DominantError} - ) ({session.DominantError})";
                                MessageBox.Show(msg, "Sync Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        // One share of progress for the items step, whatever the outcome.
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }

                    // Pictures

                    List<Inspection_Item_PicturesModel> inspectionItemPictures = _inspItemPic.GetUnSyncInspectionItemsPic();
                    if (inspectionItemPictures.Count > 0)
                    {
                        var session = new ImageSyncSessionResultModel();
                        session.TotalImages = inspectionItemPictures.Count;
                        // imageIncrement splits one activity share across the pictures. With 12
                        // pictures and 20% per activity, each picture advances about 1.67%.
                        decimal imageIncrement = percentage / inspectionItemPictures.Count;
                        int consecutiveFailures = 0;

                        do
                        {
                            // Take(5) copies the first five pictures still in the list. Every
                            // attempted picture is removed whether it succeeded or not, so each is
                            // tried at most twice per sync and the loop always ends.
                            List<Inspection_Item_PicturesModel> photos = inspectionItemPictures.Take(5).ToList();
                            int result = _inspItemPic.Sync(photos);

                            // A negative result marks the whole batch as failed, and each of its
                            // pictures is retried alone. A failed retry records
                            // LastConnectionError for the summary box.
                            if (result < 0)
                            {
                                consecutiveFailures++;
                                foreach (var pic in photos)
                                {
                                    result = _inspItemPic.Sync(new List<Inspection_Item_PicturesModel> { pic });
                                    if (result > 0)
                                    {
                                        session.RetrySuccessCount++;
                                        session.SuccessCount++;
                                        inspectionItemPictures.Remove(pic);
                                    }
                                    else
                                    {
                                        session.FailedCount++;
                                        session.Errors.Add(_inspItemPic.LastConnectionError);
                                        inspectionItemPictures.Remove(pic);
                                    }
                                    decimal imgInc = imageIncrement;
                                    incrementPer = UpdateProgressBar(imgInc, incrementPer);
                                }
                            }
                            else
                            {
                                // A non-negative result is the number uploaded. A batch that
                                // returns 3 for 5 pictures adds 3 × imageIncrement and removes all
                                // five from the working list; the other two are counted neither as
                                // successes nor as failures.
                                consecutiveFailures = 0;
                                int successCount = result;
                                session.SuccessCount += successCount;
                                decimal progressInc = imageIncrement * successCount;
                                incrementPer = UpdateProgressBar(progressInc, incrementPer);
                                foreach (var pic in photos)
                                {
                                    inspectionItemPictures.Remove(pic);
                                }
                            }

                        } while (inspectionItemPictures.Count > 0);

                        // The summary box is skipped when every picture succeeded; see
                        // ShowSyncSummaryMessage.
                        ShowSyncSummaryMessage(session);
                    }

                    // Inspection Results

                    List<Inspection_Results> inspectionResults = _inspectionResults.GetUnSyncInspectionResults();
                    if (inspectionResults.Count > 0)
                    {
                        // Results are uploaded without advancing the bar and without an activity
                        // of their own.
                        _inspectionResults.Sync(inspectionResults);
                    }

                    // Corrective Actions

                    List<Corrective_ActionsModel> correctiveActions = _corActions.GetUnSyncCorrectiveActions();
                    if (correctiveActions.Count > 0)
                    {
                        _corActions.Sync(correctiveActions);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }

                    // Corrective action pictures

                    List<Corrective_Actions_PicturesModel> correctiveActionPictures = _corActionsPic.GetUnSynCorrectiveActionPic();
                    if (correctiveActionPictures.Count > 0)
                    {
                        // Same five-at-a-time scheme as the item pictures, but with no session
                        // summary and no message.
                        decimal imageIncrement = percentage / correctiveActionPictures.Count;
                        do
                        {
                            List<Corrective_Actions_PicturesModel> photos = correctiveActionPictures.Take(5).ToList();
                            int result = _corActionsPic.Sync(photos);
                            if (result < 0)
                            {
                                // A corrective action picture that fails its single retry is still
                                // removed from the working list and stays unsynced locally.
                                foreach (var pic in photos)
                                {
                                    // Each picture of a failed batch gets one solo retry. Progress
                                    // advances by one picture's share either way.
                                    result = _corActionsPic.Sync(new List<Corrective_Actions_PicturesModel> { pic });
                                    if (result > 0)
                                        correctiveActionPictures.Remove(pic);
                                    else
                                        correctiveActionPictures.Remove(pic);
                                    decimal caInc = imageIncrement;
                                    incrementPer = UpdateProgressBar(caInc, incrementPer);
                                }
                            }
                            else
                            {
                                int successCount = result;
                                decimal progressInc = imageIncrement * successCount;
                                incrementPer = UpdateProgressBar(progressInc, incrementPer);
                                foreach (var pic in photos)
                                {
                                    correctiveActionPictures.Remove(pic);
                                }
                            }
                        } while (correctiveActionPictures.Count > 0);
                    }
                    //delete sync
                    if (unsyncdeleteInspectionsSqliteItem.Count > 0)
                    {
                        // Deletions are sent after all uploads: items first, then results, then
                        // corrective actions.
                        _inspItems.DeleteSync(unsyncdeleteInspectionsSqliteItem);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }

                    if (unsyncDeleteInspectionResultSqliteItem.Count > 0)
                    {
                        _inspectionResults.DeleteSync(unsyncDeleteInspectionResultSqliteItem);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (unsyncdeleteCorrectiveActionsSqliteItem.Count > 0)
                    {
                        _corActions.DeleteSync(unsyncdeleteCorrectiveActionsSqliteItem);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                }
                // Refresh downloads every master list first, then counts the non-empty ones and
                // writes each to SQLite with a success alert. Page 1 with size 10000 asks for each
                // whole list in one request. The job-scoped lists (job inspectors, zones, areas,
                // levels) are requested only when rig, job and client are all set; otherwise they
                // stay as empty response objects.
                if (ProgressBar.IsRefreshData)
                {
                    disableControl();
                    // Criticality and inspection conditions are written, but they are never
                    // counted as activities or reported as progress.
                    CriticalityListResponse criticalityLists = new Criticality().Fetch();

                    InspectionConditionListResponse inspectionConditionListResponse = new InspectionCondition().Fetch();
                    ClientsListResponse clientsListResponse = _client.GetClients(GetLoginParameter.UserId, 1, 10000, 0);
                    RigsListResponse rigsListResponse = _rig.GetRigs(GetLoginParameter.UserId, 1, 10000, 0);
                    JobsListResponse jobsListResponse = _Jobs.GetActiveJobs(GetLoginParameter.UserId, 1, 10000);
                    StandardTypesListResponse standardTypesListResponse = _standtype.GetStandardTypesForMobile(1, 10000, 0, null, "");
                    ItemTypesListResponse itemTypesListResponse = _ItemType.GetItemTypesForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "");
                    // The inspection prompt request here asks for the same page size as the
                    // default-data branch.
                    InspectionPromptsListResponse inspectionPromptsListResponse = _inspectionPrompt.GetInspectionPromptsForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "");
                    StandardsListResponse standardsListResponse = _stand.GetStandards(1, 10000, 0, null, "CreatedOn", "DESC");
                    PrimarySecuringlistResponse primarySecuringlistResponse = _primarySecuring.GetAllPrimarySecuringForMobile();
                    SecondarySecuringlistResponse secondarySecuringlistResponse = _secondarySecuring.GetAllPrimarySecuringForMobile();
                    SafetySecuringListResponse safetySecuringlistResponse = new SafetySecuring().GetAllSecuringForMobile();
                    InspectorList inspectorList = _inspector.GetInpectors(1, 0, 10000, "CreatedOn", "DESC", null);
                    JobInspectorList jobInspectorList = new JobInspectorList();
                    InspectionZonesListResponse inspectionZonesListResponse = new InspectionZonesListResponse();
                    InspectionAreaListResponse inspectionAreaListResponse = new InspectionAreaListResponse();
                    InspectionLevelsListResponse inspectionLevelsListResponse = new InspectionLevelsListResponse();
                    // Only in this case do the four job-scoped lists add activities.
                    if (FetchDataParam.rigId > 0 && FetchDataParam.jobNo > 0 && FetchDataParam.clientId > 0)
                    {
                        jobInspectorList = _Jobs.GetAllJobsInspector(FetchDataParam.rigId, FetchDataParam.jobNo);
                        inspectionZonesListResponse = _inspectionZones.GetInspectionZonesForMobile(FetchDataParam.rigId, 1, 10000, 0);
                        inspectionAreaListResponse = _inspectionAreas.GetInspectionAreasForMobile(FetchDataParam.rigId, 1, 10000, 0);
                        inspectionLevelsListResponse = _inspectionLevels.GetInspectionLevelsForMobile(FetchDataParam.rigId, 1, 10000, 0);
                        noofactivities = (jobInspectorList.JobInspList.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionZonesListResponse.InspectionZones.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionAreaListResponse.InspectionAreas.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionLevelsListResponse.InspectionLevels.Count > 0) ? noofactivities + 1 : noofactivities;
                    }
                    noofactivities = (clientsListResponse.Clients.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (rigsListResponse.Rigs.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (jobsListResponse.Jobs.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (standardTypesListResponse.StandardTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (itemTypesListResponse.ItemTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectionPromptsListResponse.InspectionPrompt.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (standardsListResponse.Standards.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectorList.inspectorList.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (primarySecuringlistResponse.primarySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (secondarySecuringlistResponse.secondarySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (safetySecuringlistResponse.SafetySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;

                    // Example: 9 non-empty lists plus the starting 1 make 10 activities. Each
                    // write then adds 10%, and the first report already shows 10%.
                    percentage = Math.Round((Convert.ToDecimal(100.0m) / noofactivities), 1);
                    incrementPer = UpdateProgressBar(percentage, incrementPer);
                    if (criticalityLists.CriticalityList != null && criticalityLists.CriticalityList.Count > 0)
                    {
                        new IxsaVo.DAL.Criticality().BulkInsertUpdate(criticalityLists.CriticalityList);
                        alert.NotificationAlert(this, "Success", criticalityLists.CriticalityList.Count + " criticality", enumType.Success);
                    }
                    if (inspectionConditionListResponse.InspecConditionsList.Count > 0)
                    {
                        new IxsaVo.DAL.InspectionCondition().BulkInsertUpdate(inspectionConditionListResponse.InspecConditionsList);
                        alert.NotificationAlert(this, "Success", inspectionConditionListResponse.InspecConditionsList.Count + " conditions", enumType.Success);
                    }
                    if (clientsListResponse.Clients.Count > 0)
                    {
                        _client.BulkInsertUpdateClientSqlite(clientsListResponse.Clients);
                        alert.NotificationAlert(this, "Success", clientsListResponse.Clients.Count + " clients", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (rigsListResponse.Rigs.Count > 0)
                    {
                        _rig.BulkInsertUpdateRigSqlite(rigsListResponse.Rigs);
                        alert.NotificationAlert(this, "Success", rigsListResponse.Rigs.Count + " Rigs", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (jobsListResponse.Jobs.Count > 0)
                    {
                        _Jobs.BulkInsertUpdateJobSqlite(jobsListResponse.Jobs);
                        alert.NotificationAlert(this, "Success", jobsListResponse.Jobs.Count + " Jobs", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (standardTypesListResponse.StandardTypes.Count > 0)
                    {
                        _standtype.BulkInsertUpdateStandardTypeSqlite(standardTypesListResponse.StandardTypes);
                        alert.NotificationAlert(this, "Success", standardTypesListResponse.StandardTypes.Count + " Standard Types", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (itemTypesListResponse.ItemTypes.Count > 0)
                    {
                        _ItemType.BulkInsertUpdateItemTypeSqlite(itemTypesListResponse.ItemTypes);
                        alert.NotificationAlert(this, "Success", itemTypesListResponse.ItemTypes.Count + " Item Types", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectionPromptsListResponse.InspectionPrompt.Count > 0)
                    {
                        _inspectionPrompt.BulkInsertionUpdateItemInspectionPromptSqlite(inspectionPromptsListResponse.InspectionPrompt);
                        alert.NotificationAlert(this, "Success", inspectionPromptsListResponse.InspectionPrompt.Count + " Inspection Prompt", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (standardsListResponse.Standards.Count > 0)
                    {
                        _stand.BulkInsertUpdateStandardSqlite(standardsListResponse.Standards);
                        alert.NotificationAlert(this, "Success", standardsListResponse.Standards.Count + " Standards", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectorList.inspectorList.Count > 0)
                    {
                        _inspector.BulkInsertUpdatenspectorSqlite(inspectorList.inspectorList);
                        alert.NotificationAlert(this, "Success", inspectorList.inspectorList.Count + " Inspectors", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (primarySecuringlistResponse.primarySecuringlist.Count > 0)
                    {
                        _primarySecuring.BulkInsertUpdatePrimarySecuringSqlite(primarySecuringlistResponse.primarySecuringlist);
                        alert.NotificationAlert(this, "Success", primarySecuringlistResponse.primarySecuringlist.Count + " Primary Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (secondarySecuringlistResponse.secondarySecuringlist.Count > 0)
                    {
                        _secondarySecuring.BulkInsertUpdateSecondarySecuringSqlite(secondarySecuringlistResponse.secondarySecuringlist);
                        alert.NotificationAlert(this, "Success", secondarySecuringlistResponse.secondarySecuringlist.Count + " Secondary Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (safetySecuringlistResponse.SafetySecuringlist.Count > 0)
                    {
                        new SafetySecuring().BulkInsertUpdateSqlite(safetySecuringlistResponse.SafetySecuringlist);
                        alert.NotificationAlert(this, "Success", safetySecuringlistResponse.SafetySecuringlist.Count + " Safety Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    // The null checks cover job-scoped responses that were only constructed, never
                    // fetched, when the job was not fully identified.
                    if (jobInspectorList.JobInspList != null && jobInspectorList.JobInspList.Count > 0)
                    {
                        _Jobs.BulkInsertUpdateJobInspectorSqlite(jobInspectorList.JobInspList);
                        alert.NotificationAlert(this, "Success", jobInspectorList.JobInspList.Count + " Job Inspectors", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectionZonesListResponse.InspectionZones != null && inspectionZonesListResponse.InspectionZones.Count > 0)
                    {
                        _inspectionZones.BulkInsertUpdateInspectionZonesSqlite(inspectionZonesListResponse.InspectionZones);
                        alert.NotificationAlert(this, "Success", inspectionZonesListResponse.InspectionZones.Count + " Inspection Zones", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }

                    if (inspectionAreaListResponse.InspectionAreas != null && inspectionAreaListResponse.InspectionAreas.Count > 0)
                    {
                        _inspectionAreas.BulkInsertUpdateInspectionAreasSqlite(inspectionAreaListResponse.InspectionAreas);
                        alert.NotificationAlert(this, "Success", inspectionAreaListResponse.InspectionAreas.Count + " Inspection Areas", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectionLevelsListResponse.InspectionLevels != null && inspectionLevelsListResponse.InspectionLevels.Count > 0)
                    {
                        _inspectionLevels.BulkInsertUpdateInspectionLevelsSqlite(inspectionLevelsListResponse.InspectionLevels);
                        alert.NotificationAlert(this, "Success", inspectionLevelsListResponse.InspectionLevels.Count + " Inspection Levels", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                }

                // Same pattern as refresh, but this branch also loads corrective action statuses
                // and organisation settings and never loads the job-scoped lists. Load selects it
                // when no login session row exists.
                if (ProgressBar.IsDefaultData) // default data
                {
                    disableControl();
                    CriticalityListResponse criticalityLists = new Criticality().Fetch();

                    InspectionConditionListResponse inspectionConditionListResponse = new InspectionCondition().Fetch();
                    // The organisation name and the logo URL the PDF report headers read.
                    new OrganizationSettingDAL().Fetch();
                    ClientsListResponse clientsListResponse = _client.GetClients(GetLoginParameter.UserId, 1, 10000, 0);
                    RigsListResponse rigsListResponse = _rig.GetRigs(GetLoginParameter.UserId, 1, 10000, 0);
                    JobsListResponse jobsListResponse = _Jobs.GetActiveJobs(GetLoginParameter.UserId, 1, 10000);
                    StandardTypesListResponse standardTypesListResponse = _standtype.GetStandardTypesForMobile(1, 10000, 0, null, "");
                    ItemTypesListResponse itemTypesListResponse = _ItemType.GetItemTypesForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "");
                    InspectionPromptsListResponse inspectionPromptsListResponse = _inspectionPrompt.GetInspectionPromptsForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "");
                    StandardsListResponse standardsListResponse = _stand.GetStandards(1, 10000, 0, null, "CreatedOn", "DESC");
                    // Corrective action statuses are loaded only in this branch, not during a
                    // refresh.
                    CorrectiveActionStatusListResponse correctiveActionStatusesListResponse = _correctiveActionStatus.GetCorrectiveActionStatus(1, 10000, 0);
                    PrimarySecuringlistResponse primarySecuringlistResponse = _primarySecuring.GetAllPrimarySecuringForMobile();
                    SecondarySecuringlistResponse secondarySecuringlistResponse = _secondarySecuring.GetAllPrimarySecuringForMobile();
                    SafetySecuringListResponse safetySecuringlistResponse = new SafetySecuring().GetAllSecuringForMobile();
                    InspectorList inspectorList = _inspector.GetInpectors(1, 0, 10000, "CreatedOn", "DESC", null);

                    // There are twelve possible activities here besides the starting 1. With every
                    // list non-empty that makes 13 and 7.7% per write, which reaches 100.1 and is
                    // reported as 100.
                    noofactivities = (clientsListResponse.Clients.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (rigsListResponse.Rigs.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (jobsListResponse.Jobs.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (standardTypesListResponse.StandardTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (itemTypesListResponse.ItemTypes.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectionPromptsListResponse.InspectionPrompt.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (standardsListResponse.Standards.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (correctiveActionStatusesListResponse.CorrectiveActionStatuses.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (inspectorList.inspectorList.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (primarySecuringlistResponse.primarySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (secondarySecuringlistResponse.secondarySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;
                    noofactivities = (safetySecuringlistResponse.SafetySecuringlist.Count > 0) ? noofactivities + 1 : noofactivities;

                    percentage = Math.Round((Convert.ToDecimal(100.0m) / noofactivities), 1);
                    incrementPer = UpdateProgressBar(percentage, incrementPer);
                    if (criticalityLists.CriticalityList != null && criticalityLists.CriticalityList.Count > 0)
                    {
                        new IxsaVo.DAL.Criticality().BulkInsertUpdate(criticalityLists.CriticalityList);
                        alert.NotificationAlert(this, "Success", criticalityLists.CriticalityList.Count + " criticality", enumType.Success);
                    }
                    if (inspectionConditionListResponse.InspecConditionsList.Count > 0)
                    {
                        new IxsaVo.DAL.InspectionCondition().BulkInsertUpdate(inspectionConditionListResponse.InspecConditionsList);
                        alert.NotificationAlert(this, "Success", inspectionConditionListResponse.InspecConditionsList.Count + " conditions", enumType.Success);
                    }
                    if (clientsListResponse.Clients.Count > 0)
                    {
                        _client.BulkInsertUpdateClientSqlite(clientsListResponse.Clients);
                        alert.NotificationAlert(this, "Success", clientsListResponse.Clients.Count + " clients", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (rigsListResponse.Rigs.Count > 0)
                    {
                        _rig.BulkInsertUpdateRigSqlite(rigsListResponse.Rigs);
                        alert.NotificationAlert(this, "Success", rigsListResponse.Rigs.Count + " Rigs", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (jobsListResponse.Jobs.Count > 0)
                    {
                        _Jobs.BulkInsertUpdateJobSqlite(jobsListResponse.Jobs);
                        alert.NotificationAlert(this, "Success", jobsListResponse.Jobs.Count + " Jobs", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (standardTypesListResponse.StandardTypes.Count > 0)
                    {
                        _standtype.BulkInsertUpdateStandardTypeSqlite(standardTypesListResponse.StandardTypes);
                        alert.NotificationAlert(this, "Success", standardTypesListResponse.StandardTypes.Count + " Standard Types", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (itemTypesListResponse.ItemTypes.Count > 0)
                    {
                        _ItemType.BulkInsertUpdateItemTypeSqlite(itemTypesListResponse.ItemTypes);
                        alert.NotificationAlert(this, "Success", itemTypesListResponse.ItemTypes.Count + " Item Types", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectionPromptsListResponse.InspectionPrompt.Count > 0)
                    {
                        _inspectionPrompt.BulkInsertionUpdateItemInspectionPromptSqlite(inspectionPromptsListResponse.InspectionPrompt);
                        alert.NotificationAlert(this, "Success", inspectionPromptsListResponse.InspectionPrompt.Count + " Inspection Prompt", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (standardsListResponse.Standards.Count > 0)
                    {
                        _stand.BulkInsertUpdateStandardSqlite(standardsListResponse.Standards);
                        alert.NotificationAlert(this, "Success", standardsListResponse.Standards.Count + " Standards", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (correctiveActionStatusesListResponse.CorrectiveActionStatuses.Count > 0)
                    {
                        _correctiveActionStatus.BulkInsertCorrectiveActionStatusSqlite(correctiveActionStatusesListResponse.CorrectiveActionStatuses);
                        alert.NotificationAlert(this, "Success", correctiveActionStatusesListResponse.CorrectiveActionStatuses.Count + " Corrective Action Status", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (inspectorList.inspectorList.Count > 0)
                    {
                        _inspector.BulkInsertUpdatenspectorSqlite(inspectorList.inspectorList);
                        alert.NotificationAlert(this, "Success", inspectorList.inspectorList.Count + " Inspectors", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (primarySecuringlistResponse.primarySecuringlist.Count > 0)
                    {
                        _primarySecuring.BulkInsertUpdatePrimarySecuringSqlite(primarySecuringlistResponse.primarySecuringlist);
                        alert.NotificationAlert(this, "Success", primarySecuringlistResponse.primarySecuringlist.Count + " Primary Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (safetySecuringlistResponse.SafetySecuringlist.Count > 0)
                    {
                        new SafetySecuring().BulkInsertUpdateSqlite(safetySecuringlistResponse.SafetySecuringlist);
                        alert.NotificationAlert(this, "Success", safetySecuringlistResponse.SafetySecuringlist.Count + " Safety Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                    if (secondarySecuringlistResponse.secondarySecuringlist.Count > 0)
                    {
                        _secondarySecuring.BulkInsertUpdateSecondarySecuringSqlite(secondarySecuringlistResponse.secondarySecuringlist);
                        alert.NotificationAlert(this, "Success", secondarySecuringlistResponse.secondarySecuringlist.Count + " Secondary Securing", enumType.Success);
                        incrementPer = UpdateProgressBar(percentage, incrementPer);
                    }
                }
                else if (ProgressBar.IsFetchData) // fetch data
                {
                    // These locals track where the fetch has got to. They are passed to every
                    // cancellation check, retry and session update, so a cancelled or failed run
                    // records its stage, current page, total pages and last completed page.
                    string currentStage = "Prepare";
                    int currentPage = 0;
                    int totalPagesForSession = 0;
                    int lastSuccessfulPage = 0;
                    // A resume needs both the request flag and an existing session id. startPage
                    // is the last page that completed in the earlier run.
                    bool resumeRequested = FetchDataParam.isResumeFetchRequested && FetchDataParam.fetchSessionId > 0;
                    int startPage = FetchDataParam.resumeFromPage;

                    try
                    {
                        disableControl();

                        // Marks the session InProgress at stage Prepare before any data is
                        // touched. With a session id of 0 no session row is written anywhere in
                        // this branch.
                        if (FetchDataParam.fetchSessionId > 0)
                        {
                            _fetchDataParam.UpdateFetchSession(
                                FetchDataParam.fetchSessionId,
                                "InProgress",
                                currentStage,
                                startPage,
                                totalPagesForSession,
                                startPage,
                                null,
                                false,
                                false,
                                false);
                        }

                        // A fresh fetch empties the job-scoped tables, the current image cache
                        // folder and the sync results, and zeroes both labels. A resume keeps the
                        // rows written by earlier pages.
                        if (!resumeRequested)
                        {
                            CommonMethods.DeleteCurrentFetchImageCacheFolder();
                            _corActionsPic.DeleteCorrectiveActionsPicturesToSqlite();
                            _corActions.DeleteCorrectiveActionsToSqlite();
                            _inspectionResults.DeleteInspectionResultsToSqlite();
                            _inspItemPic.DeleteInspectionItemPicturesToSqlite();
                            _inspItems.DeleteInspectionItemsToSqlite();
                            _inspectionLevels.DeleteInspectionLevelsToSqlite();
                            _inspectionAreas.DeleteInspectionAreasToSqlite();
                            _inspectionZones.DeleteInspectionZonesToSqlite();
                            _Jobs.DeleteJobInspectorToSqlite();
                            new SyncResult().ClearAll();
                            SycnCorActionCountLabel(0, 0, 0, 0, 0);
                            SycnInspItemCountLabel(0, 0, 0, 0, 0);
                        }
                        else
                        {
                            // startPage + 1 is the first page still needing work; for example, 3
                            // after a run that completed pages 1 and 2.
                            alert.NotificationAlert(this, "Information", $"Resuming fetch from page {startPage + 1}", enumType.Info);
                        }

                        currentStage = "Masters";
                        // Inspection items arrive in pages of 250 records.
                        int itemspageSize = 250;
                        int totalPages = 1;

                        ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);

                        // The four job-scoped lists and the first page of items each go through
                        // the retry wrapper. It never returns null and throws once its attempts
                        // are spent, which ends the run in the general catch below.
                        JobInspectorList jobInspectorList = ExecuteFetchApiWithRetry(
                            () => _Jobs.GetAllJobsInspector(FetchDataParam.rigId, FetchDataParam.jobNo),
                            "GetAllJobsInspector",
                            currentStage,
                            currentPage,
                            totalPagesForSession,
                            lastSuccessfulPage);

                        InspectionZonesListResponse inspectionZonesListResponse = ExecuteFetchApiWithRetry(
                            () => _inspectionZones.GetInspectionZonesForMobile(FetchDataParam.rigId, 1, 10000, 0),
                            "GetInspectionZonesForMobile",
                            currentStage,
                            currentPage,
                            totalPagesForSession,
                            lastSuccessfulPage);

                        InspectionAreaListResponse inspectionAreaListResponse = ExecuteFetchApiWithRetry(
                            () => _inspectionAreas.GetInspectionAreasForMobile(FetchDataParam.rigId, 1, 10000, 0),
                            "GetInspectionAreasForMobile",
                            currentStage,
                            currentPage,
                            totalPagesForSession,
                            lastSuccessfulPage);

                        InspectionLevelsListResponse inspectionLevelsListResponse = ExecuteFetchApiWithRetry(
                            () => _inspectionLevels.GetInspectionLevelsForMobile(FetchDataParam.rigId, 1, 10000, 0),
                            "GetInspectionLevelsForMobile",
                            currentStage,
                            currentPage,
                            totalPagesForSession,
                            lastSuccessfulPage);

                        // Page 1 is always requested, also on a resume, because its TotalRecords
                        // gives the page count.
                        BulkItems items = ExecuteFetchApiWithRetry(
                            () => _inspItems.GetItemsInBulk(FetchDataParam.rigId, FetchDataParam.jobNo, 1, itemspageSize),
                            "GetItemsInBulk page 1",
                            currentStage,
                            1,
                            totalPagesForSession,
                            lastSuccessfulPage);

                        if (items != null)
                        {
                            // Example: 600 records give Math.Ceiling(600 / 250) = 3 pages, and 250
                            // give 1. 0 records give 0 pages, though page 1 is still written below
                            // when not resuming.
                            totalPages = Convert.ToInt32(Math.Ceiling((decimal)items.TotalRecords / itemspageSize));
                            totalPagesForSession = totalPages;

                            if (FetchDataParam.fetchSessionId > 0)
                            {
                                // Stores the page total on the session as soon as it is known, so
                                // a later prompt can show "page x of y".
                                _fetchDataParam.UpdateFetchSession(
                                    FetchDataParam.fetchSessionId,
                                    "InProgress",
                                    currentStage,
                                    startPage,
                                    totalPagesForSession,
                                    startPage,
                                    null,
                                    false,
                                    false,
                                    false);
                            }
                        }

                        // A fresh run starts at page 1; a resume starts after the last completed
                        // page, and never below 1. Example: 3 pages and startPage 2 give
                        // firstPageToProcess 3 and remainingPagesCount 3 - 3 + 1 = 1. A resume
                        // with startPage 0 gives 1 and all 3 pages.
                        int firstPageToProcess = resumeRequested ? Math.Max(1, startPage + 1) : 1;
                        int remainingPagesCount = items != null ? Math.Max(0, totalPages - firstPageToProcess + 1) : 0;

                        // Reset to 0, unlike the other branches. The activities here are the
                        // non-empty job-scoped lists plus the pages still to write, and the floor
                        // of 1 avoids dividing by zero when nothing is left.
                        noofactivities = 0;
                        noofactivities = (jobInspectorList.JobInspList.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionZonesListResponse.InspectionZones.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionAreaListResponse.InspectionAreas.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (inspectionLevelsListResponse.InspectionLevels.Count > 0) ? noofactivities + 1 : noofactivities;
                        noofactivities = (remainingPagesCount > 0) ? noofactivities + remainingPagesCount : noofactivities;

                        if (noofactivities <= 0)
                        {
                            noofactivities = 1;
                        }

                        // Example: four non-empty lists and 3 pages make 7 activities, so each
                        // write adds 14.3%.
                        percentage = Math.Round((Convert.ToDecimal(100.0m) / noofactivities), 1);

                        // A cancellation check comes before each write, so a stop request takes
                        // effect between steps and never inside a bulk insert.
                        if (jobInspectorList.JobInspList.Count > 0)
                        {
                            ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                            _Jobs.BulkInsertUpdateJobInspectorSqlite(jobInspectorList.JobInspList);
                            incrementPer = UpdateProgressBar(percentage, incrementPer);
                        }

                        if (inspectionZonesListResponse.InspectionZones.Count > 0)
                        {
                            ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                            _inspectionZones.BulkInsertUpdateInspectionZonesSqlite(inspectionZonesListResponse.InspectionZones);
                            incrementPer = UpdateProgressBar(percentage, incrementPer);
                        }

                        if (inspectionAreaListResponse.InspectionAreas.Count > 0)
                        {
                            ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                            _inspectionAreas.BulkInsertUpdateInspectionAreasSqlite(inspectionAreaListResponse.InspectionAreas);
                            incrementPer = UpdateProgressBar(percentage, incrementPer);
                        }

                        if (inspectionLevelsListResponse.InspectionLevels.Count > 0)
                        {
                            ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                            _inspectionLevels.BulkInsertUpdateInspectionLevelsSqlite(inspectionLevelsListResponse.InspectionLevels);
                            incrementPer = UpdateProgressBar(percentage, incrementPer);
                        }

                        currentStage = "Pages";
                        // On a resume lastSuccessfulPage starts at the earlier run's value. A
                        // cancel before the next page completes therefore records that same page
                        // again.
                        lastSuccessfulPage = startPage;

                        if (items != null)
                        {
                            // Page 1 reuses the response already fetched above instead of
                            // requesting it again.
                            if (firstPageToProcess == 1)
                            {
                                currentPage = 1;
                                ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                                // BulkInspectionItem deletes the page's existing rows and inserts
                                // the new ones in one transaction. A page rewritten on resume
                                // therefore replaces its rows rather than duplicating them.
                                incrementPer = BulkInspectionItem(percentage, incrementPer, items);
                                lastSuccessfulPage = 1;

                                if (FetchDataParam.fetchSessionId > 0)
                                {
                                    _fetchDataParam.UpdateFetchSession(
                                        FetchDataParam.fetchSessionId,
                                        "InProgress",
                                        currentStage,
                                        currentPage,
                                        totalPagesForSession,
                                        lastSuccessfulPage,
                                        null,
                                        false,
                                        false,
                                        false);
                                }
                            }

                            // Pages 2 onward are fetched one at a time. The lambda runs inside
                            // ExecuteFetchApiWithRetry during the same iteration, so it reads the
                            // current value of page.
                            for (int page = Math.Max(2, firstPageToProcess); page <= totalPages; page++)
                            {
                                currentPage = page;
                                ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);

                                BulkItems pageItems = ExecuteFetchApiWithRetry(
                                    () => _inspItems.GetItemsInBulk(FetchDataParam.rigId, FetchDataParam.jobNo, page, itemspageSize),
                                    $"GetItemsInBulk page {page}",
                                    currentStage,
                                    currentPage,
                                    totalPagesForSession,
                                    lastSuccessfulPage);

                                // Checked again after the download, so a stop requested during a
                                // long request skips the write.
                                ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                                incrementPer = BulkInspectionItem(percentage, incrementPer, pageItems);

                                // The session row is updated after each page commits; a later
                                // resume reads this as LastSuccessfulPage.
                                lastSuccessfulPage = page;
                                if (FetchDataParam.fetchSessionId > 0)
                                {
                                    _fetchDataParam.UpdateFetchSession(
                                        FetchDataParam.fetchSessionId,
                                        "InProgress",
                                        currentStage,
                                        currentPage,
                                        totalPagesForSession,
                                        lastSuccessfulPage,
                                        null,
                                        false,
                                        false,
                                        false);
                                }
                            }

                            // A final check before the session is marked Completed, so a stop
                            // requested after the last page still records Cancelled.
                            ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);
                            currentStage = "Images";

                            if (FetchDataParam.fetchSessionId > 0)
                            {
                                // The session is marked Completed at stage Images, then picture
                                // downloads start on a background task. The worker does not wait
                                // for them.
                                _fetchDataParam.UpdateFetchSession(
                                    FetchDataParam.fetchSessionId,
                                    "Completed",
                                    currentStage,
                                    lastSuccessfulPage,
                                    totalPagesForSession,
                                    lastSuccessfulPage,
                                    null,
                                    true,
                                    false,
                                    true);

                                StartPendingImageDownloadsInBackground(FetchDataParam.fetchSessionId, false);
                            }

                            // Clearing these stops Load and RunWorkerCompleted from offering a
                            // recovery prompt for this job.
                            FetchDataParam.hasIncompleteFetchSession = false;
                            FetchDataParam.isResumeFetchRequested = false;
                            FetchDataParam.resumeFromPage = 0;

                            // The two count alerts are spaced 500 ms apart on the worker thread.
                            alert.NotificationAlert(this, "Success", Inspection_Items.GetInspectionItemsCout() + " Inspection Items", enumType.Success);
                            System.Threading.Thread.Sleep(500);
                            alert.NotificationAlert(this, "Success", Corrective_Actions.GetCorActionsCout() + " Corrective Action Pictures", enumType.Success);
                            System.Threading.Thread.Sleep(500);
                        }
                        else
                        {
                            if (FetchDataParam.fetchSessionId > 0)
                            {
                                _fetchDataParam.UpdateFetchSession(
                                    FetchDataParam.fetchSessionId,
                                    "Completed",
                                    currentStage,
                                    startPage,
                                    0,
                                    startPage,
                                    null,
                                    false,
                                    false,
                                    true);
                            }

                            FetchDataParam.hasIncompleteFetchSession = false;
                            FetchDataParam.isResumeFetchRequested = false;
                            FetchDataParam.resumeFromPage = 0;
                        }

                        // The closing message reads the pending and failed image counts after the
                        // download task has been started.
                        string finalMessage = BuildFetchCompletionMessage();

                        alert.NotificationAlert(
                            this,
                            "Success",
                            finalMessage,
                            enumType.Success);

                        if (FetchDataParam.fetchSessionId > 0)
                        {
                            // Writes one summary log line for the session.
                            LogCurrentFetchSummary("MainForm.ProcessingbackgroundWorker_DoWork", FetchDataParam.fetchSessionId);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // The session was already marked Cancelled by
                        // ThrowIfFetchCancellationRequested. Setting e.Cancel makes
                        // RunWorkerCompleted see Cancelled and show its cancelled alert.
                        FetchDataParam.hasIncompleteFetchSession = true;
                        e.Cancel = true;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is recorded as Failed with the stage, page and last
                        // completed page. It is then rethrown so RunWorkerCompleted receives it in
                        // e.Error.
                        if (FetchDataParam.fetchSessionId > 0)
                        {
                            _fetchDataParam.UpdateFetchSession(
                                FetchDataParam.fetchSessionId,
                                "Failed",
                                currentStage,
                                currentPage,
                                totalPagesForSession,
                                lastSuccessfulPage,
                                ex.Message);
                        }

                        FetchDataParam.hasIncompleteFetchSession = true;
                        throw;
                    }
                }
            }
            else
            {
                // Returning normally here means RunWorkerCompleted reports neither cancellation
                // nor error.
                alert.NotificationAlert(this, "Information", "No internet connection detected. The sync/fetch process requires an active internet connection to continue.", enumType.Info);
            }
        }
        private void ProcessingbackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. ProgressBar.Value throws outside its 0–100 range, so any
            // report above 100 is ignored.
            if (e.ProgressPercentage <= 100)
            {
                LoadingProgressBar.Value = e.ProgressPercentage;
                Processinglabel.Text = string.Format("Processing... {0}%", e.ProgressPercentage);
            }
        }
        /// <summary>
        /// Runs on the UI thread after every worker run, whether it finished, was cancelled or
        /// threw. It restores the controls and counts and reports cancellation or error. It then
        /// takes at most one follow-up action, in this priority order: close the form, show the
        /// deferred recovery prompt, or resume image downloads after a default-data or refresh run.
        /// </summary>
        private void ProcessingbackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            menuStrip1.Enabled = true;
            System.Windows.Forms.Application.UseWaitCursor = false;
            ProgressBarPanel.Visible = false;
            LoadingProgressBar.Value = 0;
            // SetSyncStatus recounts both labels from SQLite and refreshes the dashboard if it is
            // showing.
            SetSyncStatus();
            EnableControl();
           
            Processinglabel.Text = string.Format("Processing... {0}%", 0);
            if (e.Cancelled)
            {
                alert.NotificationAlert(this, "Information", "Processing cancelled.", enumType.Info);
            }
            else if (e.Error != null)
            {
                alert.NotificationAlert(this, "Error", $"Processing failed: {e.Error.Message}", enumType.Error);
            }


            if (_closeAfterCancelRequested)
            {
                _closeAfterCancelRequested = false;
                // Close is posted rather than called so it runs after this handler returns.
                // FormClosing then finds the worker idle and shows its exit prompt.
                BeginInvoke((MethodInvoker)(() =>
                {
                    Close();
                }));
            }
            else if (_pendingStartupFetchRecoveryPrompt)
            {
                _pendingStartupFetchRecoveryPrompt = false;
                // Posted for the same reason, so the recovery prompt appears after this handler
                // has finished restoring the UI.
                BeginInvoke((MethodInvoker)(() =>
                {
                    PromptAndHandleIncompleteFetchOnLoad();
                }));
            }
            else
            {
                // Fetch runs start their own downloads inside DoWork. Only default-data and
                // refresh runs resume pending images here, and only for a fully identified job.
                if (!_isBackgroundImageDownloadRunning &&
                    (ProgressBar.IsDefaultData || ProgressBar.IsRefreshData) &&
                    FetchDataParam.rigId > 0 &&
                    FetchDataParam.jobNo > 0 &&
                    FetchDataParam.clientId > 0)
                {
                    ResumePendingImageDownloadsIfAny(false);
                }

                _isFetchCancellationInProgress = false;
            }
        }
        /// <summary>
        /// Green when both counts match their totals; red with a prompt to sync otherwise. The
        /// downloaded-photo count is appended only when above zero. Example: (3, 3, 2, 2, 1) gives
        /// green "Synced Corrective Actions 3 out of 3, Pictures 2 out of 2 - (Photos downloaded: 1
        /// out of 2)". (2, 3, 2, 2, 0) gives red text ending with the sync prompt.
        /// </summary>
        public static void SycnCorActionCountLabel(int syncCout, int totalCount, int syncPic, int pictTotalCount, int downloadImageCount = 0)
        {
            // Text and color are set from any thread. Both are routed through Invoke when
            // needed.
            if (syncCout == totalCount && syncPic == pictTotalCount)
            {
                SynclableInvokeColor(syncCorlabel, Color.Green);

                string text =
                "Synced Corrective Actions "
                + syncCout + " out of " + totalCount
                + ", Pictures " + syncPic + " out of " + pictTotalCount;

                if (downloadImageCount > 0)
                {
                    text += " - (Photos downloaded: "
                         + downloadImageCount + " out of " + pictTotalCount + ")";
                }

                SynclableInvokeText(syncCorlabel, text);
            }
            else
            {
                SynclableInvokeColor(syncCorlabel, Color.Red);

                string text =
                "Synced Corrective Actions "
                + syncCout + " out of " + totalCount
                + ", Pictures " + syncPic + " out of " + pictTotalCount
                + ". Please click on “Sync” button";

                if (downloadImageCount > 0)
                {
                    text += " - (Photos downloaded: "
                         + downloadImageCount + " out of " + pictTotalCount + ")";
                }

                SynclableInvokeText(syncCorlabel, text);
            }
        }
        /// <summary>
        /// Same rules as SycnCorActionCountLabel, applied to the inspection item label. For
        /// example, (0, 0, 0, 0, 0) gives green text with all zeros, which is what Load shows when
        /// no job has been fetched.
        /// </summary>
        public static void SycnInspItemCountLabel(int syncCout, int totalCount, int syncPic, int pictTotalCount, int downloadImageCount = 0)
        {
            if (syncCout == totalCount && syncPic == pictTotalCount)
            {
                SynclableInvokeColor(syncItemlabel, Color.Green);
                string text = $"Synced Inspection Items {syncCout} out of {totalCount}, " +
                              $"Pictures {syncPic} out of {pictTotalCount}";

                if (downloadImageCount > 0)
                {
                    text += $" - (Photos downloaded: {downloadImageCount} out of {pictTotalCount})";
                }

                SynclableInvokeText(syncItemlabel, text);
            }
            else
            {
                SynclableInvokeColor(syncItemlabel, Color.Red);
                string text = $"Synced Inspection Items {syncCout} out of {totalCount}, " +
                              $"Pictures {syncPic} out of {pictTotalCount}. Please click on “Sync” button";

                if (downloadImageCount > 0)
                {
                    text += $" - (Photos downloaded: {downloadImageCount} out of {pictTotalCount})";
                }

                SynclableInvokeText(syncItemlabel, text);
            }
        }
        /// <summary>
        /// Starts an upload run only when there is internet and all three identifiers are set. The
        /// Sync label stays disabled until EnableControl in RunWorkerCompleted turns it back on.
        /// </summary>
        private void SyncButton_Click(object sender, EventArgs e)
        {
            bool hasInternet = InternetConnection.CheckForInternetConnection();
            if (hasInternet)
            {
                if (FetchDataParam.clientId > 0 && FetchDataParam.rigId > 0 && FetchDataParam.jobNo > 0)
                {

                    if (ProcessingbackgroundWorker.IsBusy) { ProcessingbackgroundWorker.CancelAsync(); }
                    ProgressBar.IsSync = true;
                    ProgressBar.IsImportExcell = false;
                    ProgressBar.IsExportExcell = false;
                    ProgressBar.IsFetchData = false;
                    ProgressBar.IsRefreshData = false;
                    // The progress panel becomes visible here; RunWorkerCompleted hides it and
                    // resets the bar to 0.
                    ProgressBarPanel.Visible = true;
                    SyncButton.Enabled = false;
                    ProcessingbackgroundWorker.RunWorkerAsync();

                }
                else
                {
                    alert.NotificationAlert(this, "Information", "Please fetch the Records.", enumType.Info);
                }
            }
            else
            {
                alert.NotificationAlert(this, "Information", "Please Connect Your System Internet Connection.", enumType.Info);
            }
        }
        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has set the text, so a worker
        /// caller sees the label updated on return.
        /// </summary>
        private static void SynclableInvokeText(Control label, string txt)
        {
            if (label.InvokeRequired)
            {
                label.Invoke((MethodInvoker)delegate
                {
                    label.Text = txt;
                });
            }
            else
            {
                label.Text = txt;
            }
        }
        /// <summary>
        /// Colour counterpart of SynclableInvokeText, with the same blocking Invoke.
        /// </summary>
        private static void SynclableInvokeColor(Control label, Color color)
        {
            if (label.InvokeRequired)
            {
                label.Invoke((MethodInvoker)delegate
                {
                    label.ForeColor = color;
                });
            }
            else
            {
                label.ForeColor = color;
            }
        }
        /// <summary>
        /// Runs when the fetch dialog confirms a job; with rig, job and client all set it chooses a
        /// fetch session and starts the worker in fetch mode, otherwise it does nothing. An
        /// incomplete session for the same job offers resume (reuse its id and continue after its
        /// last successful page), restart (new session) or cancel. With no incomplete session, a
        /// new one is created. A session id of zero or less from CreateFetchSession aborts with an
        /// error box.
        /// </summary>
        private void UpdateFetchDataEventHandler(object sender, UpdateEventArgs ars)
        {
            if (FetchDataParam.rigId > 0 && FetchDataParam.jobNo > 0 && FetchDataParam.clientId > 0)
            {
                if (ProcessingbackgroundWorker.IsBusy) { ProcessingbackgroundWorker.CancelAsync(); }

                // Resume state is cleared first, so only an explicit Yes below can set it again.
                FetchDataParam.isResumeFetchRequested = false;
                FetchDataParam.resumeFromPage = 0;

                FetchSessionInfo latestIncompleteSession =
                    _fetchDataParam.GetLatestIncompleteFetchSessionForCurrentFetch();

                if (latestIncompleteSession != null)
                {
                    string prompt =
                        "An incomplete fetch already exists for this rig/job.\n\n" +
                        "Stage: " + latestIncompleteSession.Stage + "\n" +
                        "Last successful page: " + latestIncompleteSession.LastSuccessfulPage + " of " + latestIncompleteSession.TotalPages + "\n\n" +
                        "Yes = Resume\n" +
                        "No = Restart from beginning\n" +
                        "Cancel = Do nothing";

                    DialogResult result = MessageBox.Show(
                        prompt,
                        "Resume Fetch",
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);

                    // Cancel leaves the resume flags cleared and fetchSessionId unchanged, and
                    // starts nothing.
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }

                    if (result == DialogResult.Yes)
                    {
                        FetchDataParam.fetchSessionId = latestIncompleteSession.SessionId;
                        FetchDataParam.hasIncompleteFetchSession = true;
                        FetchDataParam.isResumeFetchRequested = true;
                        // Example: a session stopped after page 4 of 9 resumes with resumeFromPage
                        // 4, so DoWork begins at page 5.
                        FetchDataParam.resumeFromPage = latestIncompleteSession.LastSuccessfulPage;
                    }
                    else
                    {
                        // No means restart: a new session row is created and the earlier
                        // incomplete one is left as it is.
                        FetchDataParam.fetchSessionId = _fetchDataParam.CreateFetchSession(
                            FetchDataParam.rigId,
                            FetchDataParam.jobNo,
                            FetchDataParam.clientId);

                        if (FetchDataParam.fetchSessionId <= 0)
                        {
                            MessageBox.Show(
                                "Fetch session could not be created. Please check errlogs.txt",
                                "Fetch Session Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            return;
                        }

                        FetchDataParam.hasIncompleteFetchSession = false;
                        FetchDataParam.isResumeFetchRequested = false;
                        FetchDataParam.resumeFromPage = 0;
                    }
                }
                else
                {
                    FetchDataParam.fetchSessionId = _fetchDataParam.CreateFetchSession(
                        FetchDataParam.rigId,
                        FetchDataParam.jobNo,
                        FetchDataParam.clientId);

                    if (FetchDataParam.fetchSessionId <= 0)
                    {
                        MessageBox.Show(
                            "Fetch session could not be created. Please check errlogs.txt",
                            "Fetch Session Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }

                    FetchDataParam.hasIncompleteFetchSession = false;
                }

                ProgressBar.IsSync = false;
                ProgressBar.IsImportExcell = false;
                ProgressBar.IsExportExcell = false;
                ProgressBar.IsFetchData = true;
                // IsDefaultData is set false so that DoWork's else-if reaches the fetch branch.
                ProgressBar.IsDefaultData = false;
                menuStrip1.Enabled = false;
                ProgressBarPanel.Visible = true;
                System.Windows.Forms.Application.UseWaitCursor = true;
                ProcessingbackgroundWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// To update progress bar
        /// </summary>
        /// <param name="percentage"></param>
        /// <param name="IncrementPer"></param>
        /// <returns></returns>
        private decimal UpdateProgressBar(decimal percentage, decimal IncrementPer)
        {
            // Adds a share below 100 to the running total, sets the total to 100 for a share of
            // exactly 100, and leaves it unchanged for larger shares. Example: shares of 14.3 give
            // totals of 14.3, 28.6, …, 100.1, reported as 14, 28, …, 100.
            if (percentage < new decimal(100))
            {
                IncrementPer += percentage;
            }
            else if (percentage == new decimal(100))
            {
                // A share of exactly 100 comes from a single activity; setting rather than adding
                // keeps repeated reports at 100.
                IncrementPer = new decimal(100);
            }

            // ReportProgress is allowed because WorkerReportsProgress is set in
            // InitializeComponent, and it raises ProgressChanged on the UI thread. The int cast
            // drops the fraction, so 99.9 shows as 99.
            ProcessingbackgroundWorker.ReportProgress((int)IncrementPer);
            return IncrementPer;
        }
        private void UpdateRefreshDataEventHandler(object sender, UpdateEventArgs ars)
        {
            // Starts a refresh run. IsRefreshData true with IsDefaultData and IsFetchData false
            // makes DoWork run only the refresh branch.
            if (ProcessingbackgroundWorker.IsBusy) { ProcessingbackgroundWorker.CancelAsync(); }
            ProgressBar.IsSync = false;
            ProgressBar.IsImportExcell = false;
            ProgressBar.IsExportExcell = false;
            ProgressBar.IsFetchData = false;
            ProgressBar.IsRefreshData = true;
            ProgressBar.IsDefaultData = false;
            menuStrip1.Enabled = false;
            ProgressBarPanel.Visible = true;
            System.Windows.Forms.Application.UseWaitCursor = true;
            ProcessingbackgroundWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Insert inspection Items
        /// </summary>
        /// <param name="percentage"></param>
        /// <param name="incrementPer"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        private decimal BulkInspectionItem(decimal percentage, decimal incrementPer, BulkItems items)
        {
            // Writes one fetched page in a single SQLite transaction: existing rows for the page's
            // IDs are deleted, then the items, results, corrective actions and both picture lists
            // are inserted. If any step throws, the transaction is disposed without a commit and
            // rolls back, and the error is logged and rethrown to DoWork's catch. Callers pass
            // non-null pages only; later pages come from ExecuteFetchApiWithRetry, which never
            // returns null.
            try
            {
                using (SQLiteConnection connection = Connections.GetSqliteConnection())
                {
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        // Deleting first means a page can be written twice with the same result; a
                        // page rewritten on resume replaces its rows instead of adding duplicates.
                        DeleteExistingPageData(items, connection, transaction);

                        // Each list is inserted only when present and non-empty, on the same
                        // connection and transaction.
                        if (items.InspectionItems != null && items.InspectionItems.Count > 0)
                        {
                            _inspItems.BulkInsertInspectionItemsSqlite(items.InspectionItems, connection, transaction);
                        }

                        if (items.InspectionResults != null && items.InspectionResults.Count > 0)
                        {
                            _inspectionResults.BulkInsertInspectionResultsSqlite(items.InspectionResults, connection, transaction);
                        }

                        if (items.CorrectiveActions != null && items.CorrectiveActions.Count > 0)
                        {
                            _corActions.BulkInsertCorrectiveActionsSqlite(items.CorrectiveActions, connection, transaction);
                        }

                        if (items.Inspection_Item_Pictures != null && items.Inspection_Item_Pictures.Count > 0)
                        {
                            _inspItemPic.BulkInsertInspectionItemPicturesSqlite(items.Inspection_Item_Pictures, connection, transaction);
                        }

                        if (items.CorrectiveActionPictures != null && items.CorrectiveActionPictures.Count > 0)
                        {
                            _corActionsPic.BulkInsertCorrectiveActionsPicturesSqlite(items.CorrectiveActionPictures, connection, transaction);
                        }

                        // Other connections see none of this page until the commit.
                        transaction.Commit();
                    }
                }

                // Labels and progress are updated only after the commit, from the worker thread
                // through the Invoke helpers.
                FetchDetailLabel(_fetchDataParam.GetSelectFetchDetail());
                SycnInspItemCountLabel(Inspection_Items.GetInspectionItemsUnSyncCount(), Inspection_Items.GetInspectionItemsCout(), Inspection_Item_Pictures.GetInspItemPicUnSyncCount(), Inspection_Item_Pictures.GetInspItemPicCount(), Inspection_Item_Pictures.GetDownLoadItemPicCount());
                SycnCorActionCountLabel(Corrective_Actions.GetCorActionsUnSyncCount(), Corrective_Actions.GetCorActionsCout(), Corrective_Actions_Pictures.GetCorActionsPicUnSyncCount(), Corrective_Actions_Pictures.GetCorActionsPicCout(), Inspection_Item_Pictures.GetDownLoadCAPicsCount());
                incrementPer = UpdateProgressBar(percentage, incrementPer);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "MainForm.BulkInspectionItem(Transaction)");
                throw;
            }

            return incrementPer;
        }
        private void MarkCurrentFetchSessionCancelled(string currentStage, int currentPage, int totalPagesForSession, int lastSuccessfulPage, string reason)
        {
            // Records the session as Cancelled with the stage and page numbers current at the
            // request, and flags an incomplete fetch so a recovery prompt can offer resume. Any
            // error is logged and swallowed, so the caller still throws its
            // OperationCanceledException.
            try
            {
                if (FetchDataParam.fetchSessionId > 0)
                {
                    _fetchDataParam.UpdateFetchSession(
                        FetchDataParam.fetchSessionId,
                        "Cancelled",
                        currentStage,
                        currentPage,
                        totalPagesForSession,
                        lastSuccessfulPage,
                        reason,
                        null,
                        null,
                        false);
                }

                FetchDataParam.hasIncompleteFetchSession = true;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "MainForm.MarkCurrentFetchSessionCancelled");
            }
        }
        private void ThrowIfFetchCancellationRequested(string currentStage, int currentPage, int totalPagesForSession, int lastSuccessfulPage)
        {
            // The IsFetchData test limits this to fetch runs. When a stop is pending it marks the
            // session cancelled and throws OperationCanceledException, which DoWork catches to end
            // the run as cancelled.
            if (ProgressBar.IsFetchData && ProcessingbackgroundWorker.CancellationPending)
            {
                _isFetchCancellationInProgress = true;
                MarkCurrentFetchSessionCancelled(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage, "Fetch cancelled by user.");
                throw new OperationCanceledException("Fetch cancelled by user.");
            }
        }
        /// <summary>
        /// Calls apiCall up to retryCount times (3 by default), treating a null result as a
        /// failure, and logs each failure with its stage and page. It sleeps attempt × 1500 ms
        /// between attempts, so 1.5 s after the first and 3 s after the second, with no wait after
        /// the last. It then throws with the last error as the inner exception. Cancellation is
        /// checked before every attempt and passes straight through without retry.
        /// </summary>
        private T ExecuteFetchApiWithRetry<T>(
            Func<T> apiCall,
            string actionName,
            string currentStage,
            int currentPage,
            int totalPagesForSession,
            int lastSuccessfulPage,
            int retryCount = 3)
        {
            Exception lastException = null;

            for (int attempt = 1; attempt <= retryCount; attempt++)
            {
                ThrowIfFetchCancellationRequested(currentStage, currentPage, totalPagesForSession, lastSuccessfulPage);

                try
                {
                    T result = apiCall();

                    if (result == null)
                    {
                        throw new Exception($"{actionName} returned null.");
                    }

                    return result;
                }
                catch (OperationCanceledException)
                {
                    // Rethrown ahead of the general catch, so a cancellation is neither retried
                    // nor logged as an API error.
                    throw;
                }
                catch (Exception ex)
                {
                    lastException = ex;

                    CommonMethods.LogError(
                        $"Attempt={attempt}, Action={actionName}, Stage={currentStage}, Page={currentPage}, Error={ex.Message}",
                        "MainForm.ExecuteFetchApiWithRetry");

                    if (attempt < retryCount)
                    {
                        System.Threading.Thread.Sleep(attempt * 1500);
                    }
                }
            }

            // Example: three failed attempts take about 4.5 s of sleep in total before this
            // exception is thrown.
            throw new Exception($"{actionName} failed after retries.", lastException);
        }
        private void LogCurrentFetchSummary(string source, int sessionId)
        {
            // Writes one log line with the session's status, stage, page progress and pending and
            // failed image counts. It returns quietly for a non-positive id or an unknown session,
            // and logs its own errors instead of throwing them, so calling it at the end of DoWork
            // cannot turn a finished fetch into a failed one.
            try
            {
                if (sessionId <= 0)
                    return;

                FetchSessionInfo session = _fetchDataParam.GetFetchSessionById(sessionId);
                if (session == null)
                    return;

                int pendingItems = _inspItemPic.GetPendingImageDownloads().Count;
                int pendingCAPics = _corActionsPic.GetPendingImageDownloads().Count;
                int failedItems = _inspItemPic.GetFailedImageDownloadCount();
                int failedCAPics = _corActionsPic.GetFailedImageDownloadCount();

                CommonMethods.LogDetail(
                    $"FetchSummary | SessionId={session.SessionId} | Status={session.Status} | Stage={session.Stage} | Pages={session.LastSuccessfulPage}/{session.TotalPages} | ImageStarted={session.IsImageDownloadStarted} | ImageCompleted={session.IsImageDownloadCompleted} | PendingItemImages={pendingItems} | PendingCAPictures={pendingCAPics} | FailedItemImages={failedItems} | FailedCAPictures={failedCAPics} | LastError={session.LastError ?? string.Empty}",
                    source);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "MainForm.LogCurrentFetchSummary");
            }
        }
        private string BuildFetchCompletionMessage()
        {
            // Chooses the final fetch message: pending downloads are reported first, then
            // downloads that failed, otherwise plain success. Example: 12 pending item images and
            // 0 corrective action images give the background-download text, even if some earlier
            // images failed.
            int pendingItemImages = _inspItemPic.GetPendingImageDownloads().Count;
            int pendingCaImages = _corActionsPic.GetPendingImageDownloads().Count;

            int failedItemImages = _inspItemPic.GetFailedImageDownloadCount();
            int failedCaImages = _corActionsPic.GetFailedImageDownloadCount();

            if (pendingItemImages > 0 || pendingCaImages > 0)
            {
                return
                    "Core data fetch completed. Background image download started." +
                    "\nPending inspection item images: " + pendingItemImages +
                    "\nPending corrective action images: " + pendingCaImages;
            }

            if (failedItemImages > 0 || failedCaImages > 0)
            {
                return
                    "Fetch completed. Some images could not be downloaded after retries and were skipped." +
                    "\nFailed inspection item images: " + failedItemImages +
                    "\nFailed corrective action images: " + failedCaImages;
            }

            return "Fetch and image download completed successfully.";
        }
        private void btnDashboard_Click(object sender, EventArgs e)
        {
            // Replaces the content panel with a new dashboard and routes its tile events to this
            // form. The previous screen is removed from the panel.
            pnlContent.Controls.Clear();
            IxsaVo.Controls.DashboardControl activity = new IxsaVo.Controls.DashboardControl();
            activity.OnItemInventoryClick += OnItemInventoryClicked;
            activity.OnFailedItemInventoryClick += OnFailedItemInventoryClicked;
            activity.OnOverdueInspectionClick += OnOverdueInspectionClick;
            activity.OnCorrectiveActionsClick += OnCorrectiveActionsClick;
            activity.OnInspectionChecklistClick += OnInspectionChecklistClick;
            activity.OnDailyMeetingClick += OnDailyMeetingClick;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void OnDailyMeetingClick(object sender, EventArgs e)
        {
        }

        private void OnInspectionChecklistClick(object sender, EventArgs e)
        {

        }

        private void OnCorrectiveActionsClick(object sender, EventArgs e)
        {
            // Shows the corrective actions list. Its OnUpdated event triggers the auto-sync in
            // OnCorrectiveActionsUpdated.
            pnlContent.Controls.Clear();
            IxsaVo.Controls.CorrectiveActionsListControl activity = new IxsaVo.Controls.CorrectiveActionsListControl();
            activity.OnUpdated += OnCorrectiveActionsUpdated;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        /// <summary>
        /// Auto-sync uploads only the edited corrective action and its pictures, on a background
        /// task. The label writes and the dashboard refresh are sent to the UI thread with
        /// Invoke.
        /// </summary>
        private void OnCorrectiveActionsUpdated(object sender, EventArgs e)
        {
            SetSyncStatus();
            if (sender != null && chkAutoSyncEnabled.Checked)
            {
                IxsaVo.Controls.CorrectiveActionsListControl ctl = (IxsaVo.Controls.CorrectiveActionsListControl)sender;
                // The task reads ctl.updatedCorrectiveAction after this handler has returned, so
                // it sends whatever the control holds at that moment.
                Task.Factory.StartNew(() =>
                {
                    this.Invoke(new Action(() =>
                    {
                        syncCorlabel.ForeColor = Color.Chocolate;
                        SynclableInvokeText(syncCorlabel, "Processing Corrective Actions ...");
                    }));
                    List<Corrective_ActionsModel> items = new List<Corrective_ActionsModel>();
                    items.Add(ctl.updatedCorrectiveAction);
                    new Corrective_Actions().Sync(items);
                    // Pictures go in one call, and only when the action's picture list is
                    // non-empty.
                    if (ctl.updatedCorrectiveAction.correctiveActionpiclist.Count > 0)
                        _corActionsPic.Sync(ctl.updatedCorrectiveAction.correctiveActionpiclist);
                    this.Invoke(new Action(() =>
                    {
                        SetSyncStatus();
                    }));
                });
            }
        }
        private void OnOverdueInspectionClick(object sender, EventArgs e)
        {
        }
        private void OnItemInventoryClicked(object sender, EventArgs e)
        {
            // Shows the item inventory with ShowFailedOnly false. OnFailedItemInventoryClicked
            // builds the same screen with it set to true.
            pnlContent.Controls.Clear();
            IxsaVo.Controls.ItemInventoryControl activity = new IxsaVo.Controls.ItemInventoryControl();
            activity.ShowFailedOnly = false;
            activity.OnActionClick += OnAction_Click;
            activity.OnDeleteClick += InventoryItem_OnDelete;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        private void OnFailedItemInventoryClicked(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.ItemInventoryControl activity = new IxsaVo.Controls.ItemInventoryControl();
            activity.ShowFailedOnly = true;
            activity.OnActionClick += OnAction_Click;
            activity.OnDeleteClick += InventoryItem_OnDelete;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        private void InventoryItem_OnDelete(object sender, EventArgs e)
        {
            // Refreshes the counts after a delete. With auto-sync on and pending deletions
            // present, they are sent on a background task while the item label shows a processing
            // text, which also disables the dashboard button through SyncedLabel_TextChanged.
            SetSyncStatus();
            if (chkAutoSyncEnabled.Checked)
            {
                // The pending deletions are read on the UI thread, and that list is passed into
                // the task.
                List<Entity> items = _inspItems.GetUnsyncdeleteInspectionsSqliteItem();
                if (items.Count > 0)
                {
                    Task.Factory.StartNew(() =>
                    {
                        Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            syncItemlabel.ForeColor = Color.Chocolate;
                            SynclableInvokeText(syncItemlabel, "Processing Inspection Items ...");
                        }));
                        _inspItems.DeleteSync(items);
                        Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            SetSyncStatus();
                        }));
                    });
                }
            }
        }
        private void OnAction_Click(object sender, EventArgs e)
        {
            // The sender is the add/edit screen itself. The screen at index 0 is hidden, not
            // removed, so InventoryAddEditControl_OnCancel can show it again with its state
            // intact. The editor is added after it and sits at index 1.
            IxsaVo.Controls.InventoryAddEditControl activity = (IxsaVo.Controls.InventoryAddEditControl)sender;
            activity.OnCancel += InventoryAddEditControl_OnCancel;
            activity.OnAddEdit += InventoryAddEditControl_OnAddEdit;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls[0].Hide();
            pnlContent.Controls.Add(activity);
        }
        private void SetSyncStatus()
        {
            // Recomputes both count labels, then refreshes the dashboard when it is the first
            // control in the content panel.
            SycnInspItemCountLabel(Inspection_Items.GetInspectionItemsUnSyncCount(), Inspection_Items.GetInspectionItemsCout(), Inspection_Item_Pictures.GetInspItemPicUnSyncCount(), Inspection_Item_Pictures.GetInspItemPicCount(), Inspection_Item_Pictures.GetDownLoadItemPicCount());
            SycnCorActionCountLabel(Corrective_Actions.GetCorActionsUnSyncCount(), Corrective_Actions.GetCorActionsCout(), Corrective_Actions_Pictures.GetCorActionsPicUnSyncCount(), Corrective_Actions_Pictures.GetCorActionsPicCout(), Inspection_Item_Pictures.GetDownLoadCAPicsCount());

            if (pnlContent.Controls.Count >= 1)
            {
                // The exact type comparison matches only DashboardControl itself, not a subclass.
                if (pnlContent.Controls[0].GetType() == typeof(IxsaVo.Controls.DashboardControl))
                {
                    IxsaVo.Controls.DashboardControl control = (IxsaVo.Controls.DashboardControl)pnlContent.Controls[0];
                    control.RefreshData();
                }
            }
        }
        private void ResumePendingImageDownloadsIfAny(bool askUser = true)
        {
            // Looks up the latest session of the current job that still has image work. With
            // nothing pending it closes that session's image status as complete, noting any failed
            // counts; otherwise it starts the background download. Errors are logged, not shown.
            try
            {
                FetchSessionInfo pendingSession = _fetchDataParam.GetLatestPendingImageSessionForCurrentFetch();
                if (pendingSession == null)
                {
                    return;
                }

                int pendingItemImages = _inspItemPic.GetPendingImageDownloads().Count;
                int pendingCaImages = _corActionsPic.GetPendingImageDownloads().Count;
                int failedItemImages = _inspItemPic.GetFailedImageDownloadCount();
                int failedCaImages = _corActionsPic.GetFailedImageDownloadCount();

                // Example: 0 pending and 2 failed item images record completion with the text "2
                // inspection item image(s) and 0 corrective action image(s) failed after retries
                // and were skipped."
                if (pendingItemImages == 0 && pendingCaImages == 0)
                {
                    string finalError = null;

                    if (failedItemImages > 0 || failedCaImages > 0)
                    {
                        finalError =
                            failedItemImages + " inspection item image(s) and " +
                            failedCaImages + " corrective action image(s) failed after retries and were skipped.";
                    }

                    _fetchDataParam.UpdateImageDownloadStatus(
                        pendingSession.SessionId,
                        true,
                        true,
                        finalError);
                    LogCurrentFetchSummary("MainForm.ResumePendingImageDownloadsIfAny", pendingSession.SessionId);
                    return;
                }

                if (!askUser)
                {
                    StartPendingImageDownloadsInBackground(pendingSession.SessionId, false);
                    return;
                }

                StartPendingImageDownloadsInBackground(pendingSession.SessionId, false);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "MainForm.ResumePendingImageDownloadsIfAny");
            }
        }
        private void StartPendingImageDownloadsInBackground(int sessionId, bool showFinishedMessage = false)
        {
            // Downloads pending pictures on a thread-pool task while the UI stays usable,
            // recording start and finish on the fetch session. It returns at once for a
            // non-positive session id or while a run is already going. The pending lists are read
            // before the task starts, so pictures that become pending later wait for the next
            // call.
            try
            {
                if (sessionId <= 0) return;
                if (_isBackgroundImageDownloadRunning) return;

                List<Inspection_Item_PicturesModel> pendingItemImages = _inspItemPic.GetPendingImageDownloads();
                List<Corrective_Actions_PicturesModel> pendingCAImages = _corActionsPic.GetPendingImageDownloads();

                // Nothing is pending, so the session is closed as completed straight away, with
                // the failed-image summary as its error text if there is one.
                if (pendingItemImages.Count == 0 && pendingCAImages.Count == 0)
                {
                    int failedCount1 = _inspItemPic.GetFailedImageDownloadCount();
                    int failedCount2 = _corActionsPic.GetFailedImageDownloadCount();
                    string finalError = null;
                    if (failedCount1 > 0 || failedCount2 > 0)
                    {
                        finalError =
                            failedCount1 + " inspection item image(s) and " +
                            failedCount2 + " corrective action image(s) failed after retries and were skipped.";
                    }

                    _fetchDataParam.UpdateImageDownloadStatus(
                        sessionId,
                        true,
                        true,
                        finalError);

                    LogCurrentFetchSummary("MainForm.StartPendingImageDownloadsInBackground", sessionId);

                    // IsHandleCreated guards BeginInvoke, which throws when the window has no
                    // handle.
                    if (this.IsHandleCreated)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            SetSyncStatus();

                            if (showFinishedMessage)
                            {
                                if (string.IsNullOrWhiteSpace(finalError))
                                {
                                    alert.NotificationAlert(this, "Success", "All images are already downloaded.", enumType.Success);
                                }
                                else
                                {
                                    alert.NotificationAlert(this, "Information", finalError, enumType.Info);
                                }
                            }
                        }));
                    }
                    return;
                }

                // The flag is set and the session marked started before the task is queued, so a
                // second call made in the meantime returns at the guard above.
                _isBackgroundImageDownloadRunning = true;
                _fetchDataParam.UpdateImageDownloadStatus(sessionId, true, false, null);

                Task.Run(async () =>
                {
                    string lastError = null;

                    try
                    {
                        var tasks = new List<Task>();

                        // Inspection item images — 8 concurrent
                        if (pendingItemImages.Count > 0)
                        {
                            var loader = new InspectionItemImageLoader(pendingItemImages, 8);
                            tasks.Add(loader.StartAsync());
                        }

                        // Corrective action images — 6 concurrent
                        if (pendingCAImages.Count > 0)
                        {
                            var caLoader = new InspectionItemImageLoader(pendingCAImages, 6);
                            tasks.Add(caLoader.StartCAAsync());
                        }

                        // Wait for both loaders to finish
                        await Task.WhenAll(tasks);
                    }
                    catch (Exception ex)
                    {
                        lastError = ex.Message;
                        CommonMethods.LogError(ex.Message, "MainForm.StartPendingImageDownloadsInBackground");
                    }
                    finally
                    {
                        // Cleared in finally so a throwing loader does not block later runs. It is
                        // cleared before the counts below are read.
                        _isBackgroundImageDownloadRunning = false;
                    }

                    // Counts are read again after the loaders finish. Zero pending means the
                    // session is complete, with any failures noted. Anything still pending leaves
                    // it not completed, with lastError or a default note as the error text.
                    int remainingItemCount = _inspItemPic.GetPendingImageDownloads().Count;
                    int remainingCAPicCount = _corActionsPic.GetPendingImageDownloads().Count;
                    int failedItemCount = _inspItemPic.GetFailedImageDownloadCount();
                    int failedCAPicCount = _corActionsPic.GetFailedImageDownloadCount();
                    bool allDownloadedOrResolved = remainingItemCount == 0 && remainingCAPicCount == 0;

                    int updateResult = -1;
                    string finalError = null;

                    if (failedItemCount > 0 || failedCAPicCount > 0)
                    {
                        finalError =
                            failedItemCount + " inspection item image(s) and " +
                            failedCAPicCount + " corrective action image(s) failed after retries and were skipped.";
                    }

                    if (allDownloadedOrResolved)
                    {
                        updateResult = _fetchDataParam.UpdateImageDownloadStatus(sessionId, true, true, finalError);
                        CommonMethods.LogDetail(
                            "UpdateImageDownloadStatus finished. SessionId=" + sessionId + ", updateResult=" + updateResult,
                            "MainForm.StartPendingImageDownloadsInBackground");
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(lastError))
                        {
                            lastError = "Some images are still pending download.";
                        }

                        updateResult = _fetchDataParam.UpdateImageDownloadStatus(sessionId, true, false, lastError);
                        CommonMethods.LogDetail(
                            "UpdateImageDownloadStatus finished. SessionId=" + sessionId + ", updateResult=" + updateResult,
                            "MainForm.StartPendingImageDownloadsInBackground");
                    }
                    LogCurrentFetchSummary("MainForm.StartPendingImageDownloadsInBackground", sessionId);

                    // Posted back to the UI thread to refresh the counts. Every call in this
                    // document passes showFinishedMessage false, so no alert appears there.
                    if (this.IsHandleCreated)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            SetSyncStatus();

                            if (showFinishedMessage)
                            {
                                if (allDownloadedOrResolved && string.IsNullOrWhiteSpace(finalError))
                                {
                                    alert.NotificationAlert(this, "Success", "Background image download completed.", enumType.Success);
                                }
                                else if (allDownloadedOrResolved)
                                {
                                    alert.NotificationAlert(this, "Information", finalError, enumType.Info);
                                }
                                else
                                {
                                    alert.NotificationAlert(this, "Information", "Background image download is still in progress.", enumType.Info);
                                }
                            }
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                // If queuing the task throws, the flag is reset here so the next call is not
                // blocked.
                _isBackgroundImageDownloadRunning = false;
                CommonMethods.LogError(ex.Message, "MainForm.StartPendingImageDownloadsInBackground");
            }
        }
        private void InventoryAddEditControl_OnAddEdit(object sender, EventArgs e)
        {
            // Refreshes the counts after an add or edit. With auto-sync on and internet available,
            // the edited item's unsynced row, pictures, results, corrective actions and corrective
            // action pictures are sent on a background task, each query filtered by the item's
            // mItemId. Here the sender is the item model, not a control.
            SetSyncStatus();
            if (sender != null && chkAutoSyncEnabled.Checked && InternetConnection.CheckForInternetConnection())
            {
                Inspection_ItemsModel item = (Inspection_ItemsModel)sender;
                Task.Factory.StartNew(() =>
                {
                    Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                    {
                        syncItemlabel.ForeColor = Color.Chocolate;
                        SynclableInvokeText(syncItemlabel, "Processing Inspection Items ...");
                        syncCorlabel.ForeColor = Color.Chocolate;
                        SynclableInvokeText(syncCorlabel, "Processing Corrective Actions ...");
                    }));
                    List<Inspection_ItemsModel> insTems = _inspItems.GetUnSyncInspectionItems(item.mItemId);
                    if (insTems.Count > 0)
                    {
                        // Partial or full failures of the item row are shown in a warning box
                        // raised from the background task.
                        var session = _inspItems.Sync(insTems);
                        if (session.HasFailures)
                        {
                            string msg = session.IsFullFailure
                                ? $"Inspection Items sync failed. {session.FailedCount} item(s) could not be synced. ({session.DominantError})"
                                : $"Inspection Items sync partially completed.\n" +
                                  $"✔ {session.SuccessCount} succeeded\n" +
                                  $"✖ {session.FailedCount} failed ({session.DominantError})";
                            MessageBox.Show(msg, "Sync Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    List<Inspection_Item_PicturesModel> insItemPics = _inspItemPic.GetUnSyncInspectionItemsPic(item.mItemId);
                    if (insItemPics.Count > 0)
                    {
                        var session = new ImageSyncSessionResultModel();
                        session.TotalImages = insItemPics.Count;
                        // The item's pictures go in one call, not in batches of five as in DoWork.
                        int result = _inspItemPic.Sync(insItemPics);

                        if (result > 0)
                        {
                            session.RetrySuccessCount++;
                            session.SuccessCount++;
                        }
                        else
                        {
                            session.FailedCount++;
                            session.Errors.Add(_inspItemPic.LastConnectionError);
                        }
                    }
                    List<Inspection_Results> results = _inspectionResults.GetUnSyncInspectionResults(item.mItemId);
                    if (results.Count > 0)
                        _inspectionResults.Sync(results);
                    List<Corrective_ActionsModel> insCorTems = _corActions.GetUnSyncCorrectiveActions(item.mItemId);
                    if (insCorTems.Count > 0)
                        _corActions.Sync(insCorTems);
                    List<Corrective_Actions_PicturesModel> insCorItemPics = _corActionsPic.GetUnSynCorrectiveActionPic(item.mItemId);
                    if (insCorItemPics.Count > 0)
                        _corActionsPic.Sync(insCorItemPics);
                    Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                    {
                        SetSyncStatus();
                    }));
                });
            }
        }
        private void StartFetchBackgroundWorker()
        {
            // Starts a fetch run with the session and resume values already stored in
            // FetchDataParam. It does nothing while the worker is busy, and it clears every other
            // mode flag, including IsRefreshData.
            if (ProcessingbackgroundWorker.IsBusy)
                return;

            ProgressBar.IsSync = false;
            ProgressBar.IsImportExcell = false;
            ProgressBar.IsExportExcell = false;
            ProgressBar.IsFetchData = true;
            ProgressBar.IsDefaultData = false;
            ProgressBar.IsRefreshData = false;

            menuStrip1.Enabled = false;
            ProgressBarPanel.Visible = true;
            System.Windows.Forms.Application.UseWaitCursor = true;
            ProcessingbackgroundWorker.RunWorkerAsync();
        }
        private void PromptAndHandleIncompleteFetchOnLoad()
        {
            // Runs after Load has returned, through BeginInvoke or from RunWorkerCompleted, so it
            // checks the flag and identifiers again before asking. Yes resumes the stored session
            // after its last successful page, No creates a new session and starts over, and Cancel
            // leaves every flag as it is. Yes and No both start the worker. The prompt includes
            // the stored error when there is one.
            try
            {

                if (!FetchDataParam.hasIncompleteFetchSession) return;
                if (FetchDataParam.rigId <= 0 || FetchDataParam.jobNo <= 0 || FetchDataParam.clientId <= 0) return;

                FetchSessionInfo incompleteSession = _fetchDataParam.GetLatestIncompleteFetchSessionForCurrentFetch();
                if (incompleteSession == null) return;

                string prompt =
                    "A previous fetch for this rig/job did not finish.\n\n" +
                    "Job: " + FetchDataParam.jobNo + "\n" +
                    "Rig: " + FetchDataParam.rigId + "\n" +
                    "Stage reached: " + incompleteSession.Stage + "\n" +
                    "Last successful page: " + incompleteSession.LastSuccessfulPage +
                    " of " + incompleteSession.TotalPages;

                if (!string.IsNullOrWhiteSpace(incompleteSession.LastError))
                {
                    prompt += "\nReason: " + incompleteSession.LastError;
                }

                prompt +=
                    "\n\nWould you like to continue now?" +
                    "\n\nYes  - Resume from the last successful page" +
                    "\nNo   - Start this fetch again from the beginning" +
                    "\nCancel - Keep current data as-is and decide later";

                DialogResult result = MessageBox.Show(
                    prompt,
                    "Fetch Recovery",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Cancel)
                {
                    return;
                }

                if (result == DialogResult.Yes)
                {
                    FetchDataParam.fetchSessionId = incompleteSession.SessionId;
                    FetchDataParam.hasIncompleteFetchSession = true;
                    FetchDataParam.isResumeFetchRequested = true;
                    FetchDataParam.resumeFromPage = incompleteSession.LastSuccessfulPage;
                }
                else
                {
                    FetchDataParam.fetchSessionId = _fetchDataParam.CreateFetchSession(
                        FetchDataParam.rigId,
                        FetchDataParam.jobNo,
                        FetchDataParam.clientId);

                    // A failed session creation stops here without starting the worker; the flags
                    // set before this call are left as they were.
                    if (FetchDataParam.fetchSessionId <= 0)
                    {
                        MessageBox.Show(
                            "A new fetch session could not be created. Please check errlogs.txt.",
                            "Fetch Session Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }

                    FetchDataParam.hasIncompleteFetchSession = false;
                    FetchDataParam.isResumeFetchRequested = false;
                    FetchDataParam.resumeFromPage = 0;
                }

                StartFetchBackgroundWorker();
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "MainForm.PromptAndHandleIncompleteFetchOnLoad");
            }
        }
        private void InventoryAddEditControl_OnCancel(object sender, EventArgs e)
        {
            // Removes the editor and shows again the screen that OnAction_Click hid, which is
            // still at index 0.
            IxsaVo.Controls.InventoryAddEditControl activity = (IxsaVo.Controls.InventoryAddEditControl)sender;
            pnlContent.Controls.Remove(activity);
            pnlContent.Controls[0].Show();
        }
        private void dashboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Menu entry that rebuilds the dashboard in the same way as the Dashboard button.
            btnDashboard_Click(null, null);
        }
        private void correctiveActionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnCorrectiveActionsClick(null, null);
        }
        private void jobInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Job info screen. Its back event returns to a newly built dashboard.
            pnlContent.Controls.Clear();
            IxsaVo.Controls.JobInfoControl activity = new IxsaVo.Controls.JobInfoControl();
            activity.OnBack_Click += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        private void standardTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Standard types, standards and locations need a fetched rig. With rigId 0 a message
            // is shown and the current screen stays.
            if (FetchDataParam.rigId == 0) { MessageBox.Show("Please fetch data first to continue."); return; }
            pnlContent.Controls.Clear();
            IxsaVo.Controls.StandardTypeControl activity = new IxsaVo.Controls.StandardTypeControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void OnBackPressed(object sender, EventArgs e)
        {
            // Back from any of these screens builds a new dashboard rather than restoring an
            // earlier screen.
            btnDashboard_Click(null, null);
        }

        private void standardsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FetchDataParam.rigId == 0) { MessageBox.Show("Please fetch data first to continue."); return; }
            pnlContent.Controls.Clear();
            IxsaVo.Controls.StandardsControl activity = new IxsaVo.Controls.StandardsControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        private void zonesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Zones, areas and levels open without the fetched-rig check; their menu entries are
            // hidden in InitializeComponent.
            pnlContent.Controls.Clear();
            IxsaVo.Controls.InspectionZonesControl activity = new IxsaVo.Controls.InspectionZonesControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void areasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.InspectionAreasControl activity = new IxsaVo.Controls.InspectionAreasControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void levelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.InspectionLevelsControl activity = new IxsaVo.Controls.InspectionLevelsControl();
            activity.OnBackPressed += OnBackPressed;

            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void primaryRetentionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.PrimaryRetentionsControl activity = new IxsaVo.Controls.PrimaryRetentionsControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void secondaryRetentionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.SecondaryRetentionsControl activity = new IxsaVo.Controls.SecondaryRetentionsControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }
        private void SyncedLabel_Click(object sender, EventArgs e)
        {
            // Both count labels open the same modal sync result dialog.
            SyncResultForm form = new SyncResultForm();
            form.ShowDialog();
        }

        private void SyncedCorlabel_Click(object sender, EventArgs e)
        {
            SyncResultForm form = new SyncResultForm();
            form.ShowDialog();
        }
        private void itemTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.ItemTypesControl activity = new IxsaVo.Controls.ItemTypesControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void inspectionPromptsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlContent.Controls.Clear();
            IxsaVo.Controls.InspectionPromptsControl activity = new IxsaVo.Controls.InspectionPromptsControl();
            activity.OnBackPressed += OnBackPressed;
            activity.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(activity);
        }

        private void Locations_Click(object sender, EventArgs e)
        {
            if (FetchDataParam.rigId == 0) { MessageBox.Show("Please fetch data first to continue."); return; }
            LocationsForm form = new LocationsForm();
            form.ShowDialog();
        }
        private void serverSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the server settings dialog modally; nothing here reads its result.
            frmServerSetting settings = new frmServerSetting();
            settings.ShowDialog();
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Dialog behind a menu entry that InitializeComponent hides.
            frmTest test = new frmTest();
            test.ShowDialog();
        }

        private void backupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmBackup settings = new frmBackup();
            settings.ShowDialog();
        }

        private void SyncedLabel_TextChanged(object sender, EventArgs e)
        {
            // While the label text contains "Processing", as set by the auto-sync handlers, the
            // dashboard button is disabled. Each of the two handlers looks only at its own label,
            // so the most recent text change decides the button's state.
            if (SyncedLabel.Text.Contains("Processing"))
                btnDashboard.Enabled = false;
            else
                btnDashboard.Enabled = true;
        }

        private void SyncedCorlabel_TextChanged(object sender, EventArgs e)
        {
            if (SyncedCorlabel.Text.Contains("Processing"))
                btnDashboard.Enabled = false;
            else
                btnDashboard.Enabled = true;
        }

        private void openPdf(object sender, EventArgs e)
        {
            // Opens the user guide; the information icon and its tooltip are wired to this handler
            // in InitializeComponent.
            OpenPdfClass openPdf = new OpenPdfClass();
            openPdf.OpenPdfForUserGuide();
        }

        private void JobsHub_OnNotificationReceived(string fromInspectorId, string msg)
        {
            // Hub events arrive on another thread. The handler calls itself through Invoke, so the
            // second call runs on the UI thread, finds InvokeRequired false and adds the
            // notification.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => JobsHub_OnNotificationReceived(fromInspectorId, msg)));
            }
            else
            {
                AddNotification("From " + fromInspectorId, msg);
            }
        }


        private void pnlContent_Paint(object sender, PaintEventArgs e)
        {

        }

        private void DeleteExistingPageData(BulkItems items)
        {
            // Deletes the local rows whose IDs appear in a fetched page, outside any transaction,
            // in the same table order as the transactional overload. Each table gets its own
            // statement through DALSQLite.ExecNonQuery. Null lists and records without an ID are
            // skipped, and repeated IDs collapse through Distinct.
            if (items == null) return;

            DeleteRowsByIds("Corrective_Actions_Pictures", "car_pic_ID", items.CorrectiveActionPictures?
                .Where(x => x.car_pic_ID.HasValue)
                .Select(x => x.car_pic_ID.Value)
                .Distinct()
                .ToList());

            DeleteRowsByIds("Corrective_Actions", "carID", items.CorrectiveActions?
                .Where(x => x.carID.HasValue)
                .Select(x => x.carID.Value)
                .Distinct()
                .ToList());

            DeleteRowsByIds("Inspection_Results", "ins_res_ID", items.InspectionResults?
                .Where(x => x.ins_res_ID.HasValue)
                .Select(x => x.ins_res_ID.Value)
                .Distinct()
                .ToList());

            DeleteRowsByIds("Inspection_Item_Pictures", "PictureId", items.Inspection_Item_Pictures?
                .Where(x => x.PictureId.HasValue)
                .Select(x => x.PictureId.Value)
                .Distinct()
                .ToList());

            DeleteRowsByIds("Inspection_Items", "ItemId", items.InspectionItems?
                .Where(x => x.ItemId.HasValue)
                .Select(x => x.ItemId.Value)
                .Distinct()
                .ToList());
        }
        private void DeleteExistingPageData(BulkItems items, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // BulkInspectionItem uses this overload. The deletes run on the caller's connection
            // and transaction, so they roll back with the inserts if the page fails. The order is
            // corrective action pictures, corrective actions, results, item pictures, then items.
            if (items == null) return;
            DeleteRowsByIds("Corrective_Actions_Pictures", "car_pic_ID", items.CorrectiveActionPictures?
                .Where(x => x.car_pic_ID.HasValue).Select(x => x.car_pic_ID.Value).Distinct().ToList(), connection, transaction);

            DeleteRowsByIds("Corrective_Actions", "carID", items.CorrectiveActions?
                .Where(x => x.carID.HasValue).Select(x => x.carID.Value).Distinct().ToList(), connection, transaction);

            DeleteRowsByIds("Inspection_Results", "ins_res_ID", items.InspectionResults?
                .Where(x => x.ins_res_ID.HasValue).Select(x => x.ins_res_ID.Value).Distinct().ToList(), connection, transaction);

            DeleteRowsByIds("Inspection_Item_Pictures", "PictureId", items.Inspection_Item_Pictures?
                .Where(x => x.PictureId.HasValue).Select(x => x.PictureId.Value).Distinct().ToList(), connection, transaction);

            DeleteRowsByIds("Inspection_Items", "ItemId", items.InspectionItems?
                .Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList(), connection, transaction);
        }
        private void DeleteRowsByIds(string tableName, string columnName, List<int> ids)
        {
            // Deletes the rows whose column value is in ids with one parameterised statement; a
            // null or empty list runs nothing. Example: ids [5, 9] build "DELETE FROM
            // Inspection_Items WHERE ItemId IN (@p0,@p1)" with @p0 = 5 and @p1 = 9. Table and
            // column names are concatenated into the SQL, so callers pass fixed literals, as every
            // call here does.
            if (ids == null || ids.Count == 0)
                return;

            List<string> parameters = new List<string>();
            List<SQLiteParameter> sqliteParameters = new List<SQLiteParameter>();

            for (int i = 0; i < ids.Count; i++)
            {
                string paramName = "@p" + i;
                parameters.Add(paramName);
                sqliteParameters.Add(new SQLiteParameter(paramName, ids[i]));
            }

            string sql = "DELETE FROM " + tableName + " WHERE " + columnName + " IN (" + string.Join(",", parameters) + ")";
            DALSQLite.ExecNonQuery(sql, sqliteParameters.ToArray());
        }
        private void DeleteRowsByIds(string tableName, string columnName, List<int> ids,
                                      SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // Same statement as the other overload, run on the given connection and transaction so
            // it takes part in the caller's commit or rollback.
            if (ids == null || ids.Count == 0)
                return;

            List<string> parameters = new List<string>();
            List<SQLiteParameter> sqliteParameters = new List<SQLiteParameter>();

            for (int i = 0; i < ids.Count; i++)
            {
                string paramName = "@p" + i;
                parameters.Add(paramName);
                sqliteParameters.Add(new SQLiteParameter(paramName, ids[i]));
            }

            string sql = "DELETE FROM " + tableName + " WHERE " + columnName + " IN (" + string.Join(",", parameters) + ")";

            // Use the provided connection/transaction — do NOT open a new one
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                cmd.Transaction = transaction;
                cmd.Parameters.AddRange(sqliteParameters.ToArray());
                cmd.ExecuteNonQuery();
            }
        }
        private void ShowSyncSummaryMessage(ImageSyncSessionResultModel session)
        {
            // Shows nothing on full success. Partial success lists the uploaded and failed counts
            // with a warning icon; anything else is treated as a full failure with an error icon.
            // Example: 7 of 10 uploaded gives "7 of 10 image(s) uploaded successfully." and "3
            // image(s) could not be uploaded." plus the reason for the dominant error.
            if (session.IsFullSuccess) return;

            string title, summary, reason, suggestion;
            MessageBoxIcon icon;

            if (session.IsPartialSuccess)
            {
                string reasonText = GetErrorReason(session.DominantError);
                title = "Sync Partially Completed";
                summary = $"{session.SuccessCount} of {session.TotalImages} image(s) uploaded successfully.\n" +
                              $"{session.FailedCount} image(s) could not be uploaded.";
                reason = $"⚠  Reason: {reasonText}";
                suggestion = "💡 The failed images will be retried on the next sync.\n" +
                             "   Please ensure a stable internet connection before syncing again.";
                icon = MessageBoxIcon.Warning;

            }
            else
            {
                // Full failure
                string reasonText = GetErrorReason(session.DominantError);
                title = "Image Sync Failed";
                summary = $"None of the {session.TotalImages} inspection image(s) could be uploaded.";
                reason = $"⚠  Reason: {reasonText}";
                suggestion = "💡 Please check your internet connection and try syncing again.\n" +
                             "   If the problem persists, contact your system administrator.";
                icon = MessageBoxIcon.Error;
            }

            // Build full message
            var lines = new List<string> { summary };
            // Both branches above always set reason and suggestion, so the message has three
            // parts, each separated by a blank line.
            if (!string.IsNullOrEmpty(reason)) lines.Add("\n" + reason);
            if (!string.IsNullOrEmpty(suggestion)) lines.Add("\n" + suggestion);
            string fullMessage = string.Join("\n", lines);

            // DoWork calls this on the worker thread, so the box is shown through Invoke on the UI
            // thread.
            if (this.InvokeRequired)
                this.Invoke((Action)(() =>
                    MessageBox.Show(fullMessage, title, MessageBoxButtons.OK, icon)));
            else
                MessageBox.Show(fullMessage, title, MessageBoxButtons.OK, icon);
        }
        private string GetErrorReason(ConnectionIssueType errorType)
        {
            // Maps the dominant connection issue to display text; any other value gets the generic
            // network message.
            switch (errorType)
            {
                case ConnectionIssueType.NoInternet:
                    return "No active internet connection detected.";
                case ConnectionIssueType.PoorConnection:
                    return "Unstable or weak network connection during upload.";
                case ConnectionIssueType.Timeout:
                    return "Server did not respond in time (connection too slow for image upload).";
                default:
                    return "An unexpected network error occurred.";
            }
        }
        private void EnsureDBUpdatesRequired()
        {
            // Opens its own connection to the database file at CommonMethods.DbPath and adds any
            // missing columns. Failures go only to debug output, so startup continues without the
            // column if the change fails.
            try
            {
                using (var conn = new SQLiteConnection("Data Source=" + CommonMethods.DbPath + ";Version=3;"))
                {
                    conn.Open();

                    EnsureColumn(conn, "Inspection_Item_Pictures", "PicSortOrder", "INTEGER DEFAULT 0");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("EnsureDBUpdatesRequired error: " + ex.Message);
            }
        }
        private void EnsureFetchSessionTable()
        {
            // Creates the FetchSession table and its lookup index when they are missing. Both
            // statements use IF NOT EXISTS, so repeated calls change nothing. Errors are logged
            // under the source name given in the catch.
            try
            {
                DALSQLite.ExecSchemaChange(
                    @"
            CREATE TABLE IF NOT EXISTS FetchSession
            (
                SessionId INTEGER PRIMARY KEY AUTOINCREMENT,
                RigId INTEGER NOT NULL,
                JobNo INTEGER NOT NULL,
                ClientId INTEGER NOT NULL,
                Status TEXT NOT NULL,
                Stage TEXT NULL,
                CurrentPage INTEGER NOT NULL DEFAULT 0,
                TotalPages INTEGER NOT NULL DEFAULT 0,
                LastSuccessfulPage INTEGER NOT NULL DEFAULT 0,
                LastError TEXT NULL,
                IsImageDownloadStarted INTEGER NOT NULL DEFAULT 0,
                IsImageDownloadCompleted INTEGER NOT NULL DEFAULT 0,
                StartedOn TEXT NOT NULL,
                UpdatedOn TEXT NOT NULL,
                CompletedOn TEXT NULL
            );", new SQLiteParameter[0]);
                // The index leads with the columns that identify a job (rig, job, client),
                // followed by Status and SessionId.
                DALSQLite.ExecSchemaChange(
                    @"
            CREATE INDEX IF NOT EXISTS IX_FetchSession_Current
            ON FetchSession (RigId, JobNo, ClientId, Status, SessionId);", new SQLiteParameter[0]);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.ToString(), "FetchDataDetailsSession.EnsureFetchSessionTable");
            }
        }
        private void EnsureColumn(SQLiteConnection connection, string table, string column, string definition)
        {
            try
            {
                // Get existing columns via PRAGMA table_info
                HashSet<string> existingColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                using (SQLiteCommand pragmaCmd = new SQLiteCommand($"PRAGMA table_info({table});", connection))
                using (SQLiteDataReader reader = pragmaCmd.ExecuteReader())
                {
                    while (reader.Read())
                        existingColumns.Add(reader["name"].ToString());
                }

                if (existingColumns.Contains(column))
                    return; // already exists, skip

                // SQLite's ADD COLUMN fills existing rows with the definition's default, so
                // PicSortOrder reads 0 for rows written before the column existed.
                using (SQLiteCommand alterCmd = new SQLiteCommand($"ALTER TABLE {table} ADD COLUMN {column} {definition};", connection))
                {
                    alterCmd.ExecuteNonQuery();
                    System.Diagnostics.Debug.WriteLine($"DB Migration: Added column [{column}] to [{table}]");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"EnsureColumn [{table}.{column}] error: {ex.Message}");
            }
        }
        private void EnsureTable(SQLiteConnection connection, string table, string schema)
        {
            // Creates a table from a column list when it is missing. An existing table is left
            // unchanged, even if its columns differ from schema. Errors go only to debug output.
            try
            {
                string sql = $"CREATE TABLE IF NOT EXISTS {table} (" + schema + ");";

                using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
                {
                    cmd.ExecuteNonQuery();
                    System.Diagnostics.Debug.WriteLine($"DB Migration: Ensured table [{table}] exists");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"EnsureTable [{table}] error: {ex.Message}");
            }
        }
    }
}
