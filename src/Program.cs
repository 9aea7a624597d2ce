/*
 * Starts the desktop app by preparing the local SQLite database, running an optional update check
 * and then showing the login form. The update flow passes state through static fields. A flag file
 * in Documents records a pending version across runs. The check callback caches its arguments and
 * opens the update dialog. The dialog backs up data, downloads and verifies the installer, then
 * exits the app. An exit handler launches the installer. Prompt builds a small modal name/order
 * dialog, and StandardAddEditForm adds or edits a standard record in SQLite and syncs it when a
 * connection is available.
 */
using AutoUpdaterDotNET;
using IxsaVo.Common;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.AspNet.SignalR.Client;
namespace IxsaVo
{
    internal static class Program
    {
        /// <summary>
        /// Path of the verified installer. ShowUpdateDialog sets it just before exiting, and
        /// OnApplicationExitForUpdate reads it once the message loop has ended.
        /// </summary>
        private static string _downloadedInstallerPath;
        /// <summary>
        /// Last update-check result that reported an available update. TriggerUpdateFromDashboard
        /// reuses it to reopen the dialog without another network check.
        /// </summary>
        private static UpdateInfoEventArgs _pendingUpdateArgs;
        /// <summary>
        /// Becomes true only after the installer is staged and Application.Exit has been requested.
        /// The rollback in ShowUpdateDialog resets it if preparation throws.
        /// </summary>
        public static bool IsUpdating { get; private set; } = false;
        /// <summary>
        /// Version text of a known pending update. It comes from the flag file at startup or from a
        /// fresh check, and it stays null when no update is known or the app started offline.
        /// </summary>
        public static string PendingUpdateVersion { get; private set; } = null;
        /// <summary>
        /// Flag file under the user's Documents folder. Because it persists between runs, a
        /// declined update is still known on the next launch without a network check.
        /// </summary>
        private static string PendingUpdateFlagPath
            => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SkyDrops", "pending_update.txt");
        [STAThread]
        static void Main()
        {
            // The database setup steps below run before any form opens, so the login form and
            // later screens find the tables and metadata already in place.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string strDbPath = CommonMethods.DbPath;
            DALSQLite.InitializeDatabase();
            DALSQLite.CreateSyncResultTable();
            DALSQLite.EnsureAppMeta(strDbPath);
            DALSQLite.UpdateDatabase(strDbPath);

            // When the app starts offline, SetupAutoUpdater is skipped entirely, so the flag file
            // is not read and PendingUpdateVersion stays null for the session.
            if (CommonMethods.IsInternetAvailable())
            {
                SetupAutoUpdater();
            }
            Application.Run(new LoginForm());
        }
        private static void SetupAutoUpdater()
        {
            // Runs first so that a flag left by an update that has since been installed is deleted
            // and does not suppress the new check below.
            ClearFlagIfAlreadyUpdated();
            if (File.Exists(PendingUpdateFlagPath))
            {
                // If the flag is still present, no network check is made and only the version text
                // is exposed. If the read fails, a generic phrase stands in for the number.
                try { PendingUpdateVersion = File.ReadAllText(PendingUpdateFlagPath).Trim(); }
                catch { PendingUpdateVersion = "a newer version"; }
            }
            else
            {
                // The handler is subscribed only on this branch. When a flag exists, a later
                // dashboard trigger has to start its own check.
                AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
                AutoUpdater.Start("https://updates.example//AppsFiles/Apps/Dropsversion.xml", null);
            }
        }
        private static void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            // A null result or no available update ends here silently, and neither the flag nor
            // the cached arguments change.
            if (args == null) return;
            if (!args.IsUpdateAvailable) return;
            try
            {
                // The flag is written before the dialog opens, so it survives even if the user
                // says no. A write failure is ignored and the dialog still opens.
                Directory.CreateDirectory(Path.GetDirectoryName(PendingUpdateFlagPath));
                File.WriteAllText(PendingUpdateFlagPath, args.CurrentVersion);
                PendingUpdateVersion = args.CurrentVersion;
            }
            catch { }
            _pendingUpdateArgs = args;
            ShowUpdateDialog(args);
        }

