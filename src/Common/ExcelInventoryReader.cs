/*
 * Imports inventory rows and their pictures from an .xlsx workbook by reading the zip package's
 * XML parts directly. Read scores every worksheet by how many known headers one of its first 80
 * rows carries, keeps the best sheet, and maps its header cells to field keys through HeaderMap.
 * Each later row becomes a field-to-text dictionary, with shared strings resolved and date-styled
 * numbers turned into yyyy-MM-dd text. Pictures come from three sources: drawing anchors, DISPIMG
 * cell images and rich-value cell images. All three feed one row-number-to-bytes map, which is
 * joined to the text rows, and the result is sorted by worksheet row number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace IxsaVo.Common
{
    /// <summary>
    /// Reads an .xlsx workbook without Excel interop.
    /// Supports inline images, cell images, rich-value image cells, and DISPIMG image cells.
    /// Images are returned as raw bytes so they can be persisted independently of the workbook.
    /// </summary>
    public static class ExcelInventoryReader
    {
        /// <summary>
        /// Maps a normalized header (lower case, letters and digits only, from NormalizeHeader) to
        /// a field key used in ExcelInventoryRow.Values. For example "Ref. No" becomes "refno", and
        /// "Sub Location/Level" becomes "sublocationlevel", which maps to "level". Several
        /// spellings share one key, so a sheet may use any of them.
        /// </summary>
        private static readonly Dictionary<string, string> HeaderMap = new Dictionary<string, string>
        {
            { "photo", "photo" },
            { "photos", "photo" },
            { "picture", "photo" },
            { "image", "photo" },
            { "itemtype", "itemtype" },
            { "itemtypename", "itemtype" },
            { "type", "itemtype" },
            { "manufacturer", "manufacturer" },
            { "mfr", "manufacturer" },
            { "details", "details" },
            { "detail", "details" },
            { "description", "details" },
            { "zone", "zone" },
            { "zonesection", "zone" },
            { "section", "zone" },
            { "refno", "refno" },
            { "ref", "refno" },
            { "referenceno", "refno" },
            { "referencenumber", "refno" },
            { "reference", "refno" },
            { "refitem", "refno" },
            { "refnoitem", "refno" },
            { "itemno", "refno" },
            { "area", "area" },
            { "location", "area" },
            { "locationarea", "area" },
            { "fasteningmethod", "fastening" },
            { "fastening", "fastening" },
            { "fasteningmethods", "fastening" },
            { "condition", "condition" },
            { "conditions", "condition" },
            { "control", "control" },
            { "controls", "control" },
            { "frequency", "frequency" },
            { "frequencydate", "date" },
            { "date", "date" },
            { "inspectiondate", "date" },
            { "comments", "comments" },
            { "comment", "comments" },
            { "manfacturer", "manufacturer" },
            { "itemname", "itemtype" },
            { "refnum", "refno" },
            { "zonename", "zone" },
            { "areaname", "area" },
            { "sublocation", "level" },
            { "sublocationlevel", "level" },
            { "locationlevel", "level" },
            { "level", "level" },
            { "levelname", "level" }
        };

        /// <summary>
        /// Built-in numFmtId values treated as date or time formats. They are checked alongside any
        /// custom format whose code IsDateFormat accepts.
        /// </summary>
        private static readonly HashSet<int> BuiltInDateFormats = new HashSet<int>
        {
            14, 15, 16, 17, 18, 19, 20, 21, 22, 45, 46, 47
        };

        /// <summary>
        /// The six fields a header must contain. They are listed in the order BuildHeaderError
        /// reports them, and they match the checks in HasRequiredColumns. Photo is not required.
        /// </summary>
        private static readonly string[] RequiredHeaderFields = new string[]
        {
            "itemtype", "zone", "refno", "area", "level", "condition"
        };

        /// <summary>
        /// One picture found in a drawing part, kept until all anchors are collected so they can be
        /// ordered within each row.
        /// </summary>
        private class AnchoredImage
        {
            /// <summary>
            /// 1-based worksheet row, already converted from the drawing's 0-based anchor row.
            /// </summary>
            public int RowNumber { get; set; }
            /// <summary>
            /// 0-based anchor column, used only to order pictures from left to right within a row.
            /// </summary>
            public int Column { get; set; }
            /// <summary>
            /// Position of the anchor within its drawing part, which breaks ties when two pictures
            /// share a row and column.
            /// </summary>
            public int Order { get; set; }
            public byte[] Bytes { get; set; }
        }

        /// <summary>
        /// Throws FileNotFoundException for a blank or absent path. Throws
        /// InvalidOperationException for a non-.xlsx extension, a workbook with no resolvable
        /// sheet, or headers that lack a required field. Otherwise it returns one entry per data
        /// row that has any mapped value or any picture.
        /// </summary>
        public static List<ExcelInventoryRow> Read(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                throw new FileNotFoundException("Excel file was not found.", path);
            if (!string.Equals(Path.GetExtension(path), ".xlsx", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Choose an .xlsx file. If the file is .xls, open it in Excel and save it as .xlsx.");

            // FileShare.ReadWrite lets the workbook be read while another process still holds it
            // open for writing.
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                // Shared strings and date styles apply to the whole workbook, so they are read
                // once and reused for every candidate sheet.
                List<string> sharedStrings = ReadSharedStrings(zip);
                HashSet<int> dateStyles = ReadDateStyleIndexes(zip);
                List<string> sheetPaths = GetWorksheetPaths(zip);
                if (sheetPaths.Count == 0) throw new InvalidOperationException("The workbook does not contain a worksheet.");

                XDocument sheet = null;
                Dictionary<int, Dictionary<int, string>> chosenCells = null;
                Dictionary<int, Dictionary<int, string>> firstReadableCells = null;
                string chosenSheetPath = null;
                int chosenHeader = 0;
                int chosenScore = 0;

                // Every sheet is parsed, and the one with the highest header score wins. A sheet
                // only replaces the current choice on a strictly higher score, so on a tie the
                // earlier sheet in workbook order is kept.
                foreach (string candidatePath in sheetPaths)
                {
                    XDocument cur = LoadXml(zip, candidatePath);
                    if (cur == null || cur.Root == null) continue;
                    Dictionary<int, Dictionary<int, string>> cells = ReadCells(cur, sharedStrings, dateStyles);
                    // Remembers the first sheet with any cells so that, when no header is found at
                    // all, the error can list which columns are missing.
                    if (cells.Count > 0 && firstReadableCells == null) firstReadableCells = cells;

                    int header = FindHeaderRow(cells);
                    int score = header > 0 ? HeaderScore(cells[header]) : 0;
                    // A score of 0 means no header row was found, so a sheet without one can never
                    // be chosen.
                    if (score > chosenScore)
                    {
                        chosenScore = score;
                        chosenHeader = header;
                        chosenCells = cells;
                        sheet = cur;
                        chosenSheetPath = candidatePath;
                    }
                }

                // Reached when no sheet had a header row holding "refno" and at least three known
                // fields.
                if (chosenHeader <= 0 || sheet == null || chosenCells == null)
                {
                    throw new InvalidOperationException(BuildHeaderError(firstReadableCells));
                }

                // Column number to field key. Only columns whose header text maps to a field are
                // read from data rows.
                Dictionary<int, string> columns = MapColumns(chosenCells[chosenHeader]);
                if (!HasRequiredColumns(columns))
                {
                    throw new InvalidOperationException(BuildHeaderError(chosenCells));
                }

                // Pictures are looked up only on the chosen sheet, through its own relationships
                // and cells.
                Dictionary<int, List<byte[]>> imagesByRow = ReadImagesByRow(zip, chosenSheetPath, sheet);
                List<ExcelInventoryRow> rows = new List<ExcelInventoryRow>();

                // Rows at or above the header are skipped. Row numbers come from the sheet's r
                // attributes, so gaps left by blank rows are kept.
                foreach (int rowNumber in chosenCells.Keys.Where(n => n > chosenHeader).OrderBy(n => n))
                {
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    foreach (KeyValuePair<int, string> columnField in columns)
                    {
                        string text;
                        // A blank or missing cell leaves its field out of the dictionary rather
                        // than storing an empty string.
                        if (!chosenCells[rowNumber].TryGetValue(columnField.Key, out text) || string.IsNullOrWhiteSpace(text))
                            continue;

                        if (IsFormulaText(text))
                        {
                            // Formula text without a cached result is not imported as a value.
                            continue;
                        }

                        values[columnField.Value] = text.Trim();
                    }

                    List<byte[]> images;
                    if (!imagesByRow.TryGetValue(rowNumber, out images)) images = new List<byte[]>();

                    // A row with no mapped text and no picture produces nothing. For example, a
                    // row whose only filled cell sits under an unmapped header is dropped.
                    if (values.Count == 0 && images.Count == 0) continue;
                    rows.Add(new ExcelInventoryRow { ExcelRowNumber = rowNumber, Values = values, Images = images });
                }

                // Adds rows that have pictures but no text cells at all. Those rows are absent
                // from chosenCells, so the loop above never visited them.
                foreach (int imageRowNumber in imagesByRow.Keys.Where(n => n > chosenHeader && !chosenCells.ContainsKey(n)).OrderBy(n => n))
                {
                    rows.Add(new ExcelInventoryRow
                    {
                        ExcelRowNumber = imageRowNumber,
                        Values = new Dictionary<string, string>(),
                        Images = imagesByRow[imageRowNumber]
                    });
                }

                // The image-only rows were appended after the text rows, so this sort restores
                // worksheet order.
                rows.Sort((a, b) => a.ExcelRowNumber.CompareTo(b.ExcelRowNumber));
                return rows;
            }
        }

        /// <summary>
        /// Resolves each sheet element's relationship id to a part path through workbook.xml.rels,
        /// keeping workbook order. Returns an empty list if either part is missing, and lists a
        /// repeated target only once.
        /// </summary>
        private static List<string> GetWorksheetPaths(ZipArchive zip)
        {
            List<string> result = new List<string>();
            XDocument workbook = LoadXml(zip, "xl/workbook.xml");
            XDocument rels = LoadXml(zip, "xl/_rels/workbook.xml.rels");
            if (workbook == null || workbook.Root == null || rels == null || rels.Root == null) return result;

            // The "id" lookup matches any attribute with that local name, case-insensitively, so
            // the namespaced r:id attribute is found.
            foreach (XElement sheet in workbook.Root.Descendants().Where(e => e.Name.LocalName == "sheet"))
            {
                string relationshipId = AttributeValue(sheet, "id");
                if (string.IsNullOrWhiteSpace(relationshipId)) continue;
                foreach (XElement rel in rels.Root.Elements())
                {
                    if (!string.Equals(AttributeValue(rel, "Id"), relationshipId, StringComparison.Ordinal)) continue;
                    // Targets in workbook.xml.rels are relative to xl/workbook.xml. For example,
                    // "worksheets/sheet1.xml" resolves to "xl/worksheets/sheet1.xml".
                    string target = ResolveTarget("xl/workbook.xml", AttributeValue(rel, "Target"));
                    if (!string.IsNullOrWhiteSpace(target) && !result.Contains(target)) result.Add(target);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the message shown when no usable header was found. It lists, by display name,
        /// each required field absent from the best header candidate.
        /// </summary>
        private static string BuildHeaderError(Dictionary<int, Dictionary<int, string>> cells)
        {
            if (cells == null || cells.Count == 0 || !HasAnyText(cells))
            {
                return "This Excel file has no rows to read. Save it in Excel as .xlsx, close the file, and import it again.";
            }

            // The best candidate is judged by field count alone, without FindHeaderRow's
            // requirement for "refno", so a sheet missing only RefNo still reports exactly that.
            HashSet<string> bestHeader = BestHeaderFields(cells);
            List<string> missing = new List<string>();
            foreach (string field in RequiredHeaderFields)
            {
                if (!bestHeader.Contains(field)) missing.Add(HeaderDisplayName(field));
            }

            // A generic message is used when the best candidate row already has every required
            // field.
            if (missing.Count == 0) return "A required column is missing in your import Excel.";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(missing.Count == 1
                ? "This column is missing in your import Excel:"
                : "These columns are missing in your import Excel:");
            sb.AppendLine();
            foreach (string item in missing) sb.AppendLine("• " + item);
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Returns the field set of the row, among the first 80, that maps the most distinct
        /// fields. Rows are visited in ascending order and a row only wins on a strictly larger
        /// count, so on a tie the earliest row is used.
        /// </summary>
        private static HashSet<string> BestHeaderFields(Dictionary<int, Dictionary<int, string>> cells)
        {
            HashSet<string> best = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<int, Dictionary<int, string>> row in cells.Where(r => r.Key <= 80).OrderBy(r => r.Key))
            {
                HashSet<string> current = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string value in row.Value.Values)
                {
                    string field;
                    if (HeaderMap.TryGetValue(NormalizeHeader(value), out field)) current.Add(field);
                }
                if (current.Count > best.Count) best = current;
            }
            return best;
        }

        private static bool HasAnyText(Dictionary<int, Dictionary<int, string>> cells)
        {
            foreach (Dictionary<int, string> row in cells.Values)
                foreach (string value in row.Values)
                    if (!string.IsNullOrWhiteSpace(value)) return true;
            return false;
        }

        /// <summary>
        /// User-facing label with an example value, used in the missing-column message. Any other
        /// key is returned unchanged.
        /// </summary>
        private static string HeaderDisplayName(string field)
        {
            switch (field)
            {
                case "photo": return "Photo";
                case "itemtype": return "Item Type, e.g. Sheave";
                case "zone": return "Zone, e.g. Zone one";
                case "refno": return "Ref No, e.g. 1.2.021";
                case "area": return "Area, e.g. Crown";
                case "level": return "Sub Location/Level, e.g. Level 1";
                case "condition": return "Condition, e.g. Pass, Fail";
                default: return field;
            }
        }

        /// <summary>
        /// Cells of type "s" refer to shared strings by position, so the list keeps the order of
        /// the si elements exactly.
        /// </summary>
        private static List<string> ReadSharedStrings(ZipArchive zip)
        {
            List<string> result = new List<string>();
            XDocument doc = LoadXml(zip, "xl/sharedStrings.xml");
            if (doc == null || doc.Root == null) return result;
            foreach (XElement item in doc.Root.Elements().Where(e => e.Name.LocalName == "si"))
            {
                result.Add(ReadSharedStringItem(item));
            }
            return result;
        }

        /// <summary>
        /// Rich-text runs are concatenated without separators, so "Shea" plus "ve" in two runs
        /// reads as "Sheave".
        /// </summary>
        private static string ReadSharedStringItem(XElement item)
        {
            List<string> parts = new List<string>();
            foreach (XElement t in item.Descendants().Where(e => e.Name.LocalName == "t"))
            {
                // Skip phonetic text (<rPh><t>) so Japanese Furigana / ruby pronunciation
                // does not get duplicated into the imported item name.
                if (HasAncestor(t, "rPh")) continue;
                parts.Add(t.Value);
            }
            return string.Concat(parts);
        }

        /// <summary>
        /// Returns the positions of the cellXfs entries whose number format is a date. A cell's s
        /// attribute is an index into that same list.
        /// </summary>
        private static HashSet<int> ReadDateStyleIndexes(ZipArchive zip)
        {
            HashSet<int> result = new HashSet<int>();
            XDocument doc = LoadXml(zip, "xl/styles.xml");
            if (doc == null || doc.Root == null) return result;

            // Custom formats are declared separately and referenced by id. They are gathered first
            // so each style's numFmtId can be looked up.
            Dictionary<int, string> customFormats = new Dictionary<int, string>();
            foreach (XElement fmt in doc.Root.Descendants().Where(e => e.Name.LocalName == "numFmt"))
            {
                int id;
                if (int.TryParse(AttributeValue(fmt, "numFmtId"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    customFormats[id] = AttributeValue(fmt, "formatCode") ?? "";
            }

            // Only the first cellXfs element is used. Its xf children are counted from 0.
            XElement cellXfs = doc.Root.Descendants().FirstOrDefault(e => e.Name.LocalName == "cellXfs");
            if (cellXfs == null) return result;
            // The counter moves forward even for an xf without a parseable numFmtId, which keeps
            // each later style at its correct index.
            int i = 0;
            foreach (XElement xf in cellXfs.Elements().Where(e => e.Name.LocalName == "xf"))
            {
                int id;
                if (int.TryParse(AttributeValue(xf, "numFmtId"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    string fmt;
                    customFormats.TryGetValue(id, out fmt);
                    if (BuiltInDateFormats.Contains(id) || IsDateFormat(fmt)) result.Add(i);
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Treats a format as a date when it has "yy", "dd", or both "d" and "m" outside quoted
        /// literals. For example, "d-mmm" counts, "mm:ss" does not, and a quoted label like "Qty
        /// dd" is removed before the test.
        /// </summary>
        private static bool IsDateFormat(string format)
        {
            if (string.IsNullOrWhiteSpace(format)) return false;
            string cleaned = Regex.Replace(format, "\"[^\"]*\"", "", RegexOptions.None).ToLowerInvariant();
            return cleaned.Contains("yy") || cleaned.Contains("dd") || (cleaned.Contains("d") && cleaned.Contains("m"));
        }

        /// <summary>
        /// Produces row number to (column number to text), holding only non-blank cells and only
        /// rows with at least one such cell.
        /// </summary>
        private static Dictionary<int, Dictionary<int, string>> ReadCells(
            XDocument sheet, List<string> sharedStrings, HashSet<int> dateStyles)
        {
            Dictionary<int, Dictionary<int, string>> result = new Dictionary<int, Dictionary<int, string>>();
            int sequence = 0;
            foreach (XElement row in sheet.Root.Descendants().Where(e => e.Name.LocalName == "row"))
            {
                sequence++;
                int rowNumber;
                // A row without a usable r attribute takes its 1-based position among the row
                // elements. A later row with the same number replaces the earlier one.
                if (!int.TryParse(AttributeValue(row, "r"), NumberStyles.Integer, CultureInfo.InvariantCulture, out rowNumber) || rowNumber <= 0)
                    rowNumber = sequence;

                Dictionary<int, string> values = new Dictionary<int, string>();
                int cellSequence = 0;
                foreach (XElement cell in row.Elements().Where(e => e.Name.LocalName == "c"))
                {
                    cellSequence++;
                    int column = ColumnIndex(AttributeValue(cell, "r"));
                    // A cell without a parseable reference takes its 1-based position within the
                    // row.
                    if (column <= 0) column = cellSequence;
                    string value = ReadCellValue(cell, sharedStrings, dateStyles);
                    // When two cells land on the same column, the first non-blank one is kept.
                    if (!string.IsNullOrWhiteSpace(value) && !values.ContainsKey(column)) values[column] = value;
                }
                if (values.Count > 0) result[rowNumber] = values;
            }
            return result;
        }

        /// <summary>
        /// Turns one c element into display text. The steps run in order: shared string, inline
        /// string, DISPIMG formula, then the raw v value, converted to a date when the style calls
        /// for it.
        /// </summary>
        private static string ReadCellValue(XElement cell, List<string> sharedStrings, HashSet<int> dateStyles)
        {
            string type = AttributeValue(cell, "t");
            XElement valueNode = cell.Elements().FirstOrDefault(e => e.Name.LocalName == "v");
            XElement formulaNode = cell.Elements().FirstOrDefault(e => e.Name.LocalName == "f");
            XElement inline = cell.Elements().FirstOrDefault(e => e.Name.LocalName == "is");
            string raw = valueNode == null ? "" : valueNode.Value;
            string formula = formulaNode == null ? "" : formulaNode.Value;

            // An index outside the shared-string list gives an empty string, so the cell is
            // treated as blank.
            if (string.Equals(type, "s", StringComparison.Ordinal))
            {
                int idx;
                if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out idx) && idx >= 0 && idx < sharedStrings.Count)
                    return sharedStrings[idx];
                return "";
            }
            if (string.Equals(type, "inlineStr", StringComparison.Ordinal) && inline != null)
                return ReadSharedStringItem(inline);

            // WPS/DISPIMG formulas keep the image reference in the formula, not in <v>.
            // The formula text is returned so the caller can recognise and skip it.
            if (!string.IsNullOrWhiteSpace(formula) && formula.IndexOf("DISPIMG", StringComparison.OrdinalIgnoreCase) >= 0)
                return formula;

            // No cached value means the cell is blank here, including formula cells whose result
            // was never saved.
            if (string.IsNullOrWhiteSpace(raw)) return "";
            int styleIndex;
            bool dateStyle = int.TryParse(AttributeValue(cell, "s"), NumberStyles.Integer, CultureInfo.InvariantCulture, out styleIndex) && dateStyles.Contains(styleIndex);
            double number;
            // Only numeric cells (no t, or t="n") with a date style are converted. For example,
            // text typed into a date-formatted cell stays as it is.
            if ((string.IsNullOrEmpty(type) || string.Equals(type, "n", StringComparison.Ordinal)) && dateStyle &&
                double.TryParse(raw, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
            {
                // FromOADate throws ArgumentException for serial numbers outside its range, and
                // the raw number is then returned instead.
                try { return DateTime.FromOADate(number).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
                catch (ArgumentException) { return raw; }
            }
            return raw;
        }

        /// <summary>
        /// Picks the row, among the first 80, with the most distinct known fields, counting only
        /// rows that include "refno". The winner must have at least three fields. For example, Ref
        /// No + Zone + Area gives 3 and is accepted, while Ref No + Zone gives 2, so 0 (no header)
        /// is returned.
        /// </summary>
        private static int FindHeaderRow(Dictionary<int, Dictionary<int, string>> cells)
        {
            int bestRow = 0;
            int bestScore = 0;
            // Accept headers in early worksheet rows, but require RefNo.
            foreach (KeyValuePair<int, Dictionary<int, string>> row in cells.Where(r => r.Key <= 80))
            {
                HashSet<string> found = new HashSet<string>();
                foreach (string value in row.Value.Values)
                {
                    string field;
                    if (HeaderMap.TryGetValue(NormalizeHeader(value), out field)) found.Add(field);
                }
                if (found.Contains("refno") && found.Count > bestScore)
                {
                    bestScore = found.Count;
                    bestRow = row.Key;
                }
            }
            // Returning 0 signals that no header was found, because real worksheet rows start at
            // 1.
            return bestScore >= 3 ? bestRow : 0;
        }

        /// <summary>
        /// Counts distinct fields in one row. Returns 0 when "refno" is absent, which matches the
        /// rule FindHeaderRow applies.
        /// </summary>
        private static int HeaderScore(Dictionary<int, string> headerCells)
        {
            HashSet<string> found = new HashSet<string>();
            foreach (string value in headerCells.Values)
            {
                string field;
                if (HeaderMap.TryGetValue(NormalizeHeader(value), out field)) found.Add(field);
            }
            return found.Contains("refno") ? found.Count : 0;
        }

        /// <summary>
        /// Each of the six required fields must be mapped to some column. A null map counts as not
        /// having them.
        /// </summary>
        private static bool HasRequiredColumns(Dictionary<int, string> columns)
        {
            if (columns == null) return false;
            return columns.ContainsValue("itemtype") && columns.ContainsValue("zone") && columns.ContainsValue("refno") &&
                   columns.ContainsValue("area") && columns.ContainsValue("level") && columns.ContainsValue("condition");
        }

        /// <summary>
        /// When two header cells map to the same field, only the one enumerated first keeps it, so
        /// each field is read from a single column.
        /// </summary>
        private static Dictionary<int, string> MapColumns(Dictionary<int, string> headerCells)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            foreach (KeyValuePair<int, string> entry in headerCells)
            {
                string field;
                if (!HeaderMap.TryGetValue(NormalizeHeader(entry.Value), out field)) continue;
                if (!result.ContainsValue(field)) result[entry.Key] = field;
            }
            return result;
        }

        /// <summary>
        /// The three sources all write into one map, and AddImages removes duplicates within a row
        /// and caps each row, so the order here decides which pictures survive the cap.
        /// </summary>
        private static Dictionary<int, List<byte[]>> ReadImagesByRow(ZipArchive zip, string sheetPath, XDocument sheet)
        {
            Dictionary<int, List<byte[]>> byRow = new Dictionary<int, List<byte[]>>();

            AddDrawingImages(zip, sheetPath, sheet, byRow);
            AddDispImgImages(zip, sheet, byRow);
            AddRichDataImages(zip, sheet, byRow);

            return byRow;
        }

        /// <summary>
        /// Follows the sheet's drawing relationships to each drawing part, then to that drawing's
        /// media. Each picture is placed on the row where its anchor starts.
        /// </summary>
        private static void AddDrawingImages(ZipArchive zip, string sheetPath, XDocument sheet, Dictionary<int, List<byte[]>> byRow)
        {
            string relsPath = GetRelsPath(sheetPath);
            XDocument sheetRels = LoadXml(zip, relsPath);
            if (sheetRels == null || sheetRels.Root == null) return;

            List<AnchoredImage> anchored = new List<AnchoredImage>();
            foreach (XElement rel in sheetRels.Root.Elements())
            {
                string relType = AttributeValue(rel, "Type") ?? "";
                // Relationship types are matched by the substring "drawing" rather than one exact
                // URI.
                if (relType.IndexOf("drawing", StringComparison.OrdinalIgnoreCase) < 0) continue;

                string drawingPath = ResolveTarget(sheetPath, AttributeValue(rel, "Target"));
                XDocument drawing = LoadXml(zip, drawingPath);
                if (drawing == null || drawing.Root == null) continue;

                Dictionary<string, byte[]> media = ReadRelationshipMedia(zip, GetRelsPath(drawingPath), drawingPath);
                int sequence = 0;
                foreach (XElement anchor in drawing.Root.Elements())
                {
                    string anchorName = anchor.Name.LocalName;
                    if (anchorName != "twoCellAnchor" && anchorName != "oneCellAnchor") continue;
                    XElement from = anchor.Elements().FirstOrDefault(e => e.Name.LocalName == "from");
                    if (from == null) continue;
                    // The from element's row and col are 0-based. A missing or unparseable value
                    // reads as 0.
                    int rowIndex = ParseInt(ChildText(from, "row"));
                    int colIndex = ParseInt(ChildText(from, "col"));
                    string embedId = FindEmbedId(anchor);
                    byte[] bytes;
                    if (string.IsNullOrWhiteSpace(embedId) || !media.TryGetValue(embedId, out bytes)) continue;

                    // Anchors whose embed id has no readable media part were skipped above, so
                    // every entry added here carries bytes.
                    anchored.Add(new AnchoredImage
                    {
                        RowNumber = rowIndex + 1,
                        Column = colIndex,
                        Order = sequence++,
                        Bytes = bytes
                    });
                }
            }

            // Orders pictures by row, then by column, then by anchor order before grouping. Within
            // a row they are therefore added left to right.
            foreach (IGrouping<int, AnchoredImage> group in anchored.OrderBy(a => a.RowNumber).ThenBy(a => a.Column).ThenBy(a => a.Order).GroupBy(a => a.RowNumber))
            {
                AddImages(byRow, group.Key, group.Select(a => a.Bytes));
            }
        }

        /// <summary>
        /// Handles pictures referenced by a DISPIMG("name", ...) formula. The name is matched to a
        /// picture in xl/cellimages.xml, and the picture goes to the row of the cell holding the
        /// formula.
        /// </summary>
        private static void AddDispImgImages(ZipArchive zip, XDocument sheet, Dictionary<int, List<byte[]>> byRow)
        {
            XDocument cellImages = LoadXml(zip, "xl/cellimages.xml");
            if (cellImages == null || cellImages.Root == null) return;

            Dictionary<string, byte[]> cellImageBytes = ReadRelationshipMedia(zip, "xl/_rels/cellimages.xml.rels", "xl/cellimages.xml");
            Dictionary<string, byte[]> byImageName = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

            // Each cNvPr element names one picture. Its embed id sits on a nearby element, not
            // necessarily inside cNvPr itself.
            foreach (XElement byName in cellImages.Root.Descendants().Where(e => e.Name.LocalName == "cNvPr"))
            {
                string imageName = AttributeValue(byName, "name");
                string embedId = null;
                XElement cur = byName;
                // Walks outward from cNvPr through its ancestors, searching each ancestor's whole
                // subtree, until an embed id is found. This reaches the blip that sits beside
                // cNvPr under a shared parent.
                while (cur != null && string.IsNullOrWhiteSpace(embedId))
                {
                    embedId = FindEmbedId(cur);
                    cur = cur.Parent;
                }
                byte[] bytes;
                if (string.IsNullOrWhiteSpace(imageName) || string.IsNullOrWhiteSpace(embedId) || !cellImageBytes.TryGetValue(embedId, out bytes)) continue;
                if (!byImageName.ContainsKey(imageName)) byImageName[imageName] = bytes;
            }

            if (byImageName.Count == 0) return;

            foreach (XElement row in sheet.Root.Descendants().Where(e => e.Name.LocalName == "row"))
            {
                int rowNumber = ParseInt(AttributeValue(row, "r"));
                if (rowNumber <= 0) continue;

                foreach (XElement cell in row.Elements().Where(e => e.Name.LocalName == "c"))
                {
                    // Joins the text of all descendants, covering both the f and v children, so
                    // the DISPIMG call is found wherever it is stored.
                    string text = string.Join(" ", cell.Descendants().Select(e => e.Value));
                    // Captures the first quoted argument, which is the picture name used as a key
                    // in byImageName. Rows without a positive r attribute were already skipped
                    // above.
                    Match match = Regex.Match(text, @"DISPIMG\(\s*""([^""]+)""", RegexOptions.IgnoreCase);
                    if (!match.Success) continue;
                    byte[] bytes;
                    if (byImageName.TryGetValue(match.Groups[1].Value, out bytes)) AddImages(byRow, rowNumber, new[] { bytes });
                }
            }
        }

        /// <summary>
        /// Resolves in-cell pictures through a chain of indexes. A cell's vm is a 1-based index
        /// into the valueMetadata bk list. Each bk's rc v indexes a rich value (rv). The rv's first
        /// in-range v indexes the rel list. For example, vm="2" leads to the second bk; rc v="0"
        /// leads to the first rv; that rv's v "0" leads to the first rel's media.
        /// </summary>
        private static void AddRichDataImages(ZipArchive zip, XDocument sheet, Dictionary<int, List<byte[]>> byRow)
        {
            XDocument relDoc = LoadXml(zip, "xl/richData/richValueRel.xml");
            XDocument valueDoc = LoadXml(zip, "xl/richData/rdrichvalue.xml");
            XDocument metadata = LoadXml(zip, "xl/metadata.xml");
            if (relDoc == null || valueDoc == null || metadata == null) return;

            Dictionary<string, byte[]> media = ReadRelationshipMedia(zip, "xl/richData/_rels/richValueRel.xml.rels", "xl/richData/richValueRel.xml");
            // The list keeps rel order only for relationships whose media was read, and rich
            // values refer to positions in this list.
            List<byte[]> orderedMedia = new List<byte[]>();
            foreach (XElement rel in relDoc.Root.Descendants().Where(e => e.Name.LocalName == "rel"))
            {
                string id = AttributeValue(rel, "id");
                byte[] bytes;
                if (!string.IsNullOrWhiteSpace(id) && media.TryGetValue(id, out bytes)) orderedMedia.Add(bytes);
            }
            if (orderedMedia.Count == 0) return;

            List<byte[]> imageForRichValue = new List<byte[]>();
            // Rich values without an in-range number still add a null entry, so later rv elements
            // keep their positions.
            foreach (XElement rv in valueDoc.Root.Elements().Where(e => e.Name.LocalName == "rv"))
            {
                byte[] mapped = null;
                foreach (XElement v in rv.Elements().Where(e => e.Name.LocalName == "v"))
                {
                    int index;
                    if (int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < orderedMedia.Count)
                    {
                        mapped = orderedMedia[index];
                        break;
                    }
                }
                imageForRichValue.Add(mapped);
            }

            // Built like the rich-value list: a bk that cannot be resolved adds null, so position
            // (vm - 1) stays aligned.
            List<byte[]> imageByValueMeta = new List<byte[]>();
            XElement valueMetadata = metadata.Root.Descendants().FirstOrDefault(e => e.Name.LocalName == "valueMetadata");
            if (valueMetadata == null) return;
            foreach (XElement bk in valueMetadata.Elements().Where(e => e.Name.LocalName == "bk"))
            {
                XElement rc = bk.Elements().FirstOrDefault(e => e.Name.LocalName == "rc");
                int richValueIndex;
                byte[] image = null;
                if (rc != null && int.TryParse(AttributeValue(rc, "v"), NumberStyles.Integer, CultureInfo.InvariantCulture, out richValueIndex) && richValueIndex >= 0 && richValueIndex < imageForRichValue.Count)
                {
                    image = imageForRichValue[richValueIndex];
                }
                imageByValueMeta.Add(image);
            }

            // Cells without a vm attribute, and cells whose metadata entry resolved to no picture,
            // are skipped.
            foreach (XElement row in sheet.Root.Descendants().Where(e => e.Name.LocalName == "row"))
            {
                int rowNumber = ParseInt(AttributeValue(row, "r"));
                if (rowNumber <= 0) continue;
                foreach (XElement cell in row.Elements().Where(e => e.Name.LocalName == "c"))
                {
                    int metaVm;
                    if (!int.TryParse(AttributeValue(cell, "vm"), NumberStyles.Integer, CultureInfo.InvariantCulture, out metaVm)) continue;
                    // vm is 1-based, so vm="1" refers to the first bk.
                    int index = metaVm - 1;
                    if (index < 0 || index >= imageByValueMeta.Count || imageByValueMeta[index] == null) continue;
                    AddImages(byRow, rowNumber, new[] { imageByValueMeta[index] });
                }
            }
        }

        /// <summary>
        /// Appends pictures to a row's list. Null or empty byte arrays are skipped, and the row's
        /// list is created on first use.
        /// </summary>
        private static void AddImages(Dictionary<int, List<byte[]>> byRow, int rowNumber, IEnumerable<byte[]> images)
        {
            List<byte[]> list;
            // The list is created before any picture is checked, so a row can end up with an empty
            // list.
            if (!byRow.TryGetValue(rowNumber, out list))
            {
                list = new List<byte[]>();
                byRow[rowNumber] = list;
            }

            foreach (byte[] item in images)
            {
                if (item == null || item.Length == 0) continue;
                bool duplicate = false;
                foreach (byte[] existing in list)
                {
                    // Two images count as duplicates when their full contents match. A row keeps
                    // at most 8 images, and later ones are dropped silently.
                    if (existing.Length == item.Length && existing.SequenceEqual(item))
                    {
                        duplicate = true;
                        break;
                    }
                }
                // A duplicate picture seen after the row already holds eight images is dropped
                // without notice, the same as any other picture past the cap.
                if (!duplicate && list.Count < 8) list.Add(item);
            }
        }

        /// <summary>
        /// Loads the target part of every relationship in a .rels file into memory, keyed by
        /// relationship Id without regard to case. Targets that cannot be found in the package are
        /// left out.
        /// </summary>
        private static Dictionary<string, byte[]> ReadRelationshipMedia(ZipArchive zip, string relsPath, string sourcePath)
        {
            Dictionary<string, byte[]> result = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            XDocument rels = LoadXml(zip, relsPath);
            if (rels == null || rels.Root == null) return result;

            foreach (XElement rel in rels.Root.Elements())
            {
                string id = AttributeValue(rel, "Id");
                string target = AttributeValue(rel, "Target");
                if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(target)) continue;
                // Targets are relative to the source part, not to the .rels file. For example,
                // "../media/image1.png" from "xl/drawings/drawing1.xml" becomes
                // "xl/media/image1.png".
                string mediaPath = ResolveTarget(sourcePath, target);
                ZipArchiveEntry entry = FindEntry(zip, mediaPath);
                if (entry == null) continue;
                using (Stream input = entry.Open())
                using (MemoryStream ms = new MemoryStream())
                {
                    input.CopyTo(ms);
                    result[id] = ms.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first non-blank attribute whose local name is "embed", case-insensitive,
        /// found in document order within the element and its descendants. Returns null if there is
        /// none.
        /// </summary>
        private static string FindEmbedId(XElement element)
        {
            foreach (XElement current in element.DescendantsAndSelf())
            {
                foreach (XAttribute attr in current.Attributes())
                {
                    if (string.Equals(attr.Name.LocalName, "embed", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(attr.Value))
                    {
                        return attr.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the part is absent. A part that exists but holds malformed XML makes
        /// XDocument.Load throw.
        /// </summary>
        private static XDocument LoadXml(ZipArchive zip, string path)
        {
            ZipArchiveEntry entry = FindEntry(zip, path);
            if (entry == null) return null;
            using (Stream stream = entry.Open()) return XDocument.Load(stream);
        }

        /// <summary>
        /// Normalizes the path to forward slashes with no leading slash before looking it up. When
        /// the exact name is not found, it falls back to a scan that ignores case.
        /// </summary>
        private static ZipArchiveEntry FindEntry(ZipArchive zip, string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;
            path = path.Replace('\\', '/').TrimStart('/');
            ZipArchiveEntry direct = zip.GetEntry(path);
            if (direct != null) return direct;
            // Some tools write entry names with different casing on case-insensitive file systems.
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                if (string.Equals(entry.FullName.Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase)) return entry;
            }
            return null;
        }

        /// <summary>
        /// Builds the relationships path for a part. For example, "xl/worksheets/sheet1.xml"
        /// becomes "xl/worksheets/_rels/sheet1.xml.rels", and a part at the root, "foo.xml",
        /// becomes "_rels/foo.xml.rels".
        /// </summary>
        private static string GetRelsPath(string partPath)
        {
            string fileName = Path.GetFileName(partPath.Replace('\\', '/'));
            string dir = partPath.Replace('\\', '/');
            int slash = dir.LastIndexOf('/');
            dir = slash >= 0 ? dir.Substring(0, slash) : "";
            if (dir.Length == 0) return "_rels/" + fileName + ".rels";
            return dir + "/_rels/" + fileName + ".rels";
        }

        /// <summary>
        /// Resolves a relationship target against the folder of its source part and returns a
        /// package path with no leading slash. Returns null for a blank target.
        /// </summary>
        private static string ResolveTarget(string sourcePart, string target)
        {
            if (string.IsNullOrWhiteSpace(target)) return null;
            target = target.Replace('\\', '/');
            // A target starting with "/" is already relative to the package root. For example,
            // "/xl/media/image1.png" becomes "xl/media/image1.png".
            if (target.StartsWith("/", StringComparison.Ordinal)) return target.TrimStart('/');
            string source = sourcePart.Replace('\\', '/');
            int slash = source.LastIndexOf('/');
            List<string> segments = new List<string>();
            if (slash >= 0) segments.AddRange(source.Substring(0, slash).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (string part in target.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A ".." segment at the package root has nothing to remove and is ignored, so the
                // path cannot climb above the root.
                if (part == "..")
                {
                    if (segments.Count > 0) segments.RemoveAt(segments.Count - 1);
                }
                else if (part != ".")
                {
                    segments.Add(part);
                }
            }
            return string.Join("/", segments);
        }

        /// <summary>
        /// Lower-cases the text and keeps only letters and digits, so spacing, punctuation and case
        /// in headers do not matter. For example, " Ref. No: " becomes "refno".
        /// </summary>
        private static string NormalizeHeader(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return "";
            StringBuilder sb = new StringBuilder();
            string lower = value.Trim().ToLowerInvariant();
            foreach (char c in lower)
            {
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts the letter prefix of a cell reference into a 1-based column number, reading it
        /// as base 26. For example, "C5" gives 3 and "AB12" gives 1*26 + 2 = 28. A reference that
        /// starts with a digit gives 0.
        /// </summary>
        private static int ColumnIndex(string cellReference)
        {
            if (string.IsNullOrWhiteSpace(cellReference)) return 0;
            int result = 0;
            foreach (char c in cellReference)
            {
                if (!char.IsLetter(c)) break;
                // Lower-case letters are accepted, so "ab12" also gives 28.
                result = result * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
            }
            return result;
        }

        /// <summary>
        /// Matches the attribute's local name without regard to case and ignores its namespace,
        /// returning the first match. This is how both "Id" and the namespaced r:id are read with
        /// one call.
        /// </summary>
        private static string AttributeValue(XElement element, string localName)
        {
            if (element == null) return null;
            foreach (XAttribute attr in element.Attributes())
                if (string.Equals(attr.Name.LocalName, localName, StringComparison.OrdinalIgnoreCase)) return attr.Value;
            return null;
        }

        /// <summary>
        /// Looks only at direct children and returns the text of the first one whose local name
        /// matches.
        /// </summary>
        private static string ChildText(XElement parent, string localName)
        {
            if (parent == null) return null;
            XElement child = parent.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
            return child == null ? null : child.Value;
        }

        /// <summary>
        /// Returns 0 for blank or non-numeric text. Callers that need a 1-based row number treat 0
        /// as absent.
        /// </summary>
        private static int ParseInt(string text)
        {
            int value;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
            return 0;
        }

        /// <summary>
        /// Checks every ancestor up to the document root, not only the direct parent.
        /// </summary>
        private static bool HasAncestor(XElement element, string localName)
        {
            XElement cur = element.Parent;
            while (cur != null)
            {
                if (cur.Name.LocalName == localName) return true;
                cur = cur.Parent;
            }
            return false;
        }

        /// <summary>
        /// Text that starts with "=" or mentions DISPIMG is treated as formula text. This covers
        /// the DISPIMG formula that ReadCellValue returns as a cell value.
        /// </summary>
        private static bool IsFormulaText(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            string t = text.Trim();
            return t.StartsWith("=", StringComparison.Ordinal) || t.IndexOf("DISPIMG", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
