/*
 * Keeps a local SQLite table of corrective action pictures in step with a SQL Server copy, moving
 * image data between the two. On the device, AddUpdateCorrectiveActionPicturesSqlite saves edited
 * pictures, assigns local ids (mcar_pic_ID) and flags updates. GetUnSynCorrectiveActionPic finds
 * rows with no server id or with that flag, ConvertToRequest and Sync post them as JSON, and
 * UpdateCorrectiveActionsPicSyncResultSqlite writes the returned server ids (car_pic_ID) and paths
 * back by matching SyncId to mcar_pic_ID. On the server, SaveCorrectiveActionsPicForMobile uploads
 * images through ImageApi and calls stored procedures. Bulk inserts load server pictures, and two
 * queries report rows whose image is still missing locally.
 */
namespace IxsaVo.DAL
{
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
    using System.Reflection;
    using Method = RestSharp.Method;

    /// <summary>
    /// One instance serves both stores, which share Corrective_Actions_PicturesModel. mcar_pic_ID
    /// is the SQLite row key and car_pic_ID the server key. A NULL car_pic_ID marks a row the
    /// server has not yet given an id, and IsUpdated = 1 marks a row edited since it was last sent.
    /// </summary>
    public class Corrective_Actions_Pictures
    {
        /// <summary>
        /// Stamped as EntityName on every SyncResult that SaveCorrectiveActionsPicForMobile builds,
        /// including the single error result its catch adds.
        /// </summary>
        const string ENTITY_CORRECTIVE_ACTION_PICTURE = "CORRECTIVE_ACTIONS_PICTURES";

