/*
 * Stores corrective-action photos in the local SQLite table Corrective_Actions_Pictures and moves
 * them to and from the server. Each row has a local id (mcar_pic_ID) and a server id (car_pic_ID).
 * Rows with no server id, or with IsUpdated = 1, are read back as unsynced, turned into request
 * models and posted as JSON. The returned SyncResult list is then written back, which stores the
 * server id and paths and clears the pending flags. A second path pushes rows straight to the
 * server database through stored procedures and the image API. Separate queries find rows whose
 * image still has to be downloaded or whose download failed, and bulk inserts load server rows
 * with progress reported to MainForm.
 */
using IxsaVo.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using System.Data.SqlClient;
using System.Reflection;
using Newtonsoft.Json;
using Image = System.Drawing.Image;
using System.Dynamic;
using RestSharp;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no state between calls apart from the fields below; every method opens its own SQLite
    /// or SQL Server connection, or uses the one passed in.
    /// </summary>
    public class Corrective_Actions_Pictures
    {
        Corrective_Actions _corActions = new Corrective_Actions();

        /// <summary>
        /// Entity name put on every SyncResult built by SaveCorrectiveActionsPicForMobile,
        /// including the single error result added when that method fails.
        /// </summary>
        private const string ENTITY_CORRECTIVE_ACTION_PICTURE = "CORRECTIVE_ACTIONS_PICTURES";
        /// <summary>
        /// Saves only the pictures flagged isCUPic, in one transaction, and returns the same list
        /// instance with local ids, paths and flags updated in memory. Items with mcar_pic_ID &lt;=
        /// 0 are inserted and the rest are updated. After each save the local image path is
        /// normalised using the ids now known, and SyncId is filled from the local id.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> AddUpdateCorrectiveActionPicturesSqlite(List<Corrective_Actions_PicturesModel> correctiveActionpiclist)
        {
            using (var connection = Connections.GetSqliteConnection())
            {
                var originalStates = correctiveActionpiclist.Select(x => new { Item = x, x.mcar_pic_ID, x.isCUPic }).ToList();
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (var transaction = connection.BeginTransaction())
                        {
                            var query = default(string);
                            foreach (Corrective_Actions_PicturesModel correctiveActionPictureModel in correctiveActionpiclist)
                            {
                                // Items without isCUPic are skipped entirely, so neither their
                                // database rows nor their model fields change here.
                                if (correctiveActionPictureModel.isCUPic)
                                {
                                    var parameterList = new List<SQLiteParameter>();
                                    // All four audit fields are set for both branches, but the
                                    // UPDATE writes only ModifiedOn and ModifiedBy, so an existing
                                    // row keeps its stored creation data even though the model now
                                    // shows the current time and user.
                                    correctiveActionPictureModel.CreatedBy = GetLoginParameter.UserId;
                                    correctiveActionPictureModel.ModifiedBy = GetLoginParameter.UserId;
                                    correctiveActionPictureModel.CreatedOn = DateTime.Now;
                                    correctiveActionPictureModel.ModifiedOn = DateTime.Now;

                                    // A local id of zero or less means the row does not exist yet.
                                    // For example, an item with mcar_pic_ID = 0 is inserted and
                                    // receives the rowid SQLite assigns, while mcar_pic_ID = 12
                                    // updates row 12.
                                    if (correctiveActionPictureModel.mcar_pic_ID <= 0)//For new itemrecord
                                    {
                                        // The trailing SELECT last_insert_rowid() makes
                                        // ExecuteScalar return the new local id, which is written
                                        // back into the model before the path step needs it.
                                        query = @"INSERT INTO Corrective_Actions_Pictures
                                                            (car_pic_ID, carID, mcarID, PictureName, PicturePath, ThumbnailPath, LocalImagePath,carImageBinary,
                                                             ModifiedOn, ModifiedBy, CreatedOn, CreatedBy)
                                                 VALUES(@car_pic_ID, @carID, @mcarID, @PictureName, @PicturePath, @ThumbnailPath, @LocalImagePath,@carImageBinary,
                                                        @ModifiedOn, @ModifiedBy, @CreatedOn, @CreatedBy);

                                                    SELECT last_insert_rowid();";

                                        parameterList.Add(new SQLiteParameter("@CreatedOn", correctiveActionPictureModel.CreatedOn));
                                        parameterList.Add(new SQLiteParameter("@CreatedBy", correctiveActionPictureModel.CreatedBy));
                                        parameterList.Add(new SQLiteParameter("@ModifiedOn", correctiveActionPictureModel.ModifiedOn));
                                        parameterList.Add(new SQLiteParameter("@ModifiedBy", correctiveActionPictureModel.ModifiedBy));
                                    }
                                    else //For existing record
                                    {
                                        // IsUpdated = 1 puts an already-synced row back into the
                                        // unsynced set read by GetUnSynCorrectiveActionPic. The
                                        // trailing SELECT returns the id that was passed in, so
                                        // ExecuteScalar leaves mcar_pic_ID unchanged.
                                        query = @"UPDATE Corrective_Actions_Pictures
                                                     SET car_pic_ID = @car_pic_ID,
                                                         carID = @carID,
                                                         mcarID = @mcarID,
                                                         PictureName = @PictureName,
                                                         PicturePath = @PicturePath,
                                                         ThumbnailPath = @ThumbnailPath,
                                                         LocalImagePath = @LocalImagePath,
                                                         ModifiedOn = @ModifiedOn,
                                                         ModifiedBy = @ModifiedBy,
                                                         carImageBinary = @carImageBinary,
                                                         IsUpdated = 1
                                                   WHERE mcar_pic_ID = @mcar_pic_ID;

                                                  SELECT @mcar_pic_ID";
                                        parameterList.Add(new SQLiteParameter("@ModifiedOn", correctiveActionPictureModel.ModifiedOn));
                                        parameterList.Add(new SQLiteParameter("@ModifiedBy", correctiveActionPictureModel.ModifiedBy));
                                        parameterList.Add(new SQLiteParameter("@mcar_pic_ID", correctiveActionPictureModel.mcar_pic_ID));
                                    }
                                    // These parameters are shared by both branches. carImageBinary
                                    // is written as given, so a null byte array stores NULL.
                                    parameterList.Add(new SQLiteParameter("@car_pic_ID", correctiveActionPictureModel.car_pic_ID));
                                    parameterList.Add(new SQLiteParameter("@carID", correctiveActionPictureModel.carID));
                                    parameterList.Add(new SQLiteParameter("@mcarID", correctiveActionPictureModel.mcarID));
                                    parameterList.Add(new SQLiteParameter("@PictureName", correctiveActionPictureModel.PictureName));
                                    parameterList.Add(new SQLiteParameter("@PicturePath", correctiveActionPictureModel.PicturePath));
                                    parameterList.Add(new SQLiteParameter("@ThumbnailPath", correctiveActionPictureModel.ThumbnailPath));
                                    parameterList.Add(new SQLiteParameter("@carImageBinary", correctiveActionPictureModel.carImageBinary));
                                    parameterList.Add(new SQLiteParameter("@LocalImagePath", correctiveActionPictureModel.LocalImagePath));

                                    var parameters = parameterList.ToArray();
                                    command.CommandText = query;
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        correctiveActionPictureModel.mcar_pic_ID = Convert.ToInt32(command.ExecuteScalar());
                                    }
                                    else
                                    {
                                        // The scalar result becomes the model's local id: the new
                                        // rowid after an insert, or the same id after an update.
                                        command.Parameters.AddRange(parameters);
                                        correctiveActionPictureModel.mcar_pic_ID = Convert.ToInt32(command.ExecuteScalar());
                                    }
                                    // The normalised path depends on car_pic_ID and mcar_pic_ID,
                                    // so it can only be computed after the insert has produced the
                                    // local id.
                                    if (!string.IsNullOrWhiteSpace(correctiveActionPictureModel.LocalImagePath))
                                    {
                                        var newLocalImagePath = CommonMethods.NormalizeCorrectiveActionImageLocalPath(
                                            correctiveActionPictureModel.LocalImagePath,
                                            correctiveActionPictureModel.car_pic_ID,
                                            correctiveActionPictureModel.mcar_pic_ID);
                                        // When normalisation returns an empty result, the path
                                        // fields stay exactly as first saved.
                                        if (!string.IsNullOrWhiteSpace(newLocalImagePath))
                                        {
                                            // LocalImagePath, PicturePath and ThumbnailPath all
                                            // point at the same local file, and PictureName
                                            // becomes that file's name, for example "x.jpg" for a
                                            // path ending in "\x.jpg".
                                            correctiveActionPictureModel.LocalImagePath = newLocalImagePath;
                                            correctiveActionPictureModel.PicturePath = newLocalImagePath;
                                            correctiveActionPictureModel.ThumbnailPath = newLocalImagePath;
                                            correctiveActionPictureModel.PictureName = Path.GetFileName(newLocalImagePath);

                                            // The parameters of the main statement are removed so
                                            // that the second UPDATE binds only its own five
                                            // values.
                                            command.Parameters.Clear();
                                            command.CommandText = @"
                                                                    UPDATE Corrective_Actions_Pictures
                                                                       SET LocalImagePath = @LocalImagePath,
                                                                           PicturePath = @PicturePath,
                                                                           ThumbnailPath = @ThumbnailPath,
                                                                           PictureName = @PictureName
                                                                     WHERE mcar_pic_ID = @mcar_pic_ID";
                                            command.Parameters.Add(new SQLiteParameter("@LocalImagePath", correctiveActionPictureModel.LocalImagePath));
                                            command.Parameters.Add(new SQLiteParameter("@PicturePath", correctiveActionPictureModel.PicturePath));
                                            command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", correctiveActionPictureModel.ThumbnailPath));
                                            command.Parameters.Add(new SQLiteParameter("@PictureName", correctiveActionPictureModel.PictureName));
                                            command.Parameters.Add(new SQLiteParameter("@mcar_pic_ID", correctiveActionPictureModel.mcar_pic_ID));
                                            command.ExecuteNonQuery();
                                        }
                                    }

                                    // The flag is cleared in memory only, so saving the same list
                                    // again does not write these items twice.
                                    correctiveActionPictureModel.isCUPic = false;
                                    // Copies the local id into SyncId when SyncId is still empty;
                                    // see UpdateCorAPicSyncID.
                                    UpdateCorAPicSyncID(connection, correctiveActionPictureModel.mcar_pic_ID);
                                }
                            }
                            // Commit happens once after the whole loop. If any item throws, the
                            // transaction is disposed uncommitted and rolled back, and no row from
                            // this call remains.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged. Because the database was rolled back, each item's local
                    // id and isCUPic flag are restored; other in-memory changes remain.
                    CommonMethods.LogError(ex.Message, "CorrecriveActionPictures.BulkInsert()");
                    foreach (var originalState in originalStates)
                    {
                        originalState.Item.mcar_pic_ID = originalState.mcar_pic_ID;
                        originalState.Item.isCUPic = originalState.isCUPic;
                    }
                }
                finally
                {

                }
            }

            // Returns the caller's list instance rather than a copy, so the caller sees the
            // assigned ids and paths.
            return correctiveActionpiclist;
        }

        /// <summary>
        /// Sets SyncId to the local id for one row and returns the number of rows changed. The
        /// result is 1 when SyncId was empty, 0 when it was already set or the row is missing, and
        /// -1 on any exception, which is not logged.
        /// </summary>
        public int UpdateCorAPicSyncID(SQLiteConnection connection, int mCAPicId)
        {
            var returnValue = 0;
            try
            {
                using (var command = new SQLiteCommand(connection))
                {
                    using (var transaction = connection.BeginTransaction())
                    {
                        var parameterList = new List<SQLiteParameter>();
                        parameterList.Add(new SQLiteParameter("@mCAPicId", mCAPicId));
                        var parameters = parameterList.ToArray();
                        // SyncId is written only when it is NULL or an empty string, so an id
                        // already stored there is never overwritten.
                        command.CommandText = @"Update
                                                            Corrective_Actions_Pictures
                                                                Set
                                                            SyncId = @mCAPicId
                                                           
                                                            where (SyncId IS NULL OR SyncId = '') and mcar_pic_ID = @mCAPicId;";
                        if (parameters == null || parameters.Length == 0)
                        {
                            returnValue = command.ExecuteNonQuery();
                        }
                        else
                        {
                            command.Parameters.AddRange(parameters);
                            returnValue = command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = -1;
            }
            finally
            {
            }

            return returnValue;
        }
        /// <summary>
        /// Loads server rows into the local table in one transaction and reports progress for each
        /// item to the main window. Returns the row count of the last insert (1, or 0 for an empty
        /// list) rather than a total, or -1 after a logged failure.
        /// </summary>
        public int BulkInsertCorrectiveActionsPicturesSqlite(List<Corrective_Actions_PicturesModel> correctiveActionsPictureslist)
        {
            var recordCount = 0;
            // Both corrective-action counts are read once before the loop and passed unchanged to
            // every progress call.
            int unSycnCount = Corrective_Actions.GetCorActionsUnSyncCount();
            int totalCAcount = Corrective_Actions.GetCorActionsCout();
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (var transaction = connection.BeginTransaction())
                        {
                            // carID is bound to both carID and mcarID, and car_pic_ID to both
                            // car_pic_ID and mcar_pic_ID, so downloaded rows get local ids equal
                            // to their server ids. A server picture 57 becomes local row 57.
                            var query = @"INSERT INTO Corrective_Actions_Pictures
                                                (carID,mcarID ,car_pic_ID,mcar_pic_ID ,PictureName ,PicturePath , ThumbnailPath,carImageBinary
                                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId
                                                )
                                                VALUES
                                                (@carID,@carID ,@car_pic_ID,@car_pic_ID , @PictureName ,@PicturePath ,@ThumbnailPath,@carImageBinary
                                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";

                            int count = 0;
                            foreach (Corrective_Actions_PicturesModel correctiveActionPicturesRequestModel in correctiveActionsPictureslist)
                            {
                                // count++ passes the value before the increment, so a list of 3
                                // reports 0, 1 and 2 against a total of 3.
                                MainForm.SycnCorActionCountLabel(unSycnCount, totalCAcount, count++, correctiveActionsPictureslist.Count, 0);

                                if (!string.IsNullOrEmpty(correctiveActionPicturesRequestModel.ThumbnailPath))
                                {
                                }

                                var parameterList = new List<SQLiteParameter>();
                                parameterList.Add(new SQLiteParameter("@carID", correctiveActionPicturesRequestModel.carID));
                                parameterList.Add(new SQLiteParameter("@car_pic_ID", correctiveActionPicturesRequestModel.car_pic_ID));
                                parameterList.Add(new SQLiteParameter("@PictureName", correctiveActionPicturesRequestModel.PictureName));
                                parameterList.Add(new SQLiteParameter("@PicturePath", correctiveActionPicturesRequestModel.PicturePath));
                                parameterList.Add(new SQLiteParameter("@CreatedOn", correctiveActionPicturesRequestModel.CreatedOn));
                                parameterList.Add(new SQLiteParameter("@ModifiedOn", correctiveActionPicturesRequestModel.ModifiedOn));
                                parameterList.Add(new SQLiteParameter("@CreatedBy", correctiveActionPicturesRequestModel.CreatedBy));
                                parameterList.Add(new SQLiteParameter("@ModifiedBy", correctiveActionPicturesRequestModel.ModifiedBy));
                                parameterList.Add(new SQLiteParameter("@ThumbnailPath", correctiveActionPicturesRequestModel.ThumbnailPath));
                                parameterList.Add(new SQLiteParameter("@SyncId", correctiveActionPicturesRequestModel.SyncId));
                                // A null ImageBase64 stores NULL. A string that is not valid
                                // base64 throws FormatException, which rolls back the whole batch
                                // and makes the method return -1.
                                parameterList.Add(new SQLiteParameter("@carImageBinary", correctiveActionPicturesRequestModel.ImageBase64 != null ? Convert.FromBase64String(correctiveActionPicturesRequestModel.ImageBase64) : null));

                                var parameters = parameterList.ToArray();
                                command.CommandText = query;
                                if (parameters == null || parameters.Length == 0)
                                {
                                    recordCount = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(parameters);
                                    // Each call overwrites recordCount, so it ends as the last
                                    // insert's result.
                                    recordCount = command.ExecuteNonQuery();
                                }
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // -1 marks failure. The transaction was not committed, so no rows from this
                    // call were kept.
                    recordCount = -1;
                    CommonMethods.LogError(ex.Message, "Client.BulkInsert()");
                }
                finally
                {
                }
            }
            return recordCount;
        }


        /// <summary>
        /// Same insert as the overload above, but it runs on a connection and transaction owned by
        /// the caller. It never commits, never reports progress, and rethrows errors so the caller
        /// can roll back its wider transaction.
        /// </summary>
        public int BulkInsertCorrectiveActionsPicturesSqlite(List<Corrective_Actions_PicturesModel> correctiveActionsPictureslist, SQLiteConnection connection , SQLiteTransaction transaction)
        {
            var recordCount = 0;
            try
            {
                using (var command = new SQLiteCommand(connection))
                {
                    //the command runs inside the transaction opened by the caller
                    command.Transaction = transaction;
                    var query = @"INSERT INTO Corrective_Actions_Pictures
                                (carID,mcarID ,car_pic_ID,mcar_pic_ID ,PictureName ,PicturePath , ThumbnailPath,carImageBinary
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                VALUES
                                (@carID,@carID ,@car_pic_ID,@car_pic_ID , @PictureName ,@PicturePath ,@ThumbnailPath,@carImageBinary
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                    foreach (Corrective_Actions_PicturesModel correctiveActionPicturesRequestModel in correctiveActionsPictureslist)
                    {
                        // Rows with an empty or whitespace PicturePath are not inserted. If every
                        // row is skipped, the method returns 0.
                        if (!string.IsNullOrWhiteSpace(correctiveActionPicturesRequestModel.PicturePath))
                        {
                            // Parameters are cleared on every pass, so each insert binds exactly
                            // one picture's values.
                            command.Parameters.Clear();
                            command.CommandText = query;
                            command.Parameters.Add(new SQLiteParameter("@carID", correctiveActionPicturesRequestModel.carID));
                            command.Parameters.Add(new SQLiteParameter("@car_pic_ID", correctiveActionPicturesRequestModel.car_pic_ID));
                            command.Parameters.Add(new SQLiteParameter("@PictureName", correctiveActionPicturesRequestModel.PictureName));
                            command.Parameters.Add(new SQLiteParameter("@PicturePath", correctiveActionPicturesRequestModel.PicturePath));
                            command.Parameters.Add(new SQLiteParameter("@CreatedOn", correctiveActionPicturesRequestModel.CreatedOn));
                            command.Parameters.Add(new SQLiteParameter("@ModifiedOn", correctiveActionPicturesRequestModel.ModifiedOn));
                            command.Parameters.Add(new SQLiteParameter("@CreatedBy", correctiveActionPicturesRequestModel.CreatedBy));
                            command.Parameters.Add(new SQLiteParameter("@ModifiedBy", correctiveActionPicturesRequestModel.ModifiedBy));
                            command.Parameters.Add(new SQLiteParameter("@ThumbnailPath", correctiveActionPicturesRequestModel.ThumbnailPath));
                            command.Parameters.Add(new SQLiteParameter("@SyncId", correctiveActionPicturesRequestModel.SyncId));
                            command.Parameters.Add(new SQLiteParameter("@carImageBinary", correctiveActionPicturesRequestModel.ImageBase64 != null ? Convert.FromBase64String(correctiveActionPicturesRequestModel.ImageBase64) : null) );
                            recordCount = command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                recordCount = -1;
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.BulkInsert(Transaction)");
                // Rethrows after logging; the -1 assigned above is never returned to the caller.
                throw;
            }
            return recordCount;
        }
        /// <summary>
        /// Deletes every local picture row, synced or not, with no filter.
        /// </summary>
        public int DeleteCorrectiveActionsPicturesToSqlite()
        {
            var parameters = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Corrective_Actions_Pictures", parameters);
        }
        /// <summary>
        /// Counts rows whose IsDeleted is NULL. Returns 0 both for an empty table and when the
        /// query throws, because the exception is swallowed.
        /// </summary>
        public static int GetCorActionsPicCout()
        {
            int returnVal = 0;
            try
            {
                var parameters = new SQLiteParameter[0];
                var cnt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Corrective_Actions_Pictures
                                                                                          Where IsDeleted IS NULL", parameters);
                if (cnt.Rows.Count > 0)
                {
                    returnVal = Convert.ToInt32(cnt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception ex)
            {

            }
            return returnVal;
        }
        /// <summary>
        /// Returns the count from the query below, or 0 when the query fails, because the exception
        /// is swallowed.
        /// </summary>
        public static int GetCorActionsPicUnSyncCount()
        {
            int returnVal = 0;
            try
            {
                var parameters = new SQLiteParameter[0];
                // Counts rows that have a server id and have either IsUpdated NULL or IsDeleted
                // NULL.
                var cnt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Corrective_Actions_Pictures
                                                                           Where car_pic_ID IS NOT NULL  AND (IsUpdated IS NULL OR IsDeleted IS NULL)", parameters);
                if (cnt.Rows.Count > 0)
                {
                    returnVal = Convert.ToInt32(cnt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception ex)
            {

            }
            return returnVal;
        }
        /// <summary>
        /// Reads every picture that has no server id yet or is flagged IsUpdated = 1 and maps each
        /// row to a model ready for ConvertToRequest.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetUnSynCorrectiveActionPic()
        {
            var picturesmodelList = new List<Corrective_Actions_PicturesModel>();
            try
            {
                var parameters = new SQLiteParameter[0];
                // car_pic_ID IS NULL selects pictures never sent. IsUpdated = 1 selects pictures
                // edited after a sync; UpdateCorrectiveActionsPicSyncResultSqlite resets it.
                var dataTable = DALSQLite.GetDataTable(@"SELECT
                                                                mcar_pic_ID ,car_pic_ID ,carID , mcarID , PictureName , PicturePath , ThumbnailPath
                                                                ,carImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy
                                                                FROM Corrective_Actions_Pictures
                                                                Where car_pic_ID IS NULL OR IsUpdated =1;", parameters);
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var picturesmodel = new Corrective_Actions_PicturesModel();

                    // A missing server id becomes 0. ConvertToRequest and
                    // SaveCorrectiveActionsPicForMobile both treat 0 as "create on the server".
                    if (dataTable.Rows[i]["car_pic_ID"] != DBNull.Value)
                    {
                        picturesmodel.car_pic_ID = Convert.ToInt32(dataTable.Rows[i]["car_pic_ID"]);
                    }
                    else
                    {
                        picturesmodel.car_pic_ID = 0;
                    }

                    picturesmodel.mcar_pic_ID = Convert.ToInt32(dataTable.Rows[i]["mcar_pic_ID"]);
                    if (dataTable.Rows[i]["carID"] != DBNull.Value)
                    {
                        picturesmodel.carID = Convert.ToInt32(dataTable.Rows[i]["carID"]);
                    }
                    picturesmodel.mcarID = Convert.ToInt32(dataTable.Rows[i]["mcarID"]);
                    if (dataTable.Rows[i]["PictureName"] != DBNull.Value)
                    {
                        picturesmodel.PictureName = dataTable.Rows[i]["PictureName"].ToString();
                    }
                    if (dataTable.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        picturesmodel.PicturePath = dataTable.Rows[i]["PicturePath"].ToString();
                    }
                    if (dataTable.Rows[i]["ThumbnailPath"] != DBNull.Value)
                    {
                        picturesmodel.ThumbnailPath = dataTable.Rows[i]["ThumbnailPath"].ToString();
                    }
                    if (dataTable.Rows[i]["LocalImagePath"] != DBNull.Value)
                    {
                        picturesmodel.LocalImagePath = dataTable.Rows[i]["LocalImagePath"].ToString();
                    }
                    // The stored BLOB takes priority. Only when it is NULL is the file at
                    // LocalImagePath read and base64-encoded.
                    if (dataTable.Rows[i]["carImageBinary"] != DBNull.Value)
                    {
                        picturesmodel.ImageBase64 = Convert.ToBase64String((byte[])dataTable.Rows[i]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(picturesmodel.LocalImagePath))
                    {
                        picturesmodel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(picturesmodel.LocalImagePath);
                    }
                    // A NULL CreatedOn or ModifiedOn makes Convert.ToDateTime throw. That ends the
                    // loop, and the rows mapped so far are returned.
                    picturesmodel.CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]);
                    picturesmodel.ModifiedOn = Convert.ToDateTime(dataTable.Rows[i]["ModifiedOn"]);
                    picturesmodel.CreatedBy = dataTable.Rows[i]["CreatedBy"].ToString();
                    picturesmodel.ModifiedBy = dataTable.Rows[i]["ModifiedBy"].ToString();

                    picturesmodelList.Add(picturesmodel);
                }
            }
            catch (Exception ex)
            { }
            // Any exception is swallowed here without logging, so a failure shows up only as a
            // shorter or empty list.
            return picturesmodelList;
        }
        /// <summary>
        /// Same selection and mapping as the overload above, limited to pictures whose corrective
        /// action belongs to the local item id given. Errors are logged, and the rows read before
        /// the failure are returned.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetUnSynCorrectiveActionPic(int itemid)
        {
            var picturesmodelList = new List<Corrective_Actions_PicturesModel>();
            try
            {
                var sqlparameters = new[]{
                                    new SQLiteParameter("@itemid", itemid)
                                };
                // The subquery turns the item id into the local corrective-action ids (mcarID)
                // under it. An item with no corrective actions gives an empty list.
                var dataTable = DALSQLite.GetDataTable(@"
            SELECT
                mcar_pic_ID,
                car_pic_ID,
                carID,
                mcarID,
                PictureName,
                PicturePath,
                ThumbnailPath,
                carImageBinary,
                LocalImagePath,
                CreatedOn,
                ModifiedOn,
                CreatedBy,
                ModifiedBy
            FROM Corrective_Actions_Pictures
            WHERE mcarID IN
                (
                    SELECT mcarID
                    FROM Corrective_Actions
                    WHERE mItemID = @itemid
                )
              AND (car_pic_ID IS NULL OR IsUpdated = 1)", sqlparameters);
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var picturesmodel = new Corrective_Actions_PicturesModel();

                    if (dataTable.Rows[i]["car_pic_ID"] != DBNull.Value) picturesmodel.car_pic_ID = Convert.ToInt32(dataTable.Rows[i]["car_pic_ID"]);
                    else picturesmodel.car_pic_ID = 0;

                    picturesmodel.mcar_pic_ID = Convert.ToInt32(dataTable.Rows[i]["mcar_pic_ID"]);
                    if (dataTable.Rows[i]["carID"] != DBNull.Value) picturesmodel.carID = Convert.ToInt32(dataTable.Rows[i]["carID"]);
                    picturesmodel.mcarID = Convert.ToInt32(dataTable.Rows[i]["mcarID"]);
                    if (dataTable.Rows[i]["PictureName"] != DBNull.Value) picturesmodel.PictureName = dataTable.Rows[i]["PictureName"].ToString();
                    if (dataTable.Rows[i]["PicturePath"] != DBNull.Value) picturesmodel.PicturePath = dataTable.Rows[i]["PicturePath"].ToString();
                    if (dataTable.Rows[i]["ThumbnailPath"] != DBNull.Value) picturesmodel.ThumbnailPath = dataTable.Rows[i]["ThumbnailPath"].ToString();
                    if (dataTable.Rows[i]["LocalImagePath"] != DBNull.Value) picturesmodel.LocalImagePath = dataTable.Rows[i]["LocalImagePath"].ToString();
                    if (dataTable.Rows[i]["carImageBinary"] != DBNull.Value)
                    {
                        picturesmodel.ImageBase64 = Convert.ToBase64String((byte[])dataTable.Rows[i]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(picturesmodel.LocalImagePath))
                    {
                        picturesmodel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(picturesmodel.LocalImagePath);
                    }
                    picturesmodel.CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]);
                    picturesmodel.ModifiedOn = Convert.ToDateTime(dataTable.Rows[i]["ModifiedOn"]);
                    picturesmodel.CreatedBy = dataTable.Rows[i]["CreatedBy"].ToString();
                    picturesmodel.ModifiedBy = dataTable.Rows[i]["ModifiedBy"].ToString();

                    picturesmodelList.Add(picturesmodel);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetUnSynCorrectiveActionPic(itemid)");
            }
            return picturesmodelList;
        }

        /// <summary>
        /// Writes pictures straight into the server database through stored procedures, uploading
        /// image data through ImageApi. Returns one SyncResult per picture processed, with SyncId
        /// set to the local id and EntityId set to the server id.
        /// </summary>
        public List<SyncResult> SaveCorrectiveActionsPicForMobile(List<Corrective_Actions_PicturesModel> correctiveActionPicList)
        {
            var syncResultList = new List<SyncResult>();
            using (var conn = Connections.GetConnection())
            {
                try
                {
                    ImageModel imageModel = new ImageModel();
                    // The same stored procedure is used for new and existing pictures; only the
                    // existing ones receive @carPicId.
                    var query = "[dbo].[usp_CreateCorrectiveActionPicture]";
                    foreach (Corrective_Actions_PicturesModel correctiveActionPictureModel in correctiveActionPicList)

                    {
                        var syncResult = new SyncResult { EntityName = ENTITY_CORRECTIVE_ACTION_PICTURE };
                        imageModel = new ImageModel();

                        // The local id travels in SyncId so the result can later be matched back
                        // to its row.
                        syncResult.SyncId = correctiveActionPictureModel.mcar_pic_ID.ToString();

                        using (var command = new SqlCommand(query, conn))
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run without a time limit.
                            command.CommandTimeout = 0;

                            // An existing server id means the image can be uploaded under that id
                            // before the procedure runs.
                            if (correctiveActionPictureModel.car_pic_ID > 0)
                            {
                                SqlParameter carPicId = new SqlParameter("@carPicId", SqlDbType.Int)
                                {
                                    Direction = ParameterDirection.Input,
                                    Value = correctiveActionPictureModel.car_pic_ID,

                                };
                                command.Parameters.Add(carPicId);
                                // The picture is renamed to its server id, for example "57", and
                                // that name is sent to the image API.
                                correctiveActionPictureModel.PictureName = correctiveActionPictureModel.car_pic_ID.ToString();

                                ImageModel iModel = new ImageModel
                                {
                                    Id = correctiveActionPictureModel.car_pic_ID.ToString(),
                                    ImageName = correctiveActionPictureModel.PictureName,
                                    ImageBase64 = correctiveActionPictureModel.ImageBase64,
                                    IsCorrectiveActionImage = true
                                };
                                // The name, URL and thumbnail URL returned by the upload supply
                                // the procedure's picture parameters.
                                imageModel = ImageApi.SaveImage(iModel);
                            }

                            SqlParameter carId = new SqlParameter("@carId", SqlDbType.Int)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPictureModel.carID
                            };
                            command.Parameters.Add(carId);

                            SqlParameter pictureName = new SqlParameter("@pictureName", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = (object)imageModel.ImageName ?? DBNull.Value
                            };
                            command.Parameters.Add(pictureName);

                            SqlParameter createdOn = new SqlParameter("@createdOn", SqlDbType.DateTime)
                            {
                                Direction = ParameterDirection.Input,
                                Value = DateTime.Now
                            };
                            command.Parameters.Add(createdOn);

                            SqlParameter createdBy = new SqlParameter("@createdby", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPictureModel.CreatedBy
                            };
                            command.Parameters.Add(createdBy);

                            SqlParameter picturePath = new SqlParameter("@picturePath", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = (object)imageModel.ImageUrl ?? DBNull.Value
                            };
                            command.Parameters.Add(picturePath);

                            SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = (object)imageModel.ThumbnailURL ?? DBNull.Value
                            };
                            command.Parameters.Add(thumbnailPath);

                            SqlParameter syncId = new SqlParameter("@syncId", SqlDbType.VarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPictureModel.mcar_pic_ID// Mobile Id need to be insert to response
                            };
                            command.Parameters.Add(syncId);

                            // The procedure returns the affected or newly created server id
                            // through this output parameter, which is cast to int below.
                            SqlParameter newRecordID = new SqlParameter("@LastInsertedRecordID", SqlDbType.Int)
                            {
                                Direction = ParameterDirection.Output
                            };
                            command.Parameters.Add(newRecordID);

                            command.ExecuteNonQuery();

                            // A NULL output value makes the cast throw, which ends the loop
                            // through the catch below.
                            syncResult.EntityId = ((int)newRecordID.Value).ToString();

                            // For a picture new to the server, the image is uploaded only now,
                            // because its server id is needed as the image name.
                            if (correctiveActionPictureModel.car_pic_ID == 0 || correctiveActionPictureModel.car_pic_ID == null)
                            {
                                correctiveActionPictureModel.PictureName = newRecordID.Value.ToString();
                                correctiveActionPictureModel.car_pic_ID = (int)newRecordID.Value;
                                // Uploads the image under the new id and stores the resulting
                                // paths on the server, reusing the same open connection.
                                UpdateCorrectiveActionPictures(conn, correctiveActionPictureModel);
                            }
                        }
                        syncResultList.Add(syncResult);
                    }
                }
                catch (Exception ex)
                {
                    // One exception stops the remaining pictures. The results collected so far are
                    // kept, and one error entry with no SyncId is added.
                    SyncResult syncResult = new SyncResult
                    {
                        EntityName = ENTITY_CORRECTIVE_ACTION_PICTURE,
                        ErrorOccured = true,
                        ErrorMessage = ex.Message
                    };
                    syncResultList.Add(syncResult);
                }
                finally
                {

                }
            }
            return syncResultList;
        }

        /// <summary>
        /// Uploads a picture's image under its server id, then stores the returned name, URL and
        /// thumbnail URL through usp_UpdateCorrectiveActionPicture. Every exception, from the
        /// upload or from the procedure, is swallowed without logging.
        /// </summary>
        public void UpdateCorrectiveActionPictures(SqlConnection conn, Corrective_Actions_PicturesModel correctiveActionPictureModel)
        {
            try
            {
                int? syncID = correctiveActionPictureModel.car_pic_ID;
                ImageModel iModel = new ImageModel();
                iModel.Id = syncID.ToString();
                iModel.ImageName = correctiveActionPictureModel.PictureName;
                iModel.ImageBase64 = correctiveActionPictureModel.ImageBase64;
                iModel.IsCorrectiveActionImage = true;
                // The upload happens before the command is built, so the image API is called even
                // when car_pic_ID is 0 or null.
                ImageModel imageModel = ImageApi.SaveImage(iModel);

                using (var command = new SqlCommand("[dbo].[usp_UpdateCorrectiveActionPicture]", conn))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandTimeout = 0;

                    syncID = correctiveActionPictureModel.car_pic_ID;
                    // @carPicId is sent only for a positive server id; a null or 0 id leaves the
                    // parameter out.
                    if (syncID > 0)
                    {
                        SqlParameter carPicId = new SqlParameter("@carPicId", SqlDbType.Int)
                        {
                            Direction = ParameterDirection.Input,
                            Value = correctiveActionPictureModel.car_pic_ID, 

                        };
                        command.Parameters.Add(carPicId);
                    }

                    SqlParameter pictureName = new SqlParameter("@pictureName", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imageModel.ImageName
                    };
                    command.Parameters.Add(pictureName);

                    SqlParameter picturePath = new SqlParameter("@picturePath", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imageModel.ImageUrl
                    };
                    command.Parameters.Add(picturePath);

                    SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imageModel.ThumbnailURL
                    };
                    command.Parameters.Add(thumbnailPath);

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Applies server sync results to the local table in one transaction. Each successful
        /// result fills the server id and paths on the row whose local id equals SyncId. Returns
        /// the row count of the last update, or -1 after a logged failure that rolls back all of
        /// them.
        /// </summary>
        public int UpdateCorrectiveActionsPicSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int returnVal = 0;
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {

                        using (var transaction = connection.BeginTransaction())
                        {
                            var query = default(string);

                            foreach (SyncResult syncResult in sycnResultlist)
                            {
                                // Failed results are skipped, so their rows stay unsynced and are
                                // picked up again next time.
                                if (!syncResult.ErrorOccured)
                                {
                                    var parameterList = new List<SQLiteParameter>();

                                    // A null EntityId converts to 0, and a non-numeric EntityId or
                                    // SyncId throws, which rolls back every update in the batch.
                                    parameterList.Add(new SQLiteParameter("@car_pic_ID", Convert.ToInt32(syncResult.EntityId)));
                                    parameterList.Add(new SQLiteParameter("@PicturePath", syncResult.ImagePath));
                                    parameterList.Add(new SQLiteParameter("@ThumbnailPath", syncResult.ImageThumbnailPath));
                                    parameterList.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncResult.SyncId)));
                                    var parameters = parameterList.ToArray();

                                    // Setting car_pic_ID and clearing IsUpdated removes the row
                                    // from the unsynced queries. Clearing carImageBinary leaves
                                    // only LocalImagePath or a later download as the image source.
                                    command.CommandText = @"Update Corrective_Actions_Pictures
                                                                                  Set
                                                                                 car_pic_ID = @car_pic_ID,
                                                                                    PicturePath = @PicturePath,
                                                                                    ThumbnailPath = @ThumbnailPath,
                                                                                    carImageBinary = NULL,
                                                                                    IsUpdated = NULL
                                                                                where mcar_pic_ID = @SyncId;";
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        returnVal = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(parameters);
                                        returnVal = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commit happens only after every result has been applied, so the
                            // local table gets either all of these updates or none of them.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    var stemp = ex.Message;
                    CommonMethods.LogError(stemp, "Corrective_Actions_Pictures.UpdateSyncResult()");
                    returnVal = -1;
                }
                finally
                {
                }
            }
            return returnVal;
        }
        /// <summary>
        /// Maps stored picture models to API request models, filling in the image data, creator
        /// ids, SyncId and server id the request needs. Reflection copies every property whose name
        /// exists on both types.
        /// </summary>
        private List<CorrectiveActionPicturesRequestModel> ConvertToRequest(List<Corrective_Actions_PicturesModel> list)
        {
            var modelList = new List<CorrectiveActionPicturesRequestModel>();
            foreach (var item in list)
            {
                // Missing base64 data is loaded from the local file first and written back into
                // the source item, which the caller still holds.
                if (string.IsNullOrWhiteSpace(item.ImageBase64) && !string.IsNullOrWhiteSpace(item.LocalImagePath))
                {
                    item.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(item.LocalImagePath);
                }

                var response = new CorrectiveActionPicturesRequestModel();
                var requestType = item.GetType();

                // Properties are matched by name only. Each model property is copied to the
                // request property with the same name, and names found on one side only are
                // ignored.
                foreach (PropertyInfo requestProperty in requestType.GetProperties())
                {
                    if (requestProperty.Name == "CreatedBy" || requestProperty.Name == "ModifiedBy")
                    {
                        var user = new UserInfo();
                        var userIDValue = requestProperty.GetValue(item, null);
                        // The request carries users as UserInfo objects. A stored "17" becomes a
                        // UserInfo with Id "17", and a null value becomes the logged-in user's id.
                        user.Id = userIDValue != null ? userIDValue.ToString() : GetLoginParameter.UserId;
                        foreach (PropertyInfo responseProperty in response.GetType().GetProperties())
                        {
                            if (responseProperty.Name == requestProperty.Name)
                            {
                                responseProperty.SetValue(response, user);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (PropertyInfo responseProperty in response.GetType().GetProperties())
                        {
                            if (responseProperty.Name == requestProperty.Name)
                            {
                                responseProperty.SetValue(response, requestProperty.GetValue(item));
                                break;
                            }
                        }
                    }
                }
                // Rows that never had SyncId set still send their local id, so the server's result
                // can be matched back to the row.
                if (string.IsNullOrWhiteSpace(response.SyncId) && item.mcar_pic_ID > 0)
                    response.SyncId = item.mcar_pic_ID.ToString();
                // A null or non-positive server id is sent as 0.
                if (item.car_pic_ID.HasValue && item.car_pic_ID.Value > 0)
                    response.car_pic_ID = item.car_pic_ID.Value;
                else
                    response.car_pic_ID = 0;
                // When there is still no base64 data after the file step, the in-memory byte array
                // is encoded instead.
                if (response.ImageBase64 == null || response.ImageBase64 == "")
                {
                    if (item.carImageBinary != null)
                    {
                        response.ImageBase64 = Convert.ToBase64String(item.carImageBinary);
                    }
                }
                modelList.Add(response);
            }
            return modelList;
        }

        /// <summary>
        /// Posts pictures to the save endpoint and stores the returned results locally. Returns the
        /// number of results received, counting failed ones too, or -1 after a logged exception.
        /// </summary>
        public int Sync(List<Corrective_Actions_PicturesModel> list)
        {
            int count = 0;
            try
            {
                var rqstList = ConvertToRequest(list);
                var dictionary = new Dictionary<string, List<CorrectiveActionPicturesRequestModel>>();
                dictionary.Add("CorrectiveActionPictures", rqstList);
                // Produces a JSON object with one key, "CorrectiveActionPictures", whose value is
                // the array of request models.
                var json = JsonConvert.SerializeObject(dictionary);
                var list1 = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_CORRECTIVE_ACTION_PICTURES, Method.POST, json);
                foreach (SyncResult item in list1)
                {
                    // Failed results are passed to Save;
                    // UpdateCorrectiveActionsPicSyncResultSqlite then skips them.
                    if (item.ErrorOccured)
                        item.Save();
                    count++;
                }
                // The return value of the local update is not checked, so a failed local write
                // still leaves this method returning the result count.
                UpdateCorrectiveActionsPicSyncResultSqlite(list1);
            }
            catch (Exception ex)
            {
                var stemp = ex.Message;
                CommonMethods.LogError(stemp, "Corrective_Actions_Pictures.Sync()");
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// Posts pictures to the delete endpoint and removes the local row for each confirmed
        /// deletion. Returns the number of successful results, or -1 after a logged exception.
        /// </summary>
        internal int DeleteSync(List<Corrective_Actions_PicturesModel> list)
        {
            int count = 0;
            try
            {
                var rqstList = ConvertToRequest(list);
                var dictionary = new Dictionary<string, List<CorrectiveActionPicturesRequestModel>>();
                dictionary.Add("CorrectiveActionPictures", rqstList);
                var json = JsonConvert.SerializeObject(dictionary);
                var list1 = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_CORRECTIVE_ACTION_PICTURES, Method.POST, json);
                foreach (var item in list1)
                {
                    if (item.ErrorOccured)
                        item.Save();
                    else
                    {
                        count++;
                        // The returned PictureId is matched against server ids in the list that
                        // was sent. When nothing matches, the null model fails inside
                        // UpdateDeleteSyncResult's try and is only logged there.
                        var causeofdelm = list.Where(x => x.car_pic_ID == Convert.ToInt32(item.PictureId)).FirstOrDefault();
                        UpdateDeleteSyncResult(causeofdelm);
                    }
                }
            }
            catch (Exception ex)
            {
                var stemp = ex.Message;
                CommonMethods.LogError(stemp, "Inspection_Item_Pictures.Sync()");
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// Deletes one local picture row by its local id in its own transaction. Failures are
        /// logged and not rethrown.
        /// </summary>
        public void UpdateDeleteSyncResult(Corrective_Actions_PicturesModel model)
        {
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {

                        using (var transaction = connection.BeginTransaction())
                        {
                            var query = default(string);
                            var parameterList = new List<SQLiteParameter>();
                            {
                                // The trailing SELECT returns the id that was passed in, so
                                // ExecuteScalar leaves the model's local id unchanged after the
                                // delete.
                                query = @"Delete From
                                                            Corrective_Actions_Pictures
                                                              
                                                         WHERE mcar_pic_ID = @mcar_pic_ID;

                                                        SELECT @mcar_pic_ID";
                                parameterList.Add(new SQLiteParameter("@mcar_pic_ID", model.mcar_pic_ID));
                            }
                            var parameters = parameterList.ToArray();
                            command.CommandText = query;
                            if (parameters == null || parameters.Length == 0)
                            {
                                model.mcar_pic_ID = Convert.ToInt32(command.ExecuteScalar());
                            }
                            else
                            {
                                command.Parameters.AddRange(parameters);
                                model.mcar_pic_ID = Convert.ToInt32(command.ExecuteScalar());
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "CorrectiveActionPictures.UpdateDeleteSyncResult()");
                }
                finally
                {
                }
            }
        }



        /// <summary>
        /// Returns pictures whose record exists but has neither a BLOB nor a local file.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetPendingImageDownloads()
        {
            var list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                // Candidates need a server id, no recorded download failure (a NULL DownloadFailed
                // counts as 0), at least one non-empty remote path, and IsDeleted NULL.
                var dt = DALSQLite.GetDataTable(@"
            SELECT
                mcar_pic_ID,
                car_pic_ID,
                mcarID,
                carID,
                ThumbnailPath,
                PicturePath,
                LocalImagePath,
                carImageBinary
            FROM Corrective_Actions_Pictures
            WHERE car_pic_ID IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 0
              AND (
                    (ThumbnailPath IS NOT NULL AND ThumbnailPath <> '')
                 OR (PicturePath IS NOT NULL AND PicturePath <> '')
              )
              AND IsDeleted IS NULL",
                    new SQLiteParameter[0]);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Whether the image is already held locally is decided in code rather than
                    // SQL, because the check needs the local file to exist as well.
                    bool hasBlob = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalFile = CommonMethods.LocalImageExists(localPath);

                    if (hasBlob || hasLocalFile) continue; // already cached

                    var m = new Corrective_Actions_PicturesModel();
                    if (dt.Rows[i]["car_pic_ID"] != DBNull.Value) m.car_pic_ID = Convert.ToInt32(dt.Rows[i]["car_pic_ID"]);
                    if (dt.Rows[i]["carID"] != DBNull.Value) m.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    if (dt.Rows[i]["mcar_pic_ID"] != DBNull.Value) m.mcar_pic_ID = Convert.ToInt32(dt.Rows[i]["mcar_pic_ID"]);
                    if (dt.Rows[i]["mcarID"] != DBNull.Value) m.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value) m.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value) m.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    // The stored local path is carried over unchanged, and is null when the column
                    // is NULL.
                    m.LocalImagePath = localPath;
                    list.Add(m);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetPendingImageDownloads");
            }
            return list;
        }

        /// <summary>
        /// Returns the count of pictures where DownloadFailed = 1 and there is still no local image data
        /// (neither BLOB nor local file). Used to show the failed-image sync indicator.
        /// </summary>
        public int GetFailedImageDownloadCount()
        {
            try
            {
                // Only rows already marked as failed are read; the loop then drops those whose
                // image has since become available.
                var dt = DALSQLite.GetDataTable(@"
            SELECT carImageBinary, LocalImagePath, DownloadFailed
            FROM Corrective_Actions_Pictures
            WHERE car_pic_ID IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 1
              AND IsDeleted IS NULL",
                    new SQLiteParameter[0]);

                int count = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBlob = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalFile = CommonMethods.LocalImageExists(localPath);
                    // A failed row counts only while it has neither a BLOB nor an existing local
                    // file, so a later successful save makes it drop out of the count.
                    if (!hasBlob && !hasLocalFile) count++;
                }
                return count;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetFailedImageDownloadCount");
            }
            // A query error returns 0, which looks the same as having no failed downloads.
            return 0;
        }

        /// <summary>
        /// Returns every picture of one local corrective action that has IsDeleted NULL, whether
        /// synced or not, with name and paths mapped column for column.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetPicturesByCarId(int mcarId)
        {
            var list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                var sqlparameters = new[] { new SQLiteParameter("@mcarId", mcarId) };
                // The filter uses the local corrective-action id (mcarID) rather than the server
                // id, so pictures of actions not yet synced are included.
                var dataTable = DALSQLite.GetDataTable(@"
                                    SELECT
                                        mcar_pic_ID,
                                        car_pic_ID,
                                        carID,
                                        mcarID,
                                        PictureName,
                                        PicturePath,
                                        ThumbnailPath,
                                        carImageBinary,
                                        LocalImagePath,
                                        CreatedOn,
                                        ModifiedOn,
                                        CreatedBy,
                                        ModifiedBy
                                    FROM Corrective_Actions_Pictures
                                    WHERE mcarID = @mcarId
                                      AND IsDeleted IS NULL",
                    sqlparameters);

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var m = new Corrective_Actions_PicturesModel();
                    if (dataTable.Rows[i]["car_pic_ID"] != DBNull.Value) m.car_pic_ID = Convert.ToInt32(dataTable.Rows[i]["car_pic_ID"]);
                    else m.car_pic_ID = 0;
                    m.mcar_pic_ID = Convert.ToInt32(dataTable.Rows[i]["mcar_pic_ID"]);
                    if (dataTable.Rows[i]["carID"] != DBNull.Value) m.carID = Convert.ToInt32(dataTable.Rows[i]["carID"]);
                    m.mcarID = Convert.ToInt32(dataTable.Rows[i]["mcarID"]);
                    if (dataTable.Rows[i]["PictureName"] != DBNull.Value) m.PictureName = dataTable.Rows[i]["PictureName"].ToString();
                    if (dataTable.Rows[i]["PicturePath"] != DBNull.Value) m.PicturePath = dataTable.Rows[i]["PicturePath"].ToString();
                    if (dataTable.Rows[i]["ThumbnailPath"] != DBNull.Value) m.ThumbnailPath = dataTable.Rows[i]["ThumbnailPath"].ToString();
                    if (dataTable.Rows[i]["LocalImagePath"] != DBNull.Value) m.LocalImagePath = dataTable.Rows[i]["LocalImagePath"].ToString();
                    // The BLOB takes priority; only when it is NULL is the file at LocalImagePath
                    // read. A picture with neither keeps ImageBase64 unset.
                    if (dataTable.Rows[i]["carImageBinary"] != DBNull.Value)
                    {
                        m.ImageBase64 = Convert.ToBase64String((byte[])dataTable.Rows[i]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(m.LocalImagePath))
                    {
                        m.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(m.LocalImagePath);
                    }
                    m.CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]);
                    m.ModifiedOn = Convert.ToDateTime(dataTable.Rows[i]["ModifiedOn"]);
                    m.CreatedBy = dataTable.Rows[i]["CreatedBy"].ToString();
                    m.ModifiedBy = dataTable.Rows[i]["ModifiedBy"].ToString();
                    list.Add(m);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetPicturesByCarId");
            }
            return list;
        }
    }
}
