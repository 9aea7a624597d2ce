/*
 * Keeps inspection results in the on-device SQLite table Inspection_Results and moves them to and
 * from the central service. Local saves stamp the user, time and job, flag edited rows with
 * IsUpdated, and copy each new row's local key mIns_res_ID into SyncId. The two
 * GetUnSyncInspectionResults overloads then pick rows that have no server ins_res_ID or are
 * flagged IsUpdated. Sync converts those rows to request objects, posts them, and passes the
 * returned SyncResult list to UpdateInspectionResultsSyncResultSqlite, which matches each result
 * to its local row by SyncId and writes back the server id. DeleteSync makes the same round trip
 * for deletions and then removes the confirmed rows locally, while the bulk inserts load server
 * data using the server id as the local key.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no fields; every method opens its own connection or works on the one it is given, so
    /// an instance can be created for each call.
    /// </summary>
    public class InspectionResults
    {

        #region Sqlite Service

        /// <summary>
        /// Copies a row's local key into its own SyncId column, giving the row an identifier the
        /// service can echo back; AddUpdateInspectionResultsSqlite calls it after a save. Returns
        /// the number of rows changed, 0 when no row has that key, or -1 when anything throws.
        /// </summary>
        public int UpdateInsResIdSyncID(int mIns_res_ID)
        {
            int retVal = 0;
            using (SQLiteConnection connection = (SQLiteConnection)Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        // The single update runs in its own transaction and is committed only
                        // after it succeeds; an exception skips Commit, and disposing the
                        // transaction rolls it back.
                        using (SQLiteTransaction sqlitetransaction = connection.BeginTransaction())
                        {
                            SQLiteParameter[] arrSqlParams = null;
                            List<SQLiteParameter> lstSQLParams = new List<SQLiteParameter>();
                            lstSQLParams.Add(new SQLiteParameter("@mIns_res_ID", mIns_res_ID));
                            arrSqlParams = lstSQLParams.ToArray();

                            command.CommandText = @"Update
                                                            Inspection_Results
                                                                Set
                                                            SyncId = @mIns_res_ID
                                                           
                                                            where mIns_res_ID = @mIns_res_ID;";

                            if (arrSqlParams == null)
                            {
                                retVal = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(arrSqlParams);
                                retVal = command.ExecuteNonQuery();
                            }
                            sqlitetransaction.Commit();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // The exception is not logged here; -1 is the only signal of failure.
                    retVal = -1;
                }
                finally
                {
                    // Runs on every exit path, including success, after the command and
                    // transaction are disposed but before the using block disposes this
                    // connection.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Soft-deletes corrective actions by setting IsDeleted = 1 instead of removing rows. With
        /// the default mInspectionResultId of 0, every action under the item is flagged. Any other
        /// value narrows the update to that one inspection result: (5, 0) flags all of item 5's
        /// actions, while (5, 12) flags only those whose minspectionresultid is 12. The result is
        /// whatever DALSQLite.ExecNonQuery returns.
        /// </summary>
        public int DeleteCorrectiveActionFromSQLLite(int mItemid, int mInspectionResultId = 0)
        {
            List<SQLiteParameter> lstParam = new List<SQLiteParameter>();
            lstParam.Add(new SQLiteParameter("@MItemId", mItemid));
            if (mInspectionResultId == 0)
                return DALSQLite.ExecNonQuery("Update corrective_actions SET IsDeleted = 1 WHERE  mitemid = @MItemId ", lstParam.ToArray());
            else
            {
                lstParam.Add(new SQLiteParameter("@MInspectionResultId", mInspectionResultId));
                return DALSQLite.ExecNonQuery("Update corrective_actions SET IsDeleted = 1 WHERE  minspectionresultid = @MInspectionResultId AND mitemid = @MItemId ", lstParam.ToArray());
            }
        }

        /// <summary>
        /// Flags every inspection result of the given local item as deleted and leaves the rows in
        /// the table. DeleteInspectionResultsToSqlite and DeleteInspectionResultsAfterSyncSqlite,
        /// by contrast, remove rows.
        /// </summary>
        public int DeleteActionResultFromSQLLiteById(int mItemid)
        {
            List<SQLiteParameter> lstParam = new List<SQLiteParameter>();
            lstParam.Add(new SQLiteParameter("@MItemId", mItemid));
            return DALSQLite.ExecNonQuery("Update Inspection_Results SET IsDeleted = 1 WHERE  mItemId = @MItemId ", lstParam.ToArray());
        }

        /// <summary>
        /// Inserts a new result or updates an existing one, chosen by mIns_res_ID: a value above 0
        /// updates that row, and 0 or below inserts. Returns the local key, or -1 after logging any
        /// error. The caller's object is changed in place: both user fields take the logged-in user
        /// id, both timestamps take the current time, and JobNo takes the current job number.
        /// </summary>
        public int AddUpdateInspectionResultsSqlite(Inspection_Results results)
        {
            int insp_results_id = 0;
            try
            {
                string sqlcommand = null;
                List<SQLiteParameter> lstSQLParam = new List<SQLiteParameter>();
                results.CreatedBy = GetLoginParameter.UserId;
                results.ModifiedBy = GetLoginParameter.UserId;
                results.CreatedOn = DateTime.Now;
                results.ModifiedOn = DateTime.Now;
                results.JobNo = FetchDataParam.jobNo;
                // The update sets IsUpdated = 1, so GetUnSyncInspectionResults picks the row up
                // again even after it has a server ins_res_ID. CreatedOn and CreatedBy are left
                // out of the SET list, so the stored creation stamp is kept. Because the batch
                // ends with SELECT @mIns_res_ID, the method returns the id it was given even when
                // no row matched.
                if (results.mIns_res_ID > 0)
                {
                    sqlcommand = @"UPDATE [Inspection_Results]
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

                    lstSQLParam.Add(new SQLiteParameter("@ModifiedOn", results.ModifiedOn));
                    lstSQLParam.Add(new SQLiteParameter("@ModifiedBy", results.ModifiedBy));
                    lstSQLParam.Add(new SQLiteParameter("@mIns_res_ID", results.mIns_res_ID));
                }
                else
                {
                    // A new row gets no ins_res_ID and no SyncId here; last_insert_rowid() returns
                    // the key SQLite assigned, and that key becomes the method's result.
                    sqlcommand = @"INSERT INTO Inspection_Results
                                    (mItemID ,ItemID ,InspectionpromptID 
                                    ,mInspectionpromptID 
                                    ,Results  ,Comments
                                    ,CreatedOn ,ModifiedOn ,CreatedBy ,ModifiedBy, JobNo)
                                    VALUES(@mItemID,@ItemID,@InspectionpromptID,@mInspectionpromptID ,@Results ,@Comments
                                    ,@CreatedOn, @ModifiedOn ,@CreatedBy ,@ModifiedBy ,@JobNo);

                                    SELECT last_insert_rowid();";

                    lstSQLParam.Add(new SQLiteParameter("@CreatedOn", results.CreatedOn));
                    lstSQLParam.Add(new SQLiteParameter("@CreatedBy", results.CreatedBy));
                    lstSQLParam.Add(new SQLiteParameter("@ModifiedOn", results.ModifiedOn));
                    lstSQLParam.Add(new SQLiteParameter("@ModifiedBy", results.ModifiedBy));
                }
                // Added after the branch because both statements use them; each branch has already
                // added only its own timestamp and user parameters.
                lstSQLParam.Add(new SQLiteParameter("@mItemID", results.mItemID));
                lstSQLParam.Add(new SQLiteParameter("@ItemID", results.ItemID));
                lstSQLParam.Add(new SQLiteParameter("@InspectionpromptID", results.InspectionpromptID));
                lstSQLParam.Add(new SQLiteParameter("@mInspectionpromptID", results.mInspectionpromptID));
                lstSQLParam.Add(new SQLiteParameter("@Results", results.Results));
                lstSQLParam.Add(new SQLiteParameter("@Comments", results.Comments));
                lstSQLParam.Add(new SQLiteParameter("@JobNo", results.JobNo));
                // The value DALSQLite.GetSaclar returns for the trailing SELECT is converted to
                // int and taken as the row key.
                insp_results_id = Convert.ToInt32(DALSQLite.GetSaclar(sqlcommand, lstSQLParam.ToArray()));
                // Only rows without a SyncId (null, blank or "0") get one. A fresh insert that
                // returns rowid 42 has SyncId set to 42, while a row that already carries a SyncId
                // keeps it. The write goes through UpdateInsResIdSyncID on a separate connection
                // after the save, and the object's SyncId property stays unchanged.
                if (insp_results_id > 0 && (string.IsNullOrWhiteSpace(results.SyncId) || results.SyncId == "0"))
                {
                    UpdateInsResIdSyncID(insp_results_id);
                }
            }
            catch (Exception exception)
            {
                insp_results_id = -1;
                CommonMethods.LogError(exception.Message, "InspectionResults.InsertUpdate()");
            }
            return insp_results_id;
        }

        /// <summary>
        /// Loads a list of results in one transaction on its own connection, so rows are kept only
        /// if every insert succeeds. Returns the count from the last insert (0 for an empty list),
        /// or -1 after logging any error.
        /// </summary>
        public int BulkInsertInspectionResultsSqlite(List<Inspection_Results> inspection_Resultslist)
        {
            int retVal = 0;
            using (SQLiteConnection connection = (SQLiteConnection)Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction sqlitetransaction = connection.BeginTransaction())
                        {
                            // Both mIns_res_ID and ins_res_ID take the incoming ins_res_ID, and
                            // both ItemID and mItemID take ItemID, so loaded rows use the server
                            // ids as their local keys. Because ins_res_ID is filled and IsUpdated
                            // is left unset, these rows do not show up in
                            // GetUnSyncInspectionResults.
                            string sqlcommand = @"INSERT INTO Inspection_Results
                                                    (mIns_res_ID,ins_res_ID ,ItemID ,mItemID ,InspectionpromptID,mInspectionpromptID,Results,Comments
                                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo)
                                                    VALUES
                                                    (@ins_res_ID,@ins_res_ID ,@ItemID ,@ItemID, @InspectionpromptID, @mInspectionpromptID,@Results ,@Comments
                                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo)";
                            foreach (Inspection_Results item in inspection_Resultslist)
                            {
                                //Fetch mInspPromptid by promptid (In prompt Inspection)
                                if (item.InspectionpromptID > 0 && item.mInspectionpromptID == 0)
                                {
                                    // The looked-up key is written back onto the caller's item, so
                                    // the list passed in is changed as a side effect.
                                    item.mInspectionpromptID = CommonDAL.GetmInsppromptIDBypromptID(item.InspectionpromptID);
                                }

                                List<SQLiteParameter> lstParam = new List<SQLiteParameter>();
                                lstParam.Add(new SQLiteParameter("@ins_res_ID", item.ins_res_ID));
                                lstParam.Add(new SQLiteParameter("@ItemID", item.ItemID));
                                lstParam.Add(new SQLiteParameter("@InspectionpromptID", item.InspectionpromptID));
                                lstParam.Add(new SQLiteParameter("@mInspectionpromptID", item.mInspectionpromptID));
                                lstParam.Add(new SQLiteParameter("@Results", item.Results));
                                lstParam.Add(new SQLiteParameter("@Comments", item.Comments));
                                lstParam.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                                lstParam.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                lstParam.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                                lstParam.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                                lstParam.Add(new SQLiteParameter("@SyncId", item.SyncId));
                                lstParam.Add(new SQLiteParameter("@JobNo", item.JobNo));
                                SQLiteParameter[] arrSqlParams = lstParam.ToArray();
                                command.Parameters.Clear();
                                command.CommandText = sqlcommand;
                                if (arrSqlParams == null)
                                {
                                    retVal = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(arrSqlParams);
                                    retVal = command.ExecuteNonQuery();
                                }
                            }
                            // Commit is reached only after the loop finishes. An exception jumps
                            // to the catch with the transaction uncommitted, and disposing the
                            // transaction rolls back every row inserted so far.
                            sqlitetransaction.Commit();
                        }
                    }
                }
                catch (Exception exception)
                {
                    CommonMethods.LogError(exception.Message, "InspectionResults.BulkInsert()");
                    retVal = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs the same insert as the other overload, but inside a connection and transaction the
        /// caller owns. This method neither opens, commits nor rolls back, so the caller must
        /// commit afterwards and can combine the load with other writes. Errors are logged and
        /// rethrown, so the caller receives the exception rather than -1 and decides whether to
        /// roll back.
        /// </summary>
        public int BulkInsertInspectionResultsSqlite(List<Inspection_Results> inspection_Resultslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int retVal = 0;
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    // Enlists the new command in the caller's transaction, so its inserts commit
                    // or roll back together with the caller's other work.
                    command.Transaction = transaction;
                    string sqlcommand = @"INSERT INTO Inspection_Results
                                (mIns_res_ID,ins_res_ID ,ItemID ,mItemID ,InspectionpromptID,mInspectionpromptID,Results,Comments
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo)
                                VALUES
                                (@ins_res_ID,@ins_res_ID ,@ItemID ,@ItemID, @InspectionpromptID, @mInspectionpromptID,@Results ,@Comments
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo)";
                    foreach (Inspection_Results item in inspection_Resultslist)
                    {
                        // Parameters are cleared for each item, so every insert binds only the
                        // current row's twelve values.
                        command.Parameters.Clear();
                        //Fetch mInspPromptid by promptid (In prompt Inspection)
                        if (item.InspectionpromptID > 0 && item.mInspectionpromptID == 0)
                        {
                            item.mInspectionpromptID = CommonDAL.GetmInsppromptIDBypromptID(item.InspectionpromptID);
                        }
                        command.CommandText = sqlcommand;
                        command.Parameters.Add(new SQLiteParameter("@ins_res_ID", item.ins_res_ID));
                        command.Parameters.Add(new SQLiteParameter("@ItemID", item.ItemID));
                        command.Parameters.Add(new SQLiteParameter("@InspectionpromptID", item.InspectionpromptID));
                        command.Parameters.Add(new SQLiteParameter("@mInspectionpromptID", item.mInspectionpromptID));
                        command.Parameters.Add(new SQLiteParameter("@Results", item.Results));
                        command.Parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                        command.Parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                        command.Parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                        command.Parameters.Add(new SQLiteParameter("@SyncId", item.SyncId));
                        command.Parameters.Add(new SQLiteParameter("@JobNo", item.JobNo));

                        // retVal is overwritten on each pass, so it ends as the last insert's
                        // count, or 0 when the list is empty.
                        retVal = command.ExecuteNonQuery();
                    }//foreach
                }//Comand
            }
            catch (Exception exception)
            {
                retVal = -1;
                CommonMethods.LogError(exception.Message, "InspectionResults.BulkInsert(Transaction)");
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Removes every row from Inspection_Results with no filter, including rows not yet synced
        /// and rows flagged deleted; the empty parameter array is passed because the statement has
        /// no parameters.
        /// </summary>
        public int DeleteInspectionResultsToSqlite()
        {
            SQLiteParameter[] arrSQLParams = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery("DELETE FROM Inspection_Results", arrSQLParams);
        }

        /// <summary>
        /// GetUnSyncInspectionResult
        /// </summary>
        /// <returns></returns>
        public List<Inspection_Results> GetUnSyncInspectionResults()
        {
            // Any exception, such as a NULL in JobNo, InspectionpromptID or the date columns that
            // Convert cannot turn into a value, is logged, and the rows mapped up to that point
            // are returned.
            List<Inspection_Results> lstEntity = new List<Inspection_Results>();
            try
            {
                SQLiteParameter[] arrSQLParams = new SQLiteParameter[] { };
                // Selects rows never sent to the service (ins_res_ID still NULL) or edited since
                // their last push (IsUpdated = 1). UpdateInspectionResultsSyncResultSqlite clears
                // both conditions after a successful push.
                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                              mIns_res_ID , ins_res_ID , mItemID , ItemID , InspectionpromptID, mInspectionpromptID
                                                                            , Results , Comments , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo,SyncId
                                                                            FROM Inspection_Results item
                                                                            Where ins_res_ID IS NULL  OR IsUpdated =1;", arrSQLParams);


                for (int itcount = 0; itcount < dt.Rows.Count; itcount++)
                {
                    Inspection_Results inspectionResult = new Inspection_Results();
                    // A NULL ins_res_ID is mapped to 0 explicitly.
                    if (dt.Rows[itcount]["ins_res_ID"] != DBNull.Value)
                    {
                        inspectionResult.ins_res_ID = Convert.ToInt32(dt.Rows[itcount]["ins_res_ID"]);
                    }
                    else
                    {
                        inspectionResult.ins_res_ID = 0;
                    }

                    inspectionResult.mIns_res_ID = Convert.ToInt32(dt.Rows[itcount]["mIns_res_ID"]);

                    inspectionResult.mItemID = Convert.ToInt32(dt.Rows[itcount]["mItemID"]);
                    // A NULL ItemID leaves the property at the object's default.
                    if (dt.Rows[itcount]["ItemID"] != DBNull.Value)
                    {
                        inspectionResult.ItemID = Convert.ToInt32(dt.Rows[itcount]["ItemID"]);
                    }
                    inspectionResult.Results = Convert.ToString(dt.Rows[itcount]["Results"]);

                    inspectionResult.JobNo = Convert.ToInt32(dt.Rows[itcount]["JobNo"]);

                    inspectionResult.InspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["InspectionpromptID"]);

                    // When the row has only a local prompt key, the server prompt id is looked up
                    // through CommonDAL.GetInsppromptIDByPK. For example, mInspectionpromptID 7
                    // with InspectionpromptID 0 takes the id returned for 7, while 7 with 15 keeps
                    // 15. The else branch copies both columns as stored.
                    if (Convert.ToInt32(dt.Rows[itcount]["mInspectionpromptID"]) > 0 && inspectionResult.InspectionpromptID == 0)
                    {
                        inspectionResult.InspectionpromptID = CommonDAL.GetInsppromptIDByPK(Convert.ToInt32(dt.Rows[itcount]["mInspectionpromptID"]));
                        inspectionResult.mInspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["mInspectionpromptID"]);
                    }
                    else
                    {
                        inspectionResult.InspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["InspectionpromptID"]);
                        inspectionResult.mInspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["mInspectionpromptID"]);
                    }

                    inspectionResult.SyncId = dt.Rows[itcount]["SyncId"].ToString();
                    inspectionResult.CreatedOn = Convert.ToDateTime(dt.Rows[itcount]["CreatedOn"]);
                    inspectionResult.ModifiedOn = Convert.ToDateTime(dt.Rows[itcount]["ModifiedOn"]);
                    inspectionResult.CreatedBy = dt.Rows[itcount]["CreatedBy"].ToString();
                    inspectionResult.ModifiedBy = dt.Rows[itcount]["ModifiedBy"].ToString();
                    lstEntity.Add(inspectionResult);
                }
            }
            catch (Exception exception)
            {
                CommonMethods.LogError(exception.Message, "InspectionResults.GetUnSyncInspectionResults()");
            }
            return lstEntity;
        }


        /// <summary>
        /// Sends results straight to the central SQL Server database through the stored procedure
        /// Save_Inspection_Results_ForMobile, one call per result on a single connection, and
        /// returns one SyncResult per result in list order. If any call throws, the loop stops and
        /// one error SyncResult carrying the exception message is appended. Results after the
        /// failing one get no entry, so the returned list can be shorter than the input.
        /// </summary>
        public List<SyncResult> SaveInspectionResultsForMobile(List<Inspection_Results> inspectionResultsList)
        {
            List<SyncResult> lstSyncResult = new List<SyncResult>();
            using (SqlConnection sqlConnection1 = (SqlConnection)Connections.GetConnection())
            {
                try
                {
                    string sqlCommand = "[dbo].[Save_Inspection_Results_ForMobile]";
                    foreach (Inspection_Results inspectionResult in inspectionResultsList)
                    {
                        SyncResult syncResult = new SyncResult();
                        DataTable dataTable = new DataTable();
                        using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand, sqlConnection1))
                        {
                            sqlDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets each procedure call wait without limit.
                            sqlDataAdapter.SelectCommand.CommandTimeout = 0;
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@ins_res_ID", inspectionResult.ins_res_ID);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@ItemID", inspectionResult.ItemID);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@InspectionpromptID", inspectionResult.InspectionpromptID);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@Results", inspectionResult.Results);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@Comments", inspectionResult.Comments);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@CreatedBy", inspectionResult.CreatedBy);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@ModifiedBy", inspectionResult.ModifiedBy);
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@JobNo", inspectionResult.JobNo);
                            // The local key mIns_res_ID goes to the procedure as @SyncId. The same
                            // value is written into SyncResult.SyncId below, and
                            // UpdateInspectionResultsSyncResultSqlite matches local rows on it.
                            sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@SyncId", inspectionResult.mIns_res_ID);
                            // Fill opens the closed connection for the call and closes it again
                            // afterwards.
                            sqlDataAdapter.Fill(dataTable);

                            // Only the first returned row is read. If the procedure returns no
                            // rows, the SyncResult is still added with every field at its default,
                            // including SyncId.
                            if (dataTable.Rows.Count > 0)
                            {
                                syncResult.EntityId = dataTable.Rows[0]["EntityId"].ToString();
                                syncResult.EntityName = dataTable.Rows[0]["EntityName"].ToString();
                                syncResult.SyncId = inspectionResult.mIns_res_ID.ToString();
                                syncResult.ErrorMessage = dataTable.Rows[0]["ErrorMessage"].ToString();
                                // The direct cast requires ErrorOccured to come back as a bit
                                // value; a NULL throws, which ends the loop through the catch.
                                syncResult.ErrorOccured = (bool)dataTable.Rows[0]["ErrorOccured"];
                            }
                        }
                        lstSyncResult.Add(syncResult);
                    }
                }
                catch (Exception ex)
                {
                    SyncResult syncResult = new SyncResult
                    {
                        EntityName = "SaveInspectionResult",
                        ErrorOccured = true,
                        ErrorMessage = ex.Message,
                    };
                    lstSyncResult.Add(syncResult);
                }
                finally
                {
                    SqlConnection.ClearAllPools();
                }
            }
            return lstSyncResult;
        }

        /// <summary>
        /// Writes server ids back after a push. For each result without an error, EntityId is taken
        /// as the server id and SyncId as the local key. For example, EntityId "1005" with SyncId
        /// "42" sets ins_res_ID 1005 on local row 42 and sets InspectionResultId 1005 on corrective
        /// actions whose mInspectionResultId is 42. Failed results are skipped, so their rows stay
        /// unsynced and are picked up again next time.
        /// </summary>
        public int UpdateInspectionResultsSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int retVal = 0;
            using (SQLiteConnection connection = (SQLiteConnection)Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction sqlitetransaction = connection.BeginTransaction())
                        {
                            foreach (SyncResult syncResult in sycnResultlist)
                            {
                                if (!syncResult.ErrorOccured)
                                {
                                    SQLiteParameter[] arrSqlParams = null;
                                    List<SQLiteParameter> lstSQLParams = new List<SQLiteParameter>();
                                    // Convert.ToInt32 throws on a non-numeric EntityId or SyncId.
                                    // The catch then returns -1, and the uncommitted transaction
                                    // rolls back every write-back in the batch, including those
                                    // for earlier successful results.
                                    lstSQLParams.Add(new SQLiteParameter("@ins_res_ID", Convert.ToInt32(syncResult.EntityId)));
                                    lstSQLParams.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncResult.SyncId)));
                                    lstSQLParams.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(syncResult.LocalFKId)));
                                    arrSqlParams = lstSQLParams.ToArray();
                                    command.Parameters.Clear();

                                    // Both updates run in one batch inside the transaction, so
                                    // corrective actions and their result get the server id
                                    // together. Filling ins_res_ID and clearing IsUpdated together
                                    // take the row out of both GetUnSyncInspectionResults queries.
                                    // InspectionpromptID takes LocalFKId when Sync filled it with
                                    // a server prompt id, and otherwise keeps its stored value.
                                    command.CommandText = @"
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

                                    if (arrSqlParams == null)
                                    {
                                        retVal = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(arrSqlParams);
                                        retVal = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // One commit covers all results; it runs even when every result had an
                            // error and nothing was written.
                            sqlitetransaction.Commit();
                        }
                    }
                }
                catch (Exception exception)
                {
                    retVal = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Uses the same selection as the parameterless overload, limited to one local item
        /// (mitemid). The mapping differs: prompt ids are copied as stored with no server lookup,
        /// and a NULL ins_res_ID leaves the property at its default instead of being set to 0.
        /// Errors are likewise logged, and the rows mapped so far are returned.
        /// </summary>
        public List<Inspection_Results> GetUnSyncInspectionResults(int itemId)
        {
            List<Inspection_Results> lstEntity = new List<Inspection_Results>();
            try
            {
                SQLiteParameter[] arrSQLParams = new SQLiteParameter[1];
                arrSQLParams[0] = new SQLiteParameter("@itemid", Convert.ToInt32(itemId));

                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                              mIns_res_ID , ins_res_ID , mItemID , ItemID , InspectionpromptID, mInspectionpromptID
                                                                            , Results , Comments , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo,SyncId
                                                                            FROM Inspection_Results item WHERE mitemid = @itemid
                                                                            AND (ins_res_ID IS NULL OR IsUpdated =1) ", arrSQLParams);

                for (int itcount = 0; itcount < dt.Rows.Count; itcount++)
                {
                    Inspection_Results inspectionResult = new Inspection_Results();
                    if (dt.Rows[itcount]["ins_res_ID"] != DBNull.Value)
                    {
                        inspectionResult.ins_res_ID = Convert.ToInt32(dt.Rows[itcount]["ins_res_ID"]);
                    }
                    inspectionResult.mIns_res_ID = Convert.ToInt32(dt.Rows[itcount]["mIns_res_ID"]);

                    inspectionResult.mItemID = Convert.ToInt32(dt.Rows[itcount]["mItemID"]);
                    if (dt.Rows[itcount]["ItemID"] != DBNull.Value)
                    {
                        inspectionResult.ItemID = Convert.ToInt32(dt.Rows[itcount]["ItemID"]);
                    }
                    inspectionResult.Results = Convert.ToString(dt.Rows[itcount]["Results"]);

                    inspectionResult.JobNo = Convert.ToInt32(dt.Rows[itcount]["JobNo"]);
                    inspectionResult.InspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["InspectionpromptID"]);
                    inspectionResult.mInspectionpromptID = Convert.ToInt32(dt.Rows[itcount]["mInspectionpromptID"]);

                    inspectionResult.SyncId = dt.Rows[itcount]["SyncId"].ToString();
                    inspectionResult.CreatedOn = Convert.ToDateTime(dt.Rows[itcount]["CreatedOn"]);
                    inspectionResult.ModifiedOn = Convert.ToDateTime(dt.Rows[itcount]["ModifiedOn"]);
                    inspectionResult.CreatedBy = dt.Rows[itcount]["CreatedBy"].ToString();
                    inspectionResult.ModifiedBy = dt.Rows[itcount]["ModifiedBy"].ToString();
                    lstEntity.Add(inspectionResult);
                }
            }
            catch (Exception exception)
            {
                CommonMethods.LogError(exception.Message, "InspectionResults.GetUnSyncInspectionResults(itemId)");
            }
            return lstEntity;
        }


        #endregion Local Service

        #region public Service

        /// <summary>
        /// Builds service request objects by reflection. Every public property of
        /// Inspection_Results is copied to the InspectionResultRequest property with the same name,
        /// and properties with no counterpart are dropped. CreatedBy and ModifiedBy are wrapped in
        /// a UserInfo whose Id is the stored user text, so a null value in either throws
        /// NullReferenceException. A type mismatch between same-named properties makes SetValue
        /// throw.
        /// </summary>
        private List<InspectionResultRequest> ConvertToRequest(List<Inspection_Results> list)
        {
            List<InspectionResultRequest> irList = new List<InspectionResultRequest>();
            foreach (Inspection_Results item in list)
            {
                InspectionResultRequest ir = new InspectionResultRequest();
                Type type = item.GetType();
                foreach (PropertyInfo prop_d in type.GetProperties())
                {
                    if (prop_d.Name == "CreatedBy" || prop_d.Name == "ModifiedBy")
                    {
                        UserInfo user = new UserInfo();
                        user.Id = prop_d.GetValue(item, null).ToString();

                        // Scans the request's properties for the matching name and stops at the
                        // first match.
                        foreach (PropertyInfo prop_r in ir.GetType().GetProperties())
                        {
                            if (prop_r.Name == prop_d.Name)
                            {
                                prop_r.SetValue(ir, user);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (PropertyInfo prop_r in ir.GetType().GetProperties())
                        {
                            if (prop_r.Name == prop_d.Name)
                            {
                                prop_r.SetValue(ir, prop_d.GetValue(item));
                                break;
                            }
                        }
                    }
                }
                // A result with no SyncId but with a local key is sent with the local key as its
                // SyncId, so the service's reply can be matched back to the local row.
                if (item.SyncId == null && item.mIns_res_ID > 0) ir.SyncId = item.mIns_res_ID.ToString();
                irList.Add(ir);
            }
            return irList;
        }

        /// <summary>
        /// Pushes results through the service API and writes the returned ids locally. Returns 0
        /// when the post and the processing finish, or -1 after logging any exception. The count
        /// from UpdateInspectionResultsSyncResultSqlite is not used, so a -1 from that method does
        /// not change this result.
        /// </summary>
        public int Sync(List<Inspection_Results> list)
        {
            int retVal = 0;
            try
            {
                List<InspectionResultRequest> irList = ConvertToRequest(list);
                // The list is wrapped under the key inspectionResultList, so the JSON body is an
                // object holding that one array.
                Dictionary<string, List<InspectionResultRequest>> data = new Dictionary<string, List<InspectionResultRequest>>();
                data.Add("inspectionResultList", irList);
                string inspectionResult = JsonConvert.SerializeObject(data);
                // DOSApi.Execute posts the body to the SAVE_INSPECTION_RESULT endpoint, and the
                // reply is read as a list of SyncResult. A null list makes the loop below throw,
                // which ends in the catch.
                List<SyncResult> syncResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_RESULT, Method.POST, inspectionResult);

                foreach (SyncResult item in syncResult)
                {
                    // Failed results are handed to SyncResult.Save and otherwise left alone;
                    // UpdateInspectionResultsSyncResultSqlite skips them too.
                    if (item.ErrorOccured) item.Save();
                    else
                    {
                        // The sent row is found by comparing its SyncId with the one the service
                        // echoes. A row whose SyncId was null and that received its local key only
                        // on the request object in ConvertToRequest does not match here, and its
                        // LocalFKId then stays unset.
                        Inspection_Results fList = list.Where(x => x.SyncId == item.SyncId).FirstOrDefault();
                        if (fList != null && fList.mInspectionpromptID > 0)
                        {
                            // For a matched row with a local prompt key, the server prompt id is
                            // looked up and carried in LocalFKId, which the write-back stores into
                            // InspectionpromptID.
                            item.LocalFKId = CommonDAL.GetInsppromptIDByPK(fList.mInspectionpromptID);
                        }
                    }
                }
                UpdateInspectionResultsSyncResultSqlite(syncResult);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                CommonMethods.LogError(message, "InspectionResults.Sync()");
                retVal = -1;
            }

            return retVal;
        }

        /// <summary>
        /// Pushes deletions: the entities are posted under the key Ids to DELETE_INSPECTION_RESULT,
        /// failures go to SyncResult.Save, and local rows confirmed by the service are removed.
        /// Returns the number of SyncResults received, failures included, or 0 after logging an
        /// exception, so 0 can mean either an error or an empty reply.
        /// </summary>
        public int DeleteSync(List<Entity> inspectionResultList)
        {
            try
            {
                Dictionary<string, List<Entity>> data = new Dictionary<string, List<Entity>>();
                data.Add("Ids", inspectionResultList);

                string syncResultjson = JsonConvert.SerializeObject(data);
                List<SyncResult> syncResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_RESULT, Method.POST, syncResultjson);
                foreach (SyncResult item in syncResult)
                {
                    if (item.ErrorOccured) item.Save();
                }
                // Runs only after a reply is received, so a failed post leaves every local row in
                // place for another attempt.
                DeleteInspectionResultsAfterSyncSqlite(syncResult);
                return syncResult.Count;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                CommonMethods.LogError(message, "InspectionItems.DeleteSync()");
                return 0;
            }
        }

        /// <summary>
        /// Hard-deletes the local row for each successful result by matching EntityId against the
        /// local key mins_res_ID; failed results keep their rows. All deletes share one
        /// transaction, so an exception returns -1 and removes nothing. Otherwise the method
        /// returns the count from the last delete, or 0 when no delete ran.
        /// </summary>
        public int DeleteInspectionResultsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int retVal = 0;
            using (SQLiteConnection connection = (SQLiteConnection)Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction sqlitetransaction = connection.BeginTransaction())
                        {
                            string sqlcommand = @"Delete FROM Inspection_Results where mins_res_ID= @mins_res_ID";

                            foreach (SyncResult syncResult in deleteSyncList)
                            {
                                if (!syncResult.ErrorOccured)
                                {
                                    SQLiteParameter[] arrSqlParams = null;
                                    List<SQLiteParameter> lstSQLParams = new List<SQLiteParameter>();
                                    lstSQLParams.Add(new SQLiteParameter("@mins_res_ID", syncResult.EntityId));
                                    arrSqlParams = lstSQLParams.ToArray();
                                    command.Parameters.Clear();
                                    command.CommandText = sqlcommand;

                                    if (arrSqlParams == null)
                                    {
                                        retVal = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(arrSqlParams);
                                        retVal = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commit follows the loop, so all deletions are applied together or
                            // not at all.
                            sqlitetransaction.Commit();
                        }
                    }
                }
                catch (Exception exception)
                {
                    retVal = -1;
                }
            }
            return retVal;
        }

        #endregion public Service
    }
}