        private static void ShowUpdateDialog(UpdateInfoEventArgs args)
        {
            var result = MessageBox.Show(
                $"Version {args.CurrentVersion} of DROPS - Desktop is available.\n" +
                $"You are currently running version {args.InstalledVersion}.\n\n" +
                "Your inspection data, photos, and local records will be preserved.\n\n" +
                "Would you like to download and install the update now?",
                "DROPS - Desktop Update Available",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information);

      
            if (result != DialogResult.Yes) return; // user skipped → update stays pending

            // The backup runs only after the user agrees. If it fails, the user decides whether to
            // go on without it.
            bool backupOk = CommonMethods.CreateUpdateBackup();
            if (!backupOk)
            {
                var warn = MessageBox.Show(
                    "A database backup could not be created before updating.\n\n" +
                    "Do you still want to continue with the update?",
                    "Backup Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

                if (warn != DialogResult.Yes) return; // user cancelled — update stays pending
            }

            string installerPath = DownloadInstaller(args);
            // A null or empty path means the download failed or the checksum did not match.
            // DownloadInstaller has already told the user, so the update stays pending.
            if (string.IsNullOrEmpty(installerPath)) return;
            try
            {
                // Closes pooled SQLite connections and runs finalizers so that lingering database
                // handles are released before the app shuts down for the installer.
                SQLiteConnection.ClearAllPools();
                GC.Collect();
                GC.WaitForPendingFinalizers();

                _downloadedInstallerPath = installerPath;
                // The installer is not started here. The exit handler launches it after the
                // message loop stops, once the app's own windows are gone.
                Application.ApplicationExit += OnApplicationExitForUpdate;
                IsUpdating = true;
                Application.Exit();
            }
            catch (Exception ex)
            {
                // Undoes the three preparation steps so that a failed attempt leaves no exit hook
                // armed and IsUpdating stays false.
                IsUpdating = false;
                _downloadedInstallerPath = null;
                Application.ApplicationExit -= OnApplicationExitForUpdate;
                CommonMethods.LogError(ex.Message, "Update preparation failed", false);
                MessageBox.Show(
                    $"Update preparation failed:\n\n{ex.Message}",
                    "Update Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
        private static void ClearFlagIfAlreadyUpdated()
        {
            if (!File.Exists(PendingUpdateFlagPath)) return;
            try
            {
                string flagVersion = File.ReadAllText(PendingUpdateFlagPath).Trim();
                string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // An unparsable flag makes the Version constructor throw. The catch below swallows
                // this, so that flag stays in place.
                if (new Version(currentVersion) >= new Version(flagVersion))
                    File.Delete(PendingUpdateFlagPath);
            }
            catch { }
        }
        /// <summary>
        /// Entry point for a manual update request. It shows the cached dialog when arguments
        /// exist, and otherwise runs a fresh check through the silent handler.
        /// </summary>
        public static void TriggerUpdateFromDashboard()
        {
            if (_pendingUpdateArgs == null)
            {
                // Swaps the normal handler out so that the fresh check reports only through the
                // silent one. Removing a handler that was never added does nothing.
                AutoUpdater.CheckForUpdateEvent -= AutoUpdater_CheckForUpdateEvent;
                AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent_Silent;
                AutoUpdater.Start("https://updates.example//AppsFiles/Apps/Dropsversion.xml", null);
            }
            else
            {
                ShowUpdateDialog(_pendingUpdateArgs);
            }
        }

        private static void AutoUpdater_CheckForUpdateEvent_Silent(UpdateInfoEventArgs args)
        {
            // Unsubscribes itself first so that it handles exactly one check result. Unlike the
            // normal handler, it does not write the flag file.
            AutoUpdater.CheckForUpdateEvent -= AutoUpdater_CheckForUpdateEvent_Silent;
            if (args == null || !args.IsUpdateAvailable)
            {
                MessageBox.Show("Could not retrieve update information. Please try again later.",
                                "Update Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _pendingUpdateArgs = args;
            ShowUpdateDialog(args);
        }

        /// <summary>
        /// Downloads into %TEMP%\DROPSUpdate under the URL's last path segment. For example, a URL
        /// ending in Setup.msi gives %TEMP%\DROPSUpdate\Setup.msi. It returns that path on success
        /// and null after reporting any failure.
        /// </summary>
        private static string DownloadInstaller(UpdateInfoEventArgs args)
        {
            string dl = Path.Combine(Path.GetTempPath(), "DROPSUpdate");
            Directory.CreateDirectory(dl);
            string fn = Path.GetFileName(args.DownloadURL);
            string fp = Path.Combine(dl, fn);
            using (var progress = new DownloadProgressForm())
            {
                progress.Show();
                // Pumps messages so the progress form paints before the blocking download loop
                // starts.
                Application.DoEvents();
                try
                {
                    using (var wc = new WebClient())
                    {
                        wc.DownloadProgressChanged += (s, e) =>
                        {
                            progress.SetProgress(e.ProgressPercentage, $"Downloading update... {e.ProgressPercentage}%");
                            Application.DoEvents();
                        };
                        var download = wc.DownloadFileTaskAsync(new Uri(args.DownloadURL), fp);
                        // Waits on the UI thread while pumping messages every 20 ms, so the
                        // progress callbacks can repaint the form during the download.
                        while (!download.IsCompleted) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                        // Rethrows any download exception, such as a network or file error, so
                        // that it reaches the catch below.
                        download.GetAwaiter().GetResult();
                    }
                    // A mismatched file is deleted before throwing, so a rejected installer is
                    // never left where a later step could run it.
                    if (!InstallerMatchesChecksum(fp, args.CheckSum))
                    {
                        File.Delete(fp);
                        throw new InvalidDataException("The downloaded installer does not match the expected checksum.");
                    }
                    progress.SetProgress(100, "Download complete.");
                    Application.DoEvents();
                    return fp;
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "MSI download failed", false);
                    MessageBox.Show(
                        $"The update could not be downloaded:\n\n{ex.Message}",
                        "Download Failed",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return null;
                }
                finally
                {
                    // Runs on success and on failure alike, so the progress form never outlives
                    // the download attempt.
                    progress.Close();
                }
            }
        }
        /// <summary>
        /// Accepts the file when no checksum is supplied and defaults to MD5 when no algorithm is
        /// named. An algorithm name that HashAlgorithm.Create does not recognise yields null and
        /// rejects the file.
        /// </summary>
        private static bool InstallerMatchesChecksum(string filePath, CheckSum checkSum)
        {
            if (checkSum == null || string.IsNullOrEmpty(checkSum.Value)) return true;
            string algorithmName = string.IsNullOrEmpty(checkSum.HashingAlgorithm) ? "MD5" : checkSum.HashingAlgorithm;
            using (var algorithm = HashAlgorithm.Create(algorithmName))
            {
                if (algorithm == null) return false;
                using (var stream = File.OpenRead(filePath))
                {
                    // Hex-encodes the digest without separators, for example bytes 0A-1B become
                    // "0A1B". The comparison below ignores case, so a lowercase "0a1b" also
                    // matches.
                    string hash = BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", string.Empty);
                    return hash.Equals(checkSum.Value.Trim(), StringComparison.OrdinalIgnoreCase);
                }
            }
        }
        private static void OnApplicationExitForUpdate(object sender, EventArgs e)
        {
            // Unsubscribes first so the installer launch happens at most once, even if
            // ApplicationExit is raised again.
            Application.ApplicationExit -= OnApplicationExitForUpdate;

            if (string.IsNullOrEmpty(_downloadedInstallerPath)) return;
            if (!File.Exists(_downloadedInstallerPath)) return;

            try
            {
                // UseShellExecute must be true for the runas verb to request elevation. If the
                // user declines the prompt, Process.Start throws, and the catch shows the
                // installer path for a manual run.
                var psi = new ProcessStartInfo
                {
                    FileName = "msiexec.exe",
                    // /qb = basic UI, no restart
                    Arguments = $"/i \"{_downloadedInstallerPath}\" /qb /norestart",
                    UseShellExecute = true,
                    Verb = "runas"
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Update installer launch failed", false);
                MessageBox.Show(
                    $"The installer could not be launched:\n\n{ex.Message}\n\nYou can run it manually from:\n{_downloadedInstallerPath}",
                    "Update Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }
    public static class Prompt
    {
        /// <summary>
        /// Returns the entered text and the order, with -1 for the order when the order field is
        /// hidden. Cancelling or closing returns (null, -1). currentOrder must lie within the
        /// NumericUpDown's default range of 0 to 100, or setting Value throws.
        /// </summary>
        public static (string name, int order) ShowDialog(string text, string caption, bool showOrder, string defaultValue = "", int currentOrder = 0)
        {
            // The equal minimum and maximum sizes pin the form at 400 by 200, overriding the 500
            // by 250 set above.
            Form prompt = new Form()
            {
                Width = 500,
                Height = 250,
                Text = caption,

                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                MinimizeBox = false,
                MaximumSize = new System.Drawing.Size(400, 200),
                MinimumSize = new System.Drawing.Size(400, 200)
            };

            Label textLabel = new Label() { Left = 20, Top = 20, Text = text };
            TextBox textBox = new TextBox() { Left = 150, Top = 15, Width = 200, Height = 30, Text = defaultValue, Multiline = true };

            Label orderLabel = new Label() { Left = 20, Top = 55, Text = "Zone Order:" };
            NumericUpDown orderUpDown = new NumericUpDown() { Left = 150, Top = 55, Width = 200, Height = 30, Value = currentOrder };

            orderLabel.Visible = showOrder;
            orderUpDown.Visible = showOrder;

            Button confirmation = new Button()
            {
                Text = "Save",
                Left = 200,
                Width = 80,
                Top = 100,
                DialogResult = DialogResult.OK,
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };

            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(textBox);

            // The order controls are added only when requested. The Visible flags above also cover
            // the case where they stay detached.
            if (showOrder)
            {
                prompt.Controls.Add(orderLabel);
                prompt.Controls.Add(orderUpDown);
            }

            prompt.Controls.Add(confirmation);
            // Pressing Enter activates Save, which closes the dialog with OK through its
            // DialogResult.
            prompt.AcceptButton = confirmation;

            if (prompt.ShowDialog() == DialogResult.OK)
            {
                int newOrder = showOrder ? (int)orderUpDown.Value : -1;
                return (textBox.Text, newOrder);
            }

            return (null, -1);
        }
    }
    /// <summary>
    /// Dialog for one standard record. A caller sets id before showing it: 0 means add and a
    /// positive id means edit.
    /// </summary>
    public class StandardAddEditForm : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtID;
        private TextBox txtName;
        private Label label1;
        private ComboBox cboItemTypes;
        private Label label2;
        private Label label3;
        private ComboBox cboStandardTypes;
        private System.ComponentModel.IContainer components = null;

        DAL.Standard _st = new DAL.Standard();
        public int id = 0;

        public StandardAddEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Optional item type to preselect when the list is bound. In edit mode, the model's item
        /// type loaded afterwards replaces it.
        /// </summary>
        public int _selectedItemTypeId = 0;
        private void StandardAddEditForm_Load(object sender, EventArgs e)
        {
            // The hidden ID box starts at "0" and gets the edit id below. btnSave_Click parses it
            // to choose between insert and update.
            txtID.Text = "0";
            // Both lists must be bound before the SelectedValue assignments below, or those values
            // would have no items to match.
            GetItemTypeOptionSetToSqlite();
            GetIStandardOptionSetToSqlite();
            if (id > 0)
            {
                var model = _st.GetStandardModel(id);
                cboItemTypes.SelectedValue = model.mItemtypeID;
                cboStandardTypes.SelectedValue = model.mStandardtypeid;
                txtName.Text = model.Name;
                txtID.Text = id.ToString();
            }
        }
        void GetItemTypeOptionSetToSqlite()
        {
            var lst = new DAL.ItemType().GetItemTypeOptionSetToSqlite();
            cboItemTypes.DataSource = lst;
            cboItemTypes.DisplayMember = "Value";
            cboItemTypes.ValueMember = "Id";
            if (_selectedItemTypeId > 0)
                cboItemTypes.SelectedValue = _selectedItemTypeId;

        }
        void GetIStandardOptionSetToSqlite()
        {
            // Clears any previous binding before rebinding, so the list reloads cleanly if this
            // runs again.
            cboStandardTypes.DataSource = null;

            var lst = new DAL.StandardType().GetStandardTypeOptionSetToSqlite();
            cboStandardTypes.DataSource = lst;
            cboStandardTypes.DisplayMember = "Value";
            cboStandardTypes.ValueMember = "Id";
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int id = Convert.ToInt32(txtID.Text);
            // Index 0 counts as no selection, for both combo boxes.
            if (cboItemTypes.SelectedIndex <= 0)
            {
                MessageBox.Show("Please Select Item Type First.");
            }
            else if (cboStandardTypes.SelectedIndex <= 0)
            {
                MessageBox.Show("Please Select Standard Type");
            }
            else if (string.IsNullOrEmpty(txtName.Text))
            {
                MessageBox.Show("Please Enter Standard Name");
                txtName.Focus();
            }
            else if (id == 0 && _st.IsExists(txtName.Text, (int)cboStandardTypes.SelectedValue))
            {
                MessageBox.Show("This Standard Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else
            {
                // Disabled during the save to block repeat clicks. The finally block turns it back
                // on whatever the outcome.
                btnSave.Enabled = false;
                Model.StandardModel mdl = new Model.StandardModel();
                mdl.mStandardID = id;
                if (mdl.mStandardID > 0)
                    mdl = _st.GetStandardModel(mdl.mStandardID);
                mdl.mItemtypeID = (int)cboItemTypes.SelectedValue;
                mdl.mStandardtypeid = (int)cboStandardTypes.SelectedValue;
                mdl.StandardTypeName = cboStandardTypes.Text;
                mdl.Name = txtName.Text;
                try
                {
                    // Syncing happens only when the save returns a positive result and the
                    // connection check passes. Otherwise the record stays local and the offline
                    // message is shown.
                    int r = _st.InsertUpdateStandardSqlite(mdl);
                    // Sync when saved and there is an active internet connection
                    if (r > 0 && Common.InternetConnection.CheckForInternetConnection())
                    {
                        var lstDTO = new List<RequestModel.StandardRequestModel>();
                        var dto = new RequestModel.StandardRequestModel();
                        dto.StandardID = mdl.StandardID;
                        dto.Standardtypeid = mdl.Standardtypeid;
                        dto.StandardTypeName = mdl.StandardTypeName;
                        dto.Name = mdl.Name;
                        dto.ItemtypeID = mdl.ItemtypeID;
                        dto.ItemTypeName = mdl.ItemTypeName;
                        dto.CreatedOn = mdl.CreatedOn;
                        dto.ModifiedOn = mdl.ModifiedOn;
                        dto.SyncId = Convert.ToInt32(mdl.SyncId);
                        dto.CreatedBy = new Model.UserInfo() { Id = mdl.CreatedById };
                        dto.ModifiedBy = new Model.UserInfo() { Id = mdl.ModifiedById };
                        dto.CreatedById = mdl.CreatedById;
                        dto.ModifiedById = mdl.ModifiedById;
                        lstDTO.Add(dto);
                        _st.Sync(lstDTO);
                        MessageBox.Show("Saved Successfully ...");
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Saved offline successfully ...");
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions from both the local save and the sync, and leaves the
                    // form open so the user can retry.
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                    btnSave.Enabled = true;
                    return;
                }
                finally
                {
                    btnSave.Enabled = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. txtID is hidden and only carries the record id, and both combo
        /// boxes use DropDownList so only bound entries can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSave = new Button();
            txtID = new TextBox();
            txtName = new TextBox();
            label1 = new Label();
            cboItemTypes = new ComboBox();
            label2 = new Label();
            label3 = new Label();
            cboStandardTypes = new ComboBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.BackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnCancel.ForeColor = System.Drawing.Color.White;
            btnCancel.Location = new System.Drawing.Point(263, 322);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSave.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnSave.ForeColor = System.Drawing.Color.White;
            btnSave.Location = new System.Drawing.Point(139, 322);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 5;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // txtID
            // 
            txtID.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtID.Location = new System.Drawing.Point(406, 2);
            txtID.Name = "txtID";
            txtID.Size = new System.Drawing.Size(99, 30);
            txtID.TabIndex = 9;
            txtID.Visible = false;
            // 
            // txtName
            // 
            txtName.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtName.Location = new System.Drawing.Point(36, 227);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(457, 30);
            txtName.TabIndex = 8;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 205);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(96, 17);
            label1.TabIndex = 7;
            label1.Text = "Standard Name";
            // 
            // cboItemTypes
            // 
            cboItemTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            cboItemTypes.FormattingEnabled = true;
            cboItemTypes.Location = new System.Drawing.Point(36, 68);
            cboItemTypes.Name = "cboItemTypes";
            cboItemTypes.Size = new System.Drawing.Size(457, 27);
            cboItemTypes.TabIndex = 10;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 45);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(101, 17);
            label2.TabIndex = 11;
            label2.Text = "Select Item Type";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new System.Drawing.Point(32, 129);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(125, 17);
            label3.TabIndex = 13;
            label3.Text = "Select Standard Type";
            // 
            // cboStandardTypes
            // 
            cboStandardTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStandardTypes.FormattingEnabled = true;
            cboStandardTypes.Location = new System.Drawing.Point(36, 150);
            cboStandardTypes.Name = "cboStandardTypes";
            cboStandardTypes.Size = new System.Drawing.Size(457, 27);
            cboStandardTypes.TabIndex = 12;
            // 
            // StandardAddEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 374);
            this.Controls.Add(label3);
            this.Controls.Add(cboStandardTypes);
            this.Controls.Add(label2);
            this.Controls.Add(cboItemTypes);
            this.Controls.Add(txtID);
            this.Controls.Add(txtName);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "StandardAddEditForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add/Edit Standards";
            this.Load += new EventHandler(StandardAddEditForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
