/*
 * Exercises the PDF exports end to end. Each report test builds a fresh SQLite database, seeds one
 * job through the program's DAL, hosts the report screen in a shown form and invokes its private
 * PDF click handler by reflection. A timer-driven helper fills in the save dialog and closes
 * message boxes while the handler's modal loops run, so the click returns without a user. The
 * written file is read back with iTextSharp and its page content streams are joined as text. The
 * tests then count literal string operands such as reference numbers, and the XObject draw
 * operators that mark images. The user guide test only checks that a one-page PDF appears in the
 * temp folder.
 */
using iTextSharp.text.pdf;
using IxsaVo.Common;
using IxsaVo.Controls;
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    public class PdfReportTests
    {
        [Fact]
        public void ItemInventoryReportListsEachItemWithItsPictureUnderTheDraftWatermark()
        {
            // Fresh returns the new database's folder, and the seeded pictures and the report file
            // are written into it as well.
            string folder = TestDb.Fresh();
            // Everything inside runs while the stub answers for the API, which the settings fetch
            // below depends on.
            using (new ApiStub(folder))
            {
                SeedJob(folder);
                // The header's logo URL comes from the organisation settings the server sends.
                new OrganizationSettingDAL().Fetch();
                string pdf = Export(new ItemInventoryControl(), "btnExportpdf_Click", folder);

                // Text operands in a PDF content stream are written in parentheses, so searching
                // for "(ITEM-A1)" finds the reference as drawn text rather than as part of another
                // string.
                string content = PageContent(pdf, out int images);
                // Asserting a count of exactly 1 checks that each reference is drawn once, not
                // merely present somewhere on a page.
                Assert.Equal(1, Occurrences(content, "(ITEM-A1)"));
                Assert.Equal(1, Occurrences(content, "(ITEM-B2)"));
                // The watermark is drawn as a literal string operand as well, so it is found the
                // same way as the references.
                Assert.Contains("(DRAFT)", content);
                Assert.DoesNotContain("Logo Not Found", content);
                Assert.Equal(2, images); // the logo and the one item picture
            }
        }

        [Fact]
        public void CorrectiveActionReportListsEachActionWithItsPictureUnderTheDraftWatermark()
        {
            string folder = TestDb.Fresh();
            SeedJob(folder);
            string pdf = Export(new CorrectiveActionsListControl(), "btnCorrectivePDF_Click", folder);

            string content = PageContent(pdf, out int images);
            Assert.Equal(1, Occurrences(content, "(ITEM-A1)"));
            Assert.Equal(1, Occurrences(content, "(ITEM-B2)"));
            Assert.Contains("(DRAFT)", content);
            Assert.Equal(1, images); // no logo setting, so only the one action picture
        }

        [Fact]
        public void UserGuideIsWrittenAsAReadablePdf()
        {
            // The guide is expected at this fixed temp path, and deleting it first makes the later
            // read prove this run wrote it.
            string path = Path.Combine(Path.GetTempPath(), "DROPS_Basic_Steps_Guide.pdf");
            File.Delete(path);
            // A null save path makes the answerer close message boxes only and leave any save
            // dialog untouched.
            using (new DialogAnswerer(null))
                new OpenPdfClass().OpenPdfForUserGuide();
            // PdfReader throws when the file cannot be parsed, so the page count also checks that
            // the file is readable.
            using (var reader = new PdfReader(path))
                Assert.Equal(1, reader.NumberOfPages);
        }

        /// <summary>
        /// A client, rig and job with two items (the first with a picture), each failing a
        /// prompt, and a corrective action on each (the first with a picture in the local store),
        /// saved through the program's own DAL.
        /// </summary>
        private static void SeedJob(string folder)
        {
            // The reference rows all use id 1, which lets the models below point at client, rig,
            // job, item type, prompt, status, criticality and level 1.
            DALSQLite.ExecNonQuery(@"
                INSERT INTO Clients(ClientID, ClientName) VALUES(1, 'Northwind Drilling');
                INSERT INTO Rigs(RigID, ClientID, RigName) VALUES(1, 1, 'Rig One');
                INSERT INTO JobInfo(JobNo, RigID, JobNumber) VALUES(1, 1, 'JOB-001');
                INSERT INTO Inspector(InspectorId, InspectorName) VALUES(1, 'Ivy Inspector');
                INSERT INTO JobInspector(JobInspectorId, InspectorId, JobNo) VALUES(1, 1, 1);
                INSERT INTO CorrectiveActionStatus(Id, Name) VALUES(1, 'Open');
                INSERT INTO Criticality(CriticalityId, CriticalityName) VALUES(1, 'High');
                INSERT INTO ItemType(ItemTypeID, Name) VALUES(1, 'Lamp');
                INSERT INTO Item_Inspection_Prompt(inspectionpromptID, Prompt, ItemTypeID, mItemTypeID) VALUES(1, 'Is it secured?', 1, 1);
                INSERT INTO Inspection_Zones(ZoneID, ZoneName, RigID) VALUES(1, 'Drill Floor', 1);
                INSERT INTO Inspection_Areas(AreaId, AreaName, ZoneID, mZoneID) VALUES(1, 'North', 1, 1);
                INSERT INTO Inspection_Levels(LevelId, LevelName, AreaID, mAreaId) VALUES(1, 'Level 1', 1, 1);");
            // These static values are shared state that the report screens read, and they stay set
            // for the rest of the test.
            FetchDataParam.clientId = 1;
            FetchDataParam.rigId = 1;
            FetchDataParam.jobNo = 1;

            var items = new Inspection_Items();
            var results = new InspectionResults();
            var actions = new Corrective_Actions();
            string[] references = { "ITEM-A1", "ITEM-B2" };
            string[] comments = { "Replace the lamp bracket", "Add a safety net" };
            // There is one pass per reference. Each pass saves an item, a failed result for prompt
            // 1, and a corrective action, tied together by the ids each save returns.
            for (int i = 0; i < 2; i++)
            {
                // The returned local item id links the result and the action below to this item.
                int mItemId = items.AddUpdateInspectionItemsSqlite(new Inspection_ItemsModel
                {
                    mLevelId = 1, mItemTypeID = 1, ReferenceNo = references[i], Condition = "Fail", Control = "C" + i, InspectionFrequency = DateTime.Today
                });
                int mResultId = results.AddUpdateInspectionResultsSqlite(new Inspection_Results { mItemID = mItemId, mInspectionpromptID = 1, Results = "Fail" });
                int mcarId = actions.AddUpdateCorrectiveActionsSqlite(new Corrective_ActionsModel
                {
                    mItemID = mItemId, mInspectionResultId = mResultId, Status = 1, CriticalityId = 1, Comments = comments[i]
                });
                // Only the first item gets pictures, so each report should draw exactly one item
                // or action picture.
                if (i > 0) continue;

                // As the item editor saves a picture: its file and its bytes.
                string itemPicture = Picture(folder, "item.png", Color.SteelBlue);
                // The same file serves as picture, thumbnail and local path.
                new Inspection_Item_Pictures().AddUpdateInspectionItemPicturesSqlite(new List<Inspection_Item_PicturesModel>
                {
                    new Inspection_Item_PicturesModel
                    {
                        mItemId = mItemId, Picture = "item.png", PicturePath = itemPicture, ThumbnailPath = itemPicture, LocalImagePath = itemPicture,
                        itemImageBinary = File.ReadAllBytes(itemPicture), isCUPic = true
                    }
                });
                // As the corrective action form saves a picture: its file only, here a photo.
                string actionPicture = Picture(folder, "action.jpg", Color.OrangeRed);
                // Unlike the item picture, no bytes are set here, so only the file paths lead to
                // this picture.
                new Corrective_Actions_Pictures().AddUpdateCorrectiveActionPicturesSqlite(new List<Corrective_Actions_PicturesModel>
                {
                    new Corrective_Actions_PicturesModel
                    {
                        mcarID = mcarId, PictureName = "action.jpg", PicturePath = actionPicture, ThumbnailPath = actionPicture, LocalImagePath = actionPicture, isCUPic = true
                    }
                });
            }
        }

        /// <summary>
        /// Writes a 64 by 48 bitmap filled with one colour and returns its path. A name ending in
        /// .jpg is saved as JPEG and any other name as PNG.
        /// </summary>
        private static string Picture(string folder, string name, Color colour)
        {
            string path = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(64, 48))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(colour);
                bitmap.Save(path, name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Shows the screen, clicks its PDF button, answers the save dialog with a new path and
        /// closes the message boxes that follow; returns the path written.
        /// </summary>
        private static string Export(UserControl screen, string clickHandler, string folder)
        {
            // The handler learns this path only through the save dialog that the answerer fills
            // in.
            string pdf = Path.Combine(folder, "report.pdf");
            using (var form = new Form { Width = 1400, Height = 800 })
            {
                screen.Dock = DockStyle.Fill;
                form.Controls.Add(screen);
                // The form is shown and DoEvents is run so the control's load handling happens
                // before the click.
                form.Show();
                Application.DoEvents();
                // The handler is a private instance method, so it is looked up with NonPublic and
                // called with a null sender. Anything it throws surfaces as a
                // TargetInvocationException, and the answerer lives only for the length of the
                // call.
                using (new DialogAnswerer(pdf))
                    screen.GetType().GetMethod(clickHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { null, EventArgs.Empty });
            }
            // A cancelled or failed export leaves no file at this path, so the assertion fails
            // here instead of in the PDF reader.
            Assert.True(File.Exists(pdf));
            return pdf;
        }

        /// <summary>The decompressed content of every page, and the count of images drawn.</summary>
        private static string PageContent(string pdf, out int images)
        {
            var text = new StringBuilder();
            using (var reader = new PdfReader(pdf))
            {
                // PdfReader numbers pages from 1, hence the loop bounds.
                for (int page = 1; page <= reader.NumberOfPages; page++)
                    text.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page)));
            }
            // Do paints a named XObject, as in "/Im1 Do". Each match counts one draw, so a picture
            // drawn twice counts twice.
            images = Regex.Matches(text.ToString(), @"/\w+ Do\b").Count;
            return text.ToString();
        }

        private static int Occurrences(string text, string part)
        {
            int count = 0;
            // Searching resumes at at + 1, so overlapping matches are counted: "aa" occurs twice
            // in "aaa".
            for (int at = text.IndexOf(part, StringComparison.Ordinal); at >= 0; at = text.IndexOf(part, at + 1, StringComparison.Ordinal))
                count++;
            return count;
        }

        /// <summary>
        /// While alive, answers Mono's save dialog with the given path and closes every message
        /// box, from a timer that runs inside their modal loops.
        /// </summary>
        private sealed class DialogAnswerer : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks from the UI thread's message loop, so it still fires
            /// while a dialog or message box runs its own modal loop.
            /// </summary>
            private readonly Timer _timer = new Timer { Interval = 100 };
            /// <summary>
            /// Holds the text of each closed message box; the texts are written to the console on
            /// Dispose.
            /// </summary>
            public List<string> Messages { get; } = new List<string>();

            public DialogAnswerer(string savePath)
            {
                _timer.Tick += (s, e) =>
                {
                    // The open forms are copied to an array first, because closing one changes
                    // Application.OpenForms during the loop. A form whose private owner field
                    // holds a SaveFileDialog is treated as that dialog's window: its file name box
                    // gets savePath and its save button is clicked.
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // Message boxes are recognised by the runtime's internal type name, and
                        // their text is read from a private field.
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            Messages.Add(Field(open, "msgbox_text") as string);
                            open.Close();
                        }
                        else if (Field(open, "owner") is SaveFileDialog dialog && savePath != null)
                        {
                            ((ComboBox)Field(dialog, "fileNameComboBox")).Text = savePath;
                            ((Button)Field(dialog, "openSaveButton")).PerformClick();
                        }
                    }
                };
                // The timer starts in the constructor so it is already running when the code under
                // test opens its first dialog.
                _timer.Start();
            }

            private static object Field(object target, string name)
            {
                // The walk goes up the base types because GetField with NonPublic does not return
                // private fields declared on a base class.
                for (Type type = target.GetType(); type != null; type = type.BaseType)
                {
                    FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                    if (field != null) return field.GetValue(target);
                }
                // A null result makes the is-check on the owner field false, so that form is
                // skipped.
                return null;
            }

            public void Dispose()
            {
                // The timer is stopped before the messages are printed, so no further tick closes
                // forms after the scope ends.
                _timer.Stop();
                _timer.Dispose();
                Console.WriteLine(string.Join(Environment.NewLine, Messages));
            }
        }
    }
}
