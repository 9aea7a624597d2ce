/*
 * Keeps inspection results in a local SQLite table in step with a remote service, and calls a SQL
 * Server stored procedure for the server side of the same records. Local edits come from
 * AddUpdateInspectionResultsSqlite, which marks updates with IsUpdated = 1 and stamps a new row's
 * SyncId with its own local key. Downloaded rows come in through the bulk inserts, keyed by server
 * ids. GetUnSyncInspectionResults picks rows with no server ins_res_ID or with IsUpdated = 1, and
 * Sync posts them through ConvertToRequest. UpdateInspectionResultsSyncResultSqlite then writes
 * the returned server ids back and clears IsUpdated, which takes those rows out of the next
 * unsynced read. Failures mostly surface as -1, 0, an empty list or an error entry; the
 * transactional bulk insert is the one that logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using Newtonsoft.Json;
using RestSharp;
using IxsaVo.Common;
using IxsaVo.Model;
using System.Linq;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no fields, so calls share nothing in memory. Each call opens its own SQLite connection
    /// or goes through DALSQLite, except the bulk insert overload that borrows the caller's
    /// connection and transaction.
    /// </summary>
    public class InspectionResults
    {
        /// <summary>
        /// Sets a row's SyncId to its own local key mIns_res_ID. Sync results use SyncId to find
        /// their local row, since UpdateInspectionResultsSyncResultSqlite matches SyncId against
        /// mIns_res_ID. Returns the rows updated (1 when the key exists, 0 when not), or -1 on any
        /// exception, which is not logged.
        /// </summary>
        public int UpdateInsResIdSyncID(int mIns_res_ID)
        {
            int _result = 0;
            using (SQLiteConnection connection = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transation = connection.BeginTransaction())
                        {
                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                            parameters.Add(new SQLiteParameter("@mIns_res_ID", mIns_res_ID));

                            var param = parameters.ToArray();

                            #region query
                            command.CommandText = $@"Update
                                                            Inspection_Results
                                                                Set
                                                            SyncId = @mIns_res_ID
                                                           
                                                            where mIns_res_ID = @mIns_res_ID;";

                            #endregion query

                            // The list built above always has one entry, so the AddRange branch is
                            // the one taken.
                            if (param == null || param.Length <= 0)
                                _result = command.ExecuteNonQuery();
                            else
                            {
                                command.Parameters.AddRange(param);
                                _result = command.ExecuteNonQuery();
                            }
                            // Commit runs only after ExecuteNonQuery succeeds; if it throws, the
                            // transaction is disposed uncommitted and the change rolls back.
                            transation.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // -1 lets callers tell a failure apart from 0 rows matched.
                    _result = -1;
                }
                finally
                {
                    // Pooled SQLite connections are cleared after every call, whether it succeeded
                    // or failed.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return _result;
        }

        /// <summary>
        /// Soft-deletes corrective actions by setting IsDeleted = 1 rather than removing rows. With
        /// mInspectionResultId left at 0 it flags every action of the item, e.g. (5) flags all rows
        /// with mitemid 5; with (5, 12) it flags only rows of item 5 that also belong to local
        /// inspection result 12. Returns whatever DALSQLite.ExecNonQuery returns.
        /// </summary>
        public int DeleteCorrectiveActionFromSQLLite(int mItemid, int mInspectionResultId = 0)
        {

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("@MItemId", mItemid));
            if (mInspectionResultId == 0)
            {
                return DALSQLite.ExecNonQuery("Update corrective_actions " +
                   "SET IsDeleted = 1 " +
                     "WHERE  mitemid = @MItemId ", parameters.ToArray());
            }
            else
            {
                // The second parameter is added only in this branch because only this query names
                // it.
                parameters.Add(new SQLiteParameter("@MInspectionResultId", mInspectionResultId));
                return DALSQLite.ExecNonQuery("Update corrective_actions " +
                   "SET IsDeleted = 1 " +
                   "WHERE  minspectionresultid = @MInspectionResultId " +
                   "AND mitemid = @MItemId ", parameters.ToArray());
            }


        }
        /// <summary>
        /// Soft-deletes every inspection result row of one local item by setting IsDeleted = 1; the
        /// rows stay in the table.
        /// </summary>
        public int DeleteActionResultFromSQLLiteById(int mItemid)
        {
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("@MItemId", mItemid));

            return DALSQLite.ExecNonQuery("Update Inspection_Results " +
                   "SET IsDeleted = 1 " +
                   "WHERE  mItemId = @MItemId ", parameters.ToArray());


        }
        /// <summary>
        /// Inserts a new local result when mIns_res_ID is 0 or less, otherwise updates the row with
        /// that key, and returns the local key or -1 on error. The caller's object is changed in
        /// place: creator, modifier, both timestamps and JobNo are overwritten with the logged-in
        /// user, the current time and the current job, even on update. Example: a new result gets
        /// key 42 from last_insert_rowid. Because its SyncId is empty, it then gets SyncId 42
        /// through UpdateInsResIdSyncID.
        /// </summary>
        public int AddUpdateInspectionResultsSqlite(Inspection_Results results)
        {
            int _InspectionResultId = 0;
            try
            {

                string _sqlText = null;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                // CreatedBy and CreatedOn are set for both paths, but only the insert query uses
                // them, so an update keeps the row's original creator and date.
                results.CreatedBy = Model.GetLoginParameter.UserId;
                results.ModifiedBy = Model.GetLoginParameter.UserId;
                results.CreatedOn = DateTime.Now;
                results.ModifiedOn = DateTime.Now;
                results.JobNo = Model.FetchDataParam.jobNo;

                if (results.mIns_res_ID > 0)
                {
                    // IsUpdated = 1 marks the edited row for the next unsynced read. The trailing
                    // SELECT returns the key passed in, so an update to a key that matches no row
                    // still returns that key rather than 0.
                    _sqlText = @"UPDATE [Inspection_Results]
                                     SET
                                        mItemID  = @mItemID  ,ItemID     = @ItemID
                                        ,InspectionpromptID = @InspectionpromptID
                                        ,mInspectionpromptID = @mInspectionpromptID                                        
                                        ,Results    =  @Results
                                        ,Comments = @Comments  ,ModifiedOn = @ModifiedOn
                                        ,ModifiedBy=  @ModifiedBy   , JobNo      =   @JobNo
                                        ,IsUpdated =   1
                                      WHERE mIns_res_ID = @mIns_res_ID;
                                     SELECT @mIns_res_ID;";

                    parameters.Add(new SQLiteParameter("@ModifiedOn", results.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", results.ModifiedBy));
                    parameters.Add(new SQLiteParameter("@mIns_res_ID", results.mIns_res_ID));
                }
                else
                {
                    // ins_res_ID is not written here; the server key arrives later through
                    // UpdateInspectionResultsSyncResultSqlite. last_insert_rowid gives the new
                    // local key on the same connection.
                    _sqlText = @"INSERT INTO Inspection_Results
                                    (mItemID ,ItemID ,InspectionpromptID 
                                    ,mInspectionpromptID 
                                    ,Results  ,Comments
                                    ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, JobNo)
                                    VALUES(@mItemID,@ItemID,@InspectionpromptID,@mInspectionpromptID ,@Results ,@Comments
                                    ,@CreatedOn, @ModifiedOn ,@CreatedBy ,@ModifiedBy ,@JobNo);

                                    SELECT last_insert_rowid();";
                    parameters.Add(new SQLiteParameter("@CreatedOn", results.CreatedOn));
                    parameters.Add(new SQLiteParameter("@CreatedBy", results.CreatedBy));
                    parameters.Add(new SQLiteParameter("@ModifiedOn", results.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", results.ModifiedBy));
                }
                // Parameters used by both statements are added once, after the branch.
                parameters.Add(new SQLiteParameter("@mItemID", results.mItemID));
                parameters.Add(new SQLiteParameter("@ItemID", results.ItemID));
                parameters.Add(new SQLiteParameter("@InspectionpromptID", results.InspectionpromptID));
                parameters.Add(new SQLiteParameter("@mInspectionpromptID", results.mInspectionpromptID));
                parameters.Add(new SQLiteParameter("@Results", results.Results));
                parameters.Add(new SQLiteParameter("@Comments", results.Comments));
                parameters.Add(new SQLiteParameter("@JobNo", results.JobNo));
                // The value from the final SELECT of whichever statement ran becomes the returned
                // key.
                _InspectionResultId = Convert.ToInt32(DALSQLite.GetSaclar(_sqlText, parameters.ToArray()));

                // Only rows whose SyncId is blank or "0" get it stamped, so an existing SyncId
                // survives later edits. The return of UpdateInsResIdSyncID is ignored, so a
                // failure there does not change the key returned here.
                if (_InspectionResultId > 0 && (string.IsNullOrWhiteSpace(results.SyncId) || (results.SyncId == "0")))
                {
                    UpdateInsResIdSyncID(_InspectionResultId);
                }
            }

            catch (Exception ex)
            {
                // Any failure, including a failed conversion of the scalar, is logged and returns
                // -1.
                _InspectionResultId = -1;
                CommonMethods.LogError(ex.Message, "InspectionResults.InsertUpdate()", false);
            }
            return _InspectionResultId;
        }

        /// <summary>
        /// Inserts rows received from the server in one transaction on its own connection. Each
        /// row's server ins_res_ID is stored as both the local key mIns_res_ID and ins_res_ID, and
        /// ItemID as both ItemID and mItemID, so downloaded rows carry server keys and fail the
        /// ins_res_ID IS NULL test of the unsynced query. Returns the affected count of the last
        /// insert only (normally 1), 0 for an empty list, and -1 after logging on any failure, in
        /// which case nothing is committed.
        /// </summary>
        public int BulkInsertInspectionResultsSqlite(List<Inspection_Results> inspection_Resultslist)
        {
            int _recordAffected = 0;
            // The connection is created per call and disposed at the end of the using block.
            using (SQLiteConnection connection = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transation = connection.BeginTransaction())
                        {
                            #region query
                            string _sqlText = @"INSERT INTO Inspection_Results
                                                    (mIns_res_ID,ins_res_ID ,ItemID ,mItemID ,InspectionpromptID,mInspectionpromptID,Results,Comments
                                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo)
                                                    VALUES
                                                    (@ins_res_ID,@ins_res_ID ,@ItemID ,@ItemID, @InspectionpromptID, @mInspectionpromptID,@Results ,@Comments
                                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo)";

                            #endregion query

                            // The lookup below may change the entity's mInspectionpromptID in
                            // place, so the caller's list sees the filled value afterwards.
                            foreach (var entity in inspection_Resultslist)
                            {
                                // Rows carrying only a server prompt id get the matching local
                                // prompt key looked up, so both prompt columns are filled.
                                if (entity.InspectionpromptID > 0 && entity.mInspectionpromptID == 0)
                                {
                                    entity.mInspectionpromptID = CommonDAL.GetmInsppromptIDBypromptID(entity.InspectionpromptID);
                                }

                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                parameters.Add(new SQLiteParameter("@ins_res_ID", entity.ins_res_ID));
                                parameters.Add(new SQLiteParameter("@ItemID", entity.ItemID));
                                parameters.Add(new SQLiteParameter("@InspectionpromptID", entity.InspectionpromptID));
                                parameters.Add(new SQLiteParameter("@mInspectionpromptID", entity.mInspectionpromptID));
                                parameters.Add(new SQLiteParameter("@Results", entity.Results));
                                parameters.Add(new SQLiteParameter("@Comments", entity.Comments));
                                parameters.Add(new SQLiteParameter("@CreatedOn", entity.CreatedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", entity.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@CreatedBy", entity.CreatedBy));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", entity.ModifiedBy));
                                parameters.Add(new SQLiteParameter("@SyncId", entity.SyncId));
                                parameters.Add(new SQLiteParameter("@JobNo", entity.JobNo));

                                var param = parameters.ToArray();
                                command.CommandText = _sqlText;
                                if (param == null || param.Length <= 0)
                                    _recordAffected = command.ExecuteNonQuery();
                                else
                                {
                                    command.Parameters.AddRange(param);
                                    _recordAffected = command.ExecuteNonQuery();
                                }
                            }

                            // Commit runs once after the loop, so one failing row leaves none of
                            // the batch stored.
                            transation.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Common.CommonMethods.LogError(ex.Message, "InspectionResults.BulkInsert()", false);
                    _recordAffected = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return _recordAffected;
        }
        /// <summary>
        /// Runs the same insert as the overload above, but inside a connection and transaction
        /// owned by the caller, who must commit or roll back and dispose them. Unlike that overload
        /// it logs and rethrows, so the caller's handler decides the fate of the whole transaction.
        /// </summary>
        public int BulkInsertInspectionResultsSqlite(List<Inspection_Results> inspection_Resultslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int _recordAffected = 0;
            try
            {



                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    // Binding the command to the caller's transaction makes these inserts commit
                    // or roll back together with the caller's other work.
                    command.Transaction = transaction;
                    #region query
                    string _sqlText = @"INSERT INTO Inspection_Results
                                (mIns_res_ID,ins_res_ID ,ItemID ,mItemID ,InspectionpromptID,mInspectionpromptID,Results,Comments
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo)
                                VALUES
                                (@ins_res_ID,@ins_res_ID ,@ItemID ,@ItemID, @InspectionpromptID, @mInspectionpromptID,@Results ,@Comments
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo)";

                    #endregion query

                    foreach (var entity in inspection_Resultslist)
                    {
                        // Clearing parameters on each pass keeps only the current row's values
                        // bound to the reused command.
                        command.Parameters.Clear();
                        if (entity.InspectionpromptID > 0 && entity.mInspectionpromptID == 0)
                        {
                            entity.mInspectionpromptID = CommonDAL.GetmInsppromptIDBypromptID(entity.InspectionpromptID);
                        }

                        command.CommandText = _sqlText;
                        command.Parameters.Add(new SQLiteParameter("@ins_res_ID", entity.ins_res_ID));
                        command.Parameters.Add(new SQLiteParameter("@ItemID", entity.ItemID));
                        command.Parameters.Add(new SQLiteParameter("@InspectionpromptID", entity.InspectionpromptID));
                        command.Parameters.Add(new SQLiteParameter("@mInspectionpromptID", entity.mInspectionpromptID));
                        command.Parameters.Add(new SQLiteParameter("@Results", entity.Results));
                        command.Parameters.Add(new SQLiteParameter("@Comments", entity.Comments));
                        command.Parameters.Add(new SQLiteParameter("@CreatedOn", entity.CreatedOn));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedOn", entity.ModifiedOn));
                        command.Parameters.Add(new SQLiteParameter("@CreatedBy", entity.CreatedBy));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedBy", entity.ModifiedBy));
                        command.Parameters.Add(new SQLiteParameter("@SyncId", entity.SyncId));
                        command.Parameters.Add(new SQLiteParameter("@JobNo", entity.JobNo));
                        // Only the last row's affected count is kept in _recordAffected.
                        _recordAffected = command.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                _recordAffected = -1;
                CommonMethods.LogError(ex.Message, "InspectionResults.BulkInsert(Transaction)", false);
                // throw; keeps the original stack trace, so the -1 set above is never returned.
                throw;
            }

            return _recordAffected;
        }
        /// <summary>
        /// Deletes every row of Inspection_Results, synced or not. The parameter array is empty
        /// because the statement takes none.
        /// </summary>
        public int DeleteInspectionResultsToSqlite()
        {

            SQLiteParameter[] parameters = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery(@"DELETE FROM Inspection_Results", parameters);

        }
        /// <summary>
        /// Reads every local result that needs sending: rows with no server ins_res_ID yet, or rows
        /// edited since their last sync (IsUpdated = 1). Rows flagged IsDeleted are not filtered
        /// out. Any exception is swallowed and the rows mapped so far are returned, so an empty
        /// list can mean either nothing to sync or an early failure.
        /// </summary>
        public List<Inspection_Results> GetUnSyncInspectionResults()
        {
            List<Inspection_Results> _list = new List<Inspection_Results>();

            try
            {
                SQLiteParameter[] sqlParam = new SQLiteParameter[0];

                // AddUpdateInspectionResultsSqlite sets IsUpdated = 1 on edits and
                // UpdateInspectionResultsSyncResultSqlite resets it to NULL, so an edit stays in
                // this query's result until a successful sync.
                DataTable dt1 = DALSQLite.GetDataTable(@"SELECT
                                                                              mIns_res_ID , ins_res_ID , mItemID , ItemID , InspectionpromptID, mInspectionpromptID
                                                                            , Results , Comments , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo,SyncId
                                                                            FROM Inspection_Results item
                                                                            Where ins_res_ID IS NULL  OR IsUpdated =1;", sqlParam);
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    Inspection_Results _inspectionResult = new Inspection_Results();

                    // A null server key maps to 0, meaning the row is not yet known to the server.
                    if (!(dt1.Rows[i]["ins_res_ID"] == DBNull.Value))
                    {
                        _inspectionResult.ins_res_ID = Convert.ToInt32(dt1.Rows[i]["ins_res_ID"]);
                    }
                    else
                    { _inspectionResult.ins_res_ID = 0; }
                    _inspectionResult.mIns_res_ID = Convert.ToInt32(dt1.Rows[i]["mIns_res_ID"]);
                    _inspectionResult.mItemID = Convert.ToInt32(dt1.Rows[i]["mItemID"]);
                    // ItemID is checked for DBNull because Convert.ToInt32 throws on it. The other
                    // integer and date columns below are converted directly, so a null in one of
                    // them ends the read through the catch.
                    if (dt1.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        _inspectionResult.ItemID = Convert.ToInt32(dt1.Rows[i]["ItemID"]);
                    }

                    _inspectionResult.Results = Convert.ToString(dt1.Rows[i]["Results"]);
                    _inspectionResult.JobNo = Convert.ToInt32(dt1.Rows[i]["JobNo"]);

                    _inspectionResult.InspectionpromptID = Convert.ToInt32(dt1.Rows[i]["InspectionpromptID"]);
                    // When a row has only a local prompt key, the server prompt id is looked up
                    // from it. For example, mInspectionpromptID 8 with InspectionpromptID 0 gives
                    // InspectionpromptID = GetInsppromptIDByPK(8). Otherwise both columns are
                    // copied as stored.
                    if (Convert.ToInt32(dt1.Rows[i]["mInspectionpromptID"]) > 0 && _inspectionResult.InspectionpromptID == 0)
                    {
                        _inspectionResult.InspectionpromptID = CommonDAL.GetInsppromptIDByPK(Convert.ToInt32(dt1.Rows[i]["mInspectionpromptID"]));
                        _inspectionResult.mInspectionpromptID = Convert.ToInt32(dt1.Rows[i]["mInspectionpromptID"]);
                    }
                    else
                    {
                        _inspectionResult.InspectionpromptID = Convert.ToInt32(dt1.Rows[i]["InspectionpromptID"]);
                        _inspectionResult.mInspectionpromptID = Convert.ToInt32(dt1.Rows[i]["mInspectionpromptID"]);
                    }


                    // DBNull.ToString gives an empty string, so a row without a SyncId gets ""
                    // rather than null.
                    _inspectionResult.SyncId = dt1.Rows[i]["SyncId"].ToString();
                    _inspectionResult.CreatedOn = Convert.ToDateTime(dt1.Rows[i]["CreatedOn"]);
                    _inspectionResult.ModifiedOn = Convert.ToDateTime(dt1.Rows[i]["ModifiedOn"]);
                    _inspectionResult.CreatedBy = dt1.Rows[i]["CreatedBy"].ToString();
                    _inspectionResult.ModifiedBy = dt1.Rows[i]["ModifiedBy"].ToString();
                    _list.Add(_inspectionResult);
                }
            }
            catch (Exception ex)
            {

            }
            return _list;
        }



        public List<SyncResult> SaveInspectionResultsForMobile(List<Inspection_Results> inspectionResultsList)
        {
            List<SyncResult> _list = new List<SyncResult>();
            using (SqlConnection connection = Common.Connections.GetConnection())
            {
                try
                {
                    string _spName = "[dbo].[Save_Inspection_Results_ForMobile]";
                    foreach (var entity in inspectionResultsList)
                    {

                        // A new SyncResult per entity keeps the replies in the same order as the
                        // input list.
                        SyncResult _result = new SyncResult();
                        DataTable table = new DataTable();
                        using (SqlDataAdapter adapter =
                            new SqlDataAdapter(_spName, connection))
                        {
                            adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run without a time limit.
                            adapter.SelectCommand.CommandTimeout = 0;
                            adapter.SelectCommand.Parameters.AddWithValue("@ins_res_ID", entity.ins_res_ID);
                            adapter.SelectCommand.Parameters.AddWithValue("@ItemID", entity.ItemID);
                            adapter.SelectCommand.Parameters.AddWithValue("@InspectionpromptID", entity.InspectionpromptID);
                            adapter.SelectCommand.Parameters.AddWithValue("@Results", entity.Results);
                            adapter.SelectCommand.Parameters.AddWithValue("@Comments", entity.Comments);
                            adapter.SelectCommand.Parameters.AddWithValue("@CreatedBy", entity.CreatedBy);
                            adapter.SelectCommand.Parameters.AddWithValue("@ModifiedBy", entity.ModifiedBy);
                            adapter.SelectCommand.Parameters.AddWithValue("@JobNo", entity.JobNo);
                            adapter.SelectCommand.Parameters.AddWithValue("@SyncId", entity.mIns_res_ID);

                            // Fill opens the connection if it is closed and runs the procedure;
                            // only the first returned row is read.
                            adapter.Fill(table);
                            if (table.Rows.Count > 0)
                            {
                                _result.EntityId = table.Rows[0]["EntityId"].ToString();
                                _result.EntityName = table.Rows[0]["EntityName"].ToString();
                                _result.SyncId = entity.mIns_res_ID.ToString();
                                _result.ErrorMessage = table.Rows[0]["ErrorMessage"].ToString();
                                // The cast needs ErrorOccured to come back as a non-null bit;
                                // otherwise it throws and the catch below ends the batch.
                                _result.ErrorOccured = (bool)table.Rows[0]["ErrorOccured"];
                            }
                        }
                        _list.Add(_result);
                    }
                }
                catch (Exception ex)
                {
                    // This error entry has no SyncId, so it cannot be tied to any one row.
                    SyncResult _result = new SyncResult
                    {
                        EntityName = "SaveInspectionResult",
                        ErrorOccured = true,
                        ErrorMessage = ex.Message
                    };
                    _list.Add(_result);
                }
                finally
                {
                    // Pools are cleared whether the batch succeeded or not.
                    SqlConnection.ClearAllPools();
                }
            }
            return _list;
        }

        /// <summary>
        /// Writes server keys back after a sync, in one transaction. For each result without error,
        /// corrective actions pointing at the local result (mInspectionResultId = SyncId) get the
        /// server id. The result row gets ins_res_ID, IsUpdated cleared to NULL, and
        /// InspectionpromptID replaced by LocalFKId only when that is above 0. Example: EntityId
        /// "310", SyncId "42" and LocalFKId 0 set ins_res_ID 310 on local row 42 and keep its
        /// prompt id. Returns the count from the last ExecuteNonQuery, 0 if every entry failed, or
        /// -1 on any exception, with nothing committed.
        /// </summary>
        public int UpdateInspectionResultsSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int _recordAffected = 0;
            using (SQLiteConnection connection = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transation = connection.BeginTransaction())
                        {
                            foreach (var entity in sycnResultlist)
                            {
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                                // Failed entries are skipped, so their rows keep a null ins_res_ID
                                // or IsUpdated = 1 and are picked up again by the next unsynced
                                // read.
                                if (entity.ErrorOccured == false)
                                {

                                    // Convert.ToInt32 throws on a non-numeric EntityId or SyncId,
                                    // which rolls back every write-back in the batch.
                                    parameters.Add(new SQLiteParameter("@ins_res_ID", Convert.ToInt32(entity.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(entity.SyncId)));
                                    parameters.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(entity.LocalFKId)));


                                    var param = parameters.ToArray();

                                    #region query
                                    // Both statements run in one ExecuteNonQuery. The first links
                                    // child corrective actions to the server id of their parent
                                    // result.
                                    command.CommandText = $@"
                                                                            Update
                                                                               Corrective_Actions
                                                                              Set
                                                                                InspectionResultId = @ins_res_ID
                                                                             where mInspectionResultId = @SyncId;

                                                                            Update
                                                                               Inspection_Results
                                                                              Set
                                                                                ins_res_ID = @ins_res_ID
                                                                                ,InspectionpromptID = CASE WHEN @LocalFKId > 0 THEN @LocalFKId ELSE InspectionpromptID END
                                                                                ,IsUpdated = NULL
                                                                            where mIns_res_ID = @SyncId;";

                                    #endregion query

                                    if (param == null || param.Length <= 0)
                                        _recordAffected = command.ExecuteNonQuery();
                                    else
                                    {
                                        command.Parameters.AddRange(param);
                                        _recordAffected = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // One commit covers the whole list, so an exception before it leaves
                            // every row as it was.
                            transation.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {

                    _recordAffected = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return _recordAffected;
        }
        /// <summary>
        /// Uses the same selection as the parameterless overload, limited to one local item by
        /// mItemID. Unlike that overload, it leaves ins_res_ID unset when the column is null and
        /// copies both prompt columns without looking up missing server ids. Exceptions are
        /// swallowed and the rows read so far are returned.
        /// </summary>
        public List<Inspection_Results> GetUnSyncInspectionResults(int itemId)
        {
            List<Inspection_Results> _list = new List<Inspection_Results>();

            try
            {
                SQLiteParameter[] sqlParam = new SQLiteParameter[1];
                sqlParam[0] = new SQLiteParameter("@itemid", Convert.ToInt32(itemId));
                DataTable dt1 = DALSQLite.GetDataTable(@"SELECT
                                                                              mIns_res_ID , ins_res_ID , mItemID , ItemID , InspectionpromptID, mInspectionpromptID
                                                                            , Results , Comments , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo,SyncId
                                                                            FROM Inspection_Results item WHERE mitemid = @itemid
                                                                            AND (ins_res_ID IS NULL OR IsUpdated =1) ", sqlParam);
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    Inspection_Results _inspectionResult = new Inspection_Results();

                    if (!(dt1.Rows[i]["ins_res_ID"] == DBNull.Value))
                    {
                        _inspectionResult.ins_res_ID = Convert.ToInt32(dt1.Rows[i]["ins_res_ID"]);
                    }
                    _inspectionResult.mIns_res_ID = Convert.ToInt32(dt1.Rows[i]["mIns_res_ID"]);
                    _inspectionResult.mItemID = Convert.ToInt32(dt1.Rows[i]["mItemID"]);
                    if (dt1.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        _inspectionResult.ItemID = Convert.ToInt32(dt1.Rows[i]["ItemID"]);
                    }

                    _inspectionResult.Results = Convert.ToString(dt1.Rows[i]["Results"]);
                    _inspectionResult.JobNo = Convert.ToInt32(dt1.Rows[i]["JobNo"]);

                    _inspectionResult.InspectionpromptID = Convert.ToInt32(dt1.Rows[i]["InspectionpromptID"]);
                    _inspectionResult.mInspectionpromptID = Convert.ToInt32(dt1.Rows[i]["mInspectionpromptID"]);


                    _inspectionResult.SyncId = dt1.Rows[i]["SyncId"].ToString();
                    _inspectionResult.CreatedOn = Convert.ToDateTime(dt1.Rows[i]["CreatedOn"]);
                    _inspectionResult.ModifiedOn = Convert.ToDateTime(dt1.Rows[i]["ModifiedOn"]);
                    _inspectionResult.CreatedBy = dt1.Rows[i]["CreatedBy"].ToString();
                    _inspectionResult.ModifiedBy = dt1.Rows[i]["ModifiedBy"].ToString();

                    _list.Add(_inspectionResult);
                }
            }
            catch (Exception ex)
            {

            }
            return _list;
        }
        /// <summary>
        /// Builds request objects by copying each property of a result into the request property
        /// with the same name, using reflection. Properties with no match are skipped, and
        /// unmatched request properties keep their defaults. When a result has no SyncId and a
        /// positive local key, that key is sent as SyncId, e.g. mIns_res_ID 42 gives SyncId "42".
        /// </summary>
        private List<InspectionResultRequest> ConvertToRequest(List<Inspection_Results> list)
        {
            List<InspectionResultRequest> requestList = new List<InspectionResultRequest>();

            foreach (Inspection_Results item in list)
            {
                InspectionResultRequest result = new InspectionResultRequest();

                Type type = item.GetType();
                foreach (var p in type.GetProperties())
                {
                    // These two names are handled apart because the request holds users as
                    // UserInfo objects whose Id is the stored value's string form.
                    if (p.Name == "CreatedBy" || p.Name == "ModifiedBy")
                    {
                        UserInfo cu = new UserInfo();
                        cu.Id = p.GetValue(item).ToString();
                        foreach (var rp in result.GetType().GetProperties())
                        {
                            if (rp.Name == p.Name)
                            {
                                rp.SetValue(result, cu);
                                break;
                            }
                        }

                    }
                    else
                    {
                        foreach (var rp in result.GetType().GetProperties())
                        {
                            if (rp.Name == p.Name)
                            {
                                rp.SetValue(result, p.GetValue(item));
                                break;
                            }
                        }
                    }
                }

                if (item.SyncId == null && item.mIns_res_ID > 0)
                    result.SyncId = item.mIns_res_ID.ToString();
                requestList.Add(result);
            }
            return requestList;
        }
        /// <summary>
        /// Posts all given results in one request under the key "inspectionResultList", then
        /// records the server keys locally. It returns 0 even when some items failed, and -1 on an
        /// exception or when the server keys could not be recorded locally.
        /// </summary>
        public int Sync(List<Inspection_Results> list)
        {
            int _recordAffected = 0;
            try
            {
                // ConvertToRequest also fills SyncId from the local key where it is missing.
                var inspectionResultList = ConvertToRequest(list);

                var reqObj = new Dictionary<string, List<InspectionResultRequest>>
              {
                  {"inspectionResultList", inspectionResultList}
              };

                var jsonObj = JsonConvert.SerializeObject(reqObj);

                // One POST carries the whole list, and the reply is read as a list of SyncResult.
                var result = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_RESULT, Method.POST, jsonObj);

                foreach (var item in result)
                {
                    // Failed items are stored through SyncResult.Save.
                    // UpdateInspectionResultsSyncResultSqlite skips them, so their rows stay
                    // unsynced.
                    if (item.ErrorOccured)
                        item.Save();
                    else
                    {
                        // A reply is matched to the sent result by SyncId. When that result has a
                        // local prompt key, its server prompt id is looked up and passed as
                        // LocalFKId so the write-back can fill InspectionpromptID.
                        var insp = list.Where(x => x.SyncId == item.SyncId).FirstOrDefault();
                        if (insp != null && insp.mInspectionpromptID > 0)
                        {
                            item.LocalFKId = CommonDAL.GetInsppromptIDByPK(insp.mInspectionpromptID);
                        }
                    }
                }
                // A negative return from the write-back turns into -1 here, even though the server
                // has already stored the results.
                if (UpdateInspectionResultsSyncResultSqlite(result) < 0)
                    _recordAffected = -1;
            }
            catch (Exception e)
            {
                string mess = e.Message;
                CommonMethods.LogError(mess, "InspectionResults.Sync()", false);
                _recordAffected = -1;
            }
            return _recordAffected;
        }
        /// <summary>
        /// Sends the given entities to the delete endpoint under the key "Ids", saves failed
        /// replies through SyncResult.Save, and removes the successful ones from local storage.
        /// Returns the number of replies, failures included, or 0 after logging on an exception, so
        /// 0 can also mean the request itself failed. The return of the local delete is ignored, so
        /// a local failure still yields the reply count.
        /// </summary>
        public int DeleteSync(List<Entity> inspectionResultList)
        {

            try
            {
                var reqObj = new Dictionary<string, List<Entity>>
                {
                    {"Ids", inspectionResultList}
                };

                var jsonObj = JsonConvert.SerializeObject(reqObj);

                var result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_RESULT, Method.POST, jsonObj);
                foreach (var item in result)
                {
                    // Failed deletions are saved and then skipped by the local delete that
                    // follows, so their rows stay in the table.
                    if (item.ErrorOccured) item.Save();
                }
                DeleteInspectionResultsAfterSyncSqlite(result);
                return result.Count;
            }
            catch (Exception ex)
            {
                string mess = ex.Message;
                CommonMethods.LogError(mess, "InspectionItems.DeleteSync()", false);
                return 0;
            }
        }
        /// <summary>
        /// Hard-deletes one local row for each reply without error, matching mins_res_ID to the
        /// reply's EntityId, in one transaction on its own connection. Returns the affected count
        /// of the last delete, 0 when no reply succeeded, or -1 on any exception, with nothing
        /// committed. Unlike the other methods here, it does not clear the connection pools.
        /// </summary>
        public int DeleteInspectionResultsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int _recordAffected = 0;
            using (SQLiteConnection connection = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transation = connection.BeginTransaction())
                        {
                            #region query
                            // This is a real row delete, unlike the IsDeleted flags set by the
                            // soft-delete methods above.
                            string _query = "Delete FROM Inspection_Results where mins_res_ID= @mins_res_ID";

                            #endregion query

                            foreach (var entity in deleteSyncList)
                            {
                                if (!entity.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@mins_res_ID", entity.EntityId));

                                    var param = parameters.ToArray();
                                    command.CommandText = _query;
                                    if (param == null || param.Length <= 0)
                                        _recordAffected = command.ExecuteNonQuery();
                                    else
                                    {
                                        command.Parameters.AddRange(param);
                                        _recordAffected = command.ExecuteNonQuery();
                                    }
                                }
                            }

                            // Commit comes after the loop, so an exception on one row leaves every
                            // row in place.
                            transation.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    _recordAffected = -1;
                }
                finally
                {
                }
            }
            return _recordAffected;
        }
    }
}
