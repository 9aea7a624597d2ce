/*
 * Keeps the photos of inspection items in the local SQLite table Inspection_Item_Pictures and
 * moves them between that table and the server. Local saves assign the row key mPictureId, rework
 * the stored file path, copy the key into SyncId and set IsUpdated on edits. Rows with no server
 * PictureId or with IsUpdated = 1 are read back with their image as base64, mapped to request
 * objects and posted by Sync. The server results then go through
 * UpdateInpsectionItemPicSyncResultSqlite, which matches rows by SyncId, stores the server id and
 * URLs and clears IsUpdated so the rows drop out of the next unsynced read. Other methods
 * bulk-load server rows, delete rows, count rows and list images still to be downloaded; Sync also
 * records the kind of connection failure in LastConnectionError.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Data.Common;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Each call opens its own SQLite connection unless a connection is passed in, so the only
    /// state kept between calls is LastConnectionError.
    /// </summary>
    public class Inspection_Item_Pictures
    {
        /// <summary>
        /// Entity name put on every SyncResult built by SaveInspectionItemsPicForMobile, including
        /// the error result from its catch block.
        /// </summary>
        const string ENTITY_ITEMS_PICTURES = "INSPECTION_ITEMS_PICTURES";

        Inspection_Items _inspItems = new Inspection_Items();

        /// <summary>
        /// Gets the CONNECTION error type from the last sync attempt.
        /// Useful for showing specific messages in the UI.
        /// </summary>
        public ConnectionIssueType LastConnectionError { get; private set; } = ConnectionIssueType.Unknown;

        #region Add / Update

        /// <summary>
        /// Saves only the items whose isCUPic flag is set, all in one transaction, and returns the
        /// same list object with those items changed in place: mPictureId filled in, paths replaced
        /// by the normalized local path, audit fields stamped and isCUPic cleared. Items with
        /// mPictureId &lt;= 0 are inserted and the rest update the row with that mPictureId. An
        /// empty list commits an empty transaction and comes back unchanged. On any exception the
        /// message is logged, nothing is committed, and the items already processed get back their
        /// original mPictureId and isCUPic flag before the list is returned.
        /// </summary>
        public List<Inspection_Item_PicturesModel> AddUpdateInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItmPiclist)
        {
            var originalIds = new List<KeyValuePair<Inspection_Item_PicturesModel, int>>();
            // BeginTransaction below needs this connection to be open already.
            using (SQLiteConnection Connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand Command = new SQLiteCommand(Connection))
                    {
                        // Every insert, path update and SyncId update of the batch shares this
                        // transaction, so a failure on one item leaves none of the batch in the
                        // table.
                        using (SQLiteTransaction Transaction = Connection.BeginTransaction())
                        {
                            string qry = null;
                            foreach (var item in inspItmPiclist)
                            {
                                //we are not checking existing data here, code for the same is implemented at upper level
                                if (item.isCUPic)
                                {
                                    originalIds.Add(new KeyValuePair<Inspection_Item_PicturesModel, int>(item, item.mPictureId));
                                    List<SQLiteParameter> Parameteres = new List<SQLiteParameter>();
                                    // The Created and Modified fields are both stamped with the
                                    // logged-in user and the local time on every save. The UPDATE
                                    // branch writes only the Modified pair, so an existing row
                                    // keeps its stored creation values while the in-memory item
                                    // gets new ones.
                                    item.CreatedBy = Model.GetLoginParameter.UserId;
                                    item.ModifiedBy = Model.GetLoginParameter.UserId;
                                    item.CreatedOn = DateTime.Now;
                                    item.ModifiedOn = DateTime.Now;
                                    // A key of zero or less means the picture has no local row
                                    // yet. The ids that come back from SQLite replace the key on
                                    // the item, so a second save of the same item goes down the
                                    // update branch.
                                    if (item.mPictureId <= 0)
                                    {
                                        // The trailing SELECT last_insert_rowid() makes
                                        // ExecuteScalar return the rowid just created on this
                                        // connection, which becomes the item's mPictureId.
                                        // IsUpdated is left unset on insert.
                                        qry = @"INSERT INTO Inspection_Item_Pictures
                                                       (mItemId,ItemId,PictureId,Picture ,PicturePath,LocalImagePath,itemImageBinary
                                                        ,CreatedOn,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)
                                                        VALUES(@mItemId,@ItemId,@PictureId,@Picture ,@PicturePath,@LocalImagePath,@itemImageBinary
                                                        ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder);

                                                        SELECT last_insert_rowid();";

                                        // Only the insert writes CreatedOn and CreatedBy.
                                        Parameteres.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                                        Parameteres.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                                        Parameteres.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                        Parameteres.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                                    }
                                    else
                                    {
                                        // Setting IsUpdated = 1 puts an edited row back into the
                                        // set read by GetUnSyncInspectionItemsPic, even if it
                                        // already has a server PictureId. SELECT @mPictureId
                                        // echoes the key, so the assignment after ExecuteScalar
                                        // leaves mPictureId as it was. Passing a key that matches
                                        // no row updates nothing and still returns the key.
                                        qry = @"Update
                                                            Inspection_Item_Pictures
                                                               Set
                                                            PictureId = @PictureId, IsUpdated = 1,PicturePath = @PicturePath,
                                                            Picture = @Picture ,ItemId = @ItemId, mItemId = @mItemId,
                                                            ModifiedOn = @ModifiedOn,ModifiedBy = @ModifiedBy, ThumbnailPath = @ThumbnailPath,
                                                            LocalImagePath = @LocalImagePath, Comments = @Comments,itemImageBinary = @itemImageBinary,
                                                            PicSortOrder = @PicSortOrder
                                                         WHERE mPictureId = @mPictureId;

                                                        SELECT @mPictureId";

                                        Parameteres.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                        Parameteres.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                                        // The key drives the WHERE clause and the echoed SELECT.
                                        Parameteres.Add(new SQLiteParameter("@mPictureId", item.mPictureId));
                                    }

                                    // These parameters are shared by both statements. SQLite
                                    // ignores names that the chosen statement does not use.
                                    Parameteres.Add(new SQLiteParameter("@PictureId", item.PictureId));
                                    Parameteres.Add(new SQLiteParameter("@ItemId", item.ItemId));
                                    Parameteres.Add(new SQLiteParameter("@mItemId", item.mItemId));
                                    Parameteres.Add(new SQLiteParameter("@Picture", item.Picture));
                                    Parameteres.Add(new SQLiteParameter("@PicturePath", item.PicturePath));
                                    Parameteres.Add(new SQLiteParameter("@ThumbnailPath", item.ThumbnailPath));
                                    Parameteres.Add(new SQLiteParameter("@SyncId", item.SyncId));
                                    Parameteres.Add(new SQLiteParameter("@Comments", item.Comments));
                                    Parameteres.Add(new SQLiteParameter("@PicSortOrder", item.PicSortOrder));
                                    Parameteres.Add(new SQLiteParameter("@itemImageBinary", item.itemImageBinary));
                                    Parameteres.Add(new SQLiteParameter("@LocalImagePath", item.LocalImagePath));

                                    SQLiteParameter[] objParam = Parameteres.ToArray();

                                    Command.CommandText = qry;
                                    
                                    // The list always holds at least eleven parameters at this
                                    // point, so the else branch is the one that runs.
                                    if (objParam == null || objParam.Length == 0)
                                    {
                                        item.mPictureId = Convert.ToInt32(Command.ExecuteScalar());
                                    }
                                    else
                                    {
                                        Command.Parameters.AddRange(objParam);
                                        item.mPictureId = Convert.ToInt32(Command.ExecuteScalar());
                                    }

                                    // The path can be normalized only after ExecuteScalar, because
                                    // a new row's mPictureId does not exist until then.
                                    if (!string.IsNullOrWhiteSpace(item.LocalImagePath))
                                    {
                                        // CommonMethods builds the normalized path from the stored
                                        // path, the server PictureId and the local mPictureId. An
                                        // empty or whitespace result leaves the row exactly as the
                                        // first statement wrote it.
                                        string normalizedPath = CommonMethods.NormalizeInspectionItemImageLocalPath(
                                            item.LocalImagePath, 
                                            item.PictureId, 
                                            item.mPictureId
                                        );

                                        if (!string.IsNullOrWhiteSpace(normalizedPath))
                                        {
                                            // All three path columns are pointed at the same local
                                            // file, and Picture keeps only its file name. For
                                            // example a normalized path of folder\pic_7.jpg gives
                                            // Picture = "pic_7.jpg".
                                            item.LocalImagePath = normalizedPath;
                                            item.PicturePath = normalizedPath;
                                            item.ThumbnailPath = normalizedPath;
                                            item.Picture = System.IO.Path.GetFileName(normalizedPath);

                                            // Update only the paths after rename so we don't overwrite binary or other fields
                                            Command.Parameters.Clear();
                                            // This second statement is keyed by mPictureId and
                                            // writes only the four path columns, so the blob and
                                            // comments saved by the first statement stay as they
                                            // were.
                                            Command.CommandText = @"
                                                                    UPDATE Inspection_Item_Pictures
                                                                       SET LocalImagePath = @LocalImagePath,
                                                                           PicturePath = @PicturePath,
                                                                           ThumbnailPath = @ThumbnailPath,
                                                                           Picture = @Picture
                                                                     WHERE mPictureId = @mPictureId";
                                            Command.Parameters.Add(new SQLiteParameter("@LocalImagePath", item.LocalImagePath));
                                            Command.Parameters.Add(new SQLiteParameter("@PicturePath", item.PicturePath));
                                            Command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", item.ThumbnailPath));
                                            Command.Parameters.Add(new SQLiteParameter("@Picture", item.Picture));
                                            Command.Parameters.Add(new SQLiteParameter("@mPictureId", item.mPictureId));
                                            Command.ExecuteNonQuery();
                                        }
                                    }

                                    // Clearing the flag makes a repeat call on the same list skip
                                    // this item.
                                    item.isCUPic = false;
                                    // Runs on the same connection and copies mPictureId into
                                    // SyncId when SyncId is empty. The server sends that value
                                    // back later, and it is used to match results to local rows.
                                    UpdatePicSyncID(Connection, item.mPictureId);

                                }

                            }
                            
                            // Commit happens only after the whole list has been processed.
                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is logged and the processed items get back their
                    // original key and save flag, so they still show as unsaved.
                    CommonMethods.LogError(ex.Message, "InspectionItemPictures.BulkInsert()", false);
                    foreach (var pair in originalIds)
                    {
                        pair.Key.mPictureId = pair.Value;
                        pair.Key.isCUPic = true;
                    }
                }
                finally
                {
                }
            }
            // The caller gets back its own list object, not a copy.
            return inspItmPiclist;
        }
        #endregion

        #region Bulk Insert

        /// <summary>
        /// Inserts server rows into the local table in one transaction. The local keys mPictureId
        /// and mItemId are given the server PictureId and ItemId, so on these rows the local and
        /// server ids are equal. Base64 image text is decoded into the itemImageBinary blob. The
        /// return value is the affected-row count of the last insert (1 for each row), 0 for an
        /// empty list, and -1 after any failure, which is logged and rolls the batch back.
        /// </summary>
        public int BulkInsertInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItemPiclist)
        {
            int _recordsInserted = 0;

            var TotalItemCount = Inspection_Items.GetInspectionItemsUnSyncCount();
            var totalitemsCount = Inspection_Items.GetInspectionItemsCout();
            using (SQLiteConnection Connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand Command = new SQLiteCommand(Connection))
                    {
                        int inspItemUploadCount = 0;

                        using (SQLiteTransaction Transaction = Connection.BeginTransaction())
                        {
                            // Each of @PictureId and @ItemId fills two columns, so a downloaded
                            // row has mPictureId = PictureId and mItemId = ItemId. For example
                            // server picture 310 of item 55 is stored with mPictureId 310 and
                            // mItemId 55.
                            string qry = @"INSERT INTO Inspection_Item_Pictures
                                                        (mPictureId,PictureId ,ItemId,mItemId ,Picture ,PicturePath,itemImageBinary
                                                        ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)
                                            VALUES(@PictureId,@PictureId ,@ItemId,@ItemId , @Picture ,@PicturePath,@itemImageBinary
                                                        ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder)";

                            foreach (var item in inspItemPiclist)
                            {
                                if (!string.IsNullOrEmpty(item.ThumbnailPath))
                                {
                                    try
                                    {

                                    }
                                    catch (Exception ex)
                                    {
                                        var imageName = item.ThumbnailPath;
                                        CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.BulkInsert()", false);
                                    }
                                }

                                var Parameteres = new List<SQLiteParameter>();
                                Parameteres.Add(new SQLiteParameter("@PictureId", item.PictureId));
                                Parameteres.Add(new SQLiteParameter("@ItemId", item.ItemId));
                                Parameteres.Add(new SQLiteParameter("@Picture", item.Picture));
                                Parameteres.Add(new SQLiteParameter("@PicturePath", item.PicturePath));
                                Parameteres.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                                Parameteres.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                Parameteres.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                                Parameteres.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                                Parameteres.Add(new SQLiteParameter("@ThumbnailPath", item.ThumbnailPath));
                                Parameteres.Add(new SQLiteParameter("@SyncId", item.SyncId));
                                Parameteres.Add(new SQLiteParameter("@Comments", item.Comments));
                                Parameteres.Add(new SQLiteParameter("@PicSortOrder", item.PicSortOrder));
                                // A null ImageBase64 stores a NULL blob. Text that is not valid
                                // base64 makes FromBase64String throw, which ends the loop, rolls
                                // back the whole batch and returns -1.
                                Parameteres.Add(new SQLiteParameter("@itemImageBinary", item.ImageBase64 != null ? Convert.FromBase64String(item.ImageBase64) : null));

                                SQLiteParameter[] objParam = Parameteres.ToArray();
                                Command.CommandText = qry;

                                if (objParam == null || objParam.Length == 0)
                                {
                                    _recordsInserted = Command.ExecuteNonQuery();
                                    
                                }
                                else
                                {
                                    Command.Parameters.AddRange(objParam);

                                    _recordsInserted = Command.ExecuteNonQuery();
                                   

                                }
                            }

                            // Commit happens only after all items, so a failure part way leaves
                            // the table unchanged.
                            Transaction.Commit();
                        }

                    }
                }
                catch (Exception ex)
                {
                    // -1 marks a failed batch and replaces any count from earlier rows.
                    _recordsInserted = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.BulkInsert()", false);
                }
                finally
                {
                }
            }


            return _recordsInserted;
        }
        /// <summary>
        /// Same insert as the overload above, but it runs on a connection and transaction owned by
        /// the caller and never commits or rolls back. Rows without a PicturePath are skipped. Any
        /// failure is logged and rethrown, so the caller can roll back together with its other
        /// work. The return value is the affected-row count of the last insert, or 0 when nothing
        /// was inserted.
        /// </summary>
        public int BulkInsertInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItemPiclist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int _recordsInserted = 0;

            try
            {
                using (SQLiteCommand Command = new SQLiteCommand(connection))
                {
                    // Binding the command to the caller's transaction makes these inserts commit
                    // or roll back together with the caller's other statements.
                    Command.Transaction = transaction;

                    string insertQuery = @"INSERT INTO Inspection_Item_Pictures
                                (mPictureId,PictureId ,ItemId,mItemId ,Picture ,PicturePath,itemImageBinary
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)
                            VALUES(@PictureId,@PictureId ,@ItemId,@ItemId , @Picture ,@PicturePath,@itemImageBinary
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder)";

                    foreach (var item in inspItemPiclist)
                    {
                        // A row with no server image path is neither inserted nor counted.
                        if (string.IsNullOrWhiteSpace(item.PicturePath))
                            continue;

                        // Clear parameters before each insert
                        Command.Parameters.Clear();
                        
                        // Set the command text
                        Command.CommandText = insertQuery;

                        // Add parameters for this item
                        Command.Parameters.Add(new SQLiteParameter("@PictureId", item.PictureId));
                        Command.Parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                        Command.Parameters.Add(new SQLiteParameter("@Picture", item.Picture));
                        Command.Parameters.Add(new SQLiteParameter("@PicturePath", item.PicturePath));
                        Command.Parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                        Command.Parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                        Command.Parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                        Command.Parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                        Command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", item.ThumbnailPath));
                        Command.Parameters.Add(new SQLiteParameter("@SyncId", item.SyncId));
                        Command.Parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                        Command.Parameters.Add(new SQLiteParameter("@PicSortOrder", item.PicSortOrder));
                        // Invalid base64 throws here, and the catch below rethrows it to the
                        // caller.
                        Command.Parameters.Add(new SQLiteParameter("@itemImageBinary", item.ImageBase64 != null ? Convert.FromBase64String(item.ImageBase64) : null));

                        _recordsInserted = Command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _recordsInserted = -1;
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.BulkInsert(Transaction)", false);
                // The exception is rethrown after logging, so the -1 set just before is never
                // returned to the caller.
                throw;
            }

            return _recordsInserted;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Removes every row in the table with no filter, including rows that have not been synced
        /// yet, and returns whatever DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteInspectionItemPicturesToSqlite()
        {
            SQLiteParameter[] objParam = new SQLiteParameter[0];

            string qry = "DELETE FROM Inspection_Item_Pictures";
            return DALSQLite.ExecNonQuery(qry, objParam);
        }
        #endregion

        #region Sync
        /// <summary>
        /// Counts the rows whose IsDeleted is NULL. Any failure is swallowed and reported as 0, so
        /// a count of 0 does not always mean the table is empty.
        /// </summary>
        public static int GetInspItemPicCount()
        {
            var count = 0;

            try
            {

                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Item_Pictures
                                                                                          Where IsDeleted IS NULL", objParam);
                // count(*) always yields one row, so this guard only matters if the query returns
                // an empty table.
                if (dt.Rows.Count > 0)
                {
                    count = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }

            }
            catch (Exception)
            {

            }

            return count;


        }

        /// <summary>
        /// Despite the method's name, the filter counts rows that already have a server PictureId
        /// and have neither IsUpdated nor IsDeleted set. Errors are swallowed and give 0.
        /// </summary>
        public static int GetInspItemPicUnSyncCount()
        {
            var count = 0;


            try
            {

                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Item_Pictures
                                                                                          Where PictureId IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", objParam);
                if (dt.Rows.Count > 0)
                {
                    count = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
               
            }
            catch (Exception)
            {

            }

            return count;
        }
        /// <summary>
        /// Uses the same filter as GetInspItemPicUnSyncCount but counts only the rows whose image
        /// is really present, either as a blob or as a local file that CommonMethods reports as
        /// existing. For example, three matching rows, one with a blob, one whose file is missing
        /// and one whose file exists, give a count of 2. Errors are logged and return the count
        /// reached so far.
        /// </summary>
        public static int GetDownLoadItemPicCount()
        {
            int count = 0;
            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"
                                        SELECT itemImageBinary, LocalImagePath
                                        FROM Inspection_Item_Pictures
                                        WHERE PictureId IS NOT NULL
                                          AND (IsUpdated IS NULL AND IsDeleted IS NULL)", objParam);

                // The image check needs the file system, so it is done row by row in code rather
                // than in SQL.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    // A NULL path is passed on as null, and CommonMethods.LocalImageExists decides
                    // how to treat it.
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasFile = CommonMethods.LocalImageExists(localPath);

                    if (hasBinary || hasFile) count++;
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetDownLoadItemPicCount", false);
            }
            return count;
        }

        // ── C/A Download Count ───────────────────────────────────────────────
        public static int GetDownLoadCAPicsCount()
        {
            // Does the same count for the Corrective_Actions_Pictures table, whose server key is
            // car_pic_ID and whose blob column is carImageBinary. The rules are the same: the
            // server id is set, the row is neither updated nor deleted, and the image is present
            // as a blob or an existing file. Errors are logged and return the count reached so
            // far.
            int count = 0;
            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"
                                        SELECT carImageBinary, LocalImagePath
                                        FROM Corrective_Actions_Pictures
                                        WHERE car_pic_ID IS NOT NULL
                                          AND (IsUpdated IS NULL AND IsDeleted IS NULL)", objParam);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasFile = CommonMethods.LocalImageExists(localPath);

                    if (hasBinary || hasFile) count++;
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetDownLoadCAPicsCount", false);
            }
            return count;
        }

        #endregion

        #region Api

        /// <summary>
        /// Reads every row that has never reached the server (PictureId NULL) or was edited locally
        /// since its last sync (IsUpdated = 1). Deleted rows are not filtered out. Each row becomes
        /// a model whose ImageBase64 is ready for upload. A row that cannot be read is logged and
        /// skipped, and any other exception is logged and returns the rows built up to that point.
        /// </summary>
        public List<Inspection_Item_PicturesModel> GetUnSyncInspectionItemsPic()
        {
            List<Inspection_Item_PicturesModel> InspectionItemspicsList = new List<Inspection_Item_PicturesModel>();

            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                 mItemId ,ItemId ,PictureId , mPictureId , PicturePath , Picture , ThumbnailPath
                                                                ,itemImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, Comments,PicSortOrder
                                                                FROM Inspection_Item_Pictures
                                                                Where PictureId IS NULL OR IsUpdated = 1", objParam);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                    Inspection_Item_PicturesModel item = new Inspection_Item_PicturesModel();
                    // Optional columns are copied only when they are not NULL, so the model keeps
                    // its default for them.
                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    }
                    // mItemId, mPictureId, CreatedOn and ModifiedOn are converted without a NULL
                    // check, and Convert throws on DBNull. A row missing one of them is logged and
                    // skipped.
                    item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    if (dt.Rows[i]["PictureId"] != DBNull.Value)
                    {
                        item.PictureId = Convert.ToInt32(dt.Rows[i]["PictureId"]);
                    }
                    else
                    {
                        // A NULL server id becomes 0. ConvertToRequest and
                        // SaveInspectionItemsPicForMobile both treat 0 as a picture the server
                        // does not know yet.
                        item.PictureId = 0;
                    }

                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value)
                    {
                        item.PicSortOrder = Convert.ToInt32(dt.Rows[i]["PicSortOrder"]);
                    }
                    else
                    {
                        item.PicSortOrder = 0;
                    }
                    item.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        item.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    }
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                    {
                        item.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    }
                    if (dt.Rows[i]["Picture"] != DBNull.Value)
                    {
                        item.Picture = dt.Rows[i]["Picture"].ToString();
                    }
                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value)
                    {
                        item.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    }
                    // The stored blob takes priority. The local file is read only when there is no
                    // blob, so a row with neither gets a null ImageBase64.
                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        item.ImageBase64 = Convert.ToBase64String((Byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item.LocalImagePath))
                    {
                        item.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item.LocalImagePath);
                    }
                    item.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    // DBNull.ToString() gives an empty string, so a NULL CreatedBy becomes ""
                    // rather than null. ConvertToRequest then sends it as a UserInfo with an empty
                    // Id instead of leaving it out.
                    item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item.Comments = dt.Rows[i]["Comments"].ToString();
                    InspectionItemspicsList.Add(item);
                    }
                    catch (Exception rowEx)
                    {
                        CommonMethods.LogError(rowEx.Message, "Inspection_Item_Pictures.GetUnSyncInspectionItemsPic", false);
                    }
                }


            }
            catch (Exception Ex)
            {
                string msg = Ex.Message;
                CommonMethods.LogError(msg, "Inspection_Item_Pictures.GetUnSyncInspectionItemsPic", false);
            }
            return InspectionItemspicsList;
        }
        /// <summary>
        /// Same read as the overload above, limited to one local item through mItemId. Like that
        /// overload, a row that cannot be read is logged and skipped, and any other failure is
        /// logged and returns the rows read so far.
        /// </summary>
        public List<Inspection_Item_PicturesModel> GetUnSyncInspectionItemsPic(int itemid)
        {
            List<Inspection_Item_PicturesModel> InspectionItemspicsList = new List<Inspection_Item_PicturesModel>();

            try
            {
                // The single parameter binds the local item key, not the server ItemId.
                SQLiteParameter[] objParam = new SQLiteParameter[1];
                objParam[0] = new SQLiteParameter("@itemid", itemid);
                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                 mItemId ,ItemId ,PictureId , mPictureId , PicturePath , Picture , ThumbnailPath
                                                                ,itemImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, Comments,PicSortOrder
                                                                FROM Inspection_Item_Pictures
                                                                WHERE mItemId = @itemid
                                                                  AND (PictureId IS NULL OR IsUpdated = 1)", objParam);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                    Inspection_Item_PicturesModel item = new Inspection_Item_PicturesModel();

                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    }
                    // As in the overload above, the NOT NULL assumptions on mItemId, mPictureId
                    // and the dates apply here too.
                    item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    if (dt.Rows[i]["PictureId"] != DBNull.Value)
                    {
                        item.PictureId = Convert.ToInt32(dt.Rows[i]["PictureId"]);
                    }
                    else
                    {
                        item.PictureId = 0;
                    }

                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value)
                    {
                        item.PicSortOrder = Convert.ToInt32(dt.Rows[i]["PicSortOrder"]);
                    }
                    else
                    {
                        item.PicSortOrder = 0;
                    }
                    item.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        item.PicturePath = dt.Rows[i]["PicturePath"].ToString();

                    }
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                    {
                        item.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    }
                    if (dt.Rows[i]["Picture"] != DBNull.Value)
                    {
                        item.Picture = dt.Rows[i]["Picture"].ToString();
                    }
                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value)
                    {
                        item.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    }
                    // The blob takes priority over the local file, as in the overload above.
                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        item.ImageBase64 = Convert.ToBase64String((Byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item.LocalImagePath))
                    {
                        item.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item.LocalImagePath);
                    }
                    item.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item.Comments = dt.Rows[i]["Comments"].ToString();
                    InspectionItemspicsList.Add(item);
                    }
                    catch (Exception rowEx)
                    {
                        CommonMethods.LogError(rowEx.Message, "Inspection_Item_Pictures.GetUnSyncInspectionItemsPic(itemid)", false);
                    }
                }


            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetUnSyncInspectionItemsPic(itemid)", false);
            }
            return InspectionItemspicsList;
        }

        /// <summary>
        /// Returns all non-deleted pictures of one local item, synced or not, sorted by
        /// PicSortOrder. SQLite puts NULL sort orders first in ascending order, and those rows come
        /// back with PicSortOrder 0. Errors are logged and return the rows read so far.
        /// </summary>
        public List<Inspection_Item_PicturesModel> GetInspectionItemsPics(int itemid)
        {
            List<Inspection_Item_PicturesModel> InspectionItemspicsList = new List<Inspection_Item_PicturesModel>();

            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[1];
                objParam[0] = new SQLiteParameter("@itemid", itemid);
                DataTable dt = DALSQLite.GetDataTable(@"
                                                            SELECT
                                                                mItemId,
                                                                ItemId,
                                                                PictureId,
                                                                mPictureId,
                                                                PicturePath,
                                                                Picture,
                                                                ThumbnailPath,
                                                                itemImageBinary,
                                                                LocalImagePath,
                                                                CreatedOn,
                                                                ModifiedOn,
                                                                CreatedBy,
                                                                ModifiedBy,
                                                                Comments,
                                                                PicSortOrder
                                                            FROM Inspection_Item_Pictures
                                                            WHERE mItemId = @itemid
                                                              AND IsDeleted IS NULL Order by PicSortOrder", objParam);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Inspection_Item_PicturesModel item = new Inspection_Item_PicturesModel();
                    if (dt.Rows[i]["ItemId"] != DBNull.Value) item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    // A NULL server id becomes 0, as in the unsynced reads.
                    if (dt.Rows[i]["PictureId"] != DBNull.Value) item.PictureId = Convert.ToInt32(dt.Rows[i]["PictureId"]); else item.PictureId = 0;
                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value) item.PicSortOrder = Convert.ToInt32(dt.Rows[i]["PicSortOrder"]); else item.PicSortOrder = 0;
                    item.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value) item.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value) item.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["Picture"] != DBNull.Value) item.Picture = dt.Rows[i]["Picture"].ToString();
                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value) item.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    // The image is loaded here too, with the blob taking priority over the local
                    // file, so this list can be shown or uploaded without reading the files again.
                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        item.ImageBase64 = Convert.ToBase64String((Byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item.LocalImagePath))
                    {
                        item.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item.LocalImagePath);
                    }
                    item.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item.Comments = dt.Rows[i]["Comments"].ToString();
                    InspectionItemspicsList.Add(item);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetInspectionItemsPics", false);
            }
            return InspectionItemspicsList;
        }

        /// <summary>
        /// Writes pictures straight to SQL Server through a stored procedure and returns one
        /// SyncResult per item. SyncId holds the local mPictureId and EntityId the server id from
        /// the output parameter. A picture with a positive PictureId has its image uploaded first
        /// under that id. A new picture is created first, and UpdateInspection_itemPictures then
        /// uploads its image and sets the server path. The first exception stops the loop, and one
        /// error result is added after the results already collected.
        /// </summary>
        public List<SyncResult> SaveInspectionItemsPicForMobile(List<Inspection_Item_PicturesModel> inspectionItempic)
        {
            List<SyncResult> _procSyncResult = new List<SyncResult>();

            // Commands run on this connection without opening it, so Connections.GetConnection
            // must hand it back already open.
            using (SqlConnection Connection = Connections.GetConnection())
            {
                try
                {
                    ImageModel imageResult = new ImageModel();
                    string qry = "[dbo].[usp_InsertOrUpdateInspection_Item_Pictures]";
                    foreach (var item in inspectionItempic)
                    {
                        imageResult = new ImageModel();
                        var _syncResult = new SyncResult { EntityName = ENTITY_ITEMS_PICTURES };
                        // SyncId carries the local key, which
                        // UpdateInpsectionItemPicSyncResultSqlite uses to find the row when the
                        // result is written back.
                        _syncResult.SyncId = item.mPictureId.ToString();

                        using (SqlCommand Command = new SqlCommand(qry, Connection))
                        {
                            Command.CommandType = CommandType.StoredProcedure;
                            // A timeout of 0 lets the procedure run with no time limit.
                            Command.CommandTimeout = 0;
                            // With a nullable id, a null PictureId fails the > 0 test, so null and
                            // 0 both take the new-picture path.
                            if (item.PictureId > 0 && item.PictureId != null)
                            {
                                SqlParameter prm_pictureId = new SqlParameter("@pictureId", SqlDbType.Int);
                                prm_pictureId.Direction = ParameterDirection.Input;
                                prm_pictureId.Value = item.PictureId;
                                Command.Parameters.Add(prm_pictureId);
                                // On the server an existing picture's image is named by its server
                                // id, so id 1234 is uploaded as "1234".
                                item.Picture = item.PictureId.ToString() ;
                                var imageSave = new ImageModel();

                                imageSave.Id = item.ItemId.ToString();
                                imageSave.ImageName = item.Picture;
                                imageSave.ImageBase64 = item.ImageBase64;
                                imageSave.IsInspectionItemImage = true;     //mark as inspection item pic for server to properly handle
                                // The upload result supplies the name, URL and thumbnail URL that
                                // the procedure stores below.
                                imageResult = ImageApi.SaveImage(imageSave);
                            }

                            var itemId = new SqlParameter("@itemId", SqlDbType.Int);
                            itemId.Direction = ParameterDirection.Input;
                            itemId.Value = item.ItemId;
                            Command.Parameters.Add(itemId);

                            var modifiedById = new SqlParameter("@modifiedById", SqlDbType.NVarChar);
                            modifiedById.Direction = ParameterDirection.Input;
                            modifiedById.Value = item.ModifiedBy;
                            Command.Parameters.Add(modifiedById);

                            var picture = new SqlParameter("@picture", SqlDbType.NVarChar);
                            picture.Direction = ParameterDirection.Input;
                            // The procedure stores the server-side name and URLs from ImageApi,
                            // not the local file name or paths.
                            picture.Value = imageResult.ImageName;
                            Command.Parameters.Add(picture);

                            var picturePath = new SqlParameter("@picturPath", SqlDbType.NVarChar);
                            picturePath.Direction = ParameterDirection.Input;
                            picturePath.Value = imageResult.ImageUrl;
                            Command.Parameters.Add(picturePath);


                            var thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar);
                            thumbnailPath.Direction = ParameterDirection.Input;
                            thumbnailPath.Value = imageResult.ThumbnailURL;
                            Command.Parameters.Add(thumbnailPath);


                            SqlParameter syncId = new SqlParameter("@syncId", SqlDbType.VarChar);
                            syncId.Direction = ParameterDirection.Input;
                            // The local mPictureId goes to the procedure as the sync id.
                            syncId.Value = item.mPictureId;
                            Command.Parameters.Add(syncId);

                            SqlParameter outPutId = new SqlParameter("@outPutId", SqlDbType.Int);
                            outPutId.Direction = ParameterDirection.Output;
                            Command.Parameters.Add(outPutId);


                            Command.ExecuteNonQuery();
                            // The procedure must always set @outPutId: the direct cast to int
                            // throws on a DBNull value, and the catch then stops the batch.
                            var PicId = (int)outPutId.Value;

                            _syncResult.EntityId = PicId.ToString();

                            // For a new picture the returned server id becomes both PictureId and
                            // the image name, and then the image is uploaded under that name.
                            if (item.PictureId == 0 || item.PictureId == null)
                            {
                                item.Picture = PicId.ToString();
                                item.PictureId = PicId;
                                // That upload runs on the same open connection, and any failure
                                // inside it is rethrown, which stops the batch and records an
                                // error result.
                                UpdateInspection_itemPictures(Connection, item);
                            }

                        }

                        _procSyncResult.Add(_syncResult);

                    }
                }
                catch (Exception ex)
                {
                    // The error result has no SyncId or EntityId, and the write-back skips it
                    // because ErrorOccured is set.
                    SyncResult _procSyncResult1 = new SyncResult { EntityName = ENTITY_ITEMS_PICTURES, ErrorOccured = true, ErrorMessage = ex.Message };
                    _procSyncResult.Add(_procSyncResult1);
                }
                finally
                {
                }

            }

            return _procSyncResult;
        }
        /// <summary>
        /// Writes the server's answers back to the local rows in one transaction. Each result
        /// without an error has the server picture id in EntityId and the local mPictureId in
        /// SyncId. The server id and URLs are stored, the local path is normalized again and
        /// IsUpdated is cleared; the blob is dropped only when the server sent back an image path.
        /// The return value is the affected-row count of the last update, or -1 after a logged
        /// failure that rolls back the whole batch.
        /// </summary>
        public int UpdateInpsectionItemPicSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int _recordsUpdated = 0;
            using (SQLiteConnection Connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand Command = new SQLiteCommand(Connection))
                    {
                        using (SQLiteTransaction Transaction = Connection.BeginTransaction())
                        {
                            foreach (var item in sycnResultlist)
                            {
                                // Failed results are skipped, so their rows keep IsUpdated or a
                                // NULL PictureId and are picked up again on the next sync.
                                if (item.ErrorOccured == true)
                                {
                                    continue;
                                }
                                else
                                {

                                    // Both ids must be numeric strings. A non-numeric value
                                    // throws, and that discards every update of the batch.
                                    int InspectionItemPicId = Convert.ToInt32(item.EntityId);
                                    int mPictureId = Convert.ToInt32(item.SyncId);

                                    string originalLocalPath = null;
                                    // The current path is read inside the same transaction, so it
                                    // sees the changes made by earlier results in this batch.
                                    using (SQLiteCommand getPathCmd = new SQLiteCommand(
                                        @"
                                        SELECT LocalImagePath
                                        FROM Inspection_Item_Pictures
                                        WHERE mPictureId = @SyncId", Connection))
                                    {
                                        getPathCmd.Transaction = Transaction;
                                        getPathCmd.Parameters.Add(new SQLiteParameter("@SyncId", mPictureId));
                                        var result = getPathCmd.ExecuteScalar();
                                        if (result != null && result != DBNull.Value)
                                        {
                                            originalLocalPath = result.ToString();
                                        }
                                    }
                                    // CommonMethods works out the path from the current path, the
                                    // new server id and the local key. A null result clears both
                                    // LocalImagePath and Picture below.
                                    string normalizedLocalPath = CommonMethods.NormalizeInspectionItemImageAfterServerSync(
                                        originalLocalPath, InspectionItemPicId, mPictureId
                                    );

                                    var Parameteres = new List<SQLiteParameter>();
                                    Parameteres.Add(new SQLiteParameter("@PictureId", InspectionItemPicId));
                                    Parameteres.Add(new SQLiteParameter("@PicturePath", item.ImagePath));
                                    Parameteres.Add(new SQLiteParameter("@ThumbnailPath", item.ImageThumbnailPath));
                                    Parameteres.Add(new SQLiteParameter("@LocalImagePath", normalizedLocalPath ?? (object)DBNull.Value));
                                    // Picture follows the normalized file. For example a
                                    // normalized path of folder\310.jpg stores Picture =
                                    // "310.jpg".
                                    Parameteres.Add(new SQLiteParameter("@Picture", normalizedLocalPath != null ? System.IO.Path.GetFileName(normalizedLocalPath) : (object)DBNull.Value));
                                    Parameteres.Add(new SQLiteParameter("@SyncId", mPictureId));

                                    // Clearing the parameters stops values from the previous
                                    // result from being bound again to this statement.
                                    Command.Parameters.Clear();

                                    // Clearing the blob relies on the server having a copy of the
                                    // image at PicturePath, so it is done only when that path is
                                    // non-empty.
                                    if (!string.IsNullOrWhiteSpace(item.ImagePath))
                                    {
                                        // Server returned a valid image path — upload succeeded, clear binary blob
                                        Command.CommandText = @"
                                                        UPDATE Inspection_Item_Pictures
                                                           SET PictureId = @PictureId,
                                                               PicturePath = @PicturePath,
                                                               ThumbnailPath = @ThumbnailPath,
                                                               LocalImagePath = @LocalImagePath,
                                                               Picture = @Picture,
                                                               itemImageBinary = NULL,
                                                               IsUpdated = NULL
                                                         WHERE mPictureId = @SyncId;";
                                    }
                                    else
                                    {
                                        // Server path is empty — preserve the blob for re-sync
                                        Command.CommandText = @"
                                                        UPDATE Inspection_Item_Pictures
                                                           SET PictureId = @PictureId,
                                                               PicturePath = @PicturePath,
                                                               ThumbnailPath = @ThumbnailPath,
                                                               LocalImagePath = @LocalImagePath,
                                                               Picture = @Picture,
                                                               IsUpdated = NULL
                                                         WHERE mPictureId = @SyncId;";
                                    }
                                    // Both statements use the same parameter set. An unknown
                                    // SyncId matches no row and gives 0.
                                    Command.Parameters.AddRange(Parameteres.ToArray());

                                    _recordsUpdated = Command.ExecuteNonQuery();

                                }
                            }
                            // Commit happens only after every result has been applied.
                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    _recordsUpdated = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.UpdateInpsectionItemPicSyncResultSqlite", false);
                }
                finally
                {
                }
            }
            return _recordsUpdated;
        }

        /// <summary>
        /// Uploads a picture's image to the server and then records the name and URLs that come
        /// back through a second stored procedure. SaveInspectionItemsPicForMobile calls it after
        /// setting both Picture and PictureId to the new server id, so the image is stored under
        /// that id. Every exception is logged and rethrown, so a failed upload or update is
        /// visible to the caller.
        /// </summary>
        public void UpdateInspection_itemPictures(SqlConnection conn, Inspection_Item_PicturesModel pictureModel)
        {
            try
            {
                ImageModel result;
                var itemID = pictureModel.ItemId;
                // Ensure ImageBase64 is populated for upload
                if (string.IsNullOrWhiteSpace(pictureModel.ImageBase64) && !string.IsNullOrWhiteSpace(pictureModel.LocalImagePath))
                {
                    // The local file is read only when the model has no base64 image yet. This
                    // also fills ImageBase64 on the caller's model.
                    pictureModel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(pictureModel.LocalImagePath);
                }
                var imageSave = new ImageModel();
                imageSave.Id = itemID.ToString();
                imageSave.ImageName = pictureModel.Picture;
                imageSave.ImageBase64 = pictureModel.ImageBase64;
                imageSave.IsInspectionItemImage = true;     //mark as inspection item pic for server to properly handle
                // ImageApi returns the stored name and URLs, which are then written to the server
                // row.
                result = result = ImageApi.SaveImage(imageSave);

                using (SqlCommand Command = new SqlCommand("[dbo].[usp_UpdateInspectionItemPicturePath]", conn))
                {
                    Command.CommandType = CommandType.StoredProcedure;
                    Command.CommandTimeout = 0;
                    // @pictureId is added only for a positive id. The only caller shown always
                    // sets a positive id first, so it is always sent from that path.
                    if (pictureModel.PictureId > 0 && pictureModel.PictureId != null)
                    {
                        SqlParameter prm_pictureId = new SqlParameter("@pictureId", SqlDbType.Int);
                        prm_pictureId.Direction = ParameterDirection.Input;
                        prm_pictureId.Value = pictureModel.PictureId;
                        Command.Parameters.Add(prm_pictureId);
                    }
                    var picture = new SqlParameter("@picture", SqlDbType.NVarChar);
                    picture.Direction = ParameterDirection.Input;
                    picture.Value = result.ImageName;
                    Command.Parameters.Add(picture);

                    var picturePath = new SqlParameter("@picturPath", SqlDbType.NVarChar);
                    picturePath.Direction = ParameterDirection.Input;
                    picturePath.Value = result.ImageUrl;
                    Command.Parameters.Add(picturePath);

                    var thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar);
                    thumbnailPath.Direction = ParameterDirection.Input;
                    thumbnailPath.Value = result.ThumbnailURL;
                    Command.Parameters.Add(thumbnailPath);

                    Command.ExecuteNonQuery();
                }
            }
            catch (Exception Ex)
            {
                CommonMethods.LogError(Ex.Message, "Inspection_Item_Pictures.UpdateInspection_itemPictures", false);
                throw;
            }
        }

        #endregion

        #region Sync
        /// <summary>
        /// Maps the local models to the upload request model by copying each property onto the
        /// property of the same name. Source properties with no match on the target are dropped.
        /// CreatedBy and ModifiedBy are wrapped in a UserInfo whose Id is the user string. After
        /// copying, SyncId falls back to the local key (mPictureId 42 with an empty SyncId sends
        /// "42"), a null or non-positive PictureId is sent as 0, and path fields that are not URLs
        /// are blanked. It also fills ImageBase64 on the source models.
        /// </summary>
        List<InspectionItemPicturesDataModel> ConvertToRequest(List<Inspection_Item_PicturesModel> list)
        {
            List<InspectionItemPicturesDataModel> newlist = new List<InspectionItemPicturesDataModel>();
            foreach (var item in list)
            {

                // Load image bytes from local file into ImageBase64 before uploading
                if (string.IsNullOrWhiteSpace(item.ImageBase64) && !string.IsNullOrWhiteSpace(item.LocalImagePath))
                {
                    item.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item.LocalImagePath);
                }

                InspectionItemPicturesDataModel obj = new InspectionItemPicturesDataModel();
                Type type = item.GetType();
                PropertyInfo[] properties = type.GetProperties();
                foreach (var prop in properties)
                {
                    if (prop.Name == "CreatedBy" || prop.Name == "ModifiedBy")
                    {
                        // A null user value leaves the target property at its default instead of
                        // creating an empty UserInfo.
                        var val = prop.GetValue(item, null);
                        if (val != null)
                        {
                            UserInfo user = new UserInfo();
                            user.Id = val.ToString();
                            PropertyInfo[] properties1 = obj.GetType().GetProperties();
                            foreach (var prop1 in properties1)
                            {
                                if (prop1.Name == prop.Name)
                                {
                                    prop1.SetValue(obj, user);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // If a same-named target property has a different type, SetValue throws.
                        // Sync and DeleteSync catch that and report -1.
                        PropertyInfo[] properties1 = obj.GetType().GetProperties();
                        foreach (var prop1 in properties1)
                        {
                            if (prop1.Name == prop.Name)
                            {
                                prop1.SetValue(obj, prop.GetValue(item));
                                break;
                            }
                        }
                    }
                }
                // Ensure SyncId is populated if mPictureId > 0
                if (string.IsNullOrWhiteSpace(obj.SyncId) && item.mPictureId > 0)
                    obj.SyncId = item.mPictureId.ToString();

                // Ensure additional fields are properly passed
                if (item.PictureId == null || item.PictureId <= 0)
                    obj.PictureId = 0;
                else
                    obj.PictureId = item.PictureId;

                // Clear local file paths to avoid SQL overflow (image path is sent as binary)
                if (!string.IsNullOrWhiteSpace(obj.PicturePath) && !CommonMethods.IsUrl(obj.PicturePath))
                    obj.PicturePath = null;
                // The thumbnail is treated like PicturePath: a local file path is dropped and only
                // a URL is sent.
                if (!string.IsNullOrWhiteSpace(obj.ThumbnailPath) && !CommonMethods.IsUrl(obj.ThumbnailPath))
                    obj.ThumbnailPath = null;

                // The output list has the same order and length as the input list.
                newlist.Add(obj);
            }

            return newlist;
        }

        /// <summary>
        /// Uploads pictures in one POST and then writes the server's answers back to the local
        /// rows. It returns the number of results without errors, or -1 when the pre-check or any
        /// step fails. Failed results are stored through SyncResult.Save, and the write-back skips
        /// them. LastConnectionError is set only in the catch blocks and is never reset on success,
        /// so it keeps the type of the last exception-based failure.
        /// </summary>
        public int Sync(List<Inspection_Item_PicturesModel> list)
        {
            var recordsInserted = 0;

            // Network connectivity pre-check
            if (!IsInternetAvailable())
            {
                // A failed pre-check returns -1 before any request is built and leaves
                // LastConnectionError unchanged.
                return -1;
            }

            try
            {
                // Converting fills ImageBase64 on the caller's models as well.
                var lstJson = ConvertToRequest(list);

                var requestDic = new Dictionary<string, List<InspectionItemPicturesDataModel>>();
                requestDic.Add("Inspection_Item_PicturesList", lstJson);

                // The body is a single JSON object whose key is Inspection_Item_PicturesList and
                // whose value is the array of request objects.
                string jsonreg_Request = JsonConvert.SerializeObject(requestDic);
                // DOSApi.Execute deserializes the response into one SyncResult per picture.
                var results = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_ITEM_PICTURES, Method.POST, jsonreg_Request);
                foreach (var result in results)
                {
                    if (result.ErrorOccured)
                    {
                        result.Save();
                    }
                    else
                    {
                        // Only results without an error are counted. The count is the method's
                        // return value whatever the local write-back does.
                        recordsInserted += 1;
                    }
                }
                
                // The write-back runs after counting, and its own -1 on failure is not passed up,
                // so a positive return does not prove the local rows were updated.
                UpdateInpsectionItemPicSyncResultSqlite(results);
            }
            catch (WebException ex)
            {
                recordsInserted = -1;

                // Parse error details for user-friendly message
                var errorDetails = ex.Message;
                string connectionMessage = "";

                // The status decides which issue type the UI is told about. Name-resolution and
                // connect failures both count as no internet, while failures during send or
                // receive count as a poor connection.
                switch (ex.Status)
                {
                    case WebExceptionStatus.Timeout:
                        connectionMessage = ConnectionIssueType.Timeout.ToString() + " - " + errorDetails;
                        LastConnectionError = ConnectionIssueType.Timeout;
                        break;

                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                        connectionMessage = ConnectionIssueType.NoInternet.ToString() + " - " + errorDetails;
                        LastConnectionError = ConnectionIssueType.NoInternet;
                        break;

                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.SendFailure:
                    case WebExceptionStatus.ConnectionClosed:
                        connectionMessage = ConnectionIssueType.PoorConnection.ToString() + " - " + errorDetails;
                        LastConnectionError = ConnectionIssueType.PoorConnection;
                        break;

                    default:
                        connectionMessage = ConnectionIssueType.Unknown.ToString() + " - " + errorDetails;
                        LastConnectionError = ConnectionIssueType.Unknown;
                        break;
                }

                // Preserve full error message with issue type for downstream handling
                if (string.IsNullOrWhiteSpace(connectionMessage))
                {
                    connectionMessage = errorDetails;
                }

                // The logged text starts with the issue-type name, for example "Timeout - "
                // followed by the exception message.
                CommonMethods.LogError(connectionMessage, "Inspection_Item_Pictures.Sync() - WebException", false);
            }
            catch (SocketException ex)
            {
                // Socket errors are reported as a poor connection, not as no internet.
                recordsInserted = -1;
                var connectionMessage = ConnectionIssueType.PoorConnection.ToString() + " - " + ex.Message;
                LastConnectionError = ConnectionIssueType.PoorConnection;

                CommonMethods.LogError(connectionMessage, "Inspection_Item_Pictures.Sync() - SocketException", false);
            }
            catch (TaskCanceledException ex)
            {
                // A cancelled task is reported as a timeout.
                recordsInserted = -1;
                var connectionMessage = ConnectionIssueType.Timeout.ToString() + " - " + ex.Message;
                LastConnectionError = ConnectionIssueType.Timeout;

                CommonMethods.LogError(connectionMessage, "Inspection_Item_Pictures.Sync() - TaskCanceled/Timeout", false);
            }
            catch (Exception ex)
            {
                // Anything else, including failures in conversion or in the local write-back, is
                // reported as Unknown.
                recordsInserted = -1;
                var connectionMessage = ConnectionIssueType.Unknown.ToString() + " - " + ex.Message;
                LastConnectionError = ConnectionIssueType.Unknown;

                CommonMethods.LogError(connectionMessage, "Inspection_Item_Pictures.Sync()", false);

            }

            return recordsInserted;
        }

        /// <summary>
        /// Sends the pictures to the delete endpoint with the same request shape as Sync. Each
        /// result without an error removes the matching local row, and results with an error are
        /// stored through SyncResult.Save. There is no connectivity pre-check and
        /// LastConnectionError is not touched. The return value is the number of successful
        /// results, or -1 after a logged exception, which leaves any rows already deleted as they
        /// are.
        /// </summary>
        public int DeleteSync(List<Inspection_Item_PicturesModel> list)
        {
            var recordsDeleted = 0;

            try
            {
                var lstJson = ConvertToRequest(list);

                var requestDic = new Dictionary<string, List<InspectionItemPicturesDataModel>>();
                requestDic.Add("Inspection_Item_PicturesList", lstJson);

                string jsonreg_Request = JsonConvert.SerializeObject(requestDic);
                var results = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ITEMS_PICTURES, Method.POST, jsonreg_Request);

                foreach (var item in results)
                {
                    if (item.ErrorOccured)
                    {
                        item.Save();
                    }
                    else
                    {
                        recordsDeleted += 1;
                        // Results are matched back to the input by server PictureId. If two inputs
                        // share an id, the first one is used.
                        Inspection_Item_PicturesModel model = list.Where(x => x.PictureId == Convert.ToInt32(item.PictureId)).FirstOrDefault();
                        // Each delete uses its own connection and transaction, so the rows deleted
                        // before a failure stay deleted.
                        UpdateDeleteSyncResult(model);
                    }
                }



            }
            catch (Exception ex)
            {
                var message = ex.Message;
                CommonMethods.LogError(message, "Inspection_Item_Pictures.Sync()", false);
                recordsDeleted = -1;
            }
            return recordsDeleted;
        }

        public void UpdateDeleteSyncResult(Inspection_Item_PicturesModel model)
        {
            using (SQLiteConnection Connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand Command = new SQLiteCommand(Connection))
                    {
                        using (SQLiteTransaction Transaction = Connection.BeginTransaction())
                        {
                            string qry = null;
                            List<SQLiteParameter> Parameteres = new List<SQLiteParameter>();
                            qry = @"Delete From
                                                            Inspection_Item_Pictures
                                                              
                                                         WHERE mPictureId = @mPictureId;

                                                        SELECT @mPictureId";
                            // The row is matched by the local key, not by the server PictureId
                            // used to find the model.
                            Parameteres.Add(new SQLiteParameter("@mPictureId", model.mPictureId));

                            SQLiteParameter[] objParam = Parameteres.ToArray();
                            Command.CommandText = qry;
                            if (objParam == null || objParam.Length == 0)
                            {
                                model.mPictureId = Convert.ToInt32(Command.ExecuteScalar());
                            }
                            else
                            {
                                Command.Parameters.AddRange(objParam);
                                model.mPictureId = Convert.ToInt32(Command.ExecuteScalar());
                            }

                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "InspectionItemPictures.BulkInsert()", false);
                }
                finally
                {
                }
            }

        }

        /// <summary>
        /// Copies the local key into SyncId on the given connection, but only when SyncId is NULL
        /// or empty, so a SyncId that is already set is never overwritten. For example a new row
        /// with mPictureId 42 and no SyncId gets SyncId 42 and the method returns 1, while a second
        /// call returns 0. Errors are not logged and return -1.
        /// </summary>
        public int UpdatePicSyncID(SQLiteConnection connection, int mPicId)
        {
            int _recordsUpdated = 0;
            try
            {
                using (SQLiteCommand Command = new SQLiteCommand(connection))
                {
                    using (SQLiteTransaction Transaction = connection.BeginTransaction())
                    {
                        var Parameteres = new List<SQLiteParameter>();
                        Parameteres.Add(new SQLiteParameter("@mPicId", mPicId));

                        Command.Parameters.Clear();
                        // Both the guard and the new value use the same @mPicId, so the row's own
                        // key is what is written into SyncId.
                        Command.CommandText = @"Update
                                                            Inspection_Item_Pictures
                                                                Set
                                                            SyncId = @mPicId
                                                           
                                                            where (SyncId IS NULL OR SyncId = '') and mPictureId = @mPicId;";

                        SQLiteParameter[] objParam = Parameteres.ToArray();
                        if (objParam == null || objParam.Length == 0)
                        {
                            _recordsUpdated = Command.ExecuteNonQuery();


                        }
                        else
                        {
                            Command.Parameters.AddRange(objParam);
                            _recordsUpdated = Command.ExecuteNonQuery();
                        }

                        Transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                _recordsUpdated = -1;
            }
            return _recordsUpdated;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Pre-checks internet connectivity before sync.
        /// </summary>
        private bool IsInternetAvailable()
        {
            // Treats any successful open of a fixed web address as proof of connectivity. The
            // response body is not read, and any exception, including one that comes only from
            // that host, returns false.
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://clients3.google.com/generate_204"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Displays user-friendly error message in UI thread.
        /// </summary>
        private void ShowConnectionMessage(ConnectionIssueType issueType)
        {
            // Maps each issue type to a title, a message and a suggestion. Values other than the
            // three named cases get the generic failure text.
            string title;
            string message;
            string suggestion;

            switch (issueType)
            {
                case ConnectionIssueType.NoInternet:
                    title = "No Internet Connection";
                    message = "Unable to sync inspection images — no active internet connection was detected.";
                    suggestion = "Please check your Wi-Fi or network cable and try again.";
                    break;

                case ConnectionIssueType.PoorConnection:
                    title = "Unstable Connection";
                    message = "The image upload failed due to a weak or unstable internet connection.\n" +
                              "Images contain large data and require a stable connection to upload.";
                    suggestion = "Move to a stronger network signal or connect via Wi-Fi and retry the sync.";
                    break;

                case ConnectionIssueType.Timeout:
                    title = "Connection Timed Out";
                    message = "The server did not respond in time. This usually happens when the connection\n" +
                              "is too slow to transfer inspection images.";
                    suggestion = "Please switch to a faster network and try again. If the problem persists,\n" +
                                 "contact your system administrator.";
                    break;

                default:
                    title = "Sync Failed";
                    message = "An unexpected error occurred while uploading inspection images.";
                    suggestion = "Please check your connection and try again, or contact support.";
                    break;
            }

            // Show message in UI thread
            if (System.Windows.Forms.Application.OpenForms.Count > 0 && 
                System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
            {
                // Invoke runs the message box on the thread that owns the first open form and
                // blocks until the user closes it.
                System.Windows.Forms.Application.OpenForms[0].Invoke(new Action(() => 
                    ShowMessageBox(title, message, suggestion)));
            }
            else
            {
                // Shown directly when no form is open or the caller is already on the UI thread.
                ShowMessageBox(title, message, suggestion);
            }
        }

        /// <summary>
        /// Displays the message box to the user.
        /// </summary>
        private void ShowMessageBox(string title, string message, string suggestion)
        {
            // The message and the suggestion each get a leading symbol and are separated by a
            // blank line.
            var fullMessage = "\u26a0  " + message + "\n\n" +
                            "\U0001F4A1 " + suggestion;

            System.Windows.Forms.MessageBox.Show(fullMessage, title,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Counts server-known, non-deleted rows flagged with DownloadFailed = 1 whose image is
        /// still missing, with no blob and no existing local file. COALESCE treats a NULL flag as
        /// 0, so unflagged rows are never counted. Any failure is logged and returns 0.
        /// </summary>
        public int GetFailedImageDownloadCount()
        {
            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"
            SELECT itemImageBinary, LocalImagePath, DownloadFailed
            FROM Inspection_Item_Pictures
            WHERE PictureId IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 1
              AND IsDeleted IS NULL", objParam);

                int failedCount = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasFile = CommonMethods.LocalImageExists(localPath);

                    // A flagged row whose image has since appeared, as a blob or as a file, is no
                    // longer counted. For example four flagged rows, one of which now has a file,
                    // give 3.
                    if (!hasBinary && !hasFile) failedCount++;
                }
                return failedCount;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message,
                    "Inspection_Item_Pictures.GetFailedImageDownloadCount", false);
                return 0;
            }
        }

        /// <summary>
        /// Lists server-known, non-deleted rows not flagged as failed that have at least one
        /// non-empty server path and whose image is not present locally. These are the rows still
        /// to be downloaded, and together with GetFailedImageDownloadCount they split the missing
        /// images by the DownloadFailed flag. Errors are logged and return the rows listed so far.
        /// </summary>
        public List<Inspection_Item_PicturesModel> GetPendingImageDownloads()
        {
            var list = new List<Inspection_Item_PicturesModel>();
            try
            {
                SQLiteParameter[] objParam = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable(@"
            SELECT
                mPictureId,
                PictureId,
                mItemId,
                ItemId,
                ThumbnailPath,
                PicturePath,
                LocalImagePath,
                itemImageBinary
            FROM Inspection_Item_Pictures
            WHERE PictureId IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 0
              AND (
                    (ThumbnailPath IS NOT NULL AND ThumbnailPath <> '')
                 OR (PicturePath IS NOT NULL AND PicturePath <> '')
              )
              AND IsDeleted IS NULL", objParam);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasFile = CommonMethods.LocalImageExists(localPath);
                    // Rows whose image is already present as a blob or an existing file are left
                    // out.
                    if (hasBinary || hasFile) continue;

                    var item = new Inspection_Item_PicturesModel();
                    if (dt.Rows[i]["PictureId"] != DBNull.Value)
                        item.PictureId = Convert.ToInt32(dt.Rows[i]["PictureId"]);
                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                        item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    if (dt.Rows[i]["mPictureId"] != DBNull.Value)
                        item.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["mItemId"] != DBNull.Value)
                        item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                        item.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                        item.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    // The stored local path is passed on even when its file is missing, so a
                    // caller can see where the image was expected.
                    item.LocalImagePath = localPath;
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message,
                    "Inspection_Item_Pictures.GetPendingImageDownloads", false);
            }
            // Only ids and paths are filled in; comments, dates and the image data stay at their
            // defaults.
            return list;
        }

        #endregion
    }
}
