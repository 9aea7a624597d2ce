/*
 * Imports inspection items from an Excel sheet into the local SQLite store, one row at a time.
 * Import reads rows through ExcelInventoryReader and loads a LookupCache once. The cache holds
 * existing item types, zones, areas, levels and list names. Each row goes to ImportRow, which
 * validates every column, creates missing zones, areas, levels and item types, then saves the item
 * and its pictures. The cache is updated as records are created, so later rows in the same sheet
 * reuse them. A rejected row never stops the run: it adds to Skipped and to the messages, and the
 * result also lists what was created or matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IxsaVo.DAL;
using IxsaVo.Model;

namespace IxsaVo.Common
{
    public class ItemInventoryExcelImporter
    {
        /// <summary>
        /// Allowed Control values in their stored spelling; NormalizeControl maps sheet text onto
        /// one of these by comparing letters and digits only.
        /// </summary>
        private static readonly string[] ControlOptions = new[]
        {
            "1 Day",
            "7 Days",
            "30 Days",
            "60 Days",
            "90 Days",
            "180 Days",
            "365 Days",
            "720 Days"
        };

        private readonly Inspection_Items _items = new Inspection_Items();
        private readonly Inspection_Item_Pictures _pictures = new Inspection_Item_Pictures();
        /// <summary>
        /// Unlike the sets built inside Import, this set belongs to the instance, so matched item
        /// type names accumulate across repeated Import calls on the same importer.
        /// </summary>
        private readonly HashSet<string> _existingItemTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Row problems are reported in the result rather than thrown. An exception inside one row
        /// is caught, counted as skipped and reported with the row label, and the loop moves on.
        /// Exceptions from the reader itself are not caught here.
        /// </summary>
        public ExcelInventoryImportResult Import(string path)
        {
            var result = new ExcelInventoryImportResult();
            var rows = ExcelInventoryReader.Read(path);
            // A sheet with only a header yields one message and zero counts, and no cache is
            // loaded.
            if (rows.Count == 0)
            {
                result.Messages.Add("The sheet has a header, but no item rows.");
                return result;
            }

            // Loaded once per call and shared by every row, so a record created for one row is
            // found by the next rows without another query.
            var cache = LookupCache.Load();
            var areasWithSeveralLevels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var createdItemTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var createdZones = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var createdAreas = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var createdLevels = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var row in rows)
            {
                try
                {
                    ImportRow(
                        row,
                        cache,
                        result,
                        areasWithSeveralLevels,
                        createdItemTypes,
                        createdZones,
                        createdAreas,
                        createdLevels);
                }
                catch (Exception ex)
                {
                    result.Skipped++;
                    result.Messages.Add(RowLabel(row) + ": " + ex.Message);
                }
            }

            // The sets compare case-insensitively, so "Sheave" and "SHEAVE" appear once, in
            // whichever spelling was added first; each list is sorted before returning.
            result.CreatedItemTypes = createdItemTypes.OrderBy(n => n).ToList();
            result.ExistingItemTypes = _existingItemTypes.OrderBy(n => n).ToList();
            result.CreatedZones = createdZones.OrderBy(n => n).ToList();
            result.CreatedAreas = createdAreas.OrderBy(n => n).ToList();
            result.CreatedLevels = createdLevels.OrderBy(n => n).ToList();
            // True when at least one row matched an existing level in an area that already had
            // more than one level.
            result.UsedExistingSubLocation = areasWithSeveralLevels.Count > 0;
            return result;
        }

        /// <summary>
        /// Collects every problem before deciding, so the user sees all issues for a row at once.
        /// Zones, areas and levels are created during this pass and stay even when the row is
        /// skipped later. New item types are created only after all checks pass. The order matters:
        /// an area needs a zone id, and a level needs an area id.
        /// </summary>
        private void ImportRow(
            ExcelInventoryRow row,
            LookupCache cache,
            ExcelInventoryImportResult result,
            HashSet<string> areasWithSeveralLevels,
            HashSet<string> createdItemTypes,
            HashSet<string> createdZones,
            HashSet<string> createdAreas,
            HashSet<string> createdLevels)
        {
            // A blank Ref No ends the row early. Rows with no values and no images are ignored
            // silently, while partly filled rows are reported.
            var referenceNo = Value(row, "refno");
            if (string.IsNullOrWhiteSpace(referenceNo))
            {
                if (HasAnyValue(row))
                {
                    result.Skipped++;
                    result.Messages.Add("• Ref No is empty, e.g. 1.2.021");
                }
                return;
            }

            var problems = new List<string>();

            var rawCondition = Value(row, "condition");
            string condition;
            string conditionError;
            if (!TryResolveCondition(cache, rawCondition, out condition, out conditionError))
                problems.Add(ConditionGuide(conditionError));

            int itemTypeId = 0;
            // Set when the name exists neither in the cache nor in the database; the type is then
            // created after validation.
            var bypassItemType = false;
            string unknownItemType = null;
            var itemTypeName = Value(row, "itemtype");
            // Blank text or the literal word null counts as missing. An unknown name is not an
            // error at this point.
            if (IsNullItemType(itemTypeName))
                problems.Add("Item Type is empty, e.g. Sheave");
            else
            {
                unknownItemType = itemTypeName.Trim();
                itemTypeId = FindItemTypeId(unknownItemType, cache);
                if (itemTypeId <= 0) bypassItemType = true;
            }

            var zoneId = 0;
            var zoneName = Value(row, "zone");
            if (string.IsNullOrWhiteSpace(zoneName))
                problems.Add("Zone is empty, e.g. Zone one");
            else
            {
                zoneId = FindZone(zoneName, cache);
                // A zone missing from the cache is created at once; only a failed create becomes a
                // problem.
                if (zoneId <= 0) zoneId = CreateZone(zoneName.Trim(), cache, createdZones);
                if (zoneId <= 0) problems.Add("Zone \"" + zoneName.Trim() + "\" not created");
            }

            // A blank Area falls back to "General" within the row's zone.
            var areaName = string.IsNullOrWhiteSpace(Value(row, "area")) ? "General" : Value(row, "area").Trim();
            int areaId = 0;
            if (zoneId > 0)
            {
                areaId = FindArea(areaName, zoneId, cache);
                if (areaId <= 0) areaId = CreateArea(areaName, zoneName.Trim(), zoneId, cache, createdAreas);
                if (areaId <= 0) problems.Add("Area \"" + areaName + "\" not created");
            }

            var levelId = 0;
            var levelName = Value(row, "level");
            if (string.IsNullOrWhiteSpace(levelName))
                problems.Add("Sub Location/Level is empty, e.g. Level 1");
            else if (areaId > 0)
            {
                string levelError;
                List<LevelChoice> knownLevels;
                // Counts the area's known levels before EnsureLevel runs. On a cache hit,
                // EnsureLevel appends a new level to this same list, so an unchanged count
                // afterwards means an existing level was matched. Example: an area with levels A
                // and B (count 2) and sheet level "a" keeps the count at 2, so the area is
                // recorded.
                var knownCount = cache.LevelsByArea.TryGetValue(areaId, out knownLevels) && knownLevels != null ? knownLevels.Count : 0;
                levelId = EnsureLevel(areaId, levelName, cache, createdLevels, out levelError);
                if (levelId <= 0) problems.Add(levelError);
                else if (knownCount > 1 && knownLevels.Count == knownCount) areasWithSeveralLevels.Add(areaId.ToString(CultureInfo.InvariantCulture));
            }

            // Control must be non-blank and must normalize to one of ControlOptions.
            if (string.IsNullOrWhiteSpace(Value(row, "control")))
                problems.Add("Control is empty, e.g. 1 Day, 7 Days, 30 Days");
            else if (string.IsNullOrWhiteSpace(NormalizeControl(Value(row, "control"))))
                problems.Add("Control \"" + Value(row, "control").Trim() + "\" is not allowed, e.g. 1 Day, 7 Days, 30 Days");

            // A true result from the item store's check for this Ref No rejects the row as a
            // duplicate.
            if (_items.IsduplicateItemInspectionsSqlite(0, referenceNo))
                problems.Add("Ref No \"" + referenceNo.Trim() + "\" already exists");

            // Images are saved to local files here, even if the row is skipped below.
            var pictures = BuildPictures(row);

            string primary, secondary, safety;
            // The single fastening cell is split into three list values. Each non-blank part must
            // match its lookup list, while blank parts stay null and raise no problem.
            ParseFastening(Value(row, "fastening"), out primary, out secondary, out safety);
            var primaryRetention = MatchListValue(cache.PrimaryNames, primary, "Primary Retention", problems);
            var secondaryRetention = MatchListValue(cache.SecondaryNames, secondary, "Secondary Retention", problems);
            var safetySecuring = MatchListValue(cache.SafetyNames, safety, "Safety Securing", problems);

            if (problems.Count > 0)
            {
                result.Skipped++;
                result.Messages.Add(GuideMessage(row, referenceNo, problems));
                return;
            }

            // Item types that were not found are created only now, after every other check has
            // passed; a failed create still skips the row.
            if (bypassItemType)
            {
                string itemTypeError;
                itemTypeId = CreateItemType(unknownItemType, cache, createdItemTypes, out itemTypeError);
                if (itemTypeId <= 0)
                {
                    result.Skipped++;
                    result.Messages.Add(GuideMessage(row, referenceNo, new List<string> { itemTypeError }));
                    return;
                }
            }
            else if (!string.IsNullOrWhiteSpace(unknownItemType))
            {
                // Matched item types are recorded in the instance-level set for the result.
                _existingItemTypes.Add(unknownItemType);
            }

            // The "date" column is tried first. If it is blank or does not parse, the "frequency"
            // column is used, and null is stored if neither parses.
            var dueDate = ParseDate(Value(row, "date")) ?? ParseDate(Value(row, "frequency"));
            var item = new Inspection_ItemsModel
            {
                ReferenceNo = referenceNo.Trim(),
                mItemTypeID = itemTypeId,
                mLevelId = levelId,
                Control = NormalizeControl(Value(row, "control")),
                Condition = condition,
                PrimaryRetention = primaryRetention,
                SecondaryRetention = secondaryRetention,
                Saftey = safetySecuring,
                Comments = BuildComments(row),
                InspectionFrequency = dueDate,
                Status = "Existing",
                RopeAccessRequired = false,
                DynamicDropAccess = false,
                CanItemBeRemoved = false,
                Inspection_Item_Pictures = pictures
            };

            // A non-positive id from the save means nothing was stored, so no pictures are written
            // and the row counts as skipped.
            var savedItemId = _items.AddUpdateInspectionItemsSqlite(item);
            if (savedItemId <= 0)
            {
                result.Skipped++;
                result.Messages.Add(RowLabel(row) + ": the existing item save did not save this row.");
                return;
            }

            if (pictures.Count > 0)
            {
                // Pictures get the saved item id returned by the save and the item's ItemId, then
                // are written in one batch call.
                foreach (var picture in pictures)
                {
                    picture.mItemId = savedItemId;
                    picture.ItemId = item.ItemId;
                }
                _pictures.AddUpdateInspectionItemPicturesSqlite(pictures);
            }
            result.Saved++;
        }

        /// <summary>
        /// Uses the id written back into the model when it is positive, otherwise the insert's
        /// return value. On success the id is cached under the Key form of the name, so later rows
        /// in this run find it without a query.
        /// </summary>
        private static int CreateItemType(string name, LookupCache cache, HashSet<string> created, out string error)
        {
            error = null;
            var model = new ItemTypeModel { Name = name };
            var affected = new ItemType().InsertUpdateItemTypeSqlite(model);
            var itemTypeId = model.mItemTypeID > 0 ? model.mItemTypeID : affected;
            if (itemTypeId <= 0)
            {
                error = "Item Type \"" + name + "\" not created";
                return 0;
            }

            cache.ItemTypes[Key(name)] = itemTypeId;
            created.Add(name);
            return itemTypeId;
        }

        /// <summary>
        /// Produces the row label followed by each problem on its own bulleted line, e.g. "Row 7,
        /// Ref 1.2.021:" then "• Zone is empty, e.g. Zone one".
        /// </summary>
        private static string GuideMessage(ExcelInventoryRow row, string referenceNo, List<string> problems)
        {
            var lines = new StringBuilder(RowLabel(row) + ":");
            foreach (var problem in problems)
            {
                lines.AppendLine();
                lines.Append("• ").Append(problem);
            }
            return lines.ToString();
        }

        /// <summary>
        /// Turns a TryResolveCondition error into user guidance. The "(blank)" marker, or empty
        /// text after "Entered:", gives the empty message. Otherwise the text after "Entered:" is
        /// quoted, so "Entered: Good" becomes Condition "Good" is not allowed. Without that marker
        /// the whole error text is quoted.
        /// </summary>
        private static string ConditionGuide(string error)
        {
            if (error != null && error.IndexOf("(blank)",
                    StringComparison.OrdinalIgnoreCase) >= 0)
                return "Condition is empty, e.g. Pass, Fail, Need Attention, Acceptable";

            var entered = error ?? "";
            var marker = entered.IndexOf("Entered:",
                StringComparison.OrdinalIgnoreCase);
            if (marker >= 0) entered = entered.Substring(marker + "Entered:".Length).Trim();
            if (string.IsNullOrWhiteSpace(entered))
                return "Condition is empty, e.g. Pass, Fail, Need Attention, Acceptable";
            return "Condition \"" + entered + "\" is not allowed, e.g. Pass, Fail, Need Attention, Acceptable";
        }

        /// <summary>
        /// Tries the cache first, then the database with a trimmed, case-insensitive name compare,
        /// and caches a positive id from the database. Returns 0 when neither source has the name,
        /// which ImportRow treats as a new item type.
        /// </summary>
        private static int FindItemTypeId(string name, LookupCache cache)
        {
            int id;
            if (cache.ItemTypes.TryGetValue(Key(name), out id) && id > 0) return id;

            var value = DALSQLite.GetSaclar(
                "SELECT mItemTypeID FROM ItemType WHERE UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) AND mItemTypeID > 0 LIMIT 1",
                new SQLiteParameter("@Name", name));
            if (value == null || value == DBNull.Value) return 0;
            id = Convert.ToInt32(value);
            if (id > 0) cache.ItemTypes[Key(name)] = id;
            return id;
        }

        private static bool IsNullItemType(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return true;
            return string.Equals(name.Trim(), "null", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks only in the cache, which holds the zones read at load time plus zones created in
        /// this run; 0 means not found.
        /// </summary>
        private static int FindZone(string name, LookupCache cache)
        {
            int id;
            if (cache.Zones.TryGetValue(Key(name), out id) && id > 0) return id;
            return 0;
        }

        /// <summary>
        /// The key joins the zone id and the Key form of the area name, e.g. "12|MAIN DECK", so the
        /// same area name can exist under different zones.
        /// </summary>
        private static int FindArea(string areaName, int zoneId, LookupCache cache)
        {
            int id;
            if (cache.Areas.TryGetValue(zoneId + "|" + Key(areaName), out id) && id > 0) return id;
            return 0;
        }

        /// <summary>
        /// Creates the zone for the current rig and login user. If the insert leaves mZoneID unset,
        /// the id is read back by name. If no positive id is found, 0 is returned and nothing is
        /// cached.
        /// </summary>
        private static int CreateZone(string name, LookupCache cache, HashSet<string> created)
        {
            var user = GetLoginParameter.UserId;
            var zone = new Inspection_ZonesModel
            {
                RigID = FetchDataParam.rigId,
                ZoneName = name,
                ZoneOrder = 0,
                CreatedBy = user,
                ModifiedBy = user,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };
            new InspectionZones().InsertUpdateInspectionZonesSqlite(zone);

            var zoneId = zone.mZoneID;
            if (zoneId <= 0)
            {
                var value = DALSQLite.GetSaclar(
                    "SELECT mZoneID FROM Inspection_Zones WHERE TRIM(UPPER(ZoneName)) = TRIM(UPPER(@ZoneName)) LIMIT 1",
                    new SQLiteParameter("@ZoneName", name));
                if (value != null && value != DBNull.Value) zoneId = Convert.ToInt32(value);
            }
            if (zoneId <= 0) return 0;
            cache.Zones[Key(name)] = zoneId;
            created.Add(name);
            return zoneId;
        }

        /// <summary>
        /// Stores both the local zone id and the value GetZoneIdByPK returns for it. The
        /// created-set entry is "zone / area", so identical area names under different zones are
        /// listed separately.
        /// </summary>
        private static int CreateArea(string areaName, string zoneName, int zoneId, LookupCache cache, HashSet<string> created)
        {
            var user = GetLoginParameter.UserId;
            var area = new Inspection_AreasModel
            {
                AreaName = areaName,
                ZoneID = new InspectionAreas().GetZoneIdByPK(zoneId),
                mZoneID = zoneId,
                ZoneName = zoneName,
                IsSynced = false,
                CreatedBy = user,
                ModifiedBy = user,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            var affected = new InspectionAreas().InsertUpdateInspectionAreasSqlite(area);
            var areaId = area.mAreaId > 0 ? area.mAreaId : affected;
            if (areaId <= 0) return 0;

            cache.Areas[zoneId + "|" + Key(areaName)] = areaId;
            created.Add(zoneName + " / " + areaName);
            return areaId;
        }

        /// <summary>
        /// Returns the id of a level in the area whose Key-form name matches, creating the level
        /// otherwise. Cached lists are ordered by upper-cased name and then id, so among duplicate
        /// names the lowest id is returned. A new level is appended to the area's cached list, and
        /// on a cache miss that list is added to the cache.
        /// </summary>
        private static int EnsureLevel(int areaId, string levelName, LookupCache cache, HashSet<string> created, out string error)
        {
            error = null;
            List<LevelChoice> levels;
            if (!cache.LevelsByArea.TryGetValue(areaId, out levels) || levels == null) // cache miss
                levels = new List<LevelChoice>();

            if (string.IsNullOrWhiteSpace(levelName))
            {
                error = "Sub Location/Level is empty, e.g. Level 1";
                return 0;
            }

            foreach (var level in levels)
            {
                if (string.Equals(Key(level.Name), Key(levelName), StringComparison.OrdinalIgnoreCase))
                    return level.Id;
            }

            var user = GetLoginParameter.UserId;
            var model = new InspectionLevelsModel
            {
                LevelName = levelName.Trim(),
                AreaID = new InspectionLevels().GetAreaIdByPK(areaId),
                mAreaID = areaId,
                IsSynced = false,
                CreatedBy = user,
                ModifiedBy = user,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            var affected = new InspectionLevels().InsertUpdateInspectionLevelsSqlite(model);
            var levelId = model.mLevelId > 0 ? model.mLevelId : affected;
            if (levelId <= 0)
            {
                error = "Sub Location \"" + levelName.Trim() + "\" not created";
                return 0;
            }

            levels.Add(new LevelChoice { Id = levelId, Name = levelName.Trim() });
            cache.LevelsByArea[areaId] = levels;
            created.Add(levelName.Trim());
            return levelId;
        }

        /// <summary>
        /// For optional list fields, blank input returns null and records no problem. Any other
        /// value must resolve through Canonical, and the list's stored spelling is returned.
        /// </summary>
        private static string MatchListValue(Dictionary<string, string> names, string value, string label, List<string> problems)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var found = Canonical(names, value);
            if (!string.IsNullOrWhiteSpace(found)) return found;
            problems.Add(label + " \"" + value.Trim() + "\" is not in the list");
            return null;
        }

        /// <summary>
        /// Keeps at most eight pictures. An image that fails to save does not use up a slot, so
        /// sort order runs 0, 1, 2 and captions run "Photo 1", "Photo 2" without gaps.
        /// </summary>
        private static List<Inspection_Item_PicturesModel> BuildPictures(ExcelInventoryRow row)
        {
            var result = new List<Inspection_Item_PicturesModel>();
            if (row.Images == null) return result;

            var saved = 0;
            foreach (var image in row.Images)
            {
                if (saved >= 8) break;

                var path = SaveImageFile(image);
                if (string.IsNullOrWhiteSpace(path)) continue;
                var binary = CreateStoredBinary(path);

                result.Add(new Inspection_Item_PicturesModel
                {
                    LocalImagePath = path,
                    PicturePath = path,
                    ThumbnailPath = path,
                    Picture = Path.GetFileName(path),
                    Comments = "Photo " + (saved + 1),
                    itemImageBinary = binary,
                    isCUPic = true,
                    PicSortOrder = saved
                });
                saved++;
            }
            return result;
        }

        /// <summary>
        /// Recognized formats are written as they are. Anything else is re-encoded as PNG, and if
        /// that also fails the image is dropped by returning null.
        /// </summary>
        private static string SaveImageFile(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var extension = ImageExtension(bytes);
            var output = bytes;
            if (extension == null)
            {
                output = EncodeAsPng(bytes);
                extension = output == null ? null : ".png";
            }
            if (output == null || extension == null) return null;
            var path = CommonMethods.GetTemporaryInspectionItemImageLocalPath("photo" + extension);
            CommonMethods.SaveBytesToLocalFile(path, output);
            return path;
        }

        /// <summary>
        /// Builds the stored binary copy from the saved file. When an image is wider than 500 and
        /// taller than 400, it is passed to ResizeImage with a 500 by 400 size first; otherwise it
        /// is used as loaded. The source is always disposed, and the resized copy is disposed only
        /// when it is a separate object.
        /// </summary>
        private static byte[] CreateStoredBinary(string path)
        {
            var source = CommonMethods.LoadImageFromFileWithoutLock(path);
            if (source == null) return null;
            try
            {
                var image = source;
                if (source.Width > 500 && source.Height > 400)
                    image = CommonMethods.ResizeImage(source, new Size(500, 400));
                try
                {
                    return CommonMethods.ImageToByte(image);
                }
                finally
                {
                    if (!ReferenceEquals(image, source)) image.Dispose();
                }
            }
            finally
            {
                source.Dispose();
            }
        }

        /// <summary>
        /// A decode or encode exception returns null instead of propagating, and the caller then
        /// drops that image.
        /// </summary>
        private static byte[] EncodeAsPng(byte[] bytes)
        {
            try
            {
                using (var source = new MemoryStream(bytes))
                using (var image = Image.FromStream(source))
                using (var bitmap = new Bitmap(image))
                using (var target = new MemoryStream())
                {
                    bitmap.Save(target, ImageFormat.Png);
                    return target.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the leading bytes against four fixed signatures; null means unrecognized, which
        /// leads to PNG re-encoding.
        /// </summary>
        private static string ImageExtension(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == 0xFF && bytes[1] == 0xD8) return ".jpg";
            if (bytes.Length >= 8 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47) return ".png";
            if (bytes.Length >= 6 && bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46) return ".gif";
            if (bytes.Length >= 2 && bytes[0] == 0x42 && bytes[1] == 0x4D) return ".bmp";
            return null;
        }

        /// <summary>
        /// Reads lines of the form label: value. Labels starting with primary, secondary, or
        /// secur/safety (any case) fill the matching output, and a later line with the same label
        /// wins. "Primary: Bolt" and "Safety: Wire" on two lines give Bolt and Wire. Text with no
        /// such labelled line becomes the primary value, so "Bolt" alone gives primary Bolt.
        /// </summary>
        private static void ParseFastening(string text, out string primary, out string secondary, out string safety)
        {
            primary = null;
            secondary = null;
            safety = null;
            if (string.IsNullOrWhiteSpace(text)) return;

            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var found = false;
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                var colon = line.IndexOf(':');
                // Lines without a colon, or starting with one, are ignored.
                if (colon <= 0) continue;
                var label = line.Substring(0, colon).Trim().ToLowerInvariant();
                var value = line.Substring(colon + 1).Trim();
                if (label.StartsWith("primary", StringComparison.Ordinal))
                {
                    primary = value;
                    found = true;
                }
                else if (label.StartsWith("secondary", StringComparison.Ordinal))
                {
                    secondary = value;
                    found = true;
                }
                else if (label.StartsWith("secur", StringComparison.Ordinal) || label.StartsWith("safety", StringComparison.Ordinal))
                {
                    safety = value;
                    found = true;
                }
            }

            if (!found) primary = text.Trim();
        }

        /// <summary>
        /// Joins manufacturer (with its prefix), details and comments with newlines, skipping blank
        /// parts; returns null when all three are blank.
        /// </summary>
        private static string BuildComments(ExcelInventoryRow row)
        {
            var parts = new List<string>();
            var manufacturer = Value(row, "manufacturer");
            var details = Value(row, "details");
            var comments = Value(row, "comments");
            if (!string.IsNullOrWhiteSpace(manufacturer)) parts.Add("Manufacturer: " + manufacturer.Trim());
            if (!string.IsNullOrWhiteSpace(details)) parts.Add(details.Trim());
            if (!string.IsNullOrWhiteSpace(comments)) parts.Add(comments.Trim());
            return parts.Count == 0 ? null : string.Join(Environment.NewLine, parts);
        }

        /// <summary>
        /// Compares letters and digits only, ignoring case, so "7days", "7-DAYS" and "7 Days" all
        /// return "7 Days"; no match returns null.
        /// </summary>
        private static string NormalizeControl(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var compact = new string(value.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            foreach (var option in ControlOptions)
            {
                var optionCompact = new string(option.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
                if (compact == optionCompact) return option;
            }
            return null;
        }

        /// <summary>
        /// Numbers strictly between 20000 and 80000 are read as OLE Automation serial dates, the
        /// form in which Excel stores dates. Other text is tried as exact yyyy-MM-dd, then with US
        /// culture, then with the current culture. The time of day is always dropped.
        /// </summary>
        private static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            double oa;
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out oa) && oa > 20000 && oa < 80000)
            {
                try { return DateTime.FromOADate(oa).Date; } catch (ArgumentException) { }
            }
            DateTime value;
            if (DateTime.TryParseExact(text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value.Date;
            if (DateTime.TryParse(text, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out value)) return value.Date;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value)) return value.Date;
            return null;
        }

        /// <summary>
        /// A condition must be non-blank, must resolve through the Conditions list loaded from the
        /// database, and must be one of the four names IsServerCondition accepts. Error texts carry
        /// "Entered:" or "(blank)" for ConditionGuide to read.
        /// </summary>
        private static bool TryResolveCondition(LookupCache cache, string rawCondition,
            out string condition, out string error)
        {
            condition = null;
            error = null;
            if (string.IsNullOrWhiteSpace(rawCondition))
            {
                error = "Condition is required. Entered: (blank)";
                return false;
            }
            // Canonical returns the table's own spelling, so "need attention" is stored in
            // whatever form the table holds.
            var value = Canonical(cache == null ? null : cache.Conditions, rawCondition);
            if (string.IsNullOrWhiteSpace(value) || !IsServerCondition(value))
            {
                error = "Condition is not allowed. Entered: " + TrimForMessage(rawCondition);
                return false;
            }
            if (value.Length > 50)
            {
                error = "Condition \"" + value + "\" is longer than 50 characters.";
                return false;
            }
            condition = value;
            return true;
        }

        private static bool IsServerCondition(string value)
        {
            return string.Equals(value, "Pass", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Fail", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Need Attention", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Acceptable", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Flattens line breaks and repeated spaces so the entered text fits on one message line.
        /// </summary>
        private static string TrimForMessage(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return "";
            var text = value.Replace("\r", " ").Replace("\n", " ").Trim();
            while (text.Contains("  ")) text = text.Replace("  ", " ");
            return text;
        }

        /// <summary>
        /// Tries the whitespace-normalized key first, then the letters-and-digits form. LoadNames
        /// stores both forms, so "Need-Attention" can match a stored "Need Attention".
        /// </summary>
        private static string Canonical(Dictionary<string, string> names, string value)
        {
            if (string.IsNullOrWhiteSpace(value) || names == null) return null;
            string found;
            if (names.TryGetValue(Key(value), out found)) return found;
            if (names.TryGetValue(Compact(value), out found)) return found;
            return null;
        }

        /// <summary>
        /// Returns null when the row has no values or lacks the field, such as "refno".
        /// </summary>
        private static string Value(ExcelInventoryRow row, string field)
        {
            string value;
            return row.Values != null && row.Values.TryGetValue(field, out value) ? value : null;
        }

        /// <summary>
        /// True when the row has any value entry or any image, even if those values are blank.
        /// </summary>
        private static bool HasAnyValue(ExcelInventoryRow row)
        {
            return (row.Values != null && row.Values.Count > 0)
                || (row.Images != null && row.Images.Count > 0);
        }

        /// <summary>
        /// Gives "Row 5" or, with a Ref No, "Row 5, Ref 1.2.021".
        /// </summary>
        private static string RowLabel(ExcelInventoryRow row)
        {
            var refNo = Value(row, "refno");
            return string.IsNullOrWhiteSpace(refNo) ? "Row " + row.ExcelRowNumber : "Row " + row.ExcelRowNumber + ", Ref " + refNo.Trim();
        }

        /// <summary>
        /// Turns line breaks into spaces, collapses runs of spaces and upper-cases the result, e.g.
        /// " Zone\r\n one " becomes "ZONE ONE". Blank input gives an empty key.
        /// </summary>
        private static string Key(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return "";
            var normalized = value.Replace('\r', ' ').Replace('\n', ' ').Trim();
            var pieces = normalized.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(" ", pieces).ToUpperInvariant();
        }

        /// <summary>
        /// Keeps only letters and digits, upper-cased, e.g. "Need-Attention" becomes
        /// "NEEDATTENTION".
        /// </summary>
        private static string Compact(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return "";
            var builder = new StringBuilder();
            var text = value.ToUpperInvariant();
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (char.IsLetterOrDigit(ch)) builder.Append(ch);
            }
            return builder.ToString();
        }

        /// <summary>
        /// One level of an area, either read at load time or created during the import, held in
        /// LookupCache.LevelsByArea.
        /// </summary>
        private class LevelChoice
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Tables read at the start of Import. ItemTypes, Zones and Areas map Key-form names to
        /// ids, and LevelsByArea maps an area id to its levels. The name dictionaries map both the
        /// Key and Compact forms of a name to its stored spelling. The importer adds new ids here
        /// as it creates records.
        /// </summary>
        private class LookupCache
        {
            public Dictionary<string, int> ItemTypes { get; private set; }
            public Dictionary<string, int> Zones { get; private set; }
            public Dictionary<string, int> Areas { get; private set; }
            public Dictionary<int, List<LevelChoice>> LevelsByArea { get; private set; }
            public Dictionary<string, string> Conditions { get; private set; }
            public Dictionary<string, string> PrimaryNames { get; private set; }
            public Dictionary<string, string> SecondaryNames { get; private set; }
            public Dictionary<string, string> SafetyNames { get; private set; }

            public static LookupCache Load()
            {
                return new LookupCache
                {
                    ItemTypes = LoadIds("SELECT mItemTypeID, Name FROM ItemType WHERE mItemTypeID > 0", "mItemTypeID", "Name"),
                    Zones = LoadIds("SELECT mZoneID, ZoneName FROM Inspection_Zones WHERE mZoneID > 0", "mZoneID", "ZoneName"),
                    Areas = LoadAreas(),
                    LevelsByArea = LoadLevels(),
                    Conditions = LoadNames("SELECT ConditionName AS Name FROM InspectionConditions", "Name"),
                    PrimaryNames = LoadNames("SELECT Name FROM PrimarySecuring WHERE mPSId > 0", "Name"),
                    SecondaryNames = LoadNames("SELECT Name FROM SecondarySecuring WHERE mSSId > 0", "Name"),
                    SafetyNames = LoadNames("SELECT SSName AS Name FROM SafetySecuring WHERE mSID > 0", "Name")
                };
            }

            /// <summary>
            /// Skips blank names and null ids; when two rows share a Key-form name, the first row
            /// read keeps its id.
            /// </summary>
            private static Dictionary<string, int> LoadIds(string sql, string idColumn, string nameColumn)
            {
                var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                var table = DALSQLite.GetDataTable(sql);
                foreach (DataRow row in table.Rows)
                {
                    var name = Convert.ToString(row[nameColumn]);
                    if (string.IsNullOrWhiteSpace(name) || row[idColumn] == DBNull.Value) continue;
                    var key = Key(name);
                    if (!result.ContainsKey(key)) result[key] = Convert.ToInt32(row[idColumn]);
                }
                return result;
            }

            /// <summary>
            /// Keys match FindArea's "zoneId|NAME" form, and rows lacking an area or zone id are
            /// skipped.
            /// </summary>
            private static Dictionary<string, int> LoadAreas()
            {
                var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                var table = DALSQLite.GetDataTable("SELECT mAreaId, AreaName, mZoneID FROM Inspection_Areas WHERE mAreaId > 0");
                foreach (DataRow row in table.Rows)
                {
                    if (row["mAreaId"] == DBNull.Value || row["mZoneID"] == DBNull.Value) continue;
                    var key = Convert.ToInt32(row["mZoneID"]) + "|" + Key(Convert.ToString(row["AreaName"]));
                    if (!result.ContainsKey(key)) result[key] = Convert.ToInt32(row["mAreaId"]);
                }
                return result;
            }

            /// <summary>
            /// Groups levels by area id in name order and then id order, which decides which
            /// duplicate EnsureLevel matches first.
            /// </summary>
            private static Dictionary<int, List<LevelChoice>> LoadLevels()
            {
                var result = new Dictionary<int, List<LevelChoice>>();
                var table = DALSQLite.GetDataTable("SELECT mLevelId, LevelName, mAreaId FROM Inspection_Levels WHERE mLevelId > 0 ORDER BY upper(LevelName), mLevelId");
                foreach (DataRow row in table.Rows)
                {
                    if (row["mLevelId"] == DBNull.Value || row["mAreaId"] == DBNull.Value) continue;
                    var areaId = Convert.ToInt32(row["mAreaId"]);
                    List<LevelChoice> levels;
                    if (!result.TryGetValue(areaId, out levels))
                    {
                        levels = new List<LevelChoice>();
                        result[areaId] = levels;
                    }
                    levels.Add(new LevelChoice { Id = Convert.ToInt32(row["mLevelId"]), Name = Convert.ToString(row["LevelName"]) });
                }
                return result;
            }

            /// <summary>
            /// Each name is stored under both lookup forms. The first row to claim a form keeps it,
            /// so a later name with the same compact form does not replace it.
            /// </summary>
            private static Dictionary<string, string> LoadNames(string sql, string nameColumn)
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var table = DALSQLite.GetDataTable(sql);
                foreach (DataRow row in table.Rows)
                {
                    var name = Convert.ToString(row[nameColumn]);
                    if (string.IsNullOrWhiteSpace(name)) continue;
                    var key = Key(name);
                    if (!result.ContainsKey(key)) result[key] = name.Trim();
                    var compact = Compact(name);
                    if (!result.ContainsKey(compact)) result[compact] = name.Trim();
                }
                return result;
            }
        }
    }
}
