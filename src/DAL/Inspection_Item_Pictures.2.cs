/*
 * Keeps inspection item pictures in a local SQLite table and moves them to and from a server.
 * Local saves stamp the current user and time, insert or update rows, and copy each row's local
 * key (mPictureId) into SyncId; bulk inserts load downloaded pictures and reuse the server ids as
 * local keys. Count and query methods select rows by their PictureId, IsUpdated, IsDeleted and
 * DownloadFailed markers, turning a stored BLOB or a local file into base64. Sync turns unsynced
 * rows into request models, posts them, and writes the returned server ids and paths back through
 * UpdateInpsectionItemPicSyncResultSqlite, which clears IsUpdated. SaveInspectionItemsPicForMobile
 * does the server side of a save against SQL Server, uploading images through ImageApi.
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
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Instances hold only an Inspection_Items helper and the last connection error recorded by
    /// Sync; the count methods are static and need no instance.
    /// </summary>
    public class Inspection_Item_Pictures
    {
        /// <summary>
        /// Entity name placed on every SyncResult built by SaveInspectionItemsPicForMobile,
        /// including the single error result added when the loop fails.
        /// </summary>
        private const string ENTITY_ITEMS_PICTURES = "INSPECTION_ITEMS_PICTURES";

        private Inspection_Items _inspItems = new Inspection_Items();

        /// <summary>
        /// Add Update Item and Pictures  in SQL Lite
        /// </summary>
        /// <param name="inspItmPiclist"></param>
        /// <returns></returns>
        public List<Inspection_Item_PicturesModel> AddUpdateInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItmPiclist)
        {
            // Pairs each saved model with the mPictureId it had before the save. The catch block
            // uses these pairs to put back the old keys and the save flag, because the transaction
            // is then not committed and the keys written into the models would point at rows that
            // were never kept.
            var savedState = new List<Tuple<Inspection_Item_PicturesModel, int>>();
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    // One command and one transaction cover the whole list, so the rows are
                    // committed together at the end; if an exception escapes, the transaction is
                    // disposed without a commit.
                    using (var command = new SQLiteCommand(connection))
                    using (var transaction = connection.BeginTransaction())
                    {
                        // Holds the SQL chosen for the current row: an INSERT for new rows, an
                        // UPDATE for rows that already have a local key.
                        string com = null;
                        foreach (var e in inspItmPiclist)
                        {
                            // Only entries flagged isCUPic are written. The others pass through
                            // untouched and are still part of the returned list.
                            if (e.isCUPic)
                            {
                                // Recorded before mPictureId is overwritten by the statement
                                // result below, so the catch block can restore it.
                                savedState.Add(Tuple.Create(e, e.mPictureId));
                                var parmsList = new List<SQLiteParameter>();

                                // Both the created and the modified stamps are set on the model
                                // for every saved row, but the UPDATE binds only the modified
                                // pair, so an existing row keeps the creation stamp already stored
                                // for it.
                                e.CreatedBy = GetLoginParameter.UserId;
                                e.ModifiedBy = GetLoginParameter.UserId;
                                e.CreatedOn = DateTime.Now;
                                e.ModifiedOn = DateTime.Now;

                                // A zero or negative local key means the row does not exist
                                // locally yet. Example: a new picture with mPictureId 0 is
                                // inserted and takes the rowid returned by last_insert_rowid(),
                                // say 42; a picture with mPictureId 17 is updated and the trailing
                                // SELECT returns 17.
                                if (e.mPictureId <=  0)
                                {
                                    // The trailing SELECT returns the new rowid, which
                                    // ExecuteScalar reads back into mPictureId. SyncId comes from
                                    // the model; when it is empty, UpdatePicSyncID fills it from
                                    // the new key after this statement.
                                    com = @"INSERT INTO Inspection_Item_Pictures
                                                       (mItemId,ItemId,PictureId,Picture ,PicturePath,LocalImagePath,itemImageBinary
                                                        ,CreatedOn,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)
                                                        VALUES(@mItemId,@ItemId,@PictureId,@Picture ,@PicturePath,@LocalImagePath,@itemImageBinary
                                                        ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder);

                                                        SELECT last_insert_rowid();";

                                    parmsList.Add(new SQLiteParameter("@CreatedOn", e.CreatedOn));
                                    parmsList.Add(new SQLiteParameter("@CreatedBy", e.CreatedBy));
                                    parmsList.Add(new SQLiteParameter("@ModifiedOn", e.ModifiedOn));
                                    parmsList.Add(new SQLiteParameter("@ModifiedBy", e.ModifiedBy));
                                }
                                else
                                {
                                    // Setting IsUpdated = 1 puts the row back into the set that
                                    // GetUnSyncInspectionItemsPic selects for upload. SyncId and
                                    // the creation columns are not touched by this statement.
                                    com = @"Update
                                                            Inspection_Item_Pictures
                                                               Set
                                                            PictureId = @PictureId, IsUpdated = 1,PicturePath = @PicturePath,
                                                            Picture = @Picture ,ItemId = @ItemId, mItemId = @mItemId,
                                                            ModifiedOn = @ModifiedOn,ModifiedBy = @ModifiedBy, ThumbnailPath = @ThumbnailPath,
                                                            LocalImagePath = @LocalImagePath, Comments = @Comments,itemImageBinary = @itemImageBinary,
                                                            PicSortOrder = @PicSortOrder
                                                         WHERE mPictureId = @mPictureId;

                                                        SELECT @mPictureId";

                                    // Only the modification stamp is bound for an update, together
                                    // with the key that picks the row.
                                    parmsList.Add(new SQLiteParameter("@ModifiedOn", e.ModifiedOn));
                                    parmsList.Add(new SQLiteParameter("@ModifiedBy", e.ModifiedBy));
                                    parmsList.Add(new SQLiteParameter("@mPictureId", e.mPictureId));
                                }

                                // Values bound for both statements. The UPDATE text does not use
                                // @SyncId, so that value only reaches the table on an insert.
                                parmsList.Add(new SQLiteParameter("@PictureId", e.PictureId));
                                parmsList.Add(new SQLiteParameter("@ItemId", e.ItemId));
                                parmsList.Add(new SQLiteParameter("@mItemId", e.mItemId));
                                parmsList.Add(new SQLiteParameter("@Picture", e.Picture));
                                parmsList.Add(new SQLiteParameter("@PicturePath", e.PicturePath));
                                parmsList.Add(new SQLiteParameter("@ThumbnailPath", e.ThumbnailPath));
                                parmsList.Add(new SQLiteParameter("@SyncId", e.SyncId));
                                parmsList.Add(new SQLiteParameter("@Comments", e.Comments));
                                parmsList.Add(new SQLiteParameter("@PicSortOrder", e.PicSortOrder));
                                parmsList.Add(new SQLiteParameter("@itemImageBinary", e.itemImageBinary));
                                parmsList.Add(new SQLiteParameter("@LocalImagePath", e.LocalImagePath));

                                var parms = parmsList.ToArray();
                                // The command is shared across rows, so its text is replaced for
                                // each picture before it runs.
                                command.CommandText = com;

                                if (parms == null || parms.Length == 0)
                                {
                                    e.mPictureId = Convert.ToInt32(command.ExecuteScalar());
                                }
                                else
                                {
                                    command.Parameters.AddRange(parms);
                                    // ExecuteScalar returns the first column of the last
                                    // statement's result: the new rowid after an insert, or the
                                    // echoed @mPictureId after an update. Either way the model
                                    // ends up holding the row's local key.
                                    e.mPictureId = Convert.ToInt32(command.ExecuteScalar());
                                }

                                // Runs after the save because a new row's mPictureId is only known
                                // once the insert has returned it; the path rewrite takes both the
                                // server PictureId and this local key.
                                if (!string.IsNullOrWhiteSpace(e.LocalImagePath))
                                {
                                    // The helper may return a rewritten path built from the two
                                    // ids, or an empty value.
                                    string normalizedLocalImagePath = CommonMethods.NormalizeInspectionItemImageLocalPath(
                                        e.LocalImagePath,
                                        e.PictureId,
                                        e.mPictureId);

                                    // An empty or whitespace result leaves the model and the row
                                    // with the paths the save just wrote.
                                    if (!string.IsNullOrWhiteSpace(normalizedLocalImagePath))
                                    {
                                        // The same normalized path is used for the local, picture
                                        // and thumbnail paths, and Picture becomes only its file
                                        // name, so a path ending in name.jpg gives Picture
                                        // name.jpg.
                                        e.LocalImagePath = normalizedLocalImagePath;
                                        e.PicturePath = normalizedLocalImagePath;
                                        e.ThumbnailPath = normalizedLocalImagePath;
                                        e.Picture = Path.GetFileName(normalizedLocalImagePath);

                                        // Clearing first drops the save statement's parameters,
                                        // several of which share names such as @PicturePath and
                                        // @LocalImagePath with this update.
                                        command.Parameters.Clear();
                                        command.CommandText = @"
                                                                    UPDATE Inspection_Item_Pictures
                                                                       SET LocalImagePath = @LocalImagePath,
                                                                           PicturePath = @PicturePath,
                                                                           ThumbnailPath = @ThumbnailPath,
                                                                           Picture = @Picture
                                                                     WHERE mPictureId = @mPictureId";
                                        // Writes the rewritten paths to the row just saved, picked
                                        // by the key the save returned.
                                        command.Parameters.Add(new SQLiteParameter("@LocalImagePath", e.LocalImagePath));
                                        command.Parameters.Add(new SQLiteParameter("@PicturePath", e.PicturePath));
                                        command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", e.ThumbnailPath));
                                        command.Parameters.Add(new SQLiteParameter("@Picture", e.Picture));
                                        command.Parameters.Add(new SQLiteParameter("@mPictureId", e.mPictureId));
                                        command.ExecuteNonQuery();
                                    }
                                }

                                // Clearing the flag means a second call with the same list does
                                // not save this entry again; the catch block sets it back to true
                                // if the batch fails.
                                e.isCUPic = false;

                                // Copies mPictureId into SyncId when the row has none, using the
                                // same connection as the batch.
                                UpdatePicSyncID(connection, e.mPictureId);
                            }
                        }
                        // The single commit for the whole list; every row above becomes visible to
                        // other connections only from here.
                        transaction.Commit();
                    }


                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed. The list is still returned, and entries
                    // handled before the failure get back their previous mPictureId and save flag.
                    foreach (var s in savedState)
                    {
                        s.Item1.mPictureId = s.Item2;
                        s.Item1.isCUPic = true;
                    }
                    // The message is logged under a BulkInsert label, and the list returns to the
                    // caller with the restored keys.
                    CommonMethods.LogError(ex.Message, "InspectionItemPictures.BulkInsert()");
                }
            }
            // Returns the same list instance it was given, with keys, flags and paths updated in
            // place on the saved entries.
            return inspItmPiclist;
        }

        #region Inspection Item Bulk Insert
        /// <summary>
        /// Bulk Insert into Inspection Item Pictures  in SQLLite
        /// </summary>
        /// <param name="inspItemPiclist"></param>
        /// <returns></returns>
        public int BulkInsertInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItemPiclist)
        {
            // f ends up holding the row count of the last insert only (1 for a successful
            // single-row insert), 0 for an empty list, or -1 after an error.
            int f = 0;
            int InspItemsUnSyncCount = Inspection_Items.GetInspectionItemsUnSyncCount();
            int InspItemsCount = Inspection_Items.GetInspectionItemsCout();

          

            // All rows are inserted under one transaction on this connection and committed
            // together.
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (var Transaction = connection.BeginTransaction())
                        {
                            // Server ids are reused as local keys: @PictureId fills both
                            // mPictureId and PictureId, and @ItemId fills both ItemId and mItemId,
                            // so a downloaded picture with PictureId 305 gets local key 305.
                            // IsUpdated and IsDeleted are left unset, which is the state the
                            // download counts and GetPendingImageDownloads look for.
                            string com = "INSERT INTO Inspection_Item_Pictures" +
                                " (mPictureId,PictureId ,ItemId,mItemId ,Picture ,PicturePath,itemImageBinary" +
                                " ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)" +
                                " VALUES(@PictureId,@PictureId ,@ItemId,@ItemId , @Picture ,@PicturePath,@itemImageBinary" +
                                " ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder)";
                            foreach (var e in inspItemPiclist)
                            {
                                // A fresh parameter list is built for each picture from the
                                // model's own fields; no user or time stamps are added here.
                                var parmsList = new List<SQLiteParameter>();
                                parmsList.Add(new SQLiteParameter("@PictureId", e.PictureId));
                                parmsList.Add(new SQLiteParameter("@ItemId", e.ItemId));
                                parmsList.Add(new SQLiteParameter("@Picture", e.Picture));
                                parmsList.Add(new SQLiteParameter("@PicturePath", e.PicturePath));
                                parmsList.Add(new SQLiteParameter("@CreatedOn", e.CreatedOn));
                                parmsList.Add(new SQLiteParameter("@ModifiedOn", e.ModifiedOn));
                                parmsList.Add(new SQLiteParameter("@CreatedBy", e.CreatedBy));
                                parmsList.Add(new SQLiteParameter("@ModifiedBy", e.ModifiedBy));
                                parmsList.Add(new SQLiteParameter("@ThumbnailPath", e.ThumbnailPath));
                                parmsList.Add(new SQLiteParameter("@SyncId", e.SyncId));
                                parmsList.Add(new SQLiteParameter("@Comments", e.Comments));
                                parmsList.Add(new SQLiteParameter("@PicSortOrder", e.PicSortOrder));
                                // Image data arrives as base64 and is stored as a BLOB; null
                                // base64 stores null, and text that is not valid base64 makes
                                // Convert.FromBase64String throw a FormatException, which lands in
                                // the catch and returns -1.
                                parmsList.Add(new SQLiteParameter("@itemImageBinary", e.ImageBase64 != null ? Convert.FromBase64String(e.ImageBase64) : null));

                                var parms = parmsList.ToArray();
                                command.CommandText = com;

                                if (parms == null || parms.Length == 0)
                                {
                                    f = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parms);
                                    f = command.ExecuteNonQuery();
                                }
                            }
                            // Reached only after every picture has been inserted; an exception
                            // before this point leaves the transaction uncommitted when it is
                            // disposed.
                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, from a bad base64 string to an SQL error, is reported as -1 and
                    // logged.
                    f = -1;
                    CommonMethods.LogError(ex.Message , "Inspection_Item_Pictures.BulkInsert()");
                }
            }
            return f;
        }

        /// <summary>
        /// Bulk Insert using an existing transaction (for transactional sync operations)
        /// Uses the passed connection/transaction; pictures without a PicturePath are skipped
        /// </summary>
        /// <param name="inspItemPiclist">List of records to insert</param>
        /// <param name="connection">Shared SQLiteConnection from parent transaction</param>
        /// <param name="transaction">Shared SQLiteTransaction from parent transaction</param>
        /// <returns>Rows affected by the last insert, -1 on error</returns>
        public int BulkInsertInspectionItemPicturesSqlite(List<Inspection_Item_PicturesModel> inspItemPiclist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // Reports only the last executed insert; stays 0 when the list is empty or every
            // picture lacks a PicturePath.
            int rowsAffected = 0;

            try
            {
                using (var command = new SQLiteCommand(connection))
                {
                    // Enlisting in the caller's transaction means nothing is committed here; the
                    // caller commits or rolls back the whole operation.
                    command.Transaction = transaction;
                    // Insert all pictures in the list
                    string insertSql = "INSERT INTO Inspection_Item_Pictures" +
                        " (mPictureId,PictureId ,ItemId,mItemId ,Picture ,PicturePath,itemImageBinary" +
                        " ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy , ThumbnailPath  ,SyncId, Comments,PicSortOrder)" +
                        " VALUES(@PictureId,@PictureId ,@ItemId,@ItemId , @Picture ,@PicturePath,@itemImageBinary" +
                        " ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy, @ThumbnailPath  ,@SyncId, @Comments,@PicSortOrder)";
                    
                    foreach (var picture in inspItemPiclist)
                    {
                        // Pictures with a null, empty or whitespace PicturePath are skipped
                        // without error and do not change rowsAffected.
                        if (!string.IsNullOrWhiteSpace(picture.PicturePath))
                        {
                            // Clearing for each picture keeps only that picture's values on the
                            // reused command.
                            command.Parameters.Clear();
                            command.CommandText = insertSql;
                            command.Parameters.Add(new SQLiteParameter("@PictureId", picture.PictureId));
                            command.Parameters.Add(new SQLiteParameter("@ItemId", picture.ItemId));
                            command.Parameters.Add(new SQLiteParameter("@Picture", picture.Picture));
                            command.Parameters.Add(new SQLiteParameter("@PicturePath", picture.PicturePath));
                            command.Parameters.Add(new SQLiteParameter("@CreatedOn", picture.CreatedOn));
                            command.Parameters.Add(new SQLiteParameter("@ModifiedOn", picture.ModifiedOn));
                            command.Parameters.Add(new SQLiteParameter("@CreatedBy", picture.CreatedBy));
                            command.Parameters.Add(new SQLiteParameter("@ModifiedBy", picture.ModifiedBy));
                            command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", picture.ThumbnailPath));
                            command.Parameters.Add(new SQLiteParameter("@SyncId", picture.SyncId));
                            command.Parameters.Add(new SQLiteParameter("@Comments", picture.Comments));
                            command.Parameters.Add(new SQLiteParameter("@PicSortOrder", picture.PicSortOrder));
                            // A null base64 stores a null BLOB; invalid base64 throws and goes to
                            // the catch below.
                            command.Parameters.Add(new SQLiteParameter("@itemImageBinary", picture.ImageBase64 != null ? Convert.FromBase64String(picture.ImageBase64) : null));
                            rowsAffected = command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Set before the rethrow, so callers see the exception rather than this value.
                rowsAffected = -1;
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.BulkInsert(Transaction)");
                throw; // Re-throw to let outer transaction handle rollback
            }

            return rowsAffected;
        }

        /// <summary>
        /// Delete All Inspection Items Pictures to SQLLite
        /// </summary>
        /// <returns></returns>
        public int DeleteInspectionItemPicturesToSqlite()
        {
            // Removes every row, synced, unsynced or marked deleted alike, and passes on whatever
            // DALSQLite.ExecNonQuery returns.
            var parms = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery(@"DELETE FROM Inspection_Item_Pictures", parms);
        }
        #endregion

        /// <summary>
        ///  Get Inspection Items Pics
        /// </summary>
        /// <returns></returns>
        public static int GetInspItemPicCount()
        {
            // Counts rows not marked deleted. Any error is swallowed without logging and 0 is
            // returned, so 0 can mean either no rows or a failed query.
            int count = 0;
            try
            {
                var parms = new SQLiteParameter[] { };

                DataTable dtstatus = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Item_Pictures
                                                                                          Where IsDeleted IS NULL", parms);
                if (dtstatus.Rows.Count > 0)
                {
                    // The count comes back as the single TotalRecords column of the first row.
                    count = Convert.ToInt32(dtstatus.Rows[0]["TotalRecords"].ToString());

                }
            }
            catch (Exception)
            {

            }

            return count;
        }

        /// <summary>
        ///  Get UnSync Inspection Items Pics
        /// </summary>
        /// <returns></returns>
        public static int GetInspItemPicUnSyncCount()
        {
            // Counts rows that already have a server PictureId and carry neither the IsUpdated nor
            // the IsDeleted mark. Errors are swallowed and give 0.
            int count = 0;
            try
            {
                var parms = new SQLiteParameter[] { };

                DataTable dtstatus = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Item_Pictures
                                                                                          Where PictureId IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", parms);
                if (dtstatus.Rows.Count > 0)
                {
                    // Read from the TotalRecords alias in the first row.
                    count = Convert.ToInt32(dtstatus.Rows[0]["TotalRecords"].ToString());

                }
            }
            catch (Exception)
            {

            }

            return count;
        }

        /// <summary>
        /// Counts synced pictures whose image is already present locally, either as a stored BLOB
        /// or as a file that CommonMethods.LocalImageExists finds. It uses the same row filter as
        /// GetInspItemPicUnSyncCount.
        /// </summary>
        public static int GetDownLoadItemPicCount()
        {
            int count = 0;
            try
            {
                var parms = new SQLiteParameter[] { };

                // Only the two columns needed for the presence check are loaded; the rows are then
                // tested one by one in code because file existence cannot be checked in SQL.
                DataTable dt = DALSQLite.GetDataTable(@"
                                        SELECT itemImageBinary, LocalImagePath
                                        FROM Inspection_Item_Pictures
                                        WHERE PictureId IS NOT NULL
                                          AND (IsUpdated IS NULL AND IsDeleted IS NULL)", parms);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinaryImage = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    // A null column becomes a null path, which is passed straight to
                    // LocalImageExists.
                    string localImagePath = dt.Rows[i]["LocalImagePath"] != DBNull.Value ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalImage = CommonMethods.LocalImageExists(localImagePath);

                    // Example: a row with no BLOB but an existing file counts, and a row with
                    // neither does not, so subtracting this from GetInspItemPicUnSyncCount gives
                    // the number of synced images still missing locally.
                    if (hasBinaryImage || hasLocalImage)
                    {
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the count gathered up to the failing row is returned.
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetDownLoadItemPicCount");
            }

            return count;
        }

        /// <summary>
        /// The same presence check as GetDownLoadItemPicCount, run over the
        /// Corrective_Actions_Pictures table with its carImageBinary and car_pic_ID columns.
        /// </summary>
        public static int GetDownLoadCAPicsCount()
        {
            int count = 0;
            try
            {
                var parms = new SQLiteParameter[] { };

                DataTable dt = DALSQLite.GetDataTable(@"
                                        SELECT carImageBinary, LocalImagePath
                                        FROM Corrective_Actions_Pictures
                                        WHERE car_pic_ID IS NOT NULL
                                          AND (IsUpdated IS NULL AND IsDeleted IS NULL)", parms);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A stored BLOB alone is enough for the row to count.
                    bool hasBinaryImage = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localImagePath = dt.Rows[i]["LocalImagePath"] != DBNull.Value ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalImage = CommonMethods.LocalImageExists(localImagePath);

                    if (hasBinaryImage || hasLocalImage)
                    {
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under this method's name; the partial count is returned.
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetDownLoadCAPicsCount");
            }

            return count;
        }

        /// <summary>
        ///  Get UnSync Inspection Items Pics
        /// </summary>
        /// <returns></returns>
        public List<Inspection_Item_PicturesModel> GetUnSyncInspectionItemsPic()
        {
            // Selects rows never sent to the server (PictureId null) or edited since their last
            // sync (IsUpdated = 1). There is no IsDeleted filter, so rows marked deleted are
            // returned as well.
            var obj = new List<Inspection_Item_PicturesModel>();

            try
            {
                var parms = new SQLiteParameter[] { };

                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                 mItemId ,ItemId ,PictureId , mPictureId , PicturePath , Picture , ThumbnailPath
                                                                ,itemImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, Comments,PicSortOrder
                                                                FROM Inspection_Item_Pictures
                                                                Where PictureId IS NULL OR IsUpdated = 1", parms);
                for (Int32 i = 0; i < dt.Rows.Count; i++)
                {
                    Inspection_Item_PicturesModel item_picture = new Inspection_Item_PicturesModel();

                    // A null server item id leaves ItemId at the model's default.
                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        item_picture.ItemId = (Convert.ToInt32(dt.Rows[i]["ItemId"]));
                    }

                    // mItemId and mPictureId are converted without a DBNull check; a DBNull there
                    // makes Convert.ToInt32 throw InvalidCastException, which the catch below
                    // swallows, leaving only the rows mapped so far.
                    item_picture.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);

                    if (dt.Rows[i]["PictureId"] != DBNull.Value)
                    {
                        item_picture.PictureId = (Convert.ToInt32(dt.Rows[i]["PictureId"]));
                    }
                    else
                    {
                        // Rows not yet on the server get PictureId 0, which ConvertToRequest and
                        // the server save both treat as a new picture.
                        item_picture.PictureId = (0);
                    }

                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value)
                    {
                        item_picture.PicSortOrder = (Convert.ToInt32(dt.Rows[i]["PicSortOrder"]));
                    }
                    else
                    {
                        // A missing sort order is read as 0.
                        item_picture.PicSortOrder = (0);
                    }

                    item_picture.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);

                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        item_picture.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    }

                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                    {
                        item_picture.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    }

                    if (dt.Rows[i]["Picture"] != DBNull.Value)
                    {
                        item_picture.Picture = dt.Rows[i]["Picture"].ToString();
                    }

                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value)
                    {
                        item_picture.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    }

                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        // A stored BLOB wins over the file; the file is read only when no BLOB
                        // exists and a local path is set.
                        item_picture.ImageBase64 = Convert.ToBase64String((byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item_picture.LocalImagePath))
                    {
                        item_picture.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item_picture.LocalImagePath);
                    }

                    // A DBNull date throws here as well. The user and comment columns use
                    // ToString, so a DBNull there becomes an empty string.
                    item_picture.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item_picture.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item_picture.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item_picture.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item_picture.Comments = dt.Rows[i]["Comments"].ToString();
                    
                    obj.Add(item_picture);
                }


            }
            catch (Exception ex)
            {
                // The message is kept in a local and neither logged nor rethrown; the rows mapped
                // before the failure are still returned.
                var ss = ex.Message;
            }

            return obj;
        }

        /// <summary>
        ///  Get UnSync Inspection Items Pics
        /// </summary>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public List<Inspection_Item_PicturesModel> GetUnSyncInspectionItemsPic(int itemid)
        {
            // Same mapping as the parameterless version, limited to the rows of one local item
            // key.
            var obj = new List<Inspection_Item_PicturesModel>();

            try
            {
                // The local item key is bound as @itemid; the OR is bracketed so the item filter
                // applies to both unsynced conditions.
                var parms = new SQLiteParameter[] { new SQLiteParameter("@itemid", itemid) };

                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                 mItemId ,ItemId ,PictureId , mPictureId , PicturePath , Picture , ThumbnailPath
                                                                ,itemImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, Comments,PicSortOrder
                                                                FROM Inspection_Item_Pictures
                                                                WHERE mItemId = @itemid
                                                                  AND (PictureId IS NULL OR IsUpdated = 1)", parms);
                for (Int32 i = 0; i < dt.Rows.Count; i++)
                {
                    Inspection_Item_PicturesModel item_picture = new Inspection_Item_PicturesModel();

                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        item_picture.ItemId = (Convert.ToInt32(dt.Rows[i]["ItemId"]));
                    }

                    item_picture.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);

                    if (dt.Rows[i]["PictureId"] != DBNull.Value)
                    {
                        item_picture.PictureId = (Convert.ToInt32(dt.Rows[i]["PictureId"]));
                    }
                    else
                    {
                        // Unsynced rows read as PictureId 0 here too.
                        item_picture.PictureId = (0);
                    }

                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value)
                    {
                        item_picture.PicSortOrder = (Convert.ToInt32(dt.Rows[i]["PicSortOrder"]));
                    }
                    else
                    {
                        item_picture.PicSortOrder = (0);
                    }

                    item_picture.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);

                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        item_picture.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    }

                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                    {
                        item_picture.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    }

                    if (dt.Rows[i]["Picture"] != DBNull.Value)
                    {
                        item_picture.Picture = dt.Rows[i]["Picture"].ToString();
                    }

                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value)
                    {
                        item_picture.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    }

                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        // BLOB first, then the local file, as in the other overload.
                        item_picture.ImageBase64 = Convert.ToBase64String((byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item_picture.LocalImagePath))
                    {
                        item_picture.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item_picture.LocalImagePath);
                    }

                    item_picture.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item_picture.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item_picture.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item_picture.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item_picture.Comments = dt.Rows[i]["Comments"].ToString();

                    obj.Add(item_picture);
                }


            }
            catch (Exception)
            {
            }

            // Errors are swallowed without logging; an empty or partial list is returned.
            return obj;
        }

        /// <summary>
        ///  Get Inspection Items Pics
        /// </summary>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public List<Inspection_Item_PicturesModel> GetInspectionItemsPics(int itemid)
        {
            // Returns every non-deleted picture of one local item, synced or not, in PicSortOrder
            // order.
            var obj = new List<Inspection_Item_PicturesModel>();

            try
            {
                var parms = new SQLiteParameter[] { new SQLiteParameter("@itemid", itemid) };

                // Ordering happens in SQL, so the list keeps the display order that PicSortOrder
                // defines; rows with a null sort order come first.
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
                                                              AND IsDeleted IS NULL Order by PicSortOrder", parms);

                for (Int32 i = 0; i < dt.Rows.Count; i++)
                {
                    Inspection_Item_PicturesModel item_picture = new Inspection_Item_PicturesModel();
                    if (dt.Rows[i]["ItemId"] != DBNull.Value) item_picture.ItemId = (Convert.ToInt32(dt.Rows[i]["ItemId"]));
                    item_picture.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    // A null server id maps to 0, matching the other readers.
                    if (dt.Rows[i]["PictureId"] != DBNull.Value) item_picture.PictureId = (Convert.ToInt32(dt.Rows[i]["PictureId"])); else item_picture.PictureId = (0);
                    if (dt.Rows[i]["PicSortOrder"] != DBNull.Value) item_picture.PicSortOrder = (Convert.ToInt32(dt.Rows[i]["PicSortOrder"])); else item_picture.PicSortOrder = (0);
                    item_picture.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value) item_picture.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value) item_picture.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["Picture"] != DBNull.Value) item_picture.Picture = dt.Rows[i]["Picture"].ToString();
                    if (dt.Rows[i]["LocalImagePath"] != DBNull.Value) item_picture.LocalImagePath = dt.Rows[i]["LocalImagePath"].ToString();
                    // The image is filled from the BLOB or, failing that, from the local file, so
                    // callers can show it without checking either source.
                    if (dt.Rows[i]["itemImageBinary"] != DBNull.Value)
                    {
                        item_picture.ImageBase64 = Convert.ToBase64String((byte[])dt.Rows[i]["itemImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(item_picture.LocalImagePath))
                    {
                        item_picture.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item_picture.LocalImagePath);
                    }
                    item_picture.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item_picture.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item_picture.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item_picture.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    item_picture.Comments = dt.Rows[i]["Comments"].ToString();

                    obj.Add(item_picture);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the pictures mapped so far are returned.
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetInspectionItemsPics");
            }

            return obj;
        }

        /// <summary>
        /// Save Inspection Items Pics  for mobile download
        /// </summary>
        /// <param name="inspectionItempic"></param>
        /// <returns></returns>
        public List<SyncResult> SaveInspectionItemsPicForMobile(List<Inspection_Item_PicturesModel> inspectionItempic)
        {
            // Builds one SyncResult per picture, with the local key as SyncId and the server id as
            // EntityId. A failure stops the loop and appends one error result, so results added
            // before it stay in the list.
            var lstSyncResult = new List<SyncResult>();

            // Runs against the SQL Server connection; each picture is saved by its own stored
            // procedure call with no shared transaction.
            using (var conn = Connections.GetConnection())
            {
                try
                {
                    ImageModel modl = new ImageModel();
                    // The same stored procedure both inserts and updates, chosen by whether
                    // @pictureId is supplied.
                    string proc = "[dbo].[usp_InsertOrUpdateInspection_Item_Pictures]";
                    foreach (var e in inspectionItempic)
                    {
                        // Reset for every picture, so a new picture's name and paths are empty and
                        // not left over from the previous one.
                        modl = new ImageModel();
                        SyncResult sycnModel = new SyncResult()
                        {
                            EntityName = ENTITY_ITEMS_PICTURES
                            , SyncId = e.mPictureId.ToString()

                        };
                        using (var comm = new SqlCommand(proc, conn))
                        {
                            comm.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run with no time limit.
                            comm.CommandTimeout = 0;

                            // Existing server pictures (PictureId above 0) send their id and are
                            // uploaded first, with Picture set to the id's text, so the stored
                            // name, URL and thumbnail come from the upload result. Example:
                            // PictureId 88 uploads under the image name 88.
                            if (e.PictureId > 0 && e.PictureId != null)
                            {
                                SqlParameter picId = new SqlParameter("@pictureId", SqlDbType.Int);
                                picId.Direction = ParameterDirection.Input;
                                picId.Value = e.PictureId;
                                comm.Parameters.Add(picId);
                                e.Picture = e.PictureId.ToString();
                                ImageModel imgModel = new ImageModel();
                                // The server item id groups the uploaded image.
                                imgModel.Id = e.ItemId.ToString();
                                imgModel.ImageName = e.Picture;
                                imgModel.ImageBase64 = e.ImageBase64;
                                imgModel.IsInspectionItemImage = true;
                                modl = ImageApi.SaveImage(imgModel);
                            }

                            SqlParameter itemID = new SqlParameter("@itemId", SqlDbType.Int);
                            itemID.Direction = ParameterDirection.Input;
                            // The server item id links the saved picture to its item.
                            itemID.Value = e.ItemId;
                            comm.Parameters.Add(itemID);

                            SqlParameter modBy = new SqlParameter("@modifiedById", SqlDbType.NVarChar);
                            modBy.Direction = ParameterDirection.Input;
                            modBy.Value = e.ModifiedBy;
                            comm.Parameters.Add(modBy);

                            SqlParameter picture = new SqlParameter("@picture", SqlDbType.NVarChar);
                            picture.Direction = ParameterDirection.Input;
                            // For a new picture no upload has happened yet, so these values come
                            // from an empty ImageModel.
                            picture.Value = modl.ImageName;
                            comm.Parameters.Add(picture);

                            SqlParameter picturePath = new SqlParameter("@picturPath", SqlDbType.NVarChar);
                            picturePath.Direction = ParameterDirection.Input;
                            picturePath.Value = modl.ImageUrl;
                            comm.Parameters.Add(picturePath);

                            SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar);
                            thumbnailPath.Direction = ParameterDirection.Input;
                            thumbnailPath.Value = modl.ThumbnailURL;
                            comm.Parameters.Add(thumbnailPath);


                            SqlParameter syncId = new SqlParameter("@syncId", SqlDbType.VarChar);
                            syncId.Direction = ParameterDirection.Input;
                            // @syncId carries the local key, so the server row can be matched to
                            // the client's record.
                            syncId.Value = e.mPictureId;
                            comm.Parameters.Add(syncId);

                            SqlParameter outPutId = new SqlParameter("@outPutId", SqlDbType.Int);
                            outPutId.Direction = ParameterDirection.Output;
                            comm.Parameters.Add(outPutId);

                            comm.ExecuteNonQuery();

                            // The procedure returns the server picture id in @outPutId; a DBNull
                            // there makes the cast throw and sends control to the catch.
                            int resultId = (int)outPutId.Value;

                            sycnModel.EntityId = resultId.ToString();


                            // A new picture is uploaded only after its server row exists, because
                            // the image is named after the new server id;
                            // UpdateInspection_itemPictures then stores the upload's name and
                            // paths on that row.
                            if(e.PictureId == 0 || e.PictureId == null)
                            {
                                e.Picture = resultId.ToString();

                                e.PictureId = resultId;
                                // This call rethrows on failure, which ends the loop and produces
                                // the single error result.
                                UpdateInspection_itemPictures(conn, e);
                            }
                           

                        }

                        // Added only after the picture has been fully handled, so a failed picture
                        // has no success entry.
                        lstSyncResult.Add(sycnModel);

                    }
                }
                catch (Exception ex)
                {
                    // One error result without an EntityId stands for the whole remaining batch.
                    SyncResult sycnModel = new SyncResult()
                    {
                        EntityName = ENTITY_ITEMS_PICTURES
                        , ErrorOccured = true
                        , ErrorMessage = ex.Message
                    };

                    lstSyncResult.Add(sycnModel);
                }
            }

            return lstSyncResult;
        }

        /// <summary>
        /// Update Item Pictures Sync result for SqlLite
        /// </summary>
        /// <param name="sycnResultlist"></param>
        /// <returns></returns>
        public int UpdateInpsectionItemPicSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            // Holds the rows changed by the last update only, 0 when every result is an error, or
            // -1 on failure.
            int result = 0;

            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    // All updates share one transaction and are committed together, so a parse or
                    // SQL error leaves none of them applied.
                    using (var command = new SQLiteCommand(connection))
                    using (var transaction = connection.BeginTransaction())
                    {

                        foreach (var sm in sycnResultlist)
                        {
                            if (sm.ErrorOccured)
                            {
                                // Results flagged as errors are skipped, so their rows stay
                                // unsynced and are selected again next time.
                                continue;
                            }
                            else
                            {
                                // EntityId is the server id and SyncId the local key; both must
                                // parse as Int32 or the batch ends in the catch with -1. Example:
                                // EntityId "512" and SyncId "17" set PictureId 512 on the row
                                // whose mPictureId is 17.
                                var parsedEntityId = Convert.ToInt32(sm.EntityId);
                                var Sync_Id = Convert.ToInt32(sm.SyncId);

                                string existingLocalImagePath = null;
                                // Reads the row's current local path first so it can be normalized
                                // against the new server id.
                                using (var readCommand = new SQLiteCommand(@"
                                        SELECT LocalImagePath
                                        FROM Inspection_Item_Pictures
                                        WHERE mPictureId = @SyncId", connection))
                                {
                                    // The read runs inside the batch transaction so it sees
                                    // changes made earlier in this loop.
                                    readCommand.Transaction = transaction;
                                    readCommand.Parameters.Add(new SQLiteParameter("@SyncId", Sync_Id));

                                    object scalarResult = readCommand.ExecuteScalar();
                                    if (scalarResult != null && scalarResult != DBNull.Value)
                                    {
                                        existingLocalImagePath = scalarResult.ToString();
                                    }
                                }

                                // Receives the stored path, the server id and the local key, and
                                // may return null.
                                string normalizedLocalImagePath = CommonMethods.NormalizeInspectionItemImageAfterServerSync(
                                    existingLocalImagePath,
                                    parsedEntityId,
                                    Sync_Id);

                                var parms = new List<SQLiteParameter>() {
                                    new SQLiteParameter("@PictureId", parsedEntityId),
                                    new SQLiteParameter("@PicturePath", sm.ImagePath),
                                    new SQLiteParameter("@ThumbnailPath", sm.ImageThumbnailPath),
                                    new SQLiteParameter("@LocalImagePath", normalizedLocalImagePath ?? (object)DBNull.Value),
                                    new SQLiteParameter("@Picture", normalizedLocalImagePath == null ? (object)DBNull.Value : Path.GetFileName(normalizedLocalImagePath)),
                                    new SQLiteParameter("@SyncId", Sync_Id)
                                };


                                command.Parameters.Clear();
                                // When the server returned a picture path, the stored BLOB is
                                // cleared as well; without one the BLOB is kept. Both statements
                                // clear IsUpdated, which takes the row out of the unsynced
                                // selection.
                                if (!string.IsNullOrWhiteSpace(sm.ImagePath))
                                {
                                    command.CommandText = @"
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
                                    command.CommandText = @"
                                                        UPDATE Inspection_Item_Pictures
                                                           SET PictureId = @PictureId,
                                                               PicturePath = @PicturePath,
                                                               ThumbnailPath = @ThumbnailPath,
                                                               LocalImagePath = @LocalImagePath,
                                                               Picture = @Picture,
                                                               IsUpdated = NULL
                                                         WHERE mPictureId = @SyncId;";
                                }

                                // Parameters were cleared above, so only this result's values are
                                // bound.
                                command.Parameters.AddRange(parms.ToArray());
                                result = command.ExecuteNonQuery();
                            }
                        }

                        // Commits every update of the batch at once.
                        transaction.Commit();

                    }
                }
                catch (Exception ex)
                {
                    // Any failure rolls back the whole batch through the disposed transaction and
                    // is reported as -1.
                    result = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.UpdateInpsectionItemPicSyncResultSqlite");
                }
            }
            
            return result;
        }

        /// <summary>
        /// Update Item pictures after sync to server and get servers ItemPictures ID
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="pictureModel"></param>
        public void UpdateInspection_itemPictures(SqlConnection conn, Inspection_Item_PicturesModel pictureModel)
        {
            // The image is uploaded first and the server row is then pointed at the returned name,
            // URL and thumbnail URL. Every failure is logged and passed on to the caller.
            try
            {
                // Image data is loaded from the local file only when none is already held on the
                // model.
                if (string.IsNullOrWhiteSpace(pictureModel.ImageBase64) && !string.IsNullOrWhiteSpace(pictureModel.LocalImagePath))
                {
                    pictureModel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(pictureModel.LocalImagePath);
                }

                // The server item id becomes the upload's Id; a null ItemId gives an empty string
                // there.
                int? groupId = pictureModel.ItemId;

                ImageModel modl = new ImageModel();
                ImageModel imgModel = new ImageModel();
                imgModel.Id = groupId.ToString();
                imgModel.ImageName = pictureModel.Picture;
                imgModel.ImageBase64 = pictureModel.ImageBase64;
                imgModel.IsInspectionItemImage = true;
                // The upload result supplies the name, URL and thumbnail URL written to the server
                // row below.
                modl = ImageApi.SaveImage(imgModel);

                using (var comm = new SqlCommand("[dbo].[usp_UpdateInspectionItemPicturePath]", conn))
                {
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.CommandTimeout = 0;

                    // Only a positive PictureId is sent; SaveInspectionItemsPicForMobile sets it
                    // to the new server id before calling.
                    if (pictureModel.PictureId > 0)
                    {
                        SqlParameter picId = new SqlParameter("@pictureId", SqlDbType.Int);
                        picId.Direction = ParameterDirection.Input;
                        picId.Value = pictureModel.PictureId;
                        comm.Parameters.Add(picId);
                    }

                    SqlParameter picture = new SqlParameter("@picture", SqlDbType.NVarChar);
                    picture.Direction = ParameterDirection.Input;
                    picture.Value = modl.ImageName;
                    comm.Parameters.Add(picture);

                    SqlParameter picturePath = new SqlParameter("@picturPath", SqlDbType.NVarChar);
                    picturePath.Direction = ParameterDirection.Input;
                    picturePath.Value = modl.ImageUrl;
                    comm.Parameters.Add(picturePath);

                    SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar);
                    thumbnailPath.Direction = ParameterDirection.Input;
                    thumbnailPath.Value = modl.ThumbnailURL;
                    comm.Parameters.Add(thumbnailPath);

                    // Runs on the caller's open connection, with no timeout limit.
                    comm.ExecuteNonQuery();

                }

            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.UpdateInspection_itemPictures");
                throw;
            }

        }

        /// <summary>
        /// Convert Inspection Items to RequestModel
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<InspectionItemPicturesDataModel> ConvertToRequest(List<Inspection_Item_PicturesModel> list)
        {
            // Copies matching properties by name from each model to a request through reflection,
            // then adjusts the ids and paths.
            var requests = new List<InspectionItemPicturesDataModel>();
            foreach (Inspection_Item_PicturesModel p in list)
            {
                // Loads missing image data from the local file so the request carries base64; this
                // changes the model passed in.
                if (string.IsNullOrWhiteSpace(p.ImageBase64) && !string.IsNullOrWhiteSpace(p.LocalImagePath))
                {
                    p.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(p.LocalImagePath);
                }
                InspectionItemPicturesDataModel request = new InspectionItemPicturesDataModel();
                Type type = p.GetType();

                foreach (System.Reflection.PropertyInfo pro in type.GetProperties())
                {
                    // CreatedBy and ModifiedBy hold user id strings on the model but are sent as a
                    // UserInfo with that Id; a null value leaves the request property unset.
                    if ((pro.Name == "CreatedBy" || pro.Name == "ModifiedBy"))
                    {
                        var val = pro.GetValue(p, null);
                        if (val != null)
                        {
                            UserInfo userInfo = new UserInfo();
                            userInfo.Id = val.ToString();
                            foreach (System.Reflection.PropertyInfo prors in request.GetType().GetProperties())
                            {
                                if (prors.Name == pro.Name)
                                {
                                    prors.SetValue(request, userInfo);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other property is copied when the request has one of the same name;
                        // SetValue throws if the types differ, which ends up in the caller's
                        // catch.
                        foreach (System.Reflection.PropertyInfo prors in request.GetType().GetProperties())
                        {
                            if (prors.Name == pro.Name)
                            {
                                prors.SetValue(request, pro.GetValue(p));
                                break;
                            }
                        }
                    }  
                }

                // SyncId falls back to the local key when it is empty, so mPictureId 17 gives
                // SyncId 17; the sync result handler later reads SyncId back as the local key.
                if (string.IsNullOrWhiteSpace(request.SyncId) && p.mPictureId > 0)
                    request.SyncId = p.mPictureId.ToString();

                // A null or non-positive server id is sent as 0, which marks the picture as new.
                if (p.PictureId == null || p.PictureId <=  0)
                    request.PictureId = 0;
                else
                    request.PictureId = (int)p.PictureId;

                // Only send actual URLs as picture and thumbnail paths.
                if (!string.IsNullOrWhiteSpace(request.PicturePath) && !CommonMethods.IsUrl(request.PicturePath))
                    request.PicturePath = null;
                if (!string.IsNullOrWhiteSpace(request.ThumbnailPath) && !CommonMethods.IsUrl(request.ThumbnailPath))
                    request.ThumbnailPath = null;

                // One request per model, in the same order as the input list.
                requests.Add(request);
            }

            return requests;
        }

        /// <summary>
        /// Sync Inspection Items
        /// </summary>
        /// <returns></returns>
        public int Sync(List<Inspection_Item_PicturesModel> list)
        {
            // Returns the number of results without errors, or -1 when the connectivity check
            // fails or any exception occurs.
            int result = 0;

            // Nothing is converted or sent when the check fails, and LastConnectionError is left
            // as it was.
            if (!IsInternetAvailable())
            {
                return -1;
            }

            try
            {
                List<InspectionItemPicturesDataModel> request = ConvertToRequest(list);

                Dictionary<string, List<InspectionItemPicturesDataModel>> requestMap = new Dictionary<string, List<InspectionItemPicturesDataModel>>();
                // The body is a JSON object with a single key holding the list.
                requestMap.Add("Inspection_Item_PicturesList", request);

                var httpBody = JsonConvert.SerializeObject(requestMap);

                // The server answers with one SyncResult per picture.
                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_ITEM_PICTURES, Method.POST, httpBody);
                
                foreach (var item in syncResultList)
                {
                    if (item.ErrorOccured)
                    {
                        // Failed results are saved through SyncResult.Save; the local update below
                        // skips them.
                        item.Save();
                    }
                    else
                    {
                        result = result + 1;
                    }

                }
                // Writes the server ids back for the successful results; its own return value does
                // not change result.
                UpdateInpsectionItemPicSyncResultSqlite(syncResultList);


            }
            catch (System.Net.WebException wex)
            {
                result = -1;
                var wexMessage = wex.Message;
                var issueMsg = "";
                // The WebException status picks the issue type stored in LastConnectionError.
                // Example: ConnectFailure maps to NoInternet, SendFailure to PoorConnection, and
                // any status not listed to Unknown.
                switch (wex.Status)
                {
                    case System.Net.WebExceptionStatus.Timeout:
                        issueMsg = ConnectionIssueType.Timeout + " - " + wexMessage;
                        LastConnectionError = ConnectionIssueType.Timeout;
                        break;
                    case System.Net.WebExceptionStatus.NameResolutionFailure:
                    case System.Net.WebExceptionStatus.ConnectFailure:
                        issueMsg = ConnectionIssueType.NoInternet + " - " + wexMessage;
                        LastConnectionError = ConnectionIssueType.NoInternet;
                        break;
                    case System.Net.WebExceptionStatus.ReceiveFailure:
                    case System.Net.WebExceptionStatus.SendFailure:
                    case System.Net.WebExceptionStatus.ConnectionClosed:
                        issueMsg = ConnectionIssueType.PoorConnection + " - " + wexMessage;
                        LastConnectionError = ConnectionIssueType.PoorConnection;
                        break;
                    default:
                        issueMsg = ConnectionIssueType.Unknown + " - " + wexMessage;
                        LastConnectionError = ConnectionIssueType.Unknown;
                        break;
                }
                if (string.IsNullOrWhiteSpace(issueMsg)) issueMsg = wexMessage;
                // The message is logged with the issue type in front of the original text.
                CommonMethods.LogError(issueMsg, "Inspection_Item_Pictures.Sync() - WebException");
            }
            catch (SocketException sockEx)
            {
                result = -1;
                // Socket errors are treated as a poor connection.
                var issueMsg = ConnectionIssueType.PoorConnection + " - " + sockEx.Message;
                LastConnectionError = ConnectionIssueType.PoorConnection;
                CommonMethods.LogError(issueMsg, "Inspection_Item_Pictures.Sync() - SocketException");
            }
            catch (TaskCanceledException tEx)
            {
                result = -1;
                // A cancelled task is treated as a timeout.
                var issueMsg = ConnectionIssueType.Timeout + " - " + tEx.Message;
                LastConnectionError = ConnectionIssueType.Timeout;
                CommonMethods.LogError(issueMsg, "Inspection_Item_Pictures.Sync() - TaskCanceled/Timeout");
            }
            catch (Exception ex)
            {
                result = -1;
                // Any other failure, including one from the local result update, is recorded as
                // Unknown.
                var issueMsg = ConnectionIssueType.Unknown + " - " + ex.Message;
                LastConnectionError = ConnectionIssueType.Unknown;
                CommonMethods.LogError(issueMsg, "Inspection_Item_Pictures.Sync()");
            }

            return result;
        }

        /// <summary>
        /// Posts the given pictures to the delete endpoint and, for each successful result, deletes
        /// the local row of the picture whose PictureId matches the result's PictureId.
        /// </summary>
        public int DeleteSync(List<Inspection_Item_PicturesModel> list)
        {
            // Counts successful results; there is no connectivity check first, and any exception
            // returns -1.
            int result = 0;

            try
            {
                List<InspectionItemPicturesDataModel> request = ConvertToRequest(list);

                Dictionary<string, List<InspectionItemPicturesDataModel>> requestMap = new Dictionary<string, List<InspectionItemPicturesDataModel>>();
                requestMap.Add("Inspection_Item_PicturesList", request);

                var httpBody = JsonConvert.SerializeObject(requestMap);

                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ITEMS_PICTURES, Method.POST, httpBody);

                foreach (var item in syncResultList)
                {
                    if (item.ErrorOccured)
                    {
                        // Failed results are saved and their local rows kept.
                        item.Save();
                    }
                    else
                    {
                        result = result + 1;

                        // FirstOrDefault returns null when no picture matches;
                        // UpdateDeleteSyncResult then fails on the null model inside its own try
                        // and only logs.
                        var model = list.Where(x => x.PictureId == Convert.ToInt32(item.PictureId)).FirstOrDefault();

                        UpdateDeleteSyncResult(model);

                    }
                }



            }
            catch (Exception ex)
            {
                string error = ex.Message;
                CommonMethods.LogError(error, "Inspection_Item_Pictures.Sync()");
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Deletes one local row by mPictureId in its own connection and transaction; errors are
        /// logged and not passed on.
        /// </summary>
        public void UpdateDeleteSyncResult(Inspection_Item_PicturesModel model)
        {

            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    using (var transaction = connection.BeginTransaction())
                    {
                        string com = null;

                        var parmsList = new List<SQLiteParameter>();

                        {
                            // The trailing SELECT echoes the key back into the model, so
                            // mPictureId keeps its value after the delete.
                            com = @"Delete From
                                                            Inspection_Item_Pictures
                                                              
                                                         WHERE mPictureId = @mPictureId;

                                                        SELECT @mPictureId";
                        }

                        parmsList.Add(new SQLiteParameter("@mPictureId", model.mPictureId));

                        var parms = parmsList.ToArray();
                        command.CommandText = com;

                        if (parms == null || parms.Length == 0)
                        {
                            model.mPictureId = Convert.ToInt32(command.ExecuteScalar());
                        }
                        else
                        {
                            command.Parameters.AddRange(parms);
                            model.mPictureId = Convert.ToInt32(command.ExecuteScalar());
                        }

                        // Commits the single delete.
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "InspectionItemPictures.BulkInsert()");
                }

            }
        }

        /// <summary>
        /// Update SyncID column from mPictureId
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="mPicId"></param>
        public int UpdatePicSyncID(SQLiteConnection connection, int mPicId)
        {
            // Returns the rows changed (0 when SyncId was already set or the key is absent, 1 when
            // copied), or -1 on any error, which is not logged.
            int r = 0;
            try
            {
                // Runs on the caller's connection with a transaction of its own.
                using (var command = new SQLiteCommand(connection))
                using (var transaction = connection.BeginTransaction())
                {
                    var parmsList = new List<SQLiteParameter>();
                    parmsList.Add(new SQLiteParameter("@mPicId", mPicId));
                    var parms = parmsList.ToArray();

                    // Only rows whose SyncId is null or empty are touched, so an existing SyncId
                    // is kept. Example: a new row with key 42 and no SyncId gets SyncId 42.
                    command.CommandText = @"Update
                                                            Inspection_Item_Pictures
                                                                Set
                                                            SyncId = @mPicId
                                                           
                                                            where (SyncId IS NULL OR SyncId = '') and mPictureId = @mPicId;";
                    

                    if (parms == null || parms.Length == 0)
                    {
                        r = command.ExecuteNonQuery();
                    }
                    else
                    {
                        command.Parameters.AddRange(parms);
                        r = command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }
            catch (Exception)
            {
                r = -1;
            }

            return r;
        }

        /// <summary>
        /// Counts synced, non-deleted pictures flagged DownloadFailed = 1 that still have neither a
        /// BLOB nor an existing local file; COALESCE reads a null flag as 0.
        /// </summary>
        public int GetFailedImageDownloadCount()
        {
            try
            {
                var parms = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable(@"
            SELECT itemImageBinary, LocalImagePath, DownloadFailed
            FROM Inspection_Item_Pictures
            WHERE PictureId IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 1
              AND IsDeleted IS NULL", parms);

                int count = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    string localImagePath = dt.Rows[i]["LocalImagePath"] != DBNull.Value ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalFile = CommonMethods.LocalImageExists(localImagePath);
                    // A failed row whose image has since appeared locally is not counted.
                    if (!hasBinary && !hasLocalFile) count++;
                }
                return count;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetFailedImageDownloadCount");
                // Errors are logged and reported as 0.
                return 0;
            }
        }

        /// <summary>
        /// Get pictures that need image download but haven't been attempted yet.
        /// </summary>
        public List<IxsaVo.Model.Inspection_Item_PicturesModel> GetPendingImageDownloads()
        {
            // Rows qualify when they have a server id, are not flagged as failed, are not deleted
            // and have a thumbnail or picture path to download from.
            var list = new List<IxsaVo.Model.Inspection_Item_PicturesModel>();
            try
            {
                var parms = new SQLiteParameter[] { };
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
              AND IsDeleted IS NULL", parms);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinaryImage = dt.Rows[i]["itemImageBinary"] != DBNull.Value;
                    string localImagePath = dt.Rows[i]["LocalImagePath"] != DBNull.Value ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalImage = CommonMethods.LocalImageExists(localImagePath);

                    // skip download for images already available locally
                    if (hasBinaryImage || hasLocalImage) continue;

                    // Only the ids and paths are filled; image data and the other fields stay at
                    // their defaults.
                    var pic = new IxsaVo.Model.Inspection_Item_PicturesModel();
                    if (dt.Rows[i]["PictureId"] != DBNull.Value) pic.PictureId = Convert.ToInt32(dt.Rows[i]["PictureId"]);
                    if (dt.Rows[i]["ItemId"] != DBNull.Value) pic.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    if (dt.Rows[i]["mPictureId"] != DBNull.Value) pic.mPictureId = Convert.ToInt32(dt.Rows[i]["mPictureId"]);
                    if (dt.Rows[i]["mItemId"] != DBNull.Value) pic.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value) pic.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value) pic.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    // The local path is carried over even though no file was found for it.
                    pic.LocalImagePath = localImagePath;
                    list.Add(pic);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the pictures gathered so far are returned.
                CommonMethods.LogError(ex.Message, "Inspection_Item_Pictures.GetPendingImageDownloads");
            }
            return list;
        }

        /// <summary>
        /// Starts as Unknown and is set only by Sync's catch blocks; a successful Sync leaves the
        /// previous value in place.
        /// </summary>
        public ConnectionIssueType LastConnectionError { get; private set; } = ConnectionIssueType.Unknown;

        /// <summary>
        /// Treats the network as reachable when a read stream to a fixed address opens; any
        /// exception, including a timeout, gives false. The response body is not read.
        /// </summary>
        private bool IsInternetAvailable()
        {
            try
            {
                using (var client = new System.Net.WebClient())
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
        /// Chooses a title, message and suggestion for the issue type; any value other than the
        /// three named ones falls to a generic sync failure text.
        /// </summary>
        private void ShowConnectionMessage(ConnectionIssueType issueType)
        {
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

            // When the first open form reports InvokeRequired, the box is shown through that
            // form's Invoke so it runs on the form's thread; otherwise it is shown directly on the
            // current thread.
            if (System.Windows.Forms.Application.OpenForms.Count > 0 &&
                System.Windows.Forms.Application.OpenForms[0].InvokeRequired)
            {
                System.Windows.Forms.Application.OpenForms[0].Invoke(
                    new Action(() => ShowMessageBox(title, message, suggestion)));
            }
            else
            {
                ShowMessageBox(title, message, suggestion);
            }
        }

        /// <summary>
        /// Joins the message and suggestion with a blank line and shows them in a warning box with
        /// a single OK button; the call blocks until the box is closed.
        /// </summary>
        private void ShowMessageBox(string title, string message, string suggestion)
        {
            string fullMessage = "⚠  " + message + "\n\n💡 " + suggestion;
            System.Windows.Forms.MessageBox.Show(
                fullMessage,
                title,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning);
        }

    }

}
