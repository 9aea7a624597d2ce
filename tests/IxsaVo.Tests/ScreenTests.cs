/*
 * Drives several screens the way a user would. Each test resets to a fresh database, seeds rows
 * through the DAL, shows a form through the Ui helpers, reads a grid or clicks buttons, and closes
 * the form from within the callback. The server-setup and sync tests run against an ApiStub so
 * that login and sync reach a local server. The backup test round-trips a deleted row through
 * frmBackup's backup and restore.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    /// <summary>
    /// The File and Retentions menu screens: each shown as the menu shows it and read as the user
    /// reads it.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void RetentionListsShowTheSecuringsStored()
        {
            TestDb.Fresh();
            new PrimarySecuring().InsertUpdatePrimarySecuringSqlite(new PrimarySecuringModel { Name = "Bolted" });
            new SecondarySecuring().InsertUpdateSecondarySecuringSqlite(new SecondarySecuringModel { Name = "Safety Wire" });

            // Each list should show exactly the one row inserted; Names reads the named column
            // from every grid row.
            Assert.Equal(new[] { "Bolted" }, Names(new Controls.PrimaryRetentionsControl(), "PrimaryName"));
            Assert.Equal(new[] { "Safety Wire" }, Names(new Controls.SecondaryRetentionsControl(), "SecondaryName"));

            // The server's list takes over the offline row of the same name, then renames it.
            var primary = new PrimarySecuring();
            primary.BulkInsertUpdatePrimarySecuringSqlite(new List<PrimarySecuringModel> { new PrimarySecuringModel { Id = 1, Name = "Bolted" } });
            primary.BulkInsertUpdatePrimarySecuringSqlite(new List<PrimarySecuringModel> { new PrimarySecuringModel { Id = 1, Name = "Bolted Flange" } });
            // If the server's row had been added beside the offline one instead of replacing it,
            // the list would show two rows and this assertion would fail.
            Assert.Equal(new[] { "Bolted Flange" }, Names(new Controls.PrimaryRetentionsControl(), "PrimaryName"));
        }

        /// <summary>The names a retention list shows once its screen is open.</summary>
        static string[] Names(UserControl screen, string column)
        {
            // This is filled inside the callback while the form is shown, and it stays null if the
            // callback never runs.
            string[] names = null;
            var form = new Form { ClientSize = new System.Drawing.Size(1563, 900) };
            screen.Dock = DockStyle.Fill;
            form.Controls.Add(screen);
            Ui.Show(form, f =>
            {
                // Each cell value is cast to string, and a null cell gives null in the array.
                names = Ui.Find<DataGridView>(screen, "dgvData").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).ToArray();
                f.Close();
            });
            return names;
        }

        [Fact]
        public void ServerSavedInServerSetupIsTheOneTheLoginAsks()
        {
            using (var api = new ApiStub(TestDb.Fresh()))
            {
                var inspector = new LoginModel { LoginId = "inspector", Password = "inspector1" };
                // The settings saved here lead to a login with no Id, so the later non-empty Id
                // can only come from what the screen saves.
                CommonMethods.SaveAppSettings("127.0.0.1", "1");
                Assert.Null(new Login().ValidateUser(inspector).Id);

                // Show returns the texts of the message boxes raised during the callback; the only
                // one expected is the save confirmation.
                var boxes = Ui.Show(new frmServerSetting(), f =>
                {
                    Ui.Type(f, "txtServer", "127.0.0.1");
                    // Typing the stub's port lets the login after saving reach the stub.
                    Ui.Type(f, "txtPort", api.Port.ToString());
                    Ui.Click(f, "btnSave");
                });

                Assert.Equal(new[] { "Saved Successfully ..." }, boxes);
                Assert.False(string.IsNullOrEmpty(new Login().ValidateUser(inspector).Id));
            }
        }

        [Fact]
        public void RestoredBackupBringsBackARowDeletedSince()
        {
            string folder = TestDb.Fresh();
            new ItemType().InsertUpdateItemTypeSqlite(new ItemTypeModel { Name = "Crane Hook" });
            string backup = Path.Combine(folder, "backup.sqlite");

            // The same form instance performs both the backup and the restore, and it is disposed
            // only after the restore.
            using (var form = new frmBackup())
            {
                form.BackupTo(backup);
                new ItemType().DeleteItemTypeToSqlite();
                // Zero rows confirms the delete took effect before the restore brings the row
                // back.
                Assert.Equal(0, new ItemType().GetList("Crane Hook").Rows.Count);
                form.RestoreFrom(backup);
            }

            Assert.Equal(1, new ItemType().GetList("Crane Hook").Rows.Count);
        }

        [Fact]
        public void ItemRefusedBySyncIsListedWithTheServersReasonInSyncResults()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                // A level added on this machine that the server has not got.
                new InspectionLevels().InsertUpdateInspectionLevelsSqlite(new InspectionLevelsModel { LevelName = "Mezzanine", mAreaID = 1, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now });
                // The new level's local id is looked up by its name among the levels of area 1.
                int mLevelId = new InspectionLevels().GetLevelOptionSetToSqlite(1).Single(o => o.Value == "Mezzanine").Id;
                int mItemId = new Inspection_Items().AddUpdateInspectionItemsSqlite(new Inspection_ItemsModel
                {
                    ReferenceNo = "DF-200", mItemTypeID = 1, mLevelId = mLevelId, Control = "30 Days", Condition = "Pass", Status = "Existing"
                });

                var items = new Inspection_Items();
                // Sync takes the unsynced items and reports how many the server refused; exactly
                // one refusal is expected.
                Assert.Equal(1, items.Sync(items.GetUnSyncInspectionItems()).FailedCount);

                object[] shown = null;
                Ui.Show(new SyncResultForm(), f =>
                {
                    DataGridViewRow row = Ui.Find<DataGridView>(f, "dgvData").Rows.Cast<DataGridViewRow>().Single();
                    shown = new[] { row.Cells["EntityName"].Value, row.Cells["SyncId"].Value, row.Cells["ErrorMessage"].Value };
                    f.Close();
                });
                // The single grid row holds the entity name, the local item id as text, and the
                // server's message, which must mention LevelId.
                Assert.Equal("Inspection_Items", shown[0]);
                Assert.Equal(mItemId.ToString(), shown[1]);
                Assert.Contains("LevelId", (string)shown[2]);
            }
        }
    }
}