        Corrective_Actions _corActions = new Corrective_Actions();
        /// <summary>
        /// Saves only the pictures whose isCUPic is true, all in one transaction, and returns the
        /// same list with ids and paths filled in. Each such model is stamped with the login user
        /// and DateTime.Now, inserted or updated, given a normalized local image path, cleared of
        /// isCUPic and given a SyncId. Models with isCUPic false pass through unchanged. A null
        /// list throws at the foreach, and that error is logged and rethrown like any other.
        /// </summary>
        public List<Model.Corrective_Actions_PicturesModel> AddUpdateCorrectiveActionPicturesSqlite(List<Model.Corrective_Actions_PicturesModel> correctiveActionpiclist)
        {
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            // Holds the insert or the update SQL. It is chosen again for each
                            // picture according to its local id.
                            string commandText = null;
                            foreach (Corrective_Actions_PicturesModel pic in correctiveActionpiclist)
                            {
                                if (pic.isCUPic == true)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    // Both stamp pairs are set on the model, but the update path
                                    // binds only ModifiedOn and ModifiedBy. An existing row
                                    // therefore keeps its stored CreatedOn and CreatedBy in
                                    // SQLite, while the returned model carries the new values.
                                    pic.CreatedBy = GetLoginParameter.UserId;
                                    pic.ModifiedBy = GetLoginParameter.UserId;
                                    pic.CreatedOn = DateTime.Now;
                                    pic.ModifiedOn = DateTime.Now;
                                    // A zero or negative local id means the row is not in SQLite
                                    // yet. The insert ends with SELECT last_insert_rowid(), so
                                    // ExecuteScalar returns the id SQLite just assigned (for
                                    // example 58), and that becomes pic.mcar_pic_ID. car_pic_ID is
                                    // stored exactly as the model holds it.
                                    if (pic.mcar_pic_ID <= 0)
                                    {
                                        commandText = @"INSERT INTO Corrective_Actions_Pictures
                                                            (car_pic_ID, carID, mcarID, PictureName, PicturePath, ThumbnailPath, LocalImagePath,carImageBinary,
                                                             ModifiedOn, ModifiedBy, CreatedOn, CreatedBy)
                                                 VALUES(@car_pic_ID, @carID, @mcarID, @PictureName, @PicturePath, @ThumbnailPath, @LocalImagePath,@carImageBinary,
                                                        @ModifiedOn, @ModifiedBy, @CreatedOn, @CreatedBy);

                                                    SELECT last_insert_rowid();";

                                        parameters.Add(new SQLiteParameter("@CreatedOn", pic.CreatedOn));
                                        parameters.Add(new SQLiteParameter("@CreatedBy", pic.CreatedBy));
                                        parameters.Add(new SQLiteParameter("@ModifiedOn", pic.ModifiedOn));
                                        parameters.Add(new SQLiteParameter("@ModifiedBy", pic.ModifiedBy));
                                    }
                                    else
                                    {
                                        // Rewrites every column of the row found by mcar_pic_ID
                                        // and sets IsUpdated = 1, so GetUnSynCorrectiveActionPic
                                        // selects the row again. The trailing SELECT returns the
                                        // bound id, so the ExecuteScalar assignment below leaves
                                        // pic.mcar_pic_ID unchanged.
                                        commandText = @"UPDATE Corrective_Actions_Pictures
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
                                        parameters.Add(new SQLiteParameter("@ModifiedOn", pic.ModifiedOn));
                                        parameters.Add(new SQLiteParameter("@ModifiedBy", pic.ModifiedBy));
                                        parameters.Add(new SQLiteParameter("@mcar_pic_ID", pic.mcar_pic_ID));
                                    }
                                    // Both statements use all eight of these parameters. The
                                    // branch above added the four audit values for an insert, or
                                    // the two modified values and the key for an update.
                                    parameters.Add(new SQLiteParameter("@car_pic_ID", pic.car_pic_ID));
                                    parameters.Add(new SQLiteParameter("@carID", pic.carID));
                                    parameters.Add(new SQLiteParameter("@mcarID", pic.mcarID));
                                    parameters.Add(new SQLiteParameter("@PictureName", pic.PictureName));
                                    parameters.Add(new SQLiteParameter("@PicturePath", pic.PicturePath));
                                    parameters.Add(new SQLiteParameter("@ThumbnailPath", pic.ThumbnailPath));
                                    parameters.Add(new SQLiteParameter("@carImageBinary", pic.carImageBinary));
                                    parameters.Add(new SQLiteParameter("@LocalImagePath", pic.LocalImagePath));

                                    SQLiteParameter[] param = parameters.ToArray();

                                    cmd.CommandText = commandText;
                                    if (param == null || param.Length == 0)
                                    {
                                        pic.mcar_pic_ID = Convert.ToInt32(cmd.ExecuteScalar());
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        // For both statements ExecuteScalar yields the value of
                                        // the trailing SELECT. That value is converted to int and
                                        // stored as the model's local id.
                                        pic.mcar_pic_ID = Convert.ToInt32(cmd.ExecuteScalar());
                                    }

                                    // Runs after the insert or update because a new row has no
                                    // mcar_pic_ID until last_insert_rowid() returns. The path is
                                    // passed to
                                    // CommonMethods.NormalizeCorrectiveActionImageLocalPath with
                                    // both ids. If the result is blank, the paths just written
                                    // stay as they are.
                                    if (!string.IsNullOrWhiteSpace(pic.LocalImagePath))
                                    {
                                        string normalizedLocalPath = CommonMethods.NormalizeCorrectiveActionImageLocalPath(pic.LocalImagePath, pic.car_pic_ID, pic.mcar_pic_ID);
                                        if (!string.IsNullOrWhiteSpace(normalizedLocalPath))
                                        {
                                            // The one normalized path replaces the local, full and
                                            // thumbnail paths. PictureName becomes its file name;
                                            // for example, a path ending in \pics\58.jpg gives
                                            // 58.jpg.
                                            pic.LocalImagePath = normalizedLocalPath;
                                            pic.PicturePath = normalizedLocalPath;
                                            pic.ThumbnailPath = normalizedLocalPath;
                                            pic.PictureName = System.IO.Path.GetFileName(normalizedLocalPath);

                                            // The command still holds the parameters of the insert
                                            // or update. They are cleared so that only the five
                                            // below are bound to this follow-up UPDATE, which
                                            // rewrites the four path columns by mcar_pic_ID.
                                            cmd.Parameters.Clear();
                                            cmd.CommandText = @"
                                                                    UPDATE Corrective_Actions_Pictures
                                                                       SET LocalImagePath = @LocalImagePath,
                                                                           PicturePath = @PicturePath,
                                                                           ThumbnailPath = @ThumbnailPath,
                                                                           PictureName = @PictureName
                                                                     WHERE mcar_pic_ID = @mcar_pic_ID";
                                            cmd.Parameters.Add(new SQLiteParameter("@LocalImagePath", pic.LocalImagePath));
                                            cmd.Parameters.Add(new SQLiteParameter("@PicturePath", pic.PicturePath));
                                            cmd.Parameters.Add(new SQLiteParameter("@ThumbnailPath", pic.ThumbnailPath));
                                            cmd.Parameters.Add(new SQLiteParameter("@PictureName", pic.PictureName));
                                            cmd.Parameters.Add(new SQLiteParameter("@mcar_pic_ID", pic.mcar_pic_ID));
                                            cmd.ExecuteNonQuery();
                                        }
                                    }

                                    // With isCUPic cleared, a second call with the same list skips
                                    // this picture. UpdateCorAPicSyncID then copies the local id
                                    // into SyncId if that column is empty, using this same open
                                    // connection. It returns -1 rather than throwing on error, and
                                    // the return value is not read here.
                                    pic.isCUPic = false;
                                    UpdateCorAPicSyncID(conn, pic.mcar_pic_ID);
                                }
                            }
                            //Commit the transaction
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and rethrown. The transaction is disposed without
                    // commit, so none of the rows in this call are kept, but models processed
                    // before the failure may already carry new IDs and paths.
                    CommonMethods.LogError(ex.Message, "CorrecriveActionPictures.BulkInsert()");
                    throw;
                }
            }
            // Returns the caller's own list object, now changed in place. This line is reached
            // only when every statement and the commit succeed.
            return correctiveActionpiclist;
        }
        /// <summary>
        /// Sets SyncId to the local id only where SyncId is NULL or empty, so a row that already
        /// has a sync id, such as one loaded by a bulk insert, keeps it. The update runs in its own
        /// transaction on the caller's connection. The result is the affected row count: 1 when the
        /// row was stamped, 0 when it already had a value or does not exist, and -1 when anything
        /// threw.
        /// </summary>
        public int UpdateCorAPicSyncID(SQLiteConnection connection, int mCAPicId)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(connection))
                {
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                        parameters.Add(new SQLiteParameter("@mCAPicId", mCAPicId));
                        SQLiteParameter[] param = parameters.ToArray();

                        cmd.CommandText = @"Update
                                                            Corrective_Actions_Pictures
                                                                Set
                                                            SyncId = @mCAPicId
                                                           
                                                            where (SyncId IS NULL OR SyncId = '') and mcar_pic_ID = @mCAPicId;";
                        if (param == null || param.Length == 0)
                        {
                            result = cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd.Parameters.AddRange(param);
                            result = cmd.ExecuteNonQuery();
                        }
                        //Commit the transaction
                        transaction.Commit();
                    }
                }
            }
            catch (Exception)
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// Loads pictures received from the server into SQLite in one transaction and updates a
        /// progress label before each row. Each id parameter is bound twice, so every row gets
        /// mcarID = carID and mcar_pic_ID = car_pic_ID: the local and server ids start out equal.
        /// Any failure is logged, nothing is committed and -1 is returned. Otherwise the result is
        /// the count from the last insert: 1 for a non-empty list, 0 for an empty one.
        /// </summary>
        public int BulkInsertCorrectiveActionsPicturesSqlite(List<Corrective_Actions_PicturesModel> correctiveActionsPictureslist)
        {
            int result = 0;

            // Both counts are read once, before the connection opens, and are passed unchanged
            // with every progress update.
            int unSyncCount = Corrective_Actions.GetCorActionsUnSyncCount();
            int corActionsCount = Corrective_Actions.GetCorActionsCout();

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            string commandText = @"INSERT INTO Corrective_Actions_Pictures
                                                (carID,mcarID ,car_pic_ID,mcar_pic_ID ,PictureName ,PicturePath , ThumbnailPath,carImageBinary
                                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId
                                                )
                                                VALUES
                                                (@carID,@carID ,@car_pic_ID,@car_pic_ID , @PictureName ,@PicturePath ,@ThumbnailPath,@carImageBinary
                                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                            int index = 0;
                            foreach (Corrective_Actions_PicturesModel pic in correctiveActionsPictureslist)
                            {
                                // index++ passes the position before incrementing. For a list of 3
                                // the label receives 0, 1 and 2, each with a total of 3.
                                MainForm.SycnCorActionCountLabel(unSyncCount, corActionsCount, index++, correctiveActionsPictureslist.Count);
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                parameters.Add(new SQLiteParameter("@carID", pic.carID));
                                parameters.Add(new SQLiteParameter("@car_pic_ID", pic.car_pic_ID));
                                parameters.Add(new SQLiteParameter("@PictureName", pic.PictureName));
                                parameters.Add(new SQLiteParameter("@PicturePath", pic.PicturePath));
                                parameters.Add(new SQLiteParameter("@CreatedOn", pic.CreatedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", pic.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@CreatedBy", pic.CreatedBy));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", pic.ModifiedBy));
                                parameters.Add(new SQLiteParameter("@ThumbnailPath", pic.ThumbnailPath));
                                parameters.Add(new SQLiteParameter("@SyncId", pic.SyncId));
                                // A null ImageBase64 stores NULL. Non-null text that is not valid
                                // Base64 makes Convert.FromBase64String throw, which abandons the
                                // whole batch through the catch.
                                parameters.Add(new SQLiteParameter("@carImageBinary", pic.ImageBase64 != null ? Convert.FromBase64String(pic.ImageBase64) : null));

                                SQLiteParameter[] param = parameters.ToArray();
                                cmd.CommandText = commandText;
                                if (param == null || param.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            //Commit the transaction
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                    CommonMethods.LogError(ex.Message, "Client.BulkInsert()");
                }
            }
            return result;
        }

        /// <summary>
        /// Bulk inserts corrective action pictures using a provided connection and transaction.
        /// </summary>
        public int BulkInsertCorrectiveActionsPicturesSqlite(List<Corrective_Actions_PicturesModel> correctiveActionsPictureslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int result = 0;
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(connection))
                {
                    cmd.Transaction = transaction;

                    string commandText = @"INSERT INTO Corrective_Actions_Pictures
                                (carID,mcarID ,car_pic_ID,mcar_pic_ID ,PictureName ,PicturePath , ThumbnailPath,carImageBinary
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                VALUES
                                (@carID,@carID ,@car_pic_ID,@car_pic_ID , @PictureName ,@PicturePath ,@ThumbnailPath,@carImageBinary
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                    foreach (Corrective_Actions_PicturesModel pic in correctiveActionsPictureslist)
                    {
                        if (!string.IsNullOrWhiteSpace(pic.PicturePath))
                        {
                            // The one command is reused for every row, so its parameters are
                            // cleared before each picture is bound.
                            cmd.Parameters.Clear();
                            cmd.CommandText = commandText;
                            cmd.Parameters.Add(new SQLiteParameter("@carID", pic.carID));
                            cmd.Parameters.Add(new SQLiteParameter("@car_pic_ID", pic.car_pic_ID));
                            cmd.Parameters.Add(new SQLiteParameter("@PictureName", pic.PictureName));
                            cmd.Parameters.Add(new SQLiteParameter("@PicturePath", pic.PicturePath));
                            cmd.Parameters.Add(new SQLiteParameter("@CreatedOn", pic.CreatedOn));
                            cmd.Parameters.Add(new SQLiteParameter("@ModifiedOn", pic.ModifiedOn));
                            cmd.Parameters.Add(new SQLiteParameter("@CreatedBy", pic.CreatedBy));
                            cmd.Parameters.Add(new SQLiteParameter("@ModifiedBy", pic.ModifiedBy));
                            cmd.Parameters.Add(new SQLiteParameter("@ThumbnailPath", pic.ThumbnailPath));
                            cmd.Parameters.Add(new SQLiteParameter("@SyncId", pic.SyncId));
                            // If this Base64 text is invalid the call throws. Rows already
                            // inserted stay in the caller's transaction, and the caller decides
                            // whether to commit or roll them back.
                            cmd.Parameters.Add(new SQLiteParameter("@carImageBinary", pic.ImageBase64 != null ? Convert.FromBase64String(pic.ImageBase64) : null));
                            result = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = -1;
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.BulkInsert(Transaction)");
                throw;
            }
            return result;
        }

        /// <summary>
        /// Deletes every row in the table with no filter, including unsent and edited ones. Returns
        /// whatever DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteCorrectiveActionsPicturesToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]{ };
            return DALSQLite.ExecNonQuery($@"DELETE FROM Corrective_Actions_Pictures", parameters);
        }
        /// <summary>
        /// Counts rows whose IsDeleted is NULL. Any failure is swallowed and reported as 0, the
        /// same as an empty table.
        /// </summary>
        public static int GetCorActionsPicCout()
        {
            int loginCount = 0;
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Corrective_Actions_Pictures
                                                                                          Where IsDeleted IS NULL", parameters);
                if (dt.Rows.Count > 0)
                {
                    loginCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception)
            {
            }

            return loginCount;
        }
        /// <summary>
        /// Counts rows that have a server id and a NULL IsUpdated or IsDeleted. For example,
        /// car_pic_ID 7 with IsUpdated 1 and IsDeleted NULL is counted. The same row with both
        /// flags set to 1 is not, and no row with a NULL car_pic_ID is counted. Failures yield 0.
        /// </summary>
        public static int GetCorActionsPicUnSyncCount()
        {
            int loginCount = 0;
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Corrective_Actions_Pictures
                                                                           Where car_pic_ID IS NOT NULL  AND (IsUpdated IS NULL OR IsDeleted IS NULL)", parameters);
                if (dt.Rows.Count > 0)
                {
                    loginCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception)
            {
            }
            return loginCount;
        }
        /// <summary>
        /// Gets a list of corrective action pictures that are new or marked as updated
        /// </summary>
        /// <returns></returns>
        public List<Corrective_Actions_PicturesModel> GetUnSynCorrectiveActionPic()
        {
            List<Corrective_Actions_PicturesModel> list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };

                DataTable dt = DALSQLite.GetDataTable($@"SELECT
                                                                mcar_pic_ID ,car_pic_ID ,carID , mcarID , PictureName , PicturePath , ThumbnailPath
                                                                ,carImageBinary , LocalImagePath ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy
                                                                FROM Corrective_Actions_Pictures
                                                                Where car_pic_ID IS NULL OR IsUpdated =1;", parameters);
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    Corrective_Actions_PicturesModel mModel = new Corrective_Actions_PicturesModel();
                    // A NULL server id becomes 0, the value ConvertToRequest also sends for a
                    // picture not yet on the server.
                    if (dt.Rows[j]["car_pic_ID"] != DBNull.Value)
                    {
                        mModel.car_pic_ID = Convert.ToInt32(dt.Rows[j]["car_pic_ID"]);
                    }
                    else
                    {
                        mModel.car_pic_ID = 0;
                    }

                    // mcar_pic_ID and mcarID are read without a DBNull check. Convert.ToInt32 on
                    // DBNull throws InvalidCastException, which ends the loop through the empty
                    // catch.
                    mModel.mcar_pic_ID = Convert.ToInt32(dt.Rows[j]["mcar_pic_ID"]);

                    if (dt.Rows[j]["carID"] != DBNull.Value)
                    {
                        mModel.carID = Convert.ToInt32(dt.Rows[j]["carID"]);
                    }
                    mModel.mcarID = Convert.ToInt32(dt.Rows[j]["mcarID"]);

                    if (dt.Rows[j]["PictureName"] != DBNull.Value)
                    {
                        // Each column is mapped to its own property.
                        mModel.PictureName = dt.Rows[j]["PictureName"].ToString();
                    }
                    if (dt.Rows[j]["PicturePath"] != DBNull.Value)
                    {
                        mModel.PicturePath = dt.Rows[j]["PicturePath"].ToString();
                    }
                    if (dt.Rows[j]["ThumbnailPath"] != DBNull.Value)
                    {
                        mModel.ThumbnailPath = dt.Rows[j]["ThumbnailPath"].ToString();
                    }
                    if (dt.Rows[j]["LocalImagePath"] != DBNull.Value)
                    {
                        mModel.LocalImagePath = dt.Rows[j]["LocalImagePath"].ToString();
                    }

                    // Stored bytes take precedence over the file. A row with both carImageBinary
                    // and a LocalImagePath sends the stored bytes, and the file is never read.
                    if (dt.Rows[j]["carImageBinary"] != DBNull.Value)
                    {
                        mModel.ImageBase64 = System.Convert.ToBase64String((byte[])dt.Rows[j]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(mModel.LocalImagePath))
                    {
                        mModel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(mModel.LocalImagePath);
                    }

                    // Convert.ToDateTime also throws on a NULL date. A NULL CreatedBy or
                    // ModifiedBy becomes an empty string, because DBNull.ToString() returns "".
                    mModel.CreatedOn = Convert.ToDateTime(dt.Rows[j]["CreatedOn"]);
                    mModel.ModifiedOn = Convert.ToDateTime(dt.Rows[j]["ModifiedOn"]);
                    mModel.CreatedBy = dt.Rows[j]["CreatedBy"].ToString();
                    mModel.ModifiedBy = dt.Rows[j]["ModifiedBy"].ToString();
                    list.Add(mModel);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        /// <summary>
        /// Applies the same selection as the parameterless overload, limited to pictures whose
        /// mcarID belongs to a corrective action with mItemID = itemid, through a subquery on
        /// Corrective_Actions. Unlike that overload, failures are logged before the partial list is
        /// returned.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetUnSynCorrectiveActionPic(int itemid)
        {
            List<Corrective_Actions_PicturesModel> list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@itemid", itemid)
                };

                DataTable dt = DALSQLite.GetDataTable($@"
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
              AND (car_pic_ID IS NULL OR IsUpdated = 1)", parameters);

                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    Corrective_Actions_PicturesModel mModel = new Corrective_Actions_PicturesModel();

                    if (dt.Rows[j]["car_pic_ID"] != DBNull.Value)
                        mModel.car_pic_ID = Convert.ToInt32(dt.Rows[j]["car_pic_ID"]);
                    else
                        mModel.car_pic_ID = 0;

                    mModel.mcar_pic_ID = Convert.ToInt32(dt.Rows[j]["mcar_pic_ID"]);

                    if (dt.Rows[j]["carID"] != DBNull.Value)
                        mModel.carID = Convert.ToInt32(dt.Rows[j]["carID"]);

                    mModel.mcarID = Convert.ToInt32(dt.Rows[j]["mcarID"]);

                    if (dt.Rows[j]["PictureName"] != DBNull.Value)
                        mModel.PictureName = dt.Rows[j]["PictureName"].ToString();

                    if (dt.Rows[j]["PicturePath"] != DBNull.Value)
                        mModel.PicturePath = dt.Rows[j]["PicturePath"].ToString();

                    if (dt.Rows[j]["ThumbnailPath"] != DBNull.Value)
                        mModel.ThumbnailPath = dt.Rows[j]["ThumbnailPath"].ToString();

                    if (dt.Rows[j]["LocalImagePath"] != DBNull.Value)
                        mModel.LocalImagePath = dt.Rows[j]["LocalImagePath"].ToString();

                    if (dt.Rows[j]["carImageBinary"] != DBNull.Value)
                    {
                        mModel.ImageBase64 = Convert.ToBase64String((byte[])dt.Rows[j]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(mModel.LocalImagePath))
                    {
                        mModel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(mModel.LocalImagePath);
                    }

                    mModel.CreatedOn = Convert.ToDateTime(dt.Rows[j]["CreatedOn"]);
                    mModel.ModifiedOn = Convert.ToDateTime(dt.Rows[j]["ModifiedOn"]);
                    mModel.CreatedBy = dt.Rows[j]["CreatedBy"].ToString();
                    mModel.ModifiedBy = dt.Rows[j]["ModifiedBy"].ToString();

                    list.Add(mModel);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetUnSynCorrectiveActionPic(itemid)");
            }

            return list;
        }
        /// <summary>
        /// Saves a list of corrective action pictures on the server
        /// </summary>
        /// <param name="correctiveActionPicList"></param>
        /// <returns></returns>
        public List<SyncResult> SaveCorrectiveActionsPicForMobile(List<Corrective_Actions_PicturesModel> correctiveActionPicList)
        {
            List<SyncResult> syncResultList = new List<SyncResult>();

            using (SqlConnection conn = Common.Connections.GetConnection())
            {
                try
                {
                    // Declared outside the loop and replaced only by the upload in the
                    // existing-picture branch below. Its ImageName, ImageUrl and ThumbnailURL feed
                    // the procedure's name and path parameters.
                    ImageModel imgModel = new ImageModel();
                    string query = "[dbo].[usp_CreateCorrectiveActionPicture]";
                    foreach (Corrective_Actions_PicturesModel correctiveActionPic in correctiveActionPicList)
                    {
                        SyncResult syncRes = new SyncResult {
                            EntityName = ENTITY_CORRECTIVE_ACTION_PICTURE,
                            SyncId = correctiveActionPic.mcar_pic_ID.ToString()
                        };

                        using (SqlCommand cmd = new SqlCommand(query, conn))
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the stored procedure run with no time
                            // limit.
                            cmd.CommandTimeout = 0;

                            // A positive car_pic_ID means the server already has the picture. Its
                            // id is sent as @carPicId, the picture name is set to that id as text
                            // (42 gives "42"), and the image is uploaded under that id before the
                            // procedure runs. A null or zero id skips this block, so no @carPicId
                            // is sent.
                            if (correctiveActionPic.car_pic_ID > 0)
                            {
                                SqlParameter carPICID = new SqlParameter("@carPicId", SqlDbType.Int)
                                {
                                    Direction = ParameterDirection.Input,
                                    Value = correctiveActionPic.car_pic_ID
                                };
                                cmd.Parameters.Add(carPICID);

                                correctiveActionPic.PictureName = correctiveActionPic.car_pic_ID.ToString();
                                var forImgModel = new ImageModel();
                                forImgModel.Id = correctiveActionPic.car_pic_ID.ToString();
                                forImgModel.ImageName = correctiveActionPic.PictureName;
                                forImgModel.ImageBase64 = correctiveActionPic.ImageBase64;
                                forImgModel.IsCorrectiveActionImage = true;
                                imgModel = ImageApi.SaveImage(forImgModel);
                            }
                            
                            SqlParameter carId = new SqlParameter("@carId", SqlDbType.Int)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPic.carID
                            };
                            cmd.Parameters.Add(carId);

                            SqlParameter pictureName = new SqlParameter("@pictureName", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = imgModel.ImageName
                            };
                            cmd.Parameters.Add(pictureName);

                            // The creation time sent is the server clock at sync time, not the
                            // picture's CreatedOn.
                            SqlParameter createdOn = new SqlParameter("@createdOn", SqlDbType.DateTime)
                            {
                                Direction = ParameterDirection.Input,
                                Value = DateTime.Now
                            };
                            cmd.Parameters.Add(createdOn);

                            SqlParameter createdBy = new SqlParameter("@createdby", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPic.CreatedBy
                            };
                            cmd.Parameters.Add(createdBy);

                            SqlParameter picturePath = new SqlParameter("@picturePath", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = imgModel.ImageUrl
                            };
                            cmd.Parameters.Add(picturePath);

                            SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = imgModel.ThumbnailURL
                            };
                            cmd.Parameters.Add(thumbnailPath);

                            // Carries the device's local id, the same value placed in
                            // syncRes.SyncId.
                            SqlParameter syncId = new SqlParameter("@syncId", SqlDbType.VarChar)
                            {
                                Direction = ParameterDirection.Input,
                                Value = correctiveActionPic.mcar_pic_ID
                            };
                            cmd.Parameters.Add(syncId);

                            // The procedure returns the row id through this output parameter. It
                            // is cast directly to int, so a NULL output would throw
                            // InvalidCastException and end the loop through the catch.
                            SqlParameter outParam = new SqlParameter("@LastInsertedRecordID", SqlDbType.Int)
                            {
                                Direction = ParameterDirection.Output
                            };
                            cmd.Parameters.Add(outParam);

                            cmd.ExecuteNonQuery();

                            syncRes.EntityId = ((int)outParam.Value).ToString();

                            // For a picture new to the server, the returned id (for example 731)
                            // becomes both car_pic_ID and PictureName ("731").
                            // UpdateCorrectiveActionPictures then uploads the image under that id
                            // and stores its paths. The upload has to wait until the procedure has
                            // created the id it is named after.
                            if (correctiveActionPic.car_pic_ID == 0 || !correctiveActionPic.car_pic_ID.HasValue) { 
                                correctiveActionPic.PictureName = outParam.Value.ToString(); // Set the picture name with the ID of the image
                                correctiveActionPic.car_pic_ID = (int)outParam.Value;
                                UpdateCorrectiveActionPictures(conn, correctiveActionPic);
                            }
                        }

                        // The result is added only after the procedure and any follow-up upload
                        // have succeeded.
                        syncResultList.Add(syncRes);
                    }
                }
                catch (Exception ex)
                {
                    // Records only the exception message. It has no SyncId or EntityId, so no
                    // single picture can be tied to it.
                    SyncResult syncRes = new SyncResult
                    {
                        EntityName = ENTITY_CORRECTIVE_ACTION_PICTURE,
                        ErrorOccured = true,
                        ErrorMessage = ex.Message
                    };
                    syncResultList.Add(syncRes);
                }
            }

            return syncResultList;
        }

        /// <summary>
        /// Uploads the image of a corrective action picture and updates its record on the server
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="correctiveActionPictureModel"></param>
        public void UpdateCorrectiveActionPictures(SqlConnection conn, Corrective_Actions_PicturesModel correctiveActionPictureModel)
        {
            try
            {
                int? correctiveActionPictureId = correctiveActionPictureModel.car_pic_ID;
                // The image is named by the model's PictureName, which
                // SaveCorrectiveActionsPicForMobile has just set to the new id as text.
                var forImgModel = new ImageModel();
                forImgModel.Id = correctiveActionPictureId.ToString();
                forImgModel.ImageName = correctiveActionPictureModel.PictureName;
                forImgModel.ImageBase64 = correctiveActionPictureModel.ImageBase64;
                forImgModel.IsCorrectiveActionImage = true;
                var imgModel = ImageApi.SaveImage(forImgModel);
                string query = "[dbo].[usp_UpdateCorrectiveActionPicture]";
                using (SqlCommand cmd = new SqlCommand(query, conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 0;

                    // A null id compares false and a zero id fails the test, so in both cases
                    // @carPicId is omitted.
                    if (correctiveActionPictureId > 0)
                    {
                        SqlParameter carPicId = new SqlParameter("@carPicId", SqlDbType.Int)
                        {
                            Direction = ParameterDirection.Input,
                            Value = correctiveActionPictureModel.car_pic_ID
                        };
                        cmd.Parameters.Add(carPicId);
                    }

                    SqlParameter pictureName = new SqlParameter("@pictureName", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imgModel.ImageName
                    };
                    cmd.Parameters.Add(pictureName);

                    SqlParameter picturePath = new SqlParameter("@picturePath", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imgModel.ImageUrl
                    };
                    cmd.Parameters.Add(picturePath);

                    SqlParameter thumbnailPath = new SqlParameter("@thumbnailPath", SqlDbType.NVarChar)
                    {
                        Direction = ParameterDirection.Input,
                        Value = imgModel.ThumbnailURL
                    };
                    cmd.Parameters.Add(thumbnailPath);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Applies server results to SQLite in one transaction, skipping results marked
        /// ErrorOccured so those rows stay unsent. For each success, the row whose mcar_pic_ID
        /// equals SyncId receives EntityId as car_pic_ID, plus the image paths carried by the
        /// result. For example, SyncId "58" with EntityId "731" makes local row 58 car_pic_ID 731.
        /// A non-numeric id throws, rolls back every row and returns -1. Otherwise the result is
        /// the last update's count.
        /// </summary>
        public int UpdateCorrectiveActionsPicSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            foreach (SyncResult syncResult in sycnResultlist)
                            {
                                if (!syncResult.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@car_pic_ID", Convert.ToInt32(syncResult.EntityId)));
                                    parameters.Add(new SQLiteParameter("@PicturePath", syncResult.ImagePath));
                                    parameters.Add(new SQLiteParameter("@ThumbnailPath", syncResult.ImageThumbnailPath));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncResult.SyncId)));

                                    SQLiteParameter[] param = parameters.ToArray();
                                    // NULLing IsUpdated and car_pic_ID no longer NULL drop the row
                                    // from GetUnSynCorrectiveActionPic. Clearing carImageBinary
                                    // leaves no stored bytes, so if no file exists at
                                    // LocalImagePath, GetPendingImageDownloads will list the row.
                                    cmd.CommandText = @"Update Corrective_Actions_Pictures
                                                                                  Set
                                                                                 car_pic_ID = @car_pic_ID,
                                                                                    PicturePath = @PicturePath,
                                                                                    ThumbnailPath = @ThumbnailPath,
                                                                                    carImageBinary = NULL,
                                                                                    IsUpdated = NULL
                                                                                where mcar_pic_ID = @SyncId;";

                                    if (param == null || param.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            //Commit the transaction
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    string sErrorText = ex.Message;
                    CommonMethods.LogError(sErrorText, "Corrective_Actions_Pictures.UpdateSyncResult()");

                    result = -1;
                }
            }
            return result;
        }
        /// <summary>
        /// Copies every property of each picture model into the request property of the same name
        /// by reflection; properties with no match are dropped. CreatedBy and ModifiedBy are
        /// wrapped in a UserInfo instead. The input models are changed too: a missing ImageBase64
        /// is first loaded from LocalImagePath, so the copied value already contains the file's
        /// contents.
        /// </summary>
        List<CorrectiveActionPicturesRequestModel> ConvertToRequest(List<Corrective_Actions_PicturesModel> list)
        {
            List<CorrectiveActionPicturesRequestModel> requestList = new List<CorrectiveActionPicturesRequestModel>();
            foreach (Corrective_Actions_PicturesModel pic in list)
            {
                if (string.IsNullOrWhiteSpace(pic.ImageBase64) && !string.IsNullOrWhiteSpace(pic.LocalImagePath))
                {
                    pic.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(pic.LocalImagePath);
                }

                CorrectiveActionPicturesRequestModel crr = new CorrectiveActionPicturesRequestModel();
                Type type = pic.GetType();
                foreach (PropertyInfo prop in type.GetProperties())
                {
                    if (prop.Name == "CreatedBy" || prop.Name == "ModifiedBy")
                    {
                        UserInfo emp = new UserInfo();
                        object modifiedByValue = prop.GetValue(pic, null);
                        // A null stored user falls back to GetLoginParameter.UserId. Only null is
                        // tested, so an empty string stays empty.
                        emp.Id = modifiedByValue != null
                            ? modifiedByValue.ToString()
                            : Model.GetLoginParameter.UserId;
                        foreach (PropertyInfo propcls in crr.GetType().GetProperties())
                        {
                            if (propcls.Name == prop.Name)
                            {
                                propcls.SetValue(crr, emp);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (PropertyInfo propcls in crr.GetType().GetProperties())
                        {
                            if (propcls.Name == prop.Name)
                            {
                                propcls.SetValue(crr, prop.GetValue(pic));
                                break;
                            }
                        }
                    }
                }

                // When the copied SyncId is blank, it falls back to the local id as text;
                // mcar_pic_ID 58 gives "58". A local id of 0 or less leaves it blank.
                if (string.IsNullOrWhiteSpace(crr.SyncId) && pic.mcar_pic_ID > 0)
                {
                    crr.SyncId = pic.mcar_pic_ID.ToString();
                }

                // A null, zero or negative server id becomes 0; 731 stays 731. The lifted
                // comparison with a null id is false, so null takes the else branch.
                if (pic.car_pic_ID > 0 && pic.car_pic_ID.HasValue)
                {
                    crr.car_pic_ID = pic.car_pic_ID;
                }
                else
                {
                    crr.car_pic_ID = 0;
                }

                // If no Base64 came through, the stored bytes are encoded instead. When both are
                // absent, ImageBase64 stays empty.
                if (string.IsNullOrEmpty(crr.ImageBase64))
                {
                    if (pic.carImageBinary != null)
                    {
                        crr.ImageBase64 = Convert.ToBase64String(pic.carImageBinary);
                    }
                }

                requestList.Add(crr);
            }
            return requestList;
        }
        /// <summary>
        /// Posts the pictures as JSON under the key "CorrectiveActionPictures" to the
        /// SAVE_CORRECTIVE_ACTION_PICTURES endpoint, then writes the returned results to SQLite.
        /// The count includes errored results, which are also saved through SyncResult.Save. The
        /// local update's return value is not checked, so a failed local write still returns the
        /// count. Any exception thrown inside the try is logged and gives -1.
        /// </summary>
        public int Sync(List<Corrective_Actions_PicturesModel> list)
        {
            var result = 0;
            try
            {
                List<CorrectiveActionPicturesRequestModel> requestList = ConvertToRequest(list);
                Dictionary<string, List<CorrectiveActionPicturesRequestModel>> requestDictionary = new Dictionary<string, List<CorrectiveActionPicturesRequestModel>>();
                requestDictionary.Add("CorrectiveActionPictures", requestList);
                string parameters = JsonConvert.SerializeObject(requestDictionary);

                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_CORRECTIVE_ACTION_PICTURES, Method.POST, parameters);

                // With 3 results of which one failed, the method returns 3, and only the 2
                // successes are applied to SQLite. A null result list throws here and gives -1.
                foreach (SyncResult sycnResult in syncResultList)
                {
                    if (sycnResult.ErrorOccured)
                        sycnResult.Save();
                    result++;
                }
                UpdateCorrectiveActionsPicSyncResultSqlite(syncResultList);
            }
            catch (Exception ex)
            {
                string errMessage = ex.Message;
                CommonMethods.LogError(errMessage, "Corrective_Actions_Pictures.Sync()");
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// Sends the same request shape to the DELETE_CORRECTIVE_ACTION_PICTURES endpoint. Unlike
        /// Sync, only successful results are counted. Each success is matched to an input model by
        /// comparing PictureId with car_pic_ID, then removed from SQLite by UpdateDeleteSyncResult.
        /// Errored results are saved through SyncResult.Save and their rows stay. A PictureId that
        /// is not numeric throws and gives -1.
        /// </summary>
        internal int DeleteSync(List<Corrective_Actions_PicturesModel> list)
        {
            int result = 0;
            try
            {
                List<CorrectiveActionPicturesRequestModel> requestList = ConvertToRequest(list);
                Dictionary<string, List<CorrectiveActionPicturesRequestModel>> requestDictionary = new Dictionary<string, List<CorrectiveActionPicturesRequestModel>>();
                requestDictionary.Add("CorrectiveActionPictures", requestList);
                string parameters = JsonConvert.SerializeObject(requestDictionary);

                /* Api call to server and database update*/
                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_CORRECTIVE_ACTION_PICTURES, Method.POST, parameters);

                foreach (SyncResult SyncResultItem in syncResultList)
                {
                    if (SyncResultItem.ErrorOccured)
                        SyncResultItem.Save();
                    else
                    {
                        result++;
                        // When several input pictures share the server id, only the first in the
                        // list is deleted locally.
                        Corrective_Actions_PicturesModel pictureModel = list.Where(x => x.car_pic_ID == Convert.ToInt32(SyncResultItem.PictureId)).FirstOrDefault();
                        UpdateDeleteSyncResult(pictureModel);
                    }
                }
            }
            catch (Exception ex)
            {
                string errMessage = ex.Message;
                CommonMethods.LogError(errMessage, "Inspection_Item_Pictures.Sync()");
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Deletes one row by mcar_pic_ID in its own transaction. The trailing SELECT returns the
        /// bound id, so the model keeps its value after ExecuteScalar. Errors, including a null
        /// model at the parameter line, are logged and not rethrown, and DeleteSync has already
        /// counted the picture by then.
        /// </summary>
        public void UpdateDeleteSyncResult(Corrective_Actions_PicturesModel model)
        {
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            string commandText = null;
                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                            commandText = @"Delete From
                                                            Corrective_Actions_Pictures
                                                              
                                                         WHERE mcar_pic_ID = @mcar_pic_ID;

                                                        SELECT @mcar_pic_ID";

                            parameters.Add(new SQLiteParameter("@mcar_pic_ID", model.mcar_pic_ID));

                            SQLiteParameter[] param = parameters.ToArray();

                            cmd.CommandText = commandText;
                            if (param == null || param.Length == 0)
                            {
                                model.mcar_pic_ID = Convert.ToInt32(cmd.ExecuteScalar());
                            }
                            else
                            {
                                cmd.Parameters.AddRange(param);
                                model.mcar_pic_ID = Convert.ToInt32(cmd.ExecuteScalar());
                            }

                            //Commit the transaction
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "CorrectiveActionPictures.UpdateDeleteSyncResult()");
                }
            }
        }

        /// <summary>
        /// Gets pictures where the car_pic_ID has been confirmed by the server (synced)
        /// but we still don't have the image bytes or a local file.
        /// Excludes rows where DownloadFailed = 1.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetPendingImageDownloads()
        {
            List<Corrective_Actions_PicturesModel> list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable($@"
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
              AND IsDeleted IS NULL", parameters);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalFile = CommonMethods.LocalImageExists(localPath);

                    // A row with NULL bytes and a LocalImagePath that points to no file is kept.
                    // The same row with bytes present is skipped.
                    if (hasBinary || hasLocalFile) continue;

                    var item = new Corrective_Actions_PicturesModel();
                    if (dt.Rows[i]["car_pic_ID"] != DBNull.Value)
                        item.car_pic_ID = Convert.ToInt32(dt.Rows[i]["car_pic_ID"]);
                    if (dt.Rows[i]["carID"] != DBNull.Value)
                        item.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    if (dt.Rows[i]["mcar_pic_ID"] != DBNull.Value)
                        item.mcar_pic_ID = Convert.ToInt32(dt.Rows[i]["mcar_pic_ID"]);
                    if (dt.Rows[i]["mcarID"] != DBNull.Value)
                        item.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);
                    if (dt.Rows[i]["ThumbnailPath"] != DBNull.Value)
                        item.ThumbnailPath = dt.Rows[i]["ThumbnailPath"].ToString();
                    if (dt.Rows[i]["PicturePath"] != DBNull.Value)
                        item.PicturePath = dt.Rows[i]["PicturePath"].ToString();
                    item.LocalImagePath = localPath;

                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetPendingImageDownloads");
            }
            return list;
        }

        /// <summary>
        /// Returns count of pictures that are marked DownloadFailed = 1 and still have no image bytes or local file.
        /// </summary>
        public int GetFailedImageDownloadCount()
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable($@"
            SELECT carImageBinary, LocalImagePath, DownloadFailed
            FROM Corrective_Actions_Pictures
            WHERE car_pic_ID IS NOT NULL
              AND COALESCE(DownloadFailed, 0) = 1
              AND IsDeleted IS NULL", parameters);

                int count = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool hasBinary = dt.Rows[i]["carImageBinary"] != DBNull.Value;
                    string localPath = dt.Rows[i]["LocalImagePath"] != DBNull.Value
                        ? dt.Rows[i]["LocalImagePath"].ToString() : null;
                    bool hasLocalFile = CommonMethods.LocalImageExists(localPath);

                    // For example, three failed rows where one has bytes and one has a file on
                    // disk give a count of 1.
                    if (!hasBinary && !hasLocalFile) count++;
                }
                return count;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "Corrective_Actions_Pictures.GetFailedImageDownloadCount");
                return 0;
            }
        }

        /// <summary>
        /// Returns every non-deleted picture of one local corrective action, matched on mcarID,
        /// whether sent or not. The image comes from the stored bytes or, failing that, from
        /// LocalImagePath. Mapping follows GetUnSynCorrectiveActionPic, so a NULL mcar_pic_ID,
        /// mcarID or date throws. Failures are logged and return the rows mapped so far.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> GetPicturesByCarId(int mcarId)
        {
            List<Corrective_Actions_PicturesModel> list = new List<Corrective_Actions_PicturesModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@mcarId", mcarId)
                };

                DataTable dt = DALSQLite.GetDataTable($@"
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
                                      AND IsDeleted IS NULL", parameters);

                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    Corrective_Actions_PicturesModel mModel = new Corrective_Actions_PicturesModel();

                    // A NULL server id maps to 0, the same value the other readers and
                    // ConvertToRequest use for a picture with no server id.
                    if (dt.Rows[j]["car_pic_ID"] != DBNull.Value)
                        mModel.car_pic_ID = Convert.ToInt32(dt.Rows[j]["car_pic_ID"]);
                    else
                        mModel.car_pic_ID = 0;

                    mModel.mcar_pic_ID = Convert.ToInt32(dt.Rows[j]["mcar_pic_ID"]);

                    if (dt.Rows[j]["carID"] != DBNull.Value)
                        mModel.carID = Convert.ToInt32(dt.Rows[j]["carID"]);

                    mModel.mcarID = Convert.ToInt32(dt.Rows[j]["mcarID"]);

                    if (dt.Rows[j]["PictureName"] != DBNull.Value)
                        mModel.PictureName = dt.Rows[j]["PictureName"].ToString();

                    if (dt.Rows[j]["PicturePath"] != DBNull.Value)
                        mModel.PicturePath = dt.Rows[j]["PicturePath"].ToString();

                    if (dt.Rows[j]["ThumbnailPath"] != DBNull.Value)
                        mModel.ThumbnailPath = dt.Rows[j]["ThumbnailPath"].ToString();

                    if (dt.Rows[j]["LocalImagePath"] != DBNull.Value)
                        mModel.LocalImagePath = dt.Rows[j]["LocalImagePath"].ToString();

                    if (dt.Rows[j]["carImageBinary"] != DBNull.Value)
                    {
                        mModel.ImageBase64 = Convert.ToBase64String((byte[])dt.Rows[j]["carImageBinary"]);
                    }
                    else if (!string.IsNullOrWhiteSpace(mModel.LocalImagePath))
                    {
                        mModel.ImageBase64 = CommonMethods.LoadLocalFileAsBase64(mModel.LocalImagePath);
                    }

                    mModel.CreatedOn = Convert.ToDateTime(dt.Rows[j]["CreatedOn"]);
                    mModel.ModifiedOn = Convert.ToDateTime(dt.Rows[j]["ModifiedOn"]);
                    mModel.CreatedBy = dt.Rows[j]["CreatedBy"].ToString();
                    mModel.ModifiedBy = dt.Rows[j]["ModifiedBy"].ToString();

                    list.Add(mModel);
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
