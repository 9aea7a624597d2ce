/*
 * Drives the program's forms end to end. Each test makes a fresh database, starts ApiStub on that
 * folder and loads reference data through Ui.LoadReferenceData, then opens a form with Ui.Show and
 * acts as a user once the form is shown. Ui.Show's timer reads and answers message boxes and hands
 * other dialogs to a callback, so nested dialogs are filled in from their own modal loop. Results
 * are read back through the data-layer queries or grids the screens use. Reference data needs the
 * running API, and the forms need the reference rows, so that order is kept.
 */
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    /// <summary>
    /// The add dialogs, driven as a user drives them: text typed, save clicked, the saved row read
    /// back with the query of the screen that lists it.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public void ItemTypeAddedFromTheInventoryScreenIsListedAndSynced()
        {
            // Fresh returns the test folder, and the API process keeps its data under it, so each
            // test gets its own server data as well.
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                // The typing and the save click run once the dialog is shown; the returned list
                // holds each message box text in the order the boxes appeared.
                var boxes = Ui.Show(new AddItemType(), f => { Ui.Type(f, "txtName", "Crane Hook"); Ui.Click(f, "btnSave"); });

                Assert.Equal(new[] { "Saved Successfully ..." }, boxes);
                DataRow row = new ItemType().GetList("Crane").Rows.Cast<DataRow>().Single();
                // GetList("Crane") is expected to match this one row, and an ItemTypeID above 2 is
                // the test's sign that the new type was sent and got an id from the server.
                Assert.True(Convert.ToInt32(row["ItemTypeID"]) > 2);
            }
        }

        [Fact]
        public void ReferenceCodeAddedIsOfferedByTheReferenceComboAndSynced()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                var boxes = Ui.Show(new AddReferneceForm(), f => { Ui.Type(f, "txtRefCode", "RC-200"); Ui.Click(f, "btnSave"); });

                Assert.Equal(new[] { "Saved Successfully ..." }, boxes);
                // The new code's option Id is expected above 1 once the code has been synced.
                Assert.True(new RefCodeDAL().GetOptionSet().Single(o => o.Value == "RC-200").Id > 1);
            }
        }

        [Fact]
        public void SecuringsAddedAreListedWithTheirServerIds()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                var boxes = Ui.Show(new frmPrimarySecurings(), f => { Ui.Type(f, "txtName", "Clamped"); Ui.Click(f, "btnSave"); });
                // The same form class saves both kinds; the mode value decides which list the name
                // lands in, as the two lookups below check.
                boxes.AddRange(Ui.Show(new frmSecondarySecuring { mode = "SecondarySecuring" }, f => { Ui.Type(f, "txtName", "Chain"); Ui.Click(f, "btnSave"); }));
                boxes.AddRange(Ui.Show(new frmSecondarySecuring { mode = "SafetySecuring" }, f => { Ui.Type(f, "txtName", "Catch Net"); Ui.Click(f, "btnSave"); }));

                Assert.Equal(Enumerable.Repeat("Saved Successfully ...", 3), boxes);
                Assert.True(Convert.ToInt32(new PrimarySecuring().GetList("Clamped").Rows[0]["Id"]) > 2);
                Assert.True(Convert.ToInt32(new SecondarySecuring().GetList("Chain").Rows[0]["Id"]) > 2);
                // Safety securings expose their id in an SSId column instead of Id.
                Assert.True(Convert.ToInt32(new SafetySecuring().GetList("Catch Net").Rows[0]["SSId"]) > 2);
            }
        }

        [Fact]
        public void StandardTypeAddedIsListedAndSynced()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                var boxes = Ui.Show(new Forms.StandardTypeForm(), f =>
                {
                    Ui.Type(f, "txtName", "Lifting Gear");
                    // The checkbox is set directly, and the saved row's CurrentInspection flag is
                    // expected to follow it.
                    Ui.Find<CheckBox>(f, "chkCurrentInspection").Checked = true;
                    Ui.Click(f, "btnSave");
                });

                Assert.Equal(new[] { "Saved Successfully ..." }, boxes);
                DataRow row = new StandardType().GetStandardTypes("Lifting").Rows.Cast<DataRow>().Single();
                Assert.True(Convert.ToBoolean(row["CurrentInspection"]));
                Assert.True(Convert.ToInt32(row["StandardID"]) > 2);
            }
        }

        [Fact]
        public void PromptSetAddedWithItsItemTypeIsTheChecklistOfThatTypeAndIsSentAtOnce()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                // A single save message is expected for the type and its two prompts together.
                var boxes = AddPromptSet("Crane Hook", "Is the latch intact?", "Is the hook tagged?");

                Assert.Equal(new[] { "Saved Successfully ..." }, boxes);
                int mItemTypeId = Convert.ToInt32(new ItemType().GetList("Crane Hook").Rows[0]["mItemTypeID"]);
                // The checklist is expected with the hook prompt first, the opposite of the order
                // the prompts were typed.
                Assert.Equal(new[] { "Is the hook tagged?", "Is the latch intact?" },
                    new InspectionPrompt().GetPromptByItemTypeIdToSqlite(mItemTypeId, 0).Rows.Cast<DataRow>().Select(r => r["Prompt"].ToString()));
                // Both prompts have their server ids under the item type's server id.
                Assert.Equal(2, TestDb.Count("SELECT count(*) FROM Item_Inspection_Prompt p JOIN ItemType t ON t.mItemTypeID = p.mItemTypeID WHERE t.Name = 'Crane Hook' AND p.inspectionpromptID > 4 AND p.ItemTypeID = t.ItemTypeID AND t.ItemTypeID > 2"));

                // A standard saved next for that item type reaches the server with its server id.
                Ui.Show(new StandardAddEditForm(), f =>
                {
                    // The combo lists local item types, so the type saved above must already be
                    // there for Select's check to pass.
                    Ui.Select(f, "cboItemTypes", "Crane Hook");
                    Ui.Select(f, "cboStandardTypes", "Drops Reliable Securing");
                    Ui.Type(f, "txtName", "Hook latch standard");
                    Ui.Click(f, "btnSave");
                });
                // GetStandards reads from the server, so a match with the item type's server
                // ItemTypeID shows the standard was sent with the server id, not the local
                // mItemTypeID.
                Assert.Equal((int)TestDb.Count("SELECT ItemTypeID FROM ItemType WHERE Name = 'Crane Hook'"),
                    new Standard().GetStandards(1, 10000).Standards.Single(st => st.Name == "Hook latch standard").ItemtypeID);
            }
        }

        [Fact]
        public void PromptSetSharingAPromptAndSecuringWithAnUnsyncedSetLeavesThatSetAsItWas()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                Ui.LoadReferenceData();
                AddPromptSet("Crane Hook", "Is the latch intact?", "Is the hook tagged?");
                // The second set shares the first prompt text and its Bolted securing; the check
                // below expects the first set's rows to be left as they were.
                AddPromptSet("Shackle", "Is the latch intact?", "Is the pin secured?");

                int mItemTypeId = Convert.ToInt32(new ItemType().GetList("Crane Hook").Rows[0]["mItemTypeID"]);
                // The Crane Hook checklist is still expected to be exactly its own two prompts
                // after the second set is saved.
                Assert.Equal(new[] { "Is the hook tagged?", "Is the latch intact?" },
                    new InspectionPrompt().GetPromptByItemTypeIdToSqlite(mItemTypeId, 0).Rows.Cast<DataRow>().Select(r => r["Prompt"].ToString()));
            }
        }

        /// <summary>A new item type with its checklist, through Item Types' add dialog; the first prompt applies to bolted items too.</summary>
        static List<string> AddPromptSet(string itemType, string boltedPrompt, string prompt)
        {
            // A blank ItemTypeModel opens the dialog for a new item type; only this dialog's
            // message box texts are returned to the caller.
            return Ui.Show(new InspectionPromptsAddForm(new ItemTypeModel(), false), f =>
            {
                Ui.Type(f, "txtName", itemType);
                var grid = Ui.Find<DataGridView>(f, "dgvPrompts");
                // Each Add Prompt click puts a new row into edit, so the text goes into the grid's
                // editing control rather than a cell value.
                Ui.Click(f, "btnAddPrompt");
                grid.EditingControl.Text = boltedPrompt;
                // Only the first prompt gets a primary securing, set by its display name on the
                // row being edited.
                grid.CurrentRow.Cells["colPrimary"].Value = "Bolted";
                Ui.Click(f, "btnAddPrompt");
                grid.EditingControl.Text = prompt;
                Ui.Click(f, "btnSave");
            });
        }

        [Fact]
        public void InventoryItemSavedWithAPictureIsListedByTheInventoryGrid()
        {
            // The test folder also holds the pictures made for the items.
            string folder = TestDb.Fresh();
            using (new ApiStub(folder))
            {
                Ui.LoadReferenceData();
                var list = new Controls.ItemInventoryControl { Dock = DockStyle.Fill };
                object[] shown = null;
                // The inventory list sits in a host form that swaps in the add/edit control.
                var boxes = Ui.Show(Host(list), f =>
                {
                    AddItem(list, "DF-100", Ui.Picture(folder, "flood-light.png"));
                    // The save refreshes the inventory screen's grid underneath.
                    DataGridViewRow row = Ui.Find<DataGridView>(list, "IteminventorydataGridView").Rows.Cast<DataGridViewRow>()
                        .Single(r => (string)r.Cells["RefNo"].Value == "DF-100");
                    // Cell values are copied out here because Ui.Show disposes the form and its
                    // grids once ShowDialog returns.
                    shown = new[] { row.Cells["itemtype"].Value, row.Cells["Location"].Value, row.Cells["Photo"].Value };
                    // Closing the host ends its ShowDialog so the test can go on.
                    f.Close();
                });

                Assert.Equal(new[] { "Record saved ..." }, boxes);
                Assert.Equal("Light Fitting", shown[0]);
                // Location is the zone, area and level names joined with single spaces, matching
                // the three picks AddItem makes.
                Assert.Equal("Drill Floor Driller's Cabin Floor Level", shown[1]);
                // The grid holds the picture as raw bytes.
                Assert.NotNull(shown[2] as byte[]);
            }
        }

        [Fact]
        public void CorrectiveActionsOfFailedPromptsAreListedWithTheirPicture()
        {
            string folder = TestDb.Fresh();
            using (new ApiStub(folder))
            {
                Ui.LoadReferenceData();
                var list = new Controls.ItemInventoryControl { Dock = DockStyle.Fill };
                // Each corrective action dialog takes one entry in the order the dialogs open: the
                // first Fail gets a picture, the second none.
                var pictures = new Queue<string>(new[] { Ui.Picture(folder, "missing-wire.png"), null });
                Ui.Show(Host(list), f =>
                {
                    var item = AddItem(list, "DF-101", Ui.Picture(folder, "flood-light.png"));
                    var prompts = Ui.Find<DataGridView>(item, "PromptdataGridView");
                    // Each Fail opens the corrective action dialog, filled in below.
                    Ui.ClickCell(prompts, 0, "Fail");
                    Ui.ClickCell(prompts, 1, "Fail");
                    // Declining the warning that Pass deletes the action leaves the prompt failed.
                    Ui.ClickCell(prompts, 0, "Pass");
                    Assert.Equal("Fail", prompts.Rows[0].Cells["Results"].Value);
                    f.Close();
                }, DialogResult.OK, dialog => FillCorrectiveAction(dialog, pictures.Dequeue()));

                // Actions are read back by the item's reference number.
                DataTable actions = new Corrective_Actions().GetList("DF-101");
                // The descriptions are the two failed prompts' texts, sorted here so the query's
                // row order does not matter.
                Assert.Equal(new[] { "Are all bolts fitted and locked?", "Is the fitting secured with a safety wire?" },
                    actions.Rows.Cast<DataRow>().Select(r => r["Description"].ToString()).OrderBy(d => d));
                // Ordered by local id, the first-saved action holds the one queued picture and the
                // second holds none.
                Assert.Equal(new[] { 1, 0 }, actions.Rows.Cast<DataRow>().OrderBy(r => Convert.ToInt32(r["mcarID"]))
                    .Select(r => new Corrective_Actions_Pictures().GetPicturesByCarId(Convert.ToInt32(r["mcarID"])).Count));
            }
        }

        [Fact]
        public void ClosingTheLastOpenCorrectiveActionFromTheListPassesTheItem()
        {
            string folder = TestDb.Fresh();
            using (new ApiStub(folder))
            {
                Ui.LoadReferenceData();
                var list = new Controls.ItemInventoryControl { Dock = DockStyle.Fill };
                // This first pass only creates an item with one open corrective action and no
                // picture.
                Ui.Show(Host(list), f =>
                {
                    var item = AddItem(list, "DF-102", Ui.Picture(folder, "flood-light.png"));
                    Ui.ClickCell(Ui.Find<DataGridView>(item, "PromptdataGridView"), 0, "Fail");
                    f.Close();
                }, DialogResult.OK, dialog => FillCorrectiveAction(dialog, null));

                // The list control is built after the first form has closed, when the action is
                // already saved.
                var actions = new Controls.CorrectiveActionsListControl { Dock = DockStyle.Fill };
                var host = new Form { ClientSize = new System.Drawing.Size(1563, 900) };
                host.Controls.Add(actions);
                // Here message boxes are answered Yes, and the callback closes the action from the
                // edit dialog that the Edit cell opens.
                var boxes = Ui.Show(host, f =>
                {
                    Ui.ClickCell(Ui.Find<DataGridView>(actions, "CorrectiveActionsDataGrid"), 0, "Edit");
                    f.Close();
                }, DialogResult.Yes, dialog =>
                {
                    Ui.Select(dialog, "cboStatus", "Closed");
                    Ui.Click(dialog, "btnSave");
                });

                // The only message box expected is the question about passing the item, raised
                // when its last open action is closed.
                Assert.Equal(new[] { "Do You Want to Change the Condition of Item to Pass?" }, boxes);
                // Answering Yes to that question is expected to turn the item's Condition to Pass
                // in the inventory query.
                Assert.Equal("Pass", new Inspection_Items().GetItemInventoryForGridSqlite("DF-102", 1, 25).iteminventoryList.Rows[0]["Condition"]);
            }
        }

        /// <summary>The corrective action dialog as a user fills it in, with a picture when one is given.</summary>
        static void FillCorrectiveAction(Form dialog, string picture)
        {
            Ui.Type(dialog, "txtObservation", "Safety wire missing");
            Ui.Select(dialog, "cboCriticality", "High");
            if (picture != null)
                Assert.True(((CorrectiveAddEditForm)dialog).AddPicture(picture));
            Ui.Click(dialog, "btnSave");
        }

        /// <summary>The item inventory screen in a window, opening its add/edit screen over it as MainForm does.</summary>
        static Form Host(Controls.ItemInventoryControl list)
        {
            var form = new Form { ClientSize = new System.Drawing.Size(1563, 900) };
            form.Controls.Add(list);
            // The sender is the add/edit control to show; the list is hidden and the control is
            // added to the same form, where AddItem looks for it.
            list.OnActionClick += (s, e) =>
            {
                var edit = (Controls.InventoryAddEditControl)s;
                edit.Dock = DockStyle.Fill;
                list.Hide();
                form.Controls.Add(edit);
            };
            return form;
        }

        /// <summary>Adds an item from the inventory screen: Add, the item details, a picture, Save.</summary>
        static Controls.InventoryAddEditControl AddItem(Controls.ItemInventoryControl list, string refNo, string picture)
        {
            Ui.Click(list, "Addbtn");
            // The Add click goes through the Host handler, so the add/edit control sits beside the
            // list; Single fails if more than one is there.
            var item = list.Parent.Controls.OfType<Controls.InventoryAddEditControl>().Single();
            // Each pick must exactly match an entry loaded by LoadReferenceData, or Select's
            // assertion fails.
            Ui.Select(item, "itemTypecomboBox", "Light Fitting");
            Ui.Select(item, "ZonecomboBox", "Drill Floor");
            Ui.Select(item, "AreacomboBox", "Driller's Cabin");
            Ui.Select(item, "levelcomboBox", "Floor Level");
            Ui.Select(item, "controlcomboBox", "30 Days");
            Ui.Select(item, "StandardcomboBox", "DROPS RP Light Fittings");
            Ui.Type(item, "ReftextBox", refNo);
            var slot = Ui.Find<PictureBox>(item, "ItempictureBox1");
            // The picture goes in through the slot's drop handling, not a file dialog.
            Ui.DropFile(slot, picture);
            slot.Refresh();
            Ui.Click(item, "addUpdateBtn");
            // The control stays on the host form, so callers reach its prompt grid through it.
            return item;
        }

    }

    /// <summary>
    /// Runs a dialog the way the program does (ShowDialog) and acts on it once it is up. While it
    /// runs, every message box it opens is closed from a timer on the same thread, answered with
    /// <c>answer</c>; their texts are returned.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// answer is given to every message box; other, when set, receives each other newly opened
        /// visible form once.
        /// </summary>
        public static List<string> Show(Form form, Action<Form> user, DialogResult answer = DialogResult.OK, Action<Form> other = null)
        {
            var texts = new List<string>();
            // The form itself is marked seen so it is never handed to other.
            var seen = new HashSet<Form> { form };
            // A Windows Forms timer ticks on this UI thread, also while a nested modal loop such
            // as a message box runs, so it reaches dialogs opened from inside the user's actions.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied to a list first, because closing a message box
                    // changes Application.OpenForms while it is walked.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => !seen.Contains(f)).ToList())
                    {
                        // Message box windows are recognised by the name of their form type, and
                        // their text is read through the private msgbox_text field.
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            texts.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                            // Setting DialogResult on the modal message box closes it and makes
                            // its Show call return answer.
                            open.DialogResult = answer;
                        }
                        else if (other != null && open.Visible)
                        {
                            // Another dialog the code opened: the test acts on it as the user would,
                            // from its own message loop.
                            seen.Add(open);
                            // Adding the form to seen before queuing keeps later ticks from
                            // handing it over a second time; the queued callback runs after this
                            // tick returns.
                            open.BeginInvoke(other, open);
                        }
                    }
                };
                timer.Start();
                // The user actions start only once the form is on screen and its modal loop is
                // running, so dialogs they open still get ticks.
                form.Shown += (s, e) => user(form);
                // The using disposes the form when ShowDialog returns, so anything read from its
                // controls must be read inside user.
                using (form)
                    form.ShowDialog();
            }
            return texts;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws when the name matches none or several,
            // and the cast throws on the wrong control type.
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Type(Control parent, string name, string text)
        {
            // Sets Text directly, with no key events.
            Find<Control>(parent, name).Text = text;
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>Picks the entry shown as <c>text</c> in a combo box.</summary>
        public static void Select(Control parent, string name, string text)
        {
            var combo = Find<ComboBox>(parent, name);
            // FindStringExact gives -1 when no entry matches; that leaves nothing selected and
            // fails the check below.
            combo.SelectedIndex = combo.FindStringExact(text);
            Assert.Equal(text, combo.Text);
        }

        /// <summary>Clicks a grid cell: it becomes the current cell and the grid raises CellClick.</summary>
        public static void ClickCell(DataGridView grid, int row, string column)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            // OnCellClick is protected, so it is reached by reflection; only the current cell and
            // CellClick handlers see the click, with no mouse events.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[column].Index, row) });
        }

        /// <summary>Drops a file on a control, as dragging it there from a file manager does.</summary>
        public static void DropFile(Control target, string path)
        {
            var data = new DataObject(DataFormats.FileDrop, new[] { path });
            // OnDragDrop is protected; calling it directly skips DragEnter and any effect check,
            // so the control's drop handler gets the path as is.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(target, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
        }

        /// <summary>A small PNG file in the test's folder.</summary>
        public static string Picture(string folder, string name)
        {
            // Writes a 64 x 48 single-colour bitmap, replacing any file of that name.
            string path = System.IO.Path.Combine(folder, name);
            using (var bitmap = new System.Drawing.Bitmap(64, 48))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.SteelBlue);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Logs in and loads what the first start loads from the server (MainForm's default data),
        /// then the zones, areas and levels a fetch of rig 1 / job 1 brings.
        /// </summary>
        public static void LoadReferenceData()
        {
            // These fixed credentials must exist in the API's data; the user returned is stored in
            // the static login and fetch parameters, with client, rig and job fixed at 1.
            SystemUser user = new Login().ValidateUser(new LoginModel { LoginId = "inspector", Password = "inspector1" });
            GetLoginParameter.SystemUser = user;
            GetLoginParameter.UserId = user.Id;
            FetchDataParam.inspectorId = user.InspectorId;
            FetchDataParam.clientId = 1;
            FetchDataParam.rigId = 1;
            FetchDataParam.jobNo = 1;

            // Each line fetches a list from the API and writes it into the local database, so the
            // API must already be answering.
            new Criticality().BulkInsertUpdate(new Criticality().Fetch().CriticalityList);
            new InspectionCondition().BulkInsertUpdate(new InspectionCondition().Fetch().InspecConditionsList);
            new StandardType().BulkInsertUpdateStandardTypeSqlite(new StandardType().GetStandardTypesForMobile(1, 10000, 0, null, "").StandardTypes);
            new ItemType().BulkInsertUpdateItemTypeSqlite(new ItemType().GetItemTypesForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "").ItemTypes);
            // Prompts and standards come after the item types and standard types they name by
            // server id.
            new InspectionPrompt().BulkInsertionUpdateItemInspectionPromptSqlite(new InspectionPrompt().GetInspectionPromptsForMobile(1, 10000, 0, null, "CreatedOn", "DESC", "").InspectionPrompt);
            new Standard().BulkInsertUpdateStandardSqlite(new Standard().GetStandards(1, 10000, 0, null, "CreatedOn", "DESC").Standards);
            new CorrectiveActionStatus().BulkInsertCorrectiveActionStatusSqlite(new CorrectiveActionStatus().GetCorrectiveActionStatus(1, 10000, 0).CorrectiveActionStatuses);
            new PrimarySecuring().BulkInsertUpdatePrimarySecuringSqlite(new PrimarySecuring().GetAllPrimarySecuringForMobile().primarySecuringlist);
            new SafetySecuring().BulkInsertUpdateSqlite(new SafetySecuring().GetAllSecuringForMobile().SafetySecuringlist);
            new SecondarySecuring().BulkInsertUpdateSecondarySecuringSqlite(new SecondarySecuring().GetAllPrimarySecuringForMobile().secondarySecuringlist);
            // Zones, areas and levels are stored parent first.
            new InspectionZones().BulkInsertUpdateInspectionZonesSqlite(new InspectionZones().GetInspectionZonesForMobile(1, 1, 10000, 0).InspectionZones);
            new InspectionAreas().BulkInsertUpdateInspectionAreasSqlite(new InspectionAreas().GetInspectionAreasForMobile(1, 1, 10000, 0).InspectionAreas);
            new InspectionLevels().BulkInsertUpdateInspectionLevelsSqlite(new InspectionLevels().GetInspectionLevelsForMobile(1, 1, 10000, 0).InspectionLevels);
        }
    }
}
