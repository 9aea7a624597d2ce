/*
 * Keeps corrective actions in the local SQLite table Corrective_Actions and moves them to and from
 * the central server. Local rows are keyed by mcarID and carID holds the server id. Rows with no
 * carID are new, rows with IsUpdated = 1 are changed, and rows with IsDeleted = 1 are waiting for
 * a delete upload. Sync posts new and changed rows through DOSApi and writes the returned server
 * ids back to actions and pictures. DeleteSync sends the ids of flagged rows and then removes the
 * rows the server confirmed. Most methods catch exceptions and return -1, 0 or an empty result.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Data.SQLite;

namespace IxsaVo.DAL 
{
    /// <summary>
    /// Handles Corrective_Actions.
    /// </summary>
    public class Corrective_Actions
    {
        /// <summary>
        /// Copies a row's local key into its own SyncId column. AddUpdateCorrectiveActionsSqlite
        /// calls it after an insert. Returns the number of rows changed: 1 for an existing mcarID,
        /// 0 for an unknown one, or -1 on any exception.
        /// </summary>
        public int UpdateCorecctiveItemSyncID(int mcarID)
        {
            int queryResult = 0;
            // BeginTransaction needs an open connection, so this relies on GetSqliteConnection
            // handing one back already opened. The using block closes it when the method returns.
            using (SQLiteConnection sqlConnection = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand sqlComm = new SQLiteCommand(sqlConnection))
                    {
                        using (SQLiteTransaction Transaction = sqlConnection.BeginTransaction())
                        {

                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                            parameters.Add(new SQLiteParameter("@mcarID", mcarID));
                            var sqlArr = parameters.ToArray();

                            // One parameter fills both the new SyncId and the filter. For example,
                            // mcarID 42 sets SyncId = 42 on row 42 and on no other row.
                            sqlComm.CommandText = @"Update
                                                            Corrective_Actions
                                                                Set
                                                            SyncId = @mcarID
                                                           
                                                            where mcarID = @mcarID;";

                            if (sqlArr == null || sqlArr.Length == 0)
                                queryResult = sqlComm.ExecuteNonQuery();
                            else
                            {
                                sqlComm.Parameters.AddRange(sqlArr);
                                queryResult = sqlComm.ExecuteNonQuery();
                            }
                            // The update becomes permanent only here. Leaving the using block
                            // without Commit rolls the transaction back.
                            Transaction.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, such as a locked database file, is returned as -1 rather than
                    // thrown, and nothing is logged.
                    queryResult = -1;
                }

                finally
                {
                }
            }
            return queryResult;
        }



        /// <summary>
        /// Insert/Update Trn_Corrective_Actions into database
        /// </summary>
        /// <param name="car">Corrective_ActionsModel</param>
        /// <returns>returns the local id of the inserted/updated record, -1 on failure</returns>
        public int AddUpdateCorrectiveActionsSqlite(Corrective_ActionsModel car)
        {
            // Chooses insert or update from mcarID: zero or a negative value means a new row. Both
            // statements end with a SELECT, so GetSaclar returns an id either way. After an insert
            // it is last_insert_rowid(). After an update it is the given mcarID, echoed back by
            // the statement itself.
            try
            {
                string sqlQuery = null;
                List<SQLiteParameter> paramlist = new List<SQLiteParameter>();
                // The model passed in is changed in place. All four audit fields are set to the
                // logged-in user and the current local time, even on the update path, which writes
                // only the Modified pair.
                car.CreatedBy = GetLoginParameter.UserId;
                car.ModifiedBy = GetLoginParameter.UserId;
                car.CreatedOn = DateTime.Now;
                car.ModifiedOn = DateTime.Now;

                if (car.mcarID <= 0)
                {
                    // The insert leaves SyncId, IsUpdated and IsDeleted out, so a new row starts
                    // with them unset until SyncId is filled further down.
                    sqlQuery = @"INSERT INTO Corrective_Actions
                                       (carID ,mItemID ,ItemID ,Observation ,RecomendedActions, Comments
                                       ,Status ,CreatedOn ,CreatedBy, ModifiedOn , ModifiedBy
                                       ,JobNo ,CriticalityId ,mInspectionResultId ,InspectionResultId)

                         VALUES(@carID ,@mItemID ,@ItemID ,@Observation ,@RecomendedActions, @Comments
                                      ,@Status ,@CreatedOn ,@CreatedBy, @ModifiedOn , @ModifiedBy
                                      ,@JobNo ,@CriticalityId ,@mInspectionResultId ,@InspectionResultId);

                                    SELECT last_insert_rowid();";


                    paramlist.Add(new SQLiteParameter("@CreatedOn", car.CreatedOn));
                    paramlist.Add(new SQLiteParameter("@CreatedBy", car.CreatedBy));
                    paramlist.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                    paramlist.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));
                }
                else
                {
                    // Setting IsUpdated = 1 queues the row for the next upload.
                    // GetUnSyncCorrectiveActions selects on this flag, and
                    // UpdateCorrectiveActionsSyncResultSqlite clears it once the server accepts
                    // the row. CreatedOn and CreatedBy are not written here.
                    sqlQuery = @"Update
                                       Corrective_Actions
                                              SET
                                       carID= @carID,  mItemID =  @mItemID,
                                       ItemID = @ItemID, Observation=  @Observation,
                                       RecomendedActions = @RecomendedActions, Comments = @Comments, Status=  @Status,
                                       ModifiedOn= @ModifiedOn,ModifiedBy = @ModifiedBy,
                                       JobNo    = @JobNo, CriticalityId = @CriticalityId,
                                       mInspectionResultId =  @mInspectionResultId, InspectionResultId= @InspectionResultId,IsUpdated = 1
                                  WHERE mcarID = @mcarID;
                                  SELECT @mcarID;";

                    paramlist.Add(new SQLiteParameter("@mcarID", car.mcarID));
                    paramlist.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                    paramlist.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));
                }



                // These parameters are shared by both statements. SQLite binds them by name, so
                // their order in the list does not matter.
                paramlist.Add(new SQLiteParameter("@carID", car.carID));
                paramlist.Add(new SQLiteParameter("@mItemID", car.mItemID));
                paramlist.Add(new SQLiteParameter("@ItemID", car.ItemID));
                paramlist.Add(new SQLiteParameter("@mInspectionResultId", car.mInspectionResultId));
                paramlist.Add(new SQLiteParameter("@InspectionResultId", car.InspectionResultId));
                paramlist.Add(new SQLiteParameter("@Observation", car.Observation));
                paramlist.Add(new SQLiteParameter("@Comments", car.Comments));
                paramlist.Add(new SQLiteParameter("@RecomendedActions", car.RecomendedActions));
                paramlist.Add(new SQLiteParameter("@Status", car.Status));
                // JobNo comes from FetchDataParam.jobNo, not from the model, so a saved row always
                // takes the job that is current when it is saved.
                paramlist.Add(new SQLiteParameter("@JobNo", FetchDataParam.jobNo));
                paramlist.Add(new SQLiteParameter("@CriticalityId", car.CriticalityId));


                // The scalar is converted to the row id. For example, an insert after a last rowid
                // of 41 returns 42.
                int queryResult = Convert.ToInt32(DALSQLite.GetSaclar(sqlQuery, paramlist.ToArray()));
                if (queryResult > 0)
                {
                        // A model whose SyncId is empty, blank or "0" gets its SyncId set to its
                        // own local id, for example 42. The result of that second update is not
                        // checked, so if it fails this method still returns 42.
                        if (string.IsNullOrWhiteSpace(car.SyncId)|| car.SyncId == "0")
                        {

                            UpdateCorecctiveItemSyncID(queryResult);
                        }
                }
                return queryResult;

            }
            catch (Exception ex)
            {
                // An exception from the query or from the conversion gives -1, which callers must
                // read as "nothing saved".
                return -1;
            }
        }


        /// <summary>
        /// Loads downloaded actions into the local table inside one transaction on its own
        /// connection. Returns the count from the last insert, 0 for an empty list, or -1 after
        /// logging when any insert fails. In that case nothing from the call is committed.
        /// </summary>
        public int BulkInsertCorrectiveActionsSqlite(List<Corrective_ActionsModel> corrective_Actionslist)
        {
            int queryResult = 0;
            using (SQLiteConnection sqlConnection = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand sqlComm = new SQLiteCommand(sqlConnection))
                    {
                        using (SQLiteTransaction Transaction = sqlConnection.BeginTransaction())
                        {
                            string Query = string.Empty;

                            // Each downloaded row reuses its server ids as local ids: mcarID takes
                            // carID, mItemID takes ItemID and mInspectionResultId takes
                            // InspectionResultId. So server action 7 becomes local row 7.
                            // IsUpdated and IsDeleted stay unset, so these rows do not count as
                            // pending upload.
                            Query = @"INSERT INTO Corrective_Actions
                                                       (carID,mcarID ,mItemID,ItemID ,Observation,RecomendedActions, Status,Comments
                                                        ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo
                                                        ,CriticalityId ,InspectionResultId,mInspectionResultId
                                                       )
                                                 VALUES(@carID,@carID ,@ItemID,@ItemID , @Observation ,@RecomendedActions,@Status,@Comments
                                                       ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo
                                                       ,@CriticalityId ,@InspectionResultId,@InspectionResultId)";

                            // One command is reused for every row. Only the parameter values
                            // change between passes.
                            foreach (var cac in corrective_Actionslist)
                            {

                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                parameters.Add(new SQLiteParameter("@carID", cac.carID));
                                parameters.Add(new SQLiteParameter("@ItemID", cac.ItemID));
                                parameters.Add(new SQLiteParameter("@Observation", cac.Observation));
                                parameters.Add(new SQLiteParameter("@RecomendedActions", cac.RecomendedActions));
                                parameters.Add(new SQLiteParameter("@Status", cac.Status));
                                parameters.Add(new SQLiteParameter("@Comments", cac.Comments));
                                parameters.Add(new SQLiteParameter("@CreatedOn", cac.CreatedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", cac.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@CreatedBy", cac.CreatedBy));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", cac.ModifiedBy));
                                parameters.Add(new SQLiteParameter("@JobNo", cac.JobNo));
                                parameters.Add(new SQLiteParameter("@CriticalityId", cac.CriticalityId));
                                parameters.Add(new SQLiteParameter("@InspectionResultId", cac.InspectionResultId));
                                parameters.Add(new SQLiteParameter("@SyncId", cac.SyncId));
                                var sqlArr = parameters.ToArray();

                                sqlComm.CommandText = Query;

                                if (sqlArr == null || sqlArr.Length == 0)
                                    queryResult = sqlComm.ExecuteNonQuery();
                                else
                                {
                                    sqlComm.Parameters.AddRange(sqlArr);
                                    queryResult = sqlComm.ExecuteNonQuery();
                                }
                            }
                            // Commit runs only after every row has been inserted. An exception
                            // skips it, and disposing the transaction then undoes every insert
                            // made in this call.
                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    queryResult = -1;
                    CommonMethods.LogError(ex.Message, "CorrectiveActions.BulkInsert()", false);
                }

                finally
                {
                }
            }
            return queryResult;
        }


        /// <summary>
        /// Insert Trn_Corrective_Actions using the given connection and transaction
        /// </summary>
        /// <param name="corrective_Actionslist">List</param>
        /// <param name="connection">connection</param>
        /// <param name="transaction">transaction</param>
        /// <returns>returns 1 for successful Insert</returns>
        public int BulkInsertCorrectiveActionsSqlite(List<Corrective_ActionsModel> corrective_Actionslist,
         SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // Runs the same insert as the overload above, but inside a connection and transaction
            // owned by the caller. This lets several tables be loaded and then committed or rolled
            // back together. The method never commits, rolls back or disposes the transaction.
            int queryResult = 0;
            try
            {
                using (SQLiteCommand sqlComm = new SQLiteCommand(connection))
                {

                    // Enlisting the command in the caller's transaction ties these inserts to the
                    // caller's later commit or rollback.
                    sqlComm.Transaction = transaction;
                    string Query = string.Empty;

                    Query = @"INSERT INTO Corrective_Actions
                               (carID,mcarID ,mItemID,ItemID ,Observation,RecomendedActions, Status,Comments
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo
                                ,CriticalityId ,InspectionResultId,mInspectionResultId)
                             VALUES
                               (@carID,@carID ,@ItemID,@ItemID , @Observation ,@RecomendedActions,@Status,@Comments
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo
                                ,@CriticalityId ,@InspectionResultId,@InspectionResultId)";
                    foreach (var cac in corrective_Actionslist)
                    {

                        // Clearing first means each row binds only its own fourteen values before
                        // the command text is set and run.
                        sqlComm.Parameters.Clear();
                        sqlComm.CommandText = Query;
                        sqlComm.Parameters.Add(new SQLiteParameter("@carID", cac.carID));
                        sqlComm.Parameters.Add(new SQLiteParameter("@ItemID", cac.ItemID));
                        sqlComm.Parameters.Add(new SQLiteParameter("@Observation", cac.Observation));
                        sqlComm.Parameters.Add(new SQLiteParameter("@RecomendedActions", cac.RecomendedActions));
                        sqlComm.Parameters.Add(new SQLiteParameter("@Status", cac.Status));
                        sqlComm.Parameters.Add(new SQLiteParameter("@Comments", cac.Comments));
                        sqlComm.Parameters.Add(new SQLiteParameter("@CreatedOn", cac.CreatedOn));
                        sqlComm.Parameters.Add(new SQLiteParameter("@ModifiedOn", cac.ModifiedOn));
                        sqlComm.Parameters.Add(new SQLiteParameter("@CreatedBy", cac.CreatedBy));
                        sqlComm.Parameters.Add(new SQLiteParameter("@ModifiedBy", cac.ModifiedBy));
                        sqlComm.Parameters.Add(new SQLiteParameter("@JobNo", cac.JobNo));
                        sqlComm.Parameters.Add(new SQLiteParameter("@CriticalityId", cac.CriticalityId));
                        sqlComm.Parameters.Add(new SQLiteParameter("@InspectionResultId", cac.InspectionResultId));
                        sqlComm.Parameters.Add(new SQLiteParameter("@SyncId", cac.SyncId));
                        queryResult = sqlComm.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown, so the caller sees the exception and
                // can roll back its transaction. The -1 set here never reaches the caller.
                queryResult = -1;
                CommonMethods.LogError(ex.Message, "CorrectiveActions.BulkInsert(Transaction)", false);
                throw;
            }
            // On success this holds the count from the last insert, normally 1, or 0 when the list
            // was empty.
            return queryResult;
        }

        /// <summary>
        /// Reads the status lookup table as Id and Name pairs sorted by name. If the query or a
        /// conversion fails, the options read so far are returned and the error is dropped.
        /// </summary>
        public List<OptionSet> CorrectiveActionStatus()
        {
            List<OptionSet> observationpointlist = new List<OptionSet>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {  };
                // An empty parameter array is passed because the query has no placeholders.
                var dt = DALSQLite.GetDataTable("Select Id,Name from CorrectiveActionStatus  order by Name", param);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Id is parsed from the text of the Id column, so a non-numeric value throws
                    // and ends the loop.
                    OptionSet obs = new OptionSet{
                        Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString()), Value = dt.Rows[i]["Name"].ToString()
                    };
                    observationpointlist.Add(obs);
                }
            }
            catch (Exception ex)
            {
            }
            return observationpointlist;
        }

        /// <summary>
        /// Delete all CorrectiveActions
        /// </summary>
        /// <returns>return number of deleted rows</returns>

        public int DeleteCorrectiveActionsToSqlite()
        {
            // Removes every corrective action row, synced or not, with no server call. Rows in the
            // pictures table are not touched here. Returns the number of rows removed.
            SQLiteParameter[] param = new SQLiteParameter[] {  };
            return DALSQLite.ExecNonQuery(@"DELETE FROM Corrective_Actions", param);
        }

        /// <summary>
        /// Soft delete: the row stays, but IsDeleted = 1 hides it from GetList and the counts. It
        /// also queues the row's carID for DeleteSync through
        /// GetUnsyncdeleteCorrectiveActionsSqliteItem. The integer id is formatted into the SQL
        /// text. Returns 1 when the row exists, 0 otherwise.
        /// </summary>
        public int MarkCorrectiveActionAsDeletedById(int mcarID)
        {
            SQLiteParameter[] param = new SQLiteParameter[] {  };
            return DALSQLite.ExecNonQuery(string.Format(@"Update Corrective_Actions SET IsDeleted = 1  where mcarID={0}", mcarID), param);
        }

        /// <summary>
        /// Hard delete of one local row by mcarID, with no server call. Returns 1 when the row
        /// existed and 0 otherwise.
        /// </summary>
        public int DeleteCorrectiveActionsById(int mcarID)
        {
            SQLiteParameter[] param = new SQLiteParameter[] {  };
            return DALSQLite.ExecNonQuery(string.Format(@"Delete FROM Corrective_Actions where mcarID={0}", mcarID), param);
        }

        /// <summary>
        /// After a delete upload, removes each row the server reported without error, all in one
        /// transaction. Results with ErrorOccured are skipped, so their rows keep IsDeleted = 1 and
        /// are offered again on the next DeleteSync. Returns the count from the last delete, 0 when
        /// nothing ran, or -1 on exception with nothing committed.
        /// </summary>
        public int DeleteCorrectiveActionsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int queryResult = 0;
            using (SQLiteConnection sqlConnection = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand sqlComm = new SQLiteCommand(sqlConnection))
                    {
                        using (SQLiteTransaction Transaction = sqlConnection.BeginTransaction())
                        {
                            string Query = string.Empty;

                            // The row is matched on the server id carID, using the EntityId
                            // string the server returned.
                            Query = @"Delete FROM Corrective_Actions where carID= @mcarID";
                    foreach (SyncResult syncResultLog in deleteSyncList)
                    {
                        if (!syncResultLog.ErrorOccured)
                        {

                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                            parameters.Add(new SQLiteParameter("@mcarID", syncResultLog.EntityId));

                            var sqlArr = parameters.ToArray();

                            sqlComm.CommandText = Query;

                            if (sqlArr == null || sqlArr.Length == 0)
                                queryResult = sqlComm.ExecuteNonQuery();
                            else
                            {
                                sqlComm.Parameters.AddRange(sqlArr);
                                queryResult = sqlComm.ExecuteNonQuery();
                            }
                        }
                    }
                            // One commit covers all the deletes. A failure partway through leaves
                            // every row in place.
                            Transaction.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    queryResult = -1;

                }

                finally
                {
                }
            }
            return queryResult;
        }


        /// <summary>
        /// Counts rows whose IsDeleted is NULL. Rows marked 1 are left out, and so is any row
        /// holding 0, whereas GetList accepts both 0 and NULL. Returns 0 if the query fails.
        /// </summary>
        public static int GetCorActionsCout()
        {
            int CorActionsCout = 0;
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {  };
                DataTable dt = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Corrective_Actions Where IsDeleted IS NULL", param);
                // count(*) always yields exactly one row, so this guard only matters if the helper
                // returns an empty table.
                if (dt.Rows.Count > 0)
                {
                    CorActionsCout = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception ex)
            {
            }
            return CorActionsCout;
        }
        /// <summary>
        /// Counts rows that already carry a server carID and have neither IsUpdated nor IsDeleted
        /// set, that is, rows with nothing waiting to be sent. Returns 0 on any error.
        /// </summary>
        public static int GetCorActionsUnSyncCount()
        {
            int CorAToUnSyncCount = 0;
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {  };
                DataTable dt = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Corrective_Actions Where carID IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", param);
                if (dt.Rows.Count > 0)
                {
                    CorAToUnSyncCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception ex)
            {
            }
            return CorAToUnSyncCount;
        }



        /// <summary>
        /// GetEditCorrectiveActions
        /// </summary>
        /// <param name="mInspectionResultId"> prompt</param>
        /// <returns>return corrective Actions</returns>
        public Corrective_ActionsModel GetEditCorrectiveAction(int mInspectionResultId)
        {
            // Builds one model for a local inspection result from a two-statement batch: the
            // matching action rows, then the pictures of those actions. With no match, the model
            // keeps its defaults and gets an empty picture list. With several matches, each pass
            // overwrites the same model, so the last row's values win, but the pictures of every
            // match are added.
            Corrective_ActionsModel corrective_ActionsItem = new Corrective_ActionsModel();
            try
            {
                SQLiteParameter[] param = {   
                                              new SQLiteParameter("@mInspectionResultId", mInspectionResultId)
                                          };
                DataSet dsCorrAct = DALSQLite.GetDataSet(@"SELECT car.mcarID ,car.carID ,car.mItemID ,car.ItemID ,car.Observation
                                                                              ,car.RecomendedActions , car.Status , car.CriticalityId ,car.mInspectionResultId
                                                                              ,car.InspectionResultId , car.JobNo, car.Comments
                                                                               FROM Corrective_Actions car
                                                                           WHERE  car.mInspectionResultId = @mInspectionResultId;

                                                                       SELECT
                                                                              carpic.mcar_pic_ID , carpic.car_pic_ID , carpic.carID , carpic.mcarID
                                                                             ,carpic.PicturePath, carpic.ThumbnailPath , carpic.carImageBinary
                                                                               FROM
                                                                                 Corrective_Actions_Pictures carpic
                                                                             INNER JOIN Corrective_Actions car on carpic.mcarID =  car.mcarID
                                                                           WHERE  car.mInspectionResultId = @mInspectionResultId;", param);
                DataTable dtCorrAct = dsCorrAct.Tables[0];
                DataTable dtCorActPics = dsCorrAct.Tables[1];


                // Nullable columns are copied only when not DBNull. mcarID, mItemID,
                // mInspectionResultId, Status, CriticalityId and JobNo are converted directly, so
                // a NULL in any of them throws. The empty catch then returns a partly filled
                // model.
                for (int iCorrAct = 0; iCorrAct < dtCorrAct.Rows.Count; iCorrAct++)
                {
                    if (dtCorrAct.Rows[iCorrAct]["carID"] != DBNull.Value)
                    {
                        corrective_ActionsItem.carID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["carID"]);

                    }
                    corrective_ActionsItem.mcarID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mcarID"]);
                    if (dtCorrAct.Rows[iCorrAct]["ItemID"] != DBNull.Value)
                    {
                        corrective_ActionsItem.ItemID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["ItemID"]);
                    }

                    corrective_ActionsItem.mItemID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mItemID"]);
                    if (dtCorrAct.Rows[iCorrAct]["InspectionResultId"] != DBNull.Value)
                    {
                        corrective_ActionsItem.InspectionResultId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["InspectionResultId"]);
                    }

                    corrective_ActionsItem.mInspectionResultId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mInspectionResultId"]);
                    if (dtCorrAct.Rows[iCorrAct]["Observation"] != DBNull.Value)
                    {
                        corrective_ActionsItem.Observation = dtCorrAct.Rows[iCorrAct]["Observation"].ToString();
                    }
                    
                    if (dtCorrAct.Rows[iCorrAct]["Comments"] != DBNull.Value)
                    {
                        corrective_ActionsItem.Comments = dtCorrAct.Rows[iCorrAct]["Comments"].ToString();
                    }
                    if (dtCorrAct.Rows[iCorrAct]["RecomendedActions"] != DBNull.Value)
                    {
                        corrective_ActionsItem.RecomendedActions = dtCorrAct.Rows[iCorrAct]["RecomendedActions"].ToString();
                    }

                    corrective_ActionsItem.Status = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["Status"]);
                    corrective_ActionsItem.CriticalityId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["CriticalityId"]);
                    corrective_ActionsItem.JobNo = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["JobNo"]);
                }

                // The list is created even when no pictures match, so callers get an empty list
                // rather than null, unless an exception occurs before this point.
                corrective_ActionsItem.correctiveActionpiclist = new List<Corrective_Actions_PicturesModel>();


                for (int iCorActPic = 0; iCorActPic < dtCorActPics.Rows.Count; iCorActPic++)
                {
                    Corrective_Actions_PicturesModel corrective_ActionsPic = new Corrective_Actions_PicturesModel();
                    if (dtCorActPics.Rows[iCorActPic]["car_pic_ID"] != DBNull.Value)
                    {
                        corrective_ActionsPic.car_pic_ID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["car_pic_ID"]);
                    }

                    corrective_ActionsPic.mcar_pic_ID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["mcar_pic_ID"]);
                    if (dtCorActPics.Rows[iCorActPic]["carID"] != DBNull.Value)
                    {
                        corrective_ActionsPic.carID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["carID"]);
                    }

                    corrective_ActionsPic.mcarID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["mcarID"]);
                    if (dtCorActPics.Rows[iCorActPic]["carImageBinary"] != DBNull.Value)
                    {
                        // The blob is cast straight to byte[], the type SQLite returns for binary
                        // columns. ThumbnailPath is selected but not copied into the model.
                        corrective_ActionsPic.carImageBinary = (byte[])dtCorActPics.Rows[iCorActPic]["carImageBinary"];
                    }
                    if (dtCorActPics.Rows[iCorActPic]["PicturePath"] != DBNull.Value)
                        corrective_ActionsPic.PicturePath = dtCorActPics.Rows[iCorActPic]["PicturePath"].ToString();

                    corrective_ActionsItem.correctiveActionpiclist.Add(corrective_ActionsPic);
                }

            }
            catch (Exception ex)
            {
            }
            return corrective_ActionsItem;
        }
        /// <summary>
        /// GetEditCorrectiveActionById
        /// </summary>
        /// <param name="mCarId">local corrective action id</param>
        /// <returns>return corrective Actions</returns>
        public Corrective_ActionsModel GetEditCorrectiveActionById(int mCarId)
        {
            // Works like GetEditCorrectiveAction but is keyed on the local mcarID instead of the
            // inspection result. Pictures are joined on the same key, and the same rule applies:
            // the last matching row's values win.
            Corrective_ActionsModel corrective_ActionsItem = new Corrective_ActionsModel();
            try
            {
                SQLiteParameter[] param = {   
                                              new SQLiteParameter("@mcarID", mCarId)
                                          };
                DataSet dsCorrAct = DALSQLite.GetDataSet(@"SELECT car.mcarID ,car.carID ,car.mItemID ,car.ItemID ,car.Observation, car.Comments
                                                                              ,car.RecomendedActions , car.Status , car.CriticalityId ,car.mInspectionResultId
                                                                              ,car.InspectionResultId , car.JobNo
                                                                               FROM Corrective_Actions car
                                                                           WHERE  car.mcarID = @mcarID;

                                                                       SELECT
                                                                              carpic.mcar_pic_ID , carpic.car_pic_ID , carpic.carID , carpic.mcarID
                                                                             ,carpic.PicturePath , carpic.carImageBinary
                                                                               FROM
                                                                                 Corrective_Actions_Pictures carpic
                                                                             INNER JOIN Corrective_Actions car on carpic.mcarID =  car.mcarID
                                                                           WHERE  car.mcarID = @mcarID;", param);
                DataTable dtCorrAct = dsCorrAct.Tables[0];
                DataTable dtCorActPics = dsCorrAct.Tables[1];


                for (int iCorrAct = 0; iCorrAct < dtCorrAct.Rows.Count; iCorrAct++)
                {
                    if (dtCorrAct.Rows[iCorrAct]["carID"] != DBNull.Value)
                    {
                        corrective_ActionsItem.carID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["carID"]);

                    }
                    corrective_ActionsItem.mcarID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mcarID"]);
                    if (dtCorrAct.Rows[iCorrAct]["ItemID"] != DBNull.Value)
                    {
                        corrective_ActionsItem.ItemID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["ItemID"]);
                    }

                    corrective_ActionsItem.mItemID = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mItemID"]);
                    if (dtCorrAct.Rows[iCorrAct]["InspectionResultId"] != DBNull.Value)
                    {
                        corrective_ActionsItem.InspectionResultId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["InspectionResultId"]);
                    }

                    corrective_ActionsItem.mInspectionResultId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["mInspectionResultId"]);
                    if (dtCorrAct.Rows[iCorrAct]["Observation"] != DBNull.Value)
                    {
                        corrective_ActionsItem.Observation = dtCorrAct.Rows[iCorrAct]["Observation"].ToString();
                    }
                    
                    if (dtCorrAct.Rows[iCorrAct]["Comments"] != DBNull.Value)
                    {
                        corrective_ActionsItem.Comments = dtCorrAct.Rows[iCorrAct]["Comments"].ToString();
                    }
                    if (dtCorrAct.Rows[iCorrAct]["RecomendedActions"] != DBNull.Value)
                    {
                        corrective_ActionsItem.RecomendedActions = dtCorrAct.Rows[iCorrAct]["RecomendedActions"].ToString();
                    }

                    corrective_ActionsItem.Status = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["Status"]);
                    corrective_ActionsItem.CriticalityId = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["CriticalityId"]);
                    corrective_ActionsItem.JobNo = Convert.ToInt32(dtCorrAct.Rows[iCorrAct]["JobNo"]);
                }

                corrective_ActionsItem.correctiveActionpiclist = new List<Corrective_Actions_PicturesModel>();


                for (int iCorActPic = 0; iCorActPic < dtCorActPics.Rows.Count; iCorActPic++)
                {
                    Corrective_Actions_PicturesModel corrective_ActionsPic = new Corrective_Actions_PicturesModel();
                    if (dtCorActPics.Rows[iCorActPic]["car_pic_ID"] != DBNull.Value)
                    {
                        corrective_ActionsPic.car_pic_ID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["car_pic_ID"]);
                    }

                    corrective_ActionsPic.mcar_pic_ID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["mcar_pic_ID"]);
                    if (dtCorActPics.Rows[iCorActPic]["carID"] != DBNull.Value)
                    {
                        corrective_ActionsPic.carID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["carID"]);
                    }

                    corrective_ActionsPic.mcarID = Convert.ToInt32(dtCorActPics.Rows[iCorActPic]["mcarID"]);
                    if (dtCorActPics.Rows[iCorActPic]["carImageBinary"] != DBNull.Value)
                    {
                        corrective_ActionsPic.carImageBinary = (byte[])dtCorActPics.Rows[iCorActPic]["carImageBinary"];
                    }
                    if (dtCorActPics.Rows[iCorActPic]["PicturePath"] != DBNull.Value)
                    {
                        corrective_ActionsPic.PicturePath = dtCorActPics.Rows[iCorActPic]["PicturePath"].ToString();
                    }
                    corrective_ActionsItem.correctiveActionpiclist.Add(corrective_ActionsPic);
                }

            }
            catch (Exception ex)
            {
            }
            return corrective_ActionsItem;
        }

        /// <summary>
        /// GetUnSyncCorrectiveActions
        /// </summary>
        /// <returns>List</returns>
        public List<Corrective_ActionsModel> GetUnSyncCorrectiveActions()
        {
            // Returns every action waiting for upload: rows with no server carID, or rows flagged
            // IsUpdated = 1. Each row is rebuilt as a model for Sync. Returns an empty list, or
            // the rows built so far, when reading fails.
            List<Corrective_ActionsModel> Corrective_ActionsModelList = new List<Corrective_ActionsModel>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {  };

                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                                           mcarID , carID , mItemID , ItemID , Observation
                                                                                         , RecomendedActions , Status , Comments, CriticalityId , mInspectionResultId , InspectionResultId
                                                                                         , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo
                                                                                      FROM Corrective_Actions item
                                                                                       Where carID IS NULL  OR IsUpdated =1;", param);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Corrective_ActionsModel currentCAModel = new Corrective_ActionsModel();
                    if (dt.Rows[i]["carID"] != DBNull.Value)
                    {
                        currentCAModel.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    }
                    else
                    {
                        // 0 marks a row with no server id yet.
                        // UpdateCorrectiveActionsSyncResultSqlite replaces it with the server id
                        // after a successful upload.
                        currentCAModel.carID = 0;
                    }
                    currentCAModel.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);
                    if (dt.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        currentCAModel.InspectionResultId = Convert.ToInt32(dt.Rows[i]["InspectionResultId"]);
                    }
                    currentCAModel.mInspectionResultId = Convert.ToInt32(dt.Rows[i]["mInspectionResultId"]);

                    currentCAModel.mItemID = Convert.ToInt32(dt.Rows[i]["mItemID"]);
                    if (dt.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        currentCAModel.ItemID = Convert.ToInt32(dt.Rows[i]["ItemID"]);
                    }

                    currentCAModel.JobNo = Convert.ToInt32(dt.Rows[i]["JobNo"]);

                    if (dt.Rows[i]["Observation"] != DBNull.Value)
                    {
                        currentCAModel.Observation = Convert.ToString(dt.Rows[i]["Observation"]);
                    }
                    if (dt.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        currentCAModel.RecomendedActions = Convert.ToString(dt.Rows[i]["RecomendedActions"]);
                    }
                    currentCAModel.Status = Convert.ToInt32(dt.Rows[i]["Status"]);
                    currentCAModel.CriticalityId = Convert.ToInt32(dt.Rows[i]["CriticalityId"]);
                    if (dt.Rows[i]["Comments"] != DBNull.Value)
                    {
                        currentCAModel.Comments = Convert.ToString(dt.Rows[i]["Comments"]);
                    }
                    // The dates are converted directly, so a NULL CreatedOn or ModifiedOn throws.
                    // The empty catch then returns only the models built before that row.
                    currentCAModel.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    currentCAModel.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    // The user columns become plain strings here. ConvertToRequest later wraps
                    // each one in a UserInfo whose Id is this text.
                    currentCAModel.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    currentCAModel.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                    Corrective_ActionsModelList.Add(currentCAModel);
                }
            }
            catch (Exception ex)
            {
            }


            return Corrective_ActionsModelList;

        }

        /// <summary>
        /// GetUnsyncdeleteCorrectiveActionsSqliteItem
        /// </summary>
        /// <returns>List</returns>
        public List<Entity> GetUnsyncdeleteCorrectiveActionsSqliteItem()
        {
            // Collects the server ids (carID) of rows soft-deleted locally, ready to send through
            // DeleteSync. Rows with a NULL carID have not reached the server yet and are skipped.
            // Any other exception is caught and the ids gathered up to that row are returned.
            List<Entity> unsyncdeleteCorrectiveActions = new List<Entity>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {  };

                DataTable dt = DALSQLite.GetDataTable("select carID from Corrective_Actions where IsDeleted = 1", param);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["carID"] == DBNull.Value)
                        continue;
                    Entity deleteCorrec = new Entity
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["carID"].ToString())
                    };
                    unsyncdeleteCorrectiveActions.Add(deleteCorrec);
                }

            }
            catch (Exception ex)
            {
            }            
            return unsyncdeleteCorrectiveActions;

        }




        /// <summary>
        /// GetUnSyncCorrectiveActions
        /// </summary>
        /// <returns>List</returns>
        public List<Corrective_ActionsModel> GetUnSyncCorrectiveActions(int itemid)
        {
            // Works like the parameterless GetUnSyncCorrectiveActions, but is limited to one local
            // inspection item through mitemid. Unlike that overload, a missing carID is left at
            // the model's default instead of being set to 0.
            List<Corrective_ActionsModel> Corrective_ActionsModelList = new List<Corrective_ActionsModel>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[1];
                param[0] = new SQLiteParameter("@itemid", itemid);
                DataTable dt = DALSQLite.GetDataTable(@"SELECT
                                                                        mcarID , carID , mItemID , ItemID , Observation
                                                                                        , RecomendedActions , Status , Comments, CriticalityId , mInspectionResultId , InspectionResultId
                                                                                         , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo
                                                                                      FROM Corrective_Actions item WHERE mitemid = @itemid AND (carID is Null OR IsUpdated =1);", param);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Corrective_ActionsModel currentCAModel = new Corrective_ActionsModel();
                    if (dt.Rows[i]["carID"] != DBNull.Value)
                    {
                        currentCAModel.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    }
                    currentCAModel.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);
                    if (dt.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        currentCAModel.InspectionResultId = Convert.ToInt32(dt.Rows[i]["InspectionResultId"]);
                    }
                    currentCAModel.mInspectionResultId = Convert.ToInt32(dt.Rows[i]["mInspectionResultId"]);

                    currentCAModel.mItemID = Convert.ToInt32(dt.Rows[i]["mItemID"]);
                    if (dt.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        currentCAModel.ItemID = Convert.ToInt32(dt.Rows[i]["ItemID"]);
                    }

                    currentCAModel.JobNo = Convert.ToInt32(dt.Rows[i]["JobNo"]);

                    if (dt.Rows[i]["Observation"] != DBNull.Value)
                    {
                        currentCAModel.Observation = Convert.ToString(dt.Rows[i]["Observation"]);
                    }
                    if (dt.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        currentCAModel.RecomendedActions = Convert.ToString(dt.Rows[i]["RecomendedActions"]);
                    }
                    currentCAModel.Status = Convert.ToInt32(dt.Rows[i]["Status"]);
                    currentCAModel.CriticalityId = Convert.ToInt32(dt.Rows[i]["CriticalityId"]);
                    if (dt.Rows[i]["Comments"] != DBNull.Value)
                    {
                        currentCAModel.Comments = Convert.ToString(dt.Rows[i]["Comments"]);
                    }
                    currentCAModel.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    currentCAModel.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    currentCAModel.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    currentCAModel.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                    Corrective_ActionsModelList.Add(currentCAModel);
                }
            }
            catch (Exception ex)
            {
            }


            return Corrective_ActionsModelList;

        }



        public List<SyncResult> SaveCorrectiveActionsForMobile(List<Corrective_ActionsModel> correctiveactionList)
        {
            List<SyncResult> syncResultList = new List<SyncResult>();
            using (SqlConnection conn = Connections.GetConnection())
            {
                try
                {
    
                    string sql = "[dbo].[usp_SaveCorrectiveActionForMobile]";

                    foreach (Corrective_ActionsModel correctiveaction in correctiveactionList)
                    {
                        SyncResult syncResultLog = new SyncResult();
   
                        DataTable dt = new DataTable();
                        using (SqlDataAdapter sqlAdapter = new SqlDataAdapter(sql, conn))
                        {

                            sqlAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets each call run with no time limit.
                            sqlAdapter.SelectCommand.CommandTimeout = 0;

                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@carID", correctiveaction.carID);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@ItemID", correctiveaction.ItemID);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@Observation", correctiveaction.Observation);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@RecomendedActions", correctiveaction.RecomendedActions);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@Status", correctiveaction.Status);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@Comments", correctiveaction.Comments);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@CreatedBy", correctiveaction.CreatedBy);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@ModifiedBy", correctiveaction.ModifiedBy);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@JobNo", correctiveaction.JobNo);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@CriticalityId", correctiveaction.CriticalityId);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@InspectionResultId", correctiveaction.InspectionResultId);
                            sqlAdapter.SelectCommand.Parameters.AddWithValue("@SyncId", correctiveaction.mcarID);
                            sqlAdapter.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                syncResultLog.EntityId = dt.Rows[0]["EntityId"].ToString();
                                syncResultLog.EntityName = dt.Rows[0]["EntityName"].ToString();
                                syncResultLog.SyncId = correctiveaction.mcarID.ToString();
                                syncResultLog.ErrorMessage = dt.Rows[0]["ErrorMessage"].ToString();
                                // ErrorOccured is cast directly, so the procedure must return it
                                // as a non-null bit. Anything else throws into the catch below.
                                syncResultLog.ErrorOccured = (bool)dt.Rows[0]["ErrorOccured"];
                            }
                        }
                        syncResultList.Add(syncResultLog);


                    }


                }
                catch (Exception ex)
                {
                    // Any exception stops the loop. Results already gathered are kept and one
                    // error entry with the exception message is appended, so the actions after the
                    // failing one get no entry of their own.
                    SyncResult syncResultLog = new SyncResult();
                    syncResultLog.EntityName = "SaveInspectionResult";
                    syncResultLog.ErrorOccured = true;
                    syncResultLog.ErrorMessage = ex.Message;
                    syncResultList.Add(syncResultLog);
                }
                finally
                {
                }
            }
            return syncResultList;
        }
        /// <summary>
        /// Update Corrective Actions Sync Result to the Sqlite DB.
        /// </summary>
        /// <param name="sycnResultlist">List</param>
        /// <returns>Returns success or fails while updating sync result</returns>
        public int UpdateCorrectiveActionsSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            // Writes upload results back into the local tables. Each successful result gives its
            // server id (EntityId) to the action row and the pictures whose mcarID equals SyncId,
            // and clears IsUpdated so the row leaves the upload query. All updates share one
            // transaction, and failed results are skipped and stay pending. Returns the last
            // statement's count, 0 when nothing ran, or -1 on exception.
            int iResult = 0;
            using (SQLiteConnection sqlConnection = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand sqlComm = new SQLiteCommand(sqlConnection))
                    {
                        using (SQLiteTransaction Transaction = sqlConnection.BeginTransaction())
                        {
                            foreach (SyncResult syncResultLog in sycnResultlist)
                            {
                                if (!syncResultLog.ErrorOccured)
                                {

                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    // EntityId and SyncId arrive as strings and are converted
                                    // here. For example, EntityId "315" with SyncId "42" sets
                                    // carID 315 on local action 42 and on its pictures. A
                                    // non-numeric value throws, every update in this call is
                                    // undone, and the method returns -1.
                                    parameters.Add(new SQLiteParameter("@carID", Convert.ToInt32(syncResultLog.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncResultLog.SyncId)));
                                    var sqlArr = parameters.ToArray();

                                    sqlComm.CommandText = @"Update
                                                                                   Corrective_Actions
                                                                                       Set
                                                                                      carID = @carID  ,IsUpdated = NULL
                                                                                    where mcarID = @SyncId;

                                                                                    Update
                                                                                       Corrective_Actions_Pictures
                                                                                    Set
                                                                                       carID = @carID
                                                                                    where mcarID = @SyncId;";

                                    if (sqlArr == null || sqlArr.Length == 0)
                                        iResult = sqlComm.ExecuteNonQuery();
                                    else
                                    {
                                        sqlComm.Parameters.AddRange(sqlArr);
                                        iResult = sqlComm.ExecuteNonQuery();
                                    }
                                }
                            }
                            Transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    iResult = -1;
                }
                finally
                {
                }
            }
            return iResult;
        }


        public DataTable GetList(string search = null, int? zoneId = null, int? areaId = null)
        {
            // Returns the rows for the corrective action list, or an empty table if the query
            // fails. search is wrapped in % for a contains match, so a null search becomes "%%",
            // which matches any non-null text. SQLite LIKE ignores ASCII letter case. zoneId and
            // areaId add extra filters only when they have values.
            DataTable dt = new DataTable();
            try
            {
                List<SQLiteParameter> paramlist = new List<SQLiteParameter>{
                    new SQLiteParameter("@search", "%"+search+"%")
                };

                if (zoneId.HasValue)
                {
                    paramlist.Add(new SQLiteParameter("@ZoneId", zoneId.Value));
                }
                if (areaId.HasValue)
                {
                    paramlist.Add(new SQLiteParameter("@AreaId", areaId.Value));
                }


                // Picture is the blob of the action's most recent picture by CreatedOn, or NULL
                // when it has none. Location joins the zone, area and level names with spaces, so
                // "Zone A", "North" and "L2" give "Zone A North L2". The inner joins drop any
                // action that lacks a status, inspection result, prompt, item, level, area, zone
                // or item type. Soft-deleted rows are excluded.
                string strSQL = @"SELECT
                                                        (SELECT itempic.carImageBinary 
                                                         FROM Corrective_Actions_Pictures itempic 
                                                         WHERE itempic.mcarID = ca.mcarID 
                                                         ORDER BY itempic.CreatedOn DESC 
                                                         LIMIT 1) AS Picture,
                                                        it.name AS ItemTypeName,
                                                        ii.referenceno AS ReferenceNo,
                                                        inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location, 
                                                        ca.Comments,
                                                        ca.carID,
                                                        ca.mcarID,
                                                        iip.prompt AS Description,	                                                   
                                                        (SELECT CriticalityName 
                                                         FROM Criticality 
                                                         WHERE CriticalityId = ca.criticalityid) AS Severity,
                                                        cas.name AS Status
                                                    FROM corrective_actions ca
                                                    INNER JOIN correctiveactionstatus cas ON cas.Id = ca.Status
                                                    INNER JOIN inspection_results ir ON ir.mins_res_id = ca.minspectionresultid
                                                    INNER JOIN item_inspection_prompt iip ON iip.minspectionpromptid = ir.minspectionpromptid
                                                    INNER JOIN inspection_items ii ON ii.mitemid = ca.mitemid
                                                    INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = ii.mLevelId
                                                    INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
                                                    INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
                                                    INNER JOIN itemtype it ON it.mitemtypeid = ii.mitemtypeid 
                                                    where ( ca.IsDeleted = 0 or ca.IsDeleted  is null) and 
                                                     (ItemTypeName like @search or ReferenceNo like @search or Description like @search or cas.name like @search) ";


                // Each filter is appended after the search clause, so it is combined with it by
                // AND. Its parameter was added to paramlist under the same condition earlier.
                if (zoneId.HasValue)
                {
                    strSQL += " AND inpz.mZoneID = @zoneId";
                }
                if (areaId.HasValue)
                {
                    strSQL += " AND inpa.mAreaId = @areaId";
                }

                DataSet ds = DALSQLite.GetDataSet(strSQL, paramlist.ToArray());
                dt = ds.Tables[0];

            }
            catch (Exception ex)
            {
                // A failed query ends here, and the caller gets the empty table created at the
                // top.
                string message = ex.Message;
            }
            return dt;
        }

        /// <summary>
        /// Counts actions per criticality for a chart. Every name in the criticality table appears,
        /// with 0 when view_corrective_actions has no row whose severity text equals it. Matching
        /// is on the name, not the id. Dictionary.Add throws on a repeated name, and the catch then
        /// returns the entries added before it.
        /// </summary>
        public static Dictionary<String, int> GetCriticalitySummaryForChart()
        {

            var dictionary = new Dictionary<String, int>();
            try
            {
                DataTable dt = DALSQLite.GetDataTable(@"select c.criticalityname, (select count(ca.mcarid) from view_corrective_actions ca where ca.severity = c.criticalityname) as total from criticality c", null);
                foreach (DataRow row in dt.Rows)
                {
                    dictionary.Add(row[0].ToString(), Convert.ToInt32(row[1]));
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }

            return dictionary;
        }

        /// <summary>
        /// Copies each model into a request model by reflection, matching public properties by
        /// name. Properties with no target of the same name are dropped. CreatedBy and ModifiedBy
        /// are wrapped in a UserInfo whose Id is the stored user value as text.
        /// </summary>
        private List<RequestModel.CorrectiveActionRequestModel> ConvertToRequest(List<Corrective_ActionsModel> list)
        {
            var correctiveActionList = new List<RequestModel.CorrectiveActionRequestModel>();
            foreach (var a in list)
            {
                var newCorrectiveActionRequestModel = new RequestModel.CorrectiveActionRequestModel();
                Type oldType = a.GetType();

                foreach (var property in oldType.GetProperties())
                {
                    if (property.Name == "CreatedBy" || property.Name == "ModifiedBy")
                    {
                        UserInfo ui = new UserInfo();
                        ui.Id = property.GetValue(a, null).ToString();
                        foreach (var newProp in newCorrectiveActionRequestModel.GetType().GetProperties())
                        {
                            if (newProp.Name == property.Name)
                            {
                                newProp.SetValue(newCorrectiveActionRequestModel, ui);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var newProp in newCorrectiveActionRequestModel.GetType().GetProperties())
                        {
                            if (newProp.Name == property.Name)
                            {
                                newProp.SetValue(newCorrectiveActionRequestModel, property.GetValue(a));
                                break;
                            }
                        }
                    }

                }

                // When SyncId is null and the row has a local id, the local id is sent as SyncId;
                // for example, mcarID 42 gives "42". UpdateCorrectiveActionsSyncResultSqlite reads
                // a result's SyncId as mcarID, which is how results find row 42 again. A SyncId
                // already set, even "0", is sent unchanged.
                if (a.SyncId == null && ( a.mcarID > 0)) newCorrectiveActionRequestModel.SyncId = a.mcarID.ToString();

                correctiveActionList.Add(newCorrectiveActionRequestModel);
            }
            return correctiveActionList;
        }

        /// <summary>
        /// Uploads new and changed actions. It converts them, posts them as JSON to
        /// SAVE_CORRECTIVE_ACTIONS, keeps failed results through SyncResult.Save, and writes
        /// results back locally. Returns 0 once this completes, even if some results failed or the
        /// write-back returned -1. Only an exception along the way gives -1, after it is logged.
        /// </summary>
        public int Sync(List<Corrective_ActionsModel> list)
        {
            int returnVal = 0;
            try
            {
                var newlist = ConvertToRequest(list);

                // The list is wrapped in a dictionary so the JSON body is an object with one
                // property, for example {"CorrectiveActionsList":[...]}.
                var s1 = new Dictionary<string, List<RequestModel.CorrectiveActionRequestModel>>();
                s1.Add("CorrectiveActionsList", newlist);

                string serializedList = JsonConvert.SerializeObject(s1);
                // Each returned SyncResult is read by the write-back as EntityId for the server id
                // and SyncId for the local mcarID that was sent.
                List<SyncResult> serializedResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_CORRECTIVE_ACTIONS, Method.POST, serializedList, null);

                foreach (var a in serializedResult)
                {
                    // Failed results are stored through their own Save before the write-back,
                    // which skips them, so those rows stay pending for the next run.
                    if (a.ErrorOccured) a.Save();
                }
                UpdateCorrectiveActionsSyncResultSqlite(serializedResult);

            }
            catch (Exception ex)
            {
                string ms = ex.Message;
                CommonMethods.LogError(ms, "Corrective_Actions.Sync()", false);
                returnVal = -1;
            }
            return returnVal;
        }

        /// <summary>
        /// Sends the server ids of soft-deleted actions, as {"Ids":[...]}, to
        /// DELETE_CORRECTIVE_ACTIONS. It then keeps failed results through Save and removes the
        /// confirmed rows locally. Returns how many results the server sent back, whether or not
        /// they succeeded. On exception it logs and returns 0, and the rows stay flagged for a
        /// later try.
        /// </summary>
        public int DeleteSync(List<Entity> correctiveActionsIds)
        {
            try
            {

                var s1 = new Dictionary<string, List<Entity>>();
                s1.Add("Ids", correctiveActionsIds);

                string serializedList = JsonConvert.SerializeObject(s1);
                List<SyncResult> serializedResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_CORRECTIVE_ACTIONS, Method.POST, serializedList, null);

                foreach (var a in serializedResult)
                {
                    if (a.ErrorOccured) a.Save();
                }
                // The local delete skips results with ErrorOccured, so only those rows stay
                // flagged. The delete's own return value is not checked.
                DeleteCorrectiveActionsAfterSyncSqlite(serializedResult);
                return serializedResult.Count;
            }
            catch (Exception ex)
            {
                string ms = ex.Message;
                CommonMethods.LogError(ms, "InspectionItems.DeleteSync()", false);
                return 0;
            }
        }
    }

}
