/*
 * Checks that rows of an .xlsx sheet go through ItemInventoryExcelImporter into the local database
 * and come back out through the inventory grid query, the item picture query and
 * ExcelImportResultForm. Each test starts on a fresh database folder from TestDb.Fresh and stores
 * the Pass and Fail conditions before importing, because the sheets name them in their Condition
 * column. The nested Xlsx class builds the workbook package by hand as zip entries, and adds a
 * drawing part only when picture bytes are given. AllTexts walks a form's control tree so its
 * labels can be searched.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.Model;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    public class ExcelImportTests
    {
        [Fact]
        public void SheetRowsBecomeItemsWithTheirPictureAndNewLocations()
        {
            // The workbook is written inside this folder, next to the fresh database.
            string folder = TestDb.Fresh();
            // Must run before the import: the saved row's "pass" is expected back as the stored
            // "Pass".
            AddConditions();
            // The first data row lacks its Condition: it is skipped, but its zone, area and level
            // are made during the checks (the rule the importer states), so the saved row's
            // location gets other ids than 1.
            string path = Xlsx.Write(Path.Combine(folder, "inventory.xlsx"), 3, Xlsx.Png(Color.Red),
                new[] { "Photo", "Item Type", "Zone", "Ref No", "Area", "Sub Location", "Condition", "Control" },
                new[] { "", "Clamp", "Pipe Deck", "1.2.020", "Crown", "Level 1", "", "30 Days" },
                new[] { "", "Sheave", "Drill Floor", "1.2.021", "Crown", "Level 1", "pass", "30 days" });

            // The sheet has one header row and two data rows, so Saved plus Skipped must come to
            // 2.
            ExcelInventoryImportResult result = new ItemInventoryExcelImporter().Import(path);

            Assert.Equal(1, result.Saved);
            Assert.Equal(1, result.Skipped);
            // Only "Sheave" is listed, because the skipped row's "Clamp" never became an item
            // type.
            Assert.Equal(new[] { "Sheave" }, result.CreatedItemTypes);
            // "Drill Floor" comes before "Pipe Deck" although the Pipe Deck row is first in the
            // sheet, so the list is expected in alphabetical order and not in sheet order.
            Assert.Equal(new[] { "Drill Floor", "Pipe Deck" }, result.CreatedZones);

            // Read back the way the inventory screen fills its grid and its Photo cells.
            DataTable grid = new Inspection_Items().GetItemInventoryForGridSqlite().iteminventoryList;
            // One row only: the row with the empty Condition left no item behind.
            Assert.Equal(1, grid.Rows.Count);
            DataRow row = grid.Rows[0];
            Assert.Equal("1.2.021", row["ReferenceNo"]);
            Assert.Equal("Sheave", row["ItemTypeName"]);
            // Location joins zone, area and level with single spaces: "Drill Floor" + "Crown" +
            // "Level 1".
            Assert.Equal("Drill Floor Crown Level 1", row["Location"]);
            Assert.Equal("Pass", row["Condition"]);
            // The sheet says "30 days", so the value is expected back in the same casing as the
            // skipped row's "30 Days".
            Assert.Equal("30 Days", row["Control"]);
            // Convert.ToInt32 accepts whichever numeric type the DataTable column holds for
            // mItemId.
            var picture = Assert.Single(new Inspection_Item_Pictures().GetInspectionItemsPics(System.Convert.ToInt32(row["mItemId"])));
            Assert.True(File.Exists(picture.LocalImagePath));
            // The picture was a 20 by 20 red PNG anchored at sheet row 3, the Sheave row, so a red
            // pixel at (5, 5) shows that it reached this item, both as a cached file and as loaded
            // for display.
            using (var image = (Bitmap)CommonMethods.LoadImageForDisplay(picture.ImageBase64, picture.LocalImagePath))
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(5, 5).ToArgb());

            using (var form = new ExcelImportResultForm(result))
            {
                form.Show();
                // Lets the shown form handle its pending messages before its control texts are
                // read.
                Application.DoEvents();
                List<string> texts = AllTexts(form);
                Assert.Contains("Import complete", texts);
                Assert.Contains("1 item added to inventory.", texts);
                Assert.Contains("1 row not imported", texts);
                // The skipped row's reason is shown in the form's text, not only counted.
                Assert.Contains(texts, t => t.Contains("Condition is empty"));
                form.Close();
            }
        }

        [Fact]
        public void ReimportAddsNothingTwiceAndASheetWithoutAColumnIsRefused()
        {
            string folder = TestDb.Fresh();
            AddConditions();
            // This header uses "Level" where the first test uses "Sub Location", and both sheets
            // import.
            string[] header = { "Item Type", "Zone", "Ref No", "Area", "Level", "Condition", "Control" };
            // Picture row 0 with null bytes writes no drawing part at all.
            string path = Xlsx.Write(Path.Combine(folder, "inventory.xlsx"), 0, null, header,
                new[] { "Sheave", "Drill Floor", "1.2.021", "Crown", "Level 1", "Pass", "7 Days" });
            Assert.Equal(1, new ItemInventoryExcelImporter().Import(path).Saved);

            // The same file is imported a second time into the same database.
            ExcelInventoryImportResult again = new ItemInventoryExcelImporter().Import(path);
            Assert.Equal(0, again.Saved);
            Assert.Equal(1, again.Skipped);
            // Exactly one message: the row that already exists is reported instead of being saved
            // again.
            Assert.Contains("already exists", Assert.Single(again.Messages));
            Assert.Empty(again.CreatedItemTypes);
            Assert.Empty(again.CreatedZones);
            Assert.Empty(again.CreatedLevels);
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Items"));
            // A single level row shows that the second import made no duplicate location rows
            // either.
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Levels"));

            // Take(5) keeps the header up to "Level", so the Condition and Control columns are
            // missing.
            string noCondition = Xlsx.Write(Path.Combine(folder, "no-condition.xlsx"), 0, null, header.Take(5).ToArray(),
                new[] { "Sheave", "Drill Floor", "1.2.022", "Crown", "Level 1" });
            // A missing required column makes the whole import throw, instead of each row being
            // skipped.
            var error = Assert.Throws<System.InvalidOperationException>(() => new ItemInventoryExcelImporter().Import(noCondition));
            Assert.Contains("Condition", error.Message);
        }

        private static void AddConditions()
        {
            // As MainForm stores the server's condition list when it loads the default data.
            new InspectionCondition().BulkInsertUpdate(new List<InspectionConditionModel>
            {
                new InspectionConditionModel { ConditionId = 1, ConditionName = "Pass" },
                new InspectionConditionModel { ConditionId = 2, ConditionName = "Fail" }
            });
        }

        /// <summary>
        /// Depth first: each child's own text, then all of its descendants' texts. The parent's own
        /// text is not included.
        /// </summary>
        private static List<string> AllTexts(Control parent)
        {
            var texts = new List<string>();
            foreach (Control child in parent.Controls)
            {
                texts.Add(child.Text);
                texts.AddRange(AllTexts(child));
            }
            return texts;
        }

        /// <summary>
        /// Writes the smallest .xlsx ExcelInventoryReader reads: one sheet of inline strings and,
        /// when a picture is given, a drawing part anchoring it at the given sheet row.
        /// </summary>
        private static class Xlsx
        {
            /// <summary>
            /// Relationship namespace, also used as the prefix of every relationship type built in
            /// Rels.
            /// </summary>
            const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

            /// <summary>
            /// rows[0] is the header and becomes sheet row 1; pictureRow is a 1-based sheet row.
            /// Every cell is written as an inline string, so numbers stay text.
            /// </summary>
            public static string Write(string path, int pictureRow, byte[] picture, params string[][] rows)
            {
                var sheet = new StringBuilder("<worksheet xmlns=\"" + Main + "\" xmlns:r=\"" + Rel + "\"><sheetData>");
                for (int r = 0; r < rows.Length; r++)
                {
                    // Sheet rows are 1-based, so with a header the second data row is r = 2 and is
                    // written as row 3.
                    sheet.Append("<row r=\"" + (r + 1) + "\">");
                    for (int c = 0; c < rows[r].Length; c++)
                        sheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + rows[r][c] + "</t></is></c>");
                    sheet.Append("</row>");
                }
                // The drawing's r:id="rId1" is resolved through sheet1.xml.rels, which is written
                // only when a picture is given.
                sheet.Append("</sheetData>" + (picture == null ? "" : "<drawing r:id=\"rId1\"/>") + "</worksheet>");

                // Disposing the archive writes the zip directory; the early return below still
                // passes through this using block.
                using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
                {
                    // Declares the png default and the drawing override even when no picture is
                    // written.
                    Part(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Default Extension=\"png\" ContentType=\"image/png\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/><Override PartName=\"/xl/drawings/drawing1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.drawing+xml\"/></Types>");
                    // Each .rels part holds one relationship, and each part has its own ids, so
                    // every one can use rId1.
                    Part(zip, "_rels/.rels", Rels("officeDocument", "xl/workbook.xml"));
                    Part(zip, "xl/workbook.xml", "<workbook xmlns=\"" + Main + "\" xmlns:r=\"" + Rel + "\"><sheets><sheet name=\"Inventory\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                    Part(zip, "xl/_rels/workbook.xml.rels", Rels("worksheet", "worksheets/sheet1.xml"));
                    Part(zip, "xl/worksheets/sheet1.xml", sheet.ToString());
                    // With no picture, the sheet needs no relationships part, drawing or media.
                    if (picture == null) return path;

                    Part(zip, "xl/worksheets/_rels/sheet1.xml.rels", Rels("drawing", "../drawings/drawing1.xml"));
                    // Anchor rows count from 0, so sheet row 3 is <xdr:row>2</xdr:row>.
                    Part(zip, "xl/drawings/drawing1.xml", "<xdr:wsDr xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"" + Rel + "\"><xdr:oneCellAnchor><xdr:from><xdr:col>0</xdr:col><xdr:colOff>0</xdr:colOff><xdr:row>" + (pictureRow - 1) + "</xdr:row><xdr:rowOff>0</xdr:rowOff></xdr:from><xdr:ext cx=\"190500\" cy=\"190500\"/><xdr:pic><xdr:nvPicPr><xdr:cNvPr id=\"2\" name=\"Picture 1\"/><xdr:cNvPicPr/></xdr:nvPicPr><xdr:blipFill><a:blip r:embed=\"rId1\"/></xdr:blipFill><xdr:spPr/></xdr:pic><xdr:clientData/></xdr:oneCellAnchor></xdr:wsDr>");
                    Part(zip, "xl/drawings/_rels/drawing1.xml.rels", Rels("image", "../media/image1.png"));
                    // The image bytes are written raw, because Part writes text.
                    using (var stream = zip.CreateEntry("xl/media/image1.png").Open())
                        stream.Write(picture, 0, picture.Length);
                }
                return path;
            }

            public static byte[] Png(Color color)
            {
                // A 20 by 20 bitmap filled with a single colour, so any pixel inside it can be
                // checked.
                using (var bitmap = new Bitmap(20, 20))
                using (var stream = new MemoryStream())
                {
                    using (var graphics = Graphics.FromImage(bitmap)) graphics.Clear(color);
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }

            /// <summary>
            /// Builds the full relationship type by appending type to the Rel namespace, for
            /// example Rel + "/drawing".
            /// </summary>
            static string Rels(string type, string target)
            {
                return "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + Rel + "/" + type + "\" Target=\"" + target + "\"/></Relationships>";
            }

            static void Part(ZipArchive zip, string name, string xml)
            {
                // UTF8Encoding(false) writes no byte order mark ahead of the XML.
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                    writer.Write(xml);
            }
        }
    }
}
