/*
 * Static helpers shared by the screens and DAL classes. The endpoint constants are appended to the
 * server and port that GetAppSettings reads from the local database. DbPath anchors every folder
 * used here: logs, backups and the image cache all resolve beside the database file. Picture files
 * follow one naming scheme: a picked file is copied in under a unique name, and the Normalize
 * methods can move it to the S- or L-prefixed name that ImageFileName builds from its ids. The
 * image loaders return detached copies or null rather than throwing, and ToList maps query results
 * onto model classes by column name.
 */
using IxsaVo.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace IxsaVo.Common
{
    /// <summary>
    /// App-wide helpers: the API endpoint paths, logging, the local database and image paths,
    /// and the DataTable, grid and image conversions the screens and DAL classes share.
    /// </summary>
    public static class CommonMethods
    {
        #region API endpoints (relative to http://{Server}:{Port}/)
        /// <summary>
        /// The paths have no leading slash, so each is joined to a base address ending in '/', as
        /// the region heading shows.
        /// </summary>
        public const string VALIDATE_LOGIN = "api/Account/ValidateLogin";

        /// <summary>
        /// GET_ paths download lookup and job lists; GET_SECURITY_SECURINGS requests the safety
        /// securings action.
        /// </summary>
        public const string GET_CLIENTS = "api/Clients/GetClients";
        public const string GET_RIGS = "api/Rigs/GetRigs";
        public const string GET_ACTIVE_JOBS = "api/Jobs/GetActiveJobs";
        public const string GET_JOB_INSPECTORS = "api/Jobs/GetJobInspectors";
        public const string GET_INSPECTORS = "api/Inspectors/GetInspectors";
        public const string GET_CRITICALITY_LIST = "api/Criticality/GetCriticalityList";
        public const string GET_INSPECTION_CONDITIONS = "api/InspectionConditions/GetInspectionConditions";
        public const string GET_STANDARD_TYPES = "api/StandardTypes/GetStandardTypes";
        public const string GET_ITEM_TYPES = "api/ItemTypes/GetItemTypes";
        public const string GET_INSPECTION_PROMPTS = "api/InspectionPrompts/GetInspectionPrompts";
        public const string GET_STANDARDS = "api/Standards/GetStandards";
        public const string GET_CORRECTIVE_ACTION_STATUS = "api/CorrectiveActions/GetCorrectiveActionStatus";
        public const string GET_PRIMARY_SECURINGS = "api/Securings/GetPrimarySecurings";
        public const string GET_SECONDARY_SECURINGS = "api/Securings/GetSecondarySecurings";
        public const string GET_SECURITY_SECURINGS = "api/Securings/GetSafetySecurings";
        public const string GET_INSPECTION_ZONES = "api/InspectionZones/GetInspectionZones";
        public const string GET_INSPECTION_AREAS = "api/InspectionAreas/GetInspectionAreas";
        public const string GET_INSPECTION_LEVELS = "api/InspectionLevels/GetInspectionLevels";
        public const string GET_ORGANIZATION_SETTING = "api/OrganizationSettings/GetOrganizationSettings";
        public const string GET_REFCODE = "api/ReferenceCodes/GetReferenceCodes";

        public const string SAVE_INSPECTION_ZONES = "api/InspectionZones/SaveInspectionZones";
        public const string SAVE_INSPECTION_AREAS = "api/InspectionAreas/SaveInspectionAreas";
        public const string SAVE_INSPECTION_LEVELS = "api/InspectionLevels/SaveInspectionLevels";
        public const string SAVE_PRIMARY_SECURING = "api/Securings/SavePrimarySecurings";
        public const string SAVE_SECONDARY_SECURING = "api/Securings/SaveSecondarySecurings";
        public const string SAVE_SAFETRY_SECURING = "api/Securings/SaveSafetySecurings";
        public const string SAVE_ITEM_TYPES = "api/ItemTypes/SaveItemTypes";
        public const string SAVE_INSPECTION_PROMPTS = "api/InspectionPrompts/SaveInspectionPrompts";
        public const string SAVE_STANDARD_TYPES = "api/StandardTypes/SaveStandardTypes";
        public const string SAVE_STANDARDS = "api/Standards/SaveStandards";
        public const string SAVE_REF_CODE = "api/ReferenceCodes/SaveReferenceCodes";
        public const string SAVE_INSPECTION_ITEMS = "api/InspectionItems/SaveInspectionItems";
        public const string SAVE_INSPECTION_ITEM_PICTURES = "api/InspectionItems/SaveInspectionItemPictures";
        public const string SAVE_INSPECTION_RESULT = "api/InspectionResults/SaveInspectionResults";
        public const string SAVE_CORRECTIVE_ACTIONS = "api/CorrectiveActions/SaveCorrectiveActions";
        public const string SAVE_CORRECTIVE_ACTION_PICTURES = "api/CorrectiveActions/SaveCorrectiveActionPictures";

        /// <summary>
        /// DELETE_ paths here cover zones, areas, levels, prompts, items, results, corrective
        /// actions and their pictures; none exists for lookups such as clients or rigs.
        /// </summary>
        public const string DELETE_INSPECTION_ZONES = "api/InspectionZones/DeleteInspectionZones";
        public const string DELETE_INSPECTION_AREAS = "api/InspectionAreas/DeleteInspectionAreas";
        public const string DELETE_INSPECTION_LEVELS = "api/InspectionLevels/DeleteInspectionLevels";
        public const string DELETE_INSPECTION_PROMPTS = "api/InspectionPrompts/DeleteInspectionPrompts";
        public const string DELETE_INSPECTION_ITEMS = "api/InspectionItems/DeleteInspectionItems";
        public const string DELETE_INSPECTION_ITEMS_PICTURES = "api/InspectionItems/DeleteInspectionItemPictures";
        public const string DELETE_INSPECTION_RESULT = "api/InspectionResults/DeleteInspectionResults";
        public const string DELETE_CORRECTIVE_ACTIONS = "api/CorrectiveActions/DeleteCorrectiveActions";
        public const string DELETE_CORRECTIVE_ACTION_PICTURES = "api/CorrectiveActions/DeleteCorrectiveActionPictures";
        #endregion

        /// <summary>
        /// Both are settable, so a caller can override what is shown. APP_VERSION defaults to the
        /// executing assembly's four-part version as text.
        /// </summary>
        public static string APP_TITLE { get; set; } = "DROPS - Desktop";
        public static string APP_VERSION { get; set; } = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// The SQLite file in the SkyDrops folder under the user's documents. The log, image cache
        /// and backup folders sit beside it.
        /// </summary>
        public static string DbPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SkyDrops", "DROPS.sqlite");

        /// <summary>
        /// GetFullPath runs first, so a relative DbPath is resolved against the current directory
        /// before its folder is taken.
        /// </summary>
        private static string DataFolder => Path.GetDirectoryName(Path.GetFullPath(DbPath));
        /// <summary>
        /// Root of all cached pictures; DeleteAllImageCache removes it together with its Fetch and
        /// Temp subfolders.
        /// </summary>
        private static string ImageCacheFolder => Path.Combine(DataFolder, "ImageCache");

        #region Logging
        /// <summary>
        /// The optional message box comes after the log write and uses source as its caption.
        /// </summary>
        public static void LogError(string message, string source, bool showMessage = false)
        {
            WriteLog("ERROR", message, source);
            if (showMessage)
                MessageBox.Show(message, source, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void LogDetail(string message, string source)
        {
            WriteLog("INFO", message, source);
        }

        /// <summary>
        /// Serializes appends from different threads of this process to the same daily file.
        /// </summary>
        private static readonly object _logLock = new object();
        /// <summary>
        /// Creates the Logs folder on every call, so logging still works after the folder is
        /// deleted. Each local day gets its own file, and each entry is one line holding time,
        /// bracketed level, source and message. Every exception is swallowed, so a failed write
        /// loses the entry but never reaches the caller.
        /// </summary>
        private static void WriteLog(string level, string message, string source)
        {
            try
            {
                string folder = Path.Combine(DataFolder, "Logs");
                Directory.CreateDirectory(folder);
                lock (_logLock)
                {
                    File.AppendAllText(Path.Combine(folder, "Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + source + ": " + message + Environment.NewLine);
                }
            }
            catch { }
        }
        #endregion

        #region Settings and connectivity
        /// <summary>
        /// The web API host and port from the AppSettings table, with the user name and password of
        /// the stored login session.
        /// </summary>
        public static LoginDataModel GetAppSettings()
        {
            var model = new LoginDataModel();
            // Only the lowest-Id row is read. With no row, Server and Port stay unset, and the
            // same applies to the login fields below.
            DataTable dt = DALSQLite.GetDataTable("SELECT Server, Port FROM AppSettings ORDER BY Id LIMIT 1");
            if (dt.Rows.Count > 0)
            {
                model.Server = dt.Rows[0]["Server"].ToString();
                model.Port = dt.Rows[0]["Port"].ToString();
            }
            DataTable login = DALSQLite.GetDataTable("SELECT UserName, Password FROM Login LIMIT 1");
            if (login.Rows.Count > 0)
            {
                model.UserName = login.Rows[0]["UserName"].ToString();
                model.Password = login.Rows[0]["Password"].ToString();
            }
            return model;
        }

        public static void SaveAppSettings(string server, string port)
        {
            // Clearing first keeps the table at one row with Id 1, which is the row GetAppSettings
            // picks. The values go in as parameters, not spliced into the SQL.
            DALSQLite.ExecNonQuery("DELETE FROM AppSettings");
            DALSQLite.ExecNonQuery("INSERT INTO AppSettings (Id, Server, Port) VALUES (1, @Server, @Port)",
                new System.Data.SQLite.SQLiteParameter("@Server", server),
                new System.Data.SQLite.SQLiteParameter("@Port", port));
        }

        public static bool IsInternetAvailable()
        {
            return InternetConnection.CheckForInternetConnection();
        }

        public static bool IsUrl(string path)
        {
            // Only absolute http or https addresses count, after trimming. A Windows file path
            // parses as a file URI and returns false, as do null, blank and relative text.
            return !string.IsNullOrWhiteSpace(path)
                && Uri.TryCreate(path.Trim(), UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Copies the database file into the Backups folder before an update or a logout.
        /// </summary>
        public static bool CreateUpdateBackup()
        {
            try
            {
                // With no database file there is nothing to back up, and the result is false
                // rather than an exception.
                if (!File.Exists(DbPath)) return false;
                // Releases pooled SQLite connections so that no cached connection holds the file
                // while it is copied.
                System.Data.SQLite.SQLiteConnection.ClearAllPools();
                string folder = Path.Combine(DataFolder, "Backups");
                Directory.CreateDirectory(folder);
                // The copy keeps the database's name and extension with a timestamp to the second
                // between them. A second backup within the same second overwrites the first.
                File.Copy(DbPath, Path.Combine(folder, Path.GetFileNameWithoutExtension(DbPath) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(DbPath)), true);
                return true;
            }
            catch (Exception ex)
            {
                LogError(ex.Message, "CommonMethods.CreateUpdateBackup", false);
                return false;
            }
        }
        #endregion

        #region Local images
        // Pictures of the current fetch live in ImageCache/Fetch: item pictures under Items, corrective
        // action pictures under CorrectiveActions, named by the server id ("S12") or, before the
        // server knows them, by the local id ("L7").
        private static string FetchFolder => Path.Combine(ImageCacheFolder, "Fetch");

        private static string ImageFileName(int? serverId, int localId, string source)
        {
            // The source is resolved against a placeholder base, so URLs and relative names both
            // yield a path without any query string. For a source ending in /pics/a.JPG?v=2, the
            // extension is .JPG.
            string ext = string.IsNullOrWhiteSpace(source) ? "" : Path.GetExtension(new Uri(new Uri("http://x/"), source.Trim()).AbsolutePath);
            // A missing extension, or one longer than five characters counting the dot, falls back
            // to .png.
            if (string.IsNullOrEmpty(ext) || ext.Length > 5) ext = ".png";
            // A positive server id wins. Server id 12 with local id 7 gives S12.jpg, while a null
            // or 0 server id gives L7.jpg. The extension is always lowercased.
            return (serverId.HasValue && serverId.Value > 0 ? "S" + serverId.Value : "L" + localId) + ext.ToLowerInvariant();
        }

        public static string GetInspectionItemImageLocalPath(int? pictureId, int mPictureId, string source)
        {
            // Only builds the path; it neither creates the folder nor checks that the file exists.
            return Path.Combine(FetchFolder, "Items", ImageFileName(pictureId, mPictureId, source));
        }

        public static string GetCorrectiveActionImageLocalPath(int? carPicId, int mcarPicId, string source)
        {
            return Path.Combine(FetchFolder, "CorrectiveActions", ImageFileName(carPicId, mcarPicId, source));
        }

        public static string GetTemporaryInspectionItemImageLocalPath(string fileName)
        {
            // Lives under ImageCache/Temp, outside Fetch, so DeleteCurrentFetchImageCacheFolder
            // leaves it while DeleteAllImageCache removes it. The GUID prefix keeps two picks of
            // the same file name apart, and the folder is not created here.
            return Path.Combine(ImageCacheFolder, "Temp", Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(fileName));
        }

        /// <summary>
        /// Copies a picked file into the managed item-picture folder and returns the copy's path,
        /// or null when the copy fails.
        /// </summary>
        public static string CopySelectedImageToManagedInspectionItemPath(string sourcePath, int? pictureId, int localId)
        {
            try
            {
                // The N-prefixed GUID keeps every copy distinct from the canonical S or L name and
                // from other copies, as in N followed by 32 hex digits and _L7.png. The Normalize
                // methods can then move it to the canonical name.
                string target = Path.Combine(FetchFolder, "Items", "N" + Guid.NewGuid().ToString("N") + "_" + ImageFileName(pictureId, localId, sourcePath));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(sourcePath, target, true);
                return target;
            }
            catch (Exception ex)
            {
                LogError(ex.Message, "CommonMethods.CopySelectedImageToManagedInspectionItemPath", false);
                return null;
            }
        }

        public static string NormalizeInspectionItemImageLocalPath(string localPath, int? pictureId, int mPictureId)
        {
            // The file's current path supplies the extension, so a renamed file keeps its
            // extension. A URL or a missing file comes back unchanged.
            return MoveImage(localPath, GetInspectionItemImageLocalPath(pictureId, mPictureId, localPath));
        }

        public static string NormalizeCorrectiveActionImageLocalPath(string localPath, int? carPicId, int mcarPicId)
        {
            return MoveImage(localPath, GetCorrectiveActionImageLocalPath(carPicId, mcarPicId, localPath));
        }

        /// <summary>
        /// Renames a picture's file after the server gave it an id; null when there is no file.
        /// </summary>
        public static string NormalizeInspectionItemImageAfterServerSync(string localPath, int pictureId, int mPictureId)
        {
            // Unlike the plain Normalize methods, a missing or remote picture returns null here
            // instead of the given path.
            if (!LocalImageExists(localPath)) return null;
            return MoveImage(localPath, GetInspectionItemImageLocalPath(pictureId, mPictureId, localPath));
        }

        /// <summary>
        /// Moves the file to its canonical path and returns that path; a path that is no local
        /// file is returned unchanged.
        /// </summary>
        private static string MoveImage(string localPath, string target)
        {
            try
            {
                // URLs and missing files are left as they are, which lets callers pass any stored
                // path.
                if (!LocalImageExists(localPath)) return localPath;
                if (string.Equals(Path.GetFullPath(localPath), Path.GetFullPath(target), StringComparison.Ordinal)) return target;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // File.Move does not overwrite, so an existing file at the target is removed first
                // and the moved picture takes its place.
                if (File.Exists(target)) File.Delete(target);
                File.Move(localPath, target);
                return target;
            }
            catch (Exception ex)
            {
                LogError(ex.Message, "CommonMethods.MoveImage", false);
                return localPath;
            }
        }

        public static bool LocalImageExists(string path)
        {
            // A URL never counts as local, so remote pictures are never read as files.
            return !string.IsNullOrWhiteSpace(path) && !IsUrl(path) && File.Exists(path);
        }

        public static void SaveBytesToLocalFile(string path, byte[] bytes)
        {
            // Creates the parent folder and overwrites any existing file; exceptions propagate to
            // the caller.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        public static string LoadLocalFileAsBase64(string path)
        {
            // Returns null for URLs and missing files instead of throwing.
            return LocalImageExists(path) ? Convert.ToBase64String(File.ReadAllBytes(path)) : null;
        }

        /// <summary>
        /// Reads an image into memory so the file is not locked while it is shown; null on failure.
        /// </summary>
        public static Image LoadImageFromFileWithoutLock(string path)
        {
            return LocalImageExists(path) ? ImageFromBytes(() => File.ReadAllBytes(path)) : null;
        }

        /// <summary>
        /// The picture from its Base64 text, else from its local file; null when neither loads.
        /// </summary>
        public static Image LoadImageForDisplay(string imageBase64, string localPath)
        {
            // Invalid Base64 is caught inside ImageFromBytes and gives null, so it falls through
            // to the file just as empty text does.
            Image image = string.IsNullOrWhiteSpace(imageBase64) ? null : ImageFromBytes(() => Convert.FromBase64String(imageBase64));
            return image ?? LoadImageFromFileWithoutLock(localPath);
        }

        // A copy detached from its stream, so nothing stays open behind it; null when the bytes
        // can't be read or decoded.
        private static Image ImageFromBytes(Func<byte[]> read)
        {
            // The read delegate runs inside the try, so a failing file read or a Base64 format
            // error also ends as null, not only undecodable image data.
            try
            {
                // Image.FromStream needs its stream kept open for the image's lifetime. Copying
                // into a new Bitmap lets both the stream and the decoded image be disposed here.
                using (var stream = new MemoryStream(read()))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void ReplacePictureBoxImage(PictureBox pictureBox, Image image)
        {
            // The new image is assigned before the old one is disposed, so the control never
            // paints a disposed image. The old one is kept when it is the same instance or the
            // shared NoImages resource.
            Image old = pictureBox.Image;
            pictureBox.Image = image;
            if (old != null && !ReferenceEquals(old, image) && !ReferenceEquals(old, Properties.Resources.NoImages))
                old.Dispose();
        }

        public static Image ResizeImage(Image image, Size size)
        {
            // Stretches to exactly the given size without keeping the aspect ratio. For example,
            // 400x300 to 100x100 shrinks the width by four and the height by three. The caller
            // owns and must dispose the result, and the source image is left untouched.
            var result = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, size.Width, size.Height);
            }
            return result;
        }

        public static byte[] ImageToByte(Image image)
        {
            using (var stream = new MemoryStream())
            {
                // The output is always PNG whatever the source format, so a JPEG comes back as PNG
                // bytes.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public static void DeleteCurrentFetchImageCacheFolder()
        {
            DeleteFolder(FetchFolder);
        }

        public static void DeleteAllImageCache()
        {
            DeleteFolder(ImageCacheFolder);
        }

        private static void DeleteFolder(string folder)
        {
            try
            {
                // The delete is recursive, and a missing folder is a no-op. A locked file makes
                // the delete fail, which is logged and swallowed and can leave part of the tree
                // behind.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            catch (Exception ex)
            {
                LogError(ex.Message, "CommonMethods.DeleteFolder", false);
            }
        }
        #endregion

        #region Data conversions
        /// <summary>
        /// Maps each row to a new T, filling the public settable properties whose names match a
        /// column (ignoring case); values that cannot be converted are left at their default.
        /// </summary>
        public static List<T> ToList<T>(this DataTable table) where T : new()
        {
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
                list.Add(GetItem<T>(row));
            return list;
        }

        public static T GetItem<T>(DataRow row) where T : new()
        {
            T item = new T();
            foreach (DataColumn column in row.Table.Columns)
            {
                // Looked up for each column of every row, ignoring case, so a column named
                // itemtypeid fills ItemTypeID.
                PropertyInfo property = typeof(T).GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Read-only properties, unknown columns and NULL values are skipped, so the
                // property keeps the value the constructor gave it.
                if (property == null || property.SetMethod == null || row[column] == DBNull.Value) continue;
                try
                {
                    // Nullable properties convert to their underlying type, so an int? property
                    // receives a plain int.
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    object value = row[column];
                    // A value of another type is converted. For a bool property, 1 and true in any
                    // case become true and everything else becomes false. For an int property, a
                    // long 5 goes through ChangeType to 5, using invariant culture so parsing does
                    // not depend on machine settings.
                    if (!type.IsInstanceOfType(value))
                        value = type == typeof(bool) ? (object)(Convert.ToString(value) == "1" || Convert.ToString(value).Equals("true", StringComparison.OrdinalIgnoreCase))
                            : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                    property.SetValue(item, value);
                }
                catch (Exception) { }
            }
            return item;
        }

        public static int getint(DataGridViewRow row, string column)
        {
            object value = row.Cells[column].Value;
            // Null, DBNull and text that is not a whole number give 0: "12" gives 12, while "12.5"
            // and "" give 0.
            return value == null || value == DBNull.Value || !int.TryParse(value.ToString(), out int result) ? 0 : result;
        }

        public static string getstring(DataGridViewRow row, string column)
        {
            object value = row.Cells[column].Value;
            // Null and DBNull become the empty string; any other value uses its ToString.
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
        #endregion
    }
}
