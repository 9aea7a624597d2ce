/*
 * Drives the program's forms end to end against an HTTP API that ApiStub serves from the test
 * folder: login, the first-login reference data, Fetch Data, Sync, Log Out, hub notifications and
 * the offline save of a standard. Each test instance gets a fresh database folder, an ApiStub on
 * it and a running Answerer, and Dispose stops the answerer and the hub, disposes every open form
 * and then the API. Message boxes and the fetch dialog are handled by Answerer's timer inside
 * their modal loops. Wait pumps messages until MainForm's worker and image download are both idle,
 * so the assertions see finished work. Private members are reached by reflection.
 */
using IxsaVo.Common;
using IxsaVo.Controls;
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    /// <summary>
    /// The program's main jobs as a user runs them against the web API stand-in: log in through
    /// LoginForm, the first-login default-data load, Fetch Data, Sync and Log Out, each through
    /// MainForm and its background worker.
    /// </summary>
    public class MainFlowTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so the folder exists when ApiStub is
        /// built on it.
        /// </summary>
        private readonly string _folder = TestDb.Fresh();
        private readonly ApiStub _api;
        private readonly Answerer _answerer = new Answerer();

        public MainFlowTests()
        {
            _api = new ApiStub(_folder);
            // A fresh program start: nothing fetched yet.
            FetchDataParam.clientId = FetchDataParam.rigId = FetchDataParam.jobNo = FetchDataParam.fetchSessionId = 0;
        }

        [Fact]
        public void LoginOpensTheMainFormOnlyForTheRightPassword()
        {
            // The first attempt fails and leaves a message box; the second opens MainForm.
            MainForm main = LogIn("wrong", "inspector1");

            Assert.Equal(new[] { "Invalid User Name or Password." }, _answerer.Messages);
            // Exactly one MainForm, so the failed attempt opened none.
            Assert.Single(Application.OpenForms.OfType<MainForm>());
            Assert.True(main.Visible);
            // Login leaves the user and inspector ids in static fields for later calls.
            Assert.Equal("5d1c2f4e-7a3b-4c8d-9e10-000000000001", GetLoginParameter.UserId);
            Assert.Equal(1, FetchDataParam.inspectorId);
        }

        [Fact]
        public void FirstLoginLoadsTheReferenceLists()
        {
            // LogIn returns only after MainForm's worker is done, so the first-login load has
            // finished before the tables are counted.
            LogIn("inspector1");

            string[] tables = { "Clients", "Rigs", "JobInfo", "ItemType", "Item_Inspection_Prompt", "StandardType", "Standard", "CorrectiveActionStatus",
                "PrimarySecuring", "SecondarySecuring", "SafetySecuring", "Inspector", "Criticality", "InspectionConditions", "Login" };
            // Joining every count into one string makes a failure show all table counts at once.
            Assert.Equal("Clients 1, Rigs 1, JobInfo 1, ItemType 2, Item_Inspection_Prompt 4, StandardType 2, Standard 2, CorrectiveActionStatus 3, " +
                "PrimarySecuring 2, SecondarySecuring 2, SafetySecuring 2, Inspector 1, Criticality 3, InspectionConditions 4, Login 1",
                string.Join(", ", tables.Select(t => t + " " + TestDb.Count("SELECT count(*) FROM " + t))));
        }

        [Fact]
        public void FetchStoresTheJobsItemsWithTheirPicturesResultsAndActions()
        {
            Fetch(LogIn("inspector1"));

            Assert.Equal("Items 3, Results 6, Actions 1, Pictures 1, Zones 2, Areas 2, Levels 2, JobInspector 1",
                $"Items {Rows("Inspection_Items")}, Results {Rows("Inspection_Results")}, Actions {Rows("Corrective_Actions")}, " +
                $"Pictures {Rows("Inspection_Item_Pictures")}, Zones {Rows("Inspection_Zones")}, Areas {Rows("Inspection_Areas")}, Levels {Rows("Inspection_Levels")}, JobInspector {Rows("JobInspector")}");
            // GetSaclar returns the first column of the first row as an object.
            string picture = (string)DALSQLite.GetSaclar("SELECT LocalImagePath FROM Inspection_Item_Pictures");
            Assert.StartsWith(Path.Combine(_folder, "ImageCache"), picture);
            // The cached file must hold the same bytes as the API's seed-item-1.png.
            Assert.Equal(File.ReadAllBytes(Path.Combine(_folder, "api", "files", "seed-item-1.png")), File.ReadAllBytes(picture));
        }

        [Fact]
        public void ItemEditedOfflineIsSentByTheSyncButton()
        {
            MainForm main = LogIn("inspector1");
            Fetch(main);
            // Edits an item offline, after the fetch, so the Sync button has a pending change to
            // send.
            int mItemId = EditItem("DF-001", "Bracket replaced");

            // SyncButton is a private field, and Click raises its Click handlers whatever control
            // type it is.
            Click((Control)Field(main, "SyncButton"));
            Wait(main);

            // No message box came up during the sync.
            Assert.Empty(_answerer.Messages);
            // After the sync the item's IsUpdated is NULL, which the test takes as the change
            // having been sent.
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Items WHERE mItemId = @id AND IsUpdated IS NULL", new SQLiteParameter("@id", mItemId)));
            // Reads the items back from the API, so the comment is checked on the server side.
            BulkItems onServer = new Inspection_Items().GetItemsInBulk(1, 1, 1, 250);
            Assert.Equal("Bracket replaced", onServer.InspectionItems.Single(i => i.ReferenceNo == "DF-001").Comments);
        }

        [Fact]
        public void LogOutWithUnsyncedWorkAsksThenBacksUpAndClearsEverything()
        {
            MainForm main = LogIn("inspector1");
            Fetch(main);
            EditItem("DF-002", "Safety net missing");

            ((ToolStripMenuItem)Field(main, "logOutToolStripMenuItem")).PerformClick(); // answered Yes

            // The only box is the logout confirmation, which the answerer answers Yes.
            Assert.StartsWith("Are you sure you want to Logout", Assert.Single(_answerer.Messages));
            // Exactly one backup file is left, and it is opened below as a SQLite database.
            string backup = Assert.Single(Directory.GetFiles(Path.Combine(_folder, "Backups")));
            using (var connection = new SQLiteConnection("Data Source=" + backup))
            {
                connection.Open();
                // count(*) comes back from ExecuteScalar as a long, hence 3L; the backup still
                // holds the three fetched items, so it was taken before the tables were cleared.
                Assert.Equal(3L, new SQLiteCommand("SELECT count(*) FROM Inspection_Items", connection).ExecuteScalar());
            }
            // Sum(Rows) adds the row counts of every listed table; zero means each one is empty.
            Assert.Equal(0, new[] { "Inspection_Items", "Inspection_Item_Pictures", "Corrective_Actions", "Clients", "Standard", "Login", "FetchDataParam" }.Sum(Rows));
            Assert.False(Directory.Exists(Path.Combine(_folder, "ImageCache", "Fetch", "Items")));
            // Logging out hides MainForm and leaves a visible LoginForm.
            Assert.False(main.Visible);
            Assert.Contains(Application.OpenForms.OfType<LoginForm>(), f => f.Visible);
        }

        [Fact]
        public void JobNotificationsFromTheHubShowInThePanelAndLeaveItWhenRead()
        {
            MainForm main = LogIn("inspector1");
            // The hub must be running before the notifications are posted, or there is nothing to
            // receive them.
            Assert.True(CommonAppServices.InspJobsHub.Start());
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // Two senders, ids 2 and 7, so the panel should fill with two items in arrival
                // order.
                client.UploadString(_api.BaseUrl + "api/Notifications/Send", "{\"FromInspectorId\":\"2\",\"Message\":\"Zone 3 re-opened\"}");
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(_api.BaseUrl + "api/Notifications/Send", "{\"FromInspectorId\":\"7\",\"Message\":\"Crane boom checked\"}");
            }
            var panel = (Control)Field(main, "notifPanel");
            Control items = panel.Controls.Find("pnlItems", true)[0];
            var badge = (Label)Field(main, "lblBadge");
            var watch = Stopwatch.StartNew();
            // Notifications arrive asynchronously, so the loop pumps messages for up to 10 seconds
            // until both items appear.
            while (items.Controls.Count < 2 && watch.Elapsed < TimeSpan.FromSeconds(10)) { Application.DoEvents(); Thread.Sleep(20); }

            Assert.True(panel.Visible && badge.Visible);
            Assert.Equal("2", badge.Text);
            // Each item's title is "From " plus the sender id.
            Assert.Equal(new[] { "From 2", "From 7" }, items.Controls.Cast<NotificationItemControl>().Select(i => i.Title));
            // The first item is clicked; its box is answered by the answerer.
            Click(items.Controls[0]); // answered OK

            Assert.Equal("Clicked:\nFrom 2\nZone 3 re-opened", Assert.Single(_answerer.Messages));
            // The clicked item leaves the panel and the badge goes from 2 to 1.
            Assert.Equal("1", badge.Text);
            Assert.Equal("From 7", ((NotificationItemControl)Assert.Single(items.Controls.Cast<Control>())).Title);
        }

        [Fact]
        public void StandardSavedOfflineGetsItsServerIdFromTheSync()
        {
            // The item type and standard type rows that the new standard refers to by id 1.
            DALSQLite.ExecNonQuery(@"
                INSERT INTO ItemType(ItemTypeID, Name) VALUES(1, 'Light Fitting');
                INSERT INTO StandardType(StandardID, StandardName) VALUES(1, 'Drops Reliable Securing');");
            var standards = new Standard();
            var standard = new StandardModel { Name = "Lamp bracket check", mItemtypeID = 1, mStandardtypeid = 1 };
            // The insert fills standard.mStandardID, the local key the queries below use.
            Assert.True(standards.InsertUpdateStandardSqlite(standard) > 0);
            // StandardID, the server id, is still 0 after the offline save.
            Assert.Equal(0, TestDb.Count("SELECT StandardID FROM Standard WHERE mStandardID = @id", new SQLiteParameter("@id", standard.mStandardID)));

            // Sends every standard that has not been synced yet.
            standards.Sync(Standard.GetUnSyncStandards());

            // A server id above 0 shows the sync wrote it back to the local row.
            Assert.True(TestDb.Count("SELECT StandardID FROM Standard WHERE mStandardID = @id", new SQLiteParameter("@id", standard.mStandardID)) > 0);
            // After the sync, no standard is left waiting to be sent.
            Assert.Empty(Standard.GetUnSyncStandards());
            Assert.Contains(standards.GetStandards(1, 10000).Standards, s => s.Name == "Lamp bracket check");
        }

        /// <summary>
        /// Types the seed user and each password in turn into one LoginForm and clicks Login;
        /// returns the MainForm it opened once its worker has finished, or null.
        /// </summary>
        private static MainForm LogIn(params string[] passwords)
        {
            // One LoginForm takes every attempt, so a failed password leaves it open for the next
            // one.
            var login = new LoginForm();
            login.Show();
            foreach (string password in passwords)
            {
                login.Controls.Find("txtUserName", true)[0].Text = "inspector";
                login.Controls.Find("txtPassword", true)[0].Text = password;
                ((Button)login.Controls.Find("btnLogin", true)[0]).PerformClick();
            }
            // Null when no MainForm opened; SingleOrDefault throws if more than one is open.
            MainForm main = Application.OpenForms.OfType<MainForm>().SingleOrDefault();
            if (main != null) Wait(main);
            return main;
        }

        /// <summary>Clicks Fetch Data; the answerer picks client, rig and job 1 and clicks Fetch.</summary>
        private static void Fetch(MainForm main)
        {
            ((Button)Field(main, "Fetchdatabtn")).PerformClick();
            // The fetch runs on MainForm's worker after the dialog closes, so the test has to wait
            // for it.
            Wait(main);
        }

        /// <summary>Saves a new comment on an item as the inventory screen does: loaded for edit, then saved.</summary>
        private static int EditItem(string referenceNo, string comment)
        {
            var items = new Inspection_Items();
            // TestDb.Count returns the first column of the query, here the item's mItemId.
            int mItemId = (int)TestDb.Count("SELECT mItemId FROM Inspection_Items WHERE ReferenceNo = @ref", new SQLiteParameter("@ref", referenceNo));
            Inspection_ItemsModel item = items.GetEditItemInventory(mItemId);
            item.Comments = comment;
            // The save returns the same id, so the item is updated and not added as a new row.
            Assert.Equal(mItemId, items.AddUpdateInspectionItemsSqlite(item));
            return mItemId;
        }

        /// <summary>Pumps the message loop until MainForm's worker and its image download are done.</summary>
        private static void Wait(MainForm main)
        {
            // The worker and the flag are private fields of MainForm.
            var worker = (BackgroundWorker)Field(main, "ProcessingbackgroundWorker");
            var watch = Stopwatch.StartNew();
            do
            {
                // Fails after 90 seconds instead of leaving the test hanging.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(90), "MainForm's worker did not finish");
                Application.DoEvents();
                Thread.Sleep(20);
            } while (worker.IsBusy || (bool)Field(main, "_isBackgroundImageDownloadRunning"));
            // One more pass runs the messages queued as the work finished.
            Application.DoEvents();
        }

        private static long Rows(string table) => TestDb.Count("SELECT count(*) FROM " + table);

        /// <summary>
        /// OnClick is protected, so it is called by reflection; it raises the control's Click
        /// handlers.
        /// </summary>
        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Finds only instance fields declared on the object's own runtime type, not private fields
        /// of its base classes.
        /// </summary>
        private static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        public void Dispose()
        {
            // The timer is stopped first, so it answers nothing while the forms are disposed.
            _answerer.Dispose();
            CommonAppServices.InspJobsHub?.Stop();
            // ToArray copies the list, because disposing forms changes Application.OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Dispose();
            _api.Dispose();
        }

        /// <summary>
        /// While alive, answers every message box with Yes (or OK), noting its text, and in the
        /// fetch dialog picks client, rig and job 1 and clicks Fetch; from a timer that runs inside
        /// their modal loops.
        /// </summary>
        private sealed class Answerer : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread, and modal loops pump messages, so it
            /// also ticks while a box or dialog is open.
            /// </summary>
            private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 100 };
            /// <summary>
            /// Holds the forms already handled, so each box is answered and the dialog filled only
            /// once.
            /// </summary>
            private readonly HashSet<Form> _answered = new HashSet<Form>();
            public List<string> Messages { get; } = new List<string>();

            public Answerer()
            {
                _timer.Tick += (s, e) =>
                {
                    // HashSet.Add returns false for a form seen before, so only new visible forms
                    // are handled; forms of other types are taken out of the set again and are
                    // looked at on every tick.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Visible && _answered.Add(f)).ToArray())
                    {
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            Messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open));
                            // Setting DialogResult closes the modal box; Yes is given even where
                            // the test expects OK.
                            open.DialogResult = DialogResult.Yes;
                        }
                        else if (open is FetchDialogForm)
                        {
                            foreach (string name in new[] { "cboClients", "cboRigs", "cboJobs" })
                            {
                                var combo = (ComboBox)open.Controls.Find(name, true)[0];
                                // First throws if a combo has no option with Id 1.
                                combo.SelectedItem = combo.Items.Cast<OptionSet>().First(o => o.Id == 1);
                            }
                            ((Button)open.Controls.Find("btnFetch", true)[0]).PerformClick();
                        }
                        else _answered.Remove(open);
                    }
                };
                // Starts at construction, so it is already running before the first form opens.
                _timer.Start();
            }

            public void Dispose()
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }
    }
}
