/*
 * Keeps the corrective-action rows of a local SQLite database and moves them to and from a server.
 * Each row carries a local key mcarID and a server key carID, which stays null until an upload
 * reply is stored. IsUpdated = 1 marks a local edit and IsDeleted = 1 a soft delete, and the
 * unsynced queries select on these flags. Rows from GetUnSyncCorrectiveActions fit Sync, which
 * posts them and hands the replies to UpdateCorrectiveActionsSyncResultSqlite. Deletions go
 * MarkCorrectiveActionAsDeletedById, GetUnsyncdeleteCorrectiveActionsSqliteItem, DeleteSync, then
 * DeleteCorrectiveActionsAfterSyncSqlite. Most methods catch every exception and return -1, an
 * empty object or a partial list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using IxsaVo.Common;
using System.Data.SQLite;
using IxsaVo.Model;
using Newtonsoft.Json;
using IxsaVo.RequestModel;
using System.Reflection;
using static IxsaVo.Common.CommonMethods;

namespace IxsaVo.DAL
{
    /// <summary>
    /// The class has no fields, so it holds no state between calls. Each method works on its own
    /// connection or goes through DALSQLite. The one exception is the bulk-insert overload, which
    /// runs on the connection and transaction its caller passes in.
    /// </summary>
    public class Corrective_Actions
    {
        #region Insert/Update

        /// <summary>
        /// Update after save by UId
        /// </summary>
        /// <param name="mcarID"></param>
        /// <returns></returns>
        public int UpdateCorecctiveItemSyncID(int mcarID)
        {
            // Copies a row's own mcarID into its SyncId column, so the row's sync id equals its
            // local key. AddUpdateCorrectiveActionsSqlite calls this right after saving a row that
            // has no sync id yet. The result is the affected row count: 1 when the row exists, 0
            // when no row has that mcarID, and -1 on any error.
            int result = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        // The single UPDATE sits inside a transaction that is committed only after
                        // ExecuteNonQuery returns. If it throws, the commit is skipped and
                        // disposing the uncommitted transaction rolls it back.
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            List<SQLiteParameter> spList = new List<SQLiteParameter>();
                            spList.Add(new SQLiteParameter("@mcarID", mcarID));

                            SQLiteParameter[] sp = spList.ToArray<SQLiteParameter>();

                            // Both SET and WHERE read @mcarID. For example, mcarID 42 writes
                            // SyncId = 42 on row 42.
                            command.CommandText = @"Update
                                                            Corrective_Actions
                                                                Set
                                                            SyncId = @mcarID
                                                           
                                                            where mcarID = @mcarID;";
                            // The list built above always holds exactly one parameter, so
                            // execution goes through the AddRange branch.
                            if (sp == null || sp.Length == 0)
                            {
                                result = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(sp);
                                result = command.ExecuteNonQuery();
                            }
                            // Commit comes after the update, so a row count is only returned for a
                            // write that was kept.
                            transaction.Commit();
                        }

                    }
                }
                catch (Exception)
                {
                    // The exception is swallowed here. AddUpdateCorrectiveActionsSqlite does not
                    // check this return value, so a failed SyncId write leaves the saved row in
                    // place with its old SyncId.
                    result = -1;
                }
                finally
                {
                }
            }
            return result;
        }


        /// <summary>
        /// Add/update CorrectiveActions by UId
        /// </summary>
        /// <param name="car"></param>
        /// <returns></returns>
        public int AddUpdateCorrectiveActionsSqlite(Corrective_ActionsModel car)
        {
            // Inserts when car.mcarID is zero or negative, and otherwise updates the row with that
            // mcarID. It returns the row's mcarID, or -1 on any error.
            try
            {
                string qry = null;
                List<SQLiteParameter> spList = new List<SQLiteParameter>();

                // The model passed in is changed in place. Both user fields get the logged-in user
                // id and both timestamps get the current local time, on insert and update alike,
                // even though the update binds only the Modified pair.
                car.CreatedBy = GetLoginParameter.UserId;
                car.ModifiedBy = GetLoginParameter.UserId;
                car.CreatedOn = DateTime.Now;
                car.ModifiedOn = DateTime.Now;

                // A model that has never been saved locally has mcarID 0 or less, which picks the
                // INSERT branch.
                if (car.mcarID <= 0)
                {

                    // The trailing SELECT last_insert_rowid() returns the key SQLite gave the new
                    // row on this connection. For example, if the new row gets 42, the method
                    // returns 42. IsUpdated, IsDeleted and SyncId are not in the column list, so
                    // they start at the table's defaults.
                    qry = @"INSERT INTO Corrective_Actions
                                       (carID ,mItemID ,ItemID ,Observation ,RecomendedActions, Comments
                                       ,Status ,CreatedOn ,CreatedBy, ModifiedOn , ModifiedBy
                                       ,JobNo ,CriticalityId ,mInspectionResultId ,InspectionResultId)

                         VALUES(@carID ,@mItemID ,@ItemID ,@Observation ,@RecomendedActions, @Comments
                                      ,@Status ,@CreatedOn ,@CreatedBy, @ModifiedOn , @ModifiedBy
                                      ,@JobNo ,@CriticalityId ,@mInspectionResultId ,@InspectionResultId);

                                    SELECT last_insert_rowid();";


                    // Created and Modified values are bound only on insert. The update statement
                    // has no Created columns, so an existing row keeps its original creator and
                    // creation time.
                    spList.Add(new SQLiteParameter("@CreatedOn", car.CreatedOn));
                    spList.Add(new SQLiteParameter("@CreatedBy", car.CreatedBy));
                    spList.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                    spList.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));
                }
                else
                {
                    // Setting IsUpdated = 1 marks the row as edited, so both
                    // GetUnSyncCorrectiveActions overloads return it again even after it has a
                    // carID; UpdateCorrectiveActionsSyncResultSqlite clears the flag. The trailing
                    // SELECT @mcarID echoes the parameter, so the result is the passed id even
                    // when no row matched the WHERE.
                    qry = @"Update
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
                    // @mcarID is bound only for the update, because on insert SQLite assigns the
                    // key itself.
                    spList.Add(new SQLiteParameter("@mcarID", car.mcarID));
                    spList.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                    spList.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));


                }

                // These values are bound in both branches and feed the columns the two statements
                // share.
                spList.Add(new SQLiteParameter("@carID", car.carID));
                spList.Add(new SQLiteParameter("@mItemID", car.mItemID));
                spList.Add(new SQLiteParameter("@ItemID", car.ItemID));
                spList.Add(new SQLiteParameter("@mInspectionResultId", car.mInspectionResultId));
                spList.Add(new SQLiteParameter("@InspectionResultId", car.InspectionResultId));
                spList.Add(new SQLiteParameter("@Observation", car.Observation));
                spList.Add(new SQLiteParameter("@Comments", car.Comments));
                spList.Add(new SQLiteParameter("@RecomendedActions", car.RecomendedActions));
                spList.Add(new SQLiteParameter("@Status", car.Status));

                // JobNo comes from the shared FetchDataParam.jobNo, not from car.JobNo. Every row
                // saved here therefore gets the current job number, whatever the model carries.
                spList.Add(new SQLiteParameter("@JobNo", FetchDataParam.jobNo));
                spList.Add(new SQLiteParameter("@CriticalityId", car.CriticalityId));


                // Convert.ToInt32 turns the id returned by DALSQLite.GetSaclar into the result. A
                // failure in the query or in the conversion lands in the catch and gives -1.
                int result = Convert.ToInt32(DALSQLite.GetSaclar(qry, spList.ToArray()));
                // A SyncId is written only after a successful save whose model has no sync id yet;
                // null, blank, whitespace and "0" all count as none. For example, inserting a
                // model with SyncId null that receives key 42 calls
                // UpdateCorecctiveItemSyncID(42).
                if (result > 0 && (String.IsNullOrWhiteSpace(car.SyncId) || car.SyncId == "0"))
                {
                    UpdateCorecctiveItemSyncID(result);
                }
                // A successful call returns a positive key that callers can use to load the row
                // again with GetEditCorrectiveActionById.
                return result;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {

            }
        }


        /// <summary>
        /// bulk insert
        /// </summary>
        /// <param name="corrective_Actionslist"></param>
        /// <returns></returns>
        public int BulkInsertCorrectiveActionsSqlite(List<Corrective_ActionsModel> corrective_Actionslist)
        {
            // Writes rows that already carry a carID into the local table, all in one transaction.
            // The result is the row count of the last insert, normally 1; it is 0 for an empty
            // list and -1 if any insert fails.
            int result = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        // Every insert shares this one transaction. A failure part way means
                        // Commit is never reached, and disposing the transaction undoes the rows
                        // inserted before the failure.
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            // The local columns reuse the server values: mcarID gets @carID,
                            // mItemID gets @ItemID and mInspectionResultId gets
                            // @InspectionResultId. So a row with carID 7 and ItemID 3 is stored
                            // with mcarID 7 and mItemID 3. IsUpdated and IsDeleted are not set, so
                            // these rows start with no edit or delete flag.
                            string insertsql = @"INSERT INTO Corrective_Actions
                                                       (carID,mcarID ,mItemID,ItemID ,Observation,RecomendedActions, Status,Comments
                                                        ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo
                                                        ,CriticalityId ,InspectionResultId,mInspectionResultId
                                                       )
                                                 VALUES(@carID,@carID ,@ItemID,@ItemID , @Observation ,@RecomendedActions,@Status,@Comments
                                                       ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo
                                                       ,@CriticalityId ,@InspectionResultId,@InspectionResultId)";

                            // The same command object and SQL text are reused for every element of
                            // the list.
                            foreach (Corrective_ActionsModel car in corrective_Actionslist)
                            {
                                List<SQLiteParameter> spList = new List<SQLiteParameter>();
                                spList.Add(new SQLiteParameter("@carID", car.carID));
                                spList.Add(new SQLiteParameter("@ItemID", car.ItemID));
                                spList.Add(new SQLiteParameter("@Observation", car.Observation));
                                spList.Add(new SQLiteParameter("@RecomendedActions", car.RecomendedActions));
                                spList.Add(new SQLiteParameter("@Status", car.Status));
                                spList.Add(new SQLiteParameter("@Comments", car.Comments));
                                spList.Add(new SQLiteParameter("@CreatedOn", car.CreatedOn));
                                spList.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                                spList.Add(new SQLiteParameter("@CreatedBy", car.CreatedBy));
                                spList.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));
                                // JobNo here is the model's own value.
                                // AddUpdateCorrectiveActionsSqlite, by contrast, binds the shared
                                // job number.
                                spList.Add(new SQLiteParameter("@JobNo", car.JobNo));
                                spList.Add(new SQLiteParameter("@CriticalityId", car.CriticalityId));
                                spList.Add(new SQLiteParameter("@InspectionResultId", car.InspectionResultId));
                                // SyncId is copied from the model as given; no local key is
                                // generated for these rows.
                                spList.Add(new SQLiteParameter("@SyncId", car.SyncId));

                                SQLiteParameter[] sp = spList.ToArray<SQLiteParameter>();

                                command.CommandText = insertsql;
                                if (sp == null || sp.Length == 0)
                                {
                                    result = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(sp);
                                    result = command.ExecuteNonQuery();
                                }
                            }
                            // Nothing is committed until every element has been inserted.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                    // Only the exception message is logged, and the method returns -1 instead of
                    // throwing.
                    CommonMethods.LogError(ex.Message, "CorrectiveActions.BulkInsert()", false);
                }
                finally
                {
                }
            }
            return result;
        }


        /// <summary>
        /// bulk insert within the given transaction
        /// </summary>
        /// <param name="corrective_Actionslist"></param>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public int BulkInsertCorrectiveActionsSqlite(List<Corrective_ActionsModel> corrective_Actionslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            // Does the same inserts as the overload above, but on a connection and transaction the
            // caller owns. It never commits, so the rows become permanent only when the caller
            // commits.
            int result = 0;
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    // Setting Transaction ties each insert to the caller's transaction, so a
                    // rollback by the caller also removes these rows.
                    command.Transaction = transaction;
                    // The column mapping matches the other overload: the local keys mcarID,
                    // mItemID and mInspectionResultId take the server values carID, ItemID and
                    // InspectionResultId.
                    string insertsql = @"INSERT INTO Corrective_Actions
                               (carID,mcarID ,mItemID,ItemID ,Observation,RecomendedActions, Status,Comments
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,JobNo
                                ,CriticalityId ,InspectionResultId,mInspectionResultId)
                             VALUES
                               (@carID,@carID ,@ItemID,@ItemID , @Observation ,@RecomendedActions,@Status,@Comments
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId ,@JobNo
                                ,@CriticalityId ,@InspectionResultId,@InspectionResultId)";

                    foreach (Corrective_ActionsModel car in corrective_Actionslist)
                    {
                        // Parameters are cleared for each element, so the command carries exactly
                        // the fourteen values of the current row.
                        command.Parameters.Clear();
                        command.CommandText = insertsql;
                        command.Parameters.Add(new SQLiteParameter("@carID", car.carID));
                        command.Parameters.Add(new SQLiteParameter("@ItemID", car.ItemID));
                        command.Parameters.Add(new SQLiteParameter("@Observation", car.Observation));
                        command.Parameters.Add(new SQLiteParameter("@RecomendedActions", car.RecomendedActions));
                        command.Parameters.Add(new SQLiteParameter("@Status", car.Status));
                        command.Parameters.Add(new SQLiteParameter("@Comments", car.Comments));
                        command.Parameters.Add(new SQLiteParameter("@CreatedOn", car.CreatedOn));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedOn", car.ModifiedOn));
                        command.Parameters.Add(new SQLiteParameter("@CreatedBy", car.CreatedBy));
                        command.Parameters.Add(new SQLiteParameter("@ModifiedBy", car.ModifiedBy));
                        command.Parameters.Add(new SQLiteParameter("@JobNo", car.JobNo));
                        command.Parameters.Add(new SQLiteParameter("@CriticalityId", car.CriticalityId));
                        command.Parameters.Add(new SQLiteParameter("@InspectionResultId", car.InspectionResultId));
                        command.Parameters.Add(new SQLiteParameter("@SyncId", car.SyncId));

                        // result keeps only the last row count, so a full run returns 1 and an
                        // empty list returns 0.
                        result = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                result = -1;
                CommonMethods.LogError(ex.Message, "CorrectiveActions.BulkInsert(Transaction)", false);
                // After logging, the exception is rethrown so the caller sees it and can roll
                // back. The -1 assigned just above is never returned on this path.
                throw;
            }
            return result;
        }


        #endregion

        #region select

        /// <summary>
        /// Get CorrectiveActionStatusList
        /// </summary>
        /// <returns></returns>
        public List<OptionSet> CorrectiveActionStatus()
        {
            // Builds id/name pairs from the CorrectiveActionStatus lookup table, sorted by name.
            // These Ids are the values stored in Corrective_Actions.Status and joined in GetList.
            // On any error the list built so far is returned, which is empty when the query itself
            // fails.
            List<OptionSet> data = new List<OptionSet>();
            try
            {
                // An empty parameter array is passed because the query has no placeholders.
                SQLiteParameter[] sp = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select Id,Name from CorrectiveActionStatus  order by Name", sp);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Id is read through ToString and then Convert.ToInt32. A null Id becomes an
                    // empty string, which fails to parse and ends the loop through the catch.
                    OptionSet item = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["Id"].ToString()),
                        Value = dt.Rows[i]["Name"].ToString()
                    };

                    data.Add(item);
                }
            }
            catch (Exception)
            {
            }

            return data;
        }

        #endregion

        #region Delete
        /// <summary>
        /// Hard Delete Corrective Actions Table
        /// </summary>
        /// <returns></returns>
        public int DeleteCorrectiveActionsToSqlite()
        {
            // Removes every row of Corrective_Actions with no filter and returns what
            // DALSQLite.ExecNonQuery returns. Pictures in Corrective_Actions_Pictures are not
            // touched here.
            SQLiteParameter[] sp = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Corrective_Actions", sp);
        }

        /// <summary>
        /// Soft Delete Corrective Actions Table
        /// </summary>
        /// <returns></returns>
        public int MarkCorrectiveActionAsDeletedById(int mcarID)
        {
            // Soft delete: only sets IsDeleted = 1. That hides the row from GetList and
            // GetCorActionsCout and queues it for GetUnsyncdeleteCorrectiveActionsSqliteItem,
            // provided it has a carID.
            SQLiteParameter[] sp = new SQLiteParameter[0];
            // The integer id is formatted straight into the SQL text, so no parameters are passed.
            // For example, 12 yields "... where mcarID=12".
            return DALSQLite.ExecNonQuery(string.Format("Update Corrective_Actions SET IsDeleted = 1  where mcarID={0}", mcarID), sp);
        }

        /// <summary>
        /// Hard Delete Corrective Actions Table
        /// </summary>
        /// <returns></returns>
        public int DeleteCorrectiveActionsById(int mcarID)
        {
            // Physically removes one local row by mcarID with no sync step. Its pictures are not
            // removed here.
            SQLiteParameter[] sp = new SQLiteParameter[0];
            // As in the soft delete, the id is formatted into the statement rather than bound.
            return DALSQLite.ExecNonQuery(string.Format("Delete FROM Corrective_Actions where mcarID={0}", mcarID), sp);
        }


        /// <summary>
        /// Delete Corrective Actions After Sync
        /// </summary>
        /// <param name="deleteSyncList"></param>
        /// <returns></returns>
        public int DeleteCorrectiveActionsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            // Second half of the delete round trip. Each reply without an error removes the local
            // row whose carID equals the reply's EntityId. All deletes share one transaction, so
            // any failure rolls them all back and returns -1. Otherwise the result is the last
            // delete's row count, or 0 when the list is empty or every entry had an error.
            int result = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            // Rows are matched on the server carID using EntityId from the
                            // server's reply.
                            string sql = "Delete FROM Corrective_Actions where carID= @mcarID";
                            foreach (SyncResult sr in deleteSyncList)
                            {
                                // Entries the server flagged as failed are skipped. Their
                                // soft-deleted rows stay in place and are sent again by the next
                                // DeleteSync.
                                if (!sr.ErrorOccured)
                                {
                                    List<SQLiteParameter> spList = new List<SQLiteParameter>();
                                    spList.Add(new SQLiteParameter("@mcarID", sr.EntityId));

                                    SQLiteParameter[] sp = spList.ToArray<SQLiteParameter>();

                                    command.CommandText = sql;
                                    if (sp == null || sp.Length == 0)
                                    {
                                        result = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(sp);
                                        result = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // The commit runs after the loop, so a partial set of deletes is never
                            // kept.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    result = -1;
                }
                finally
                {
                }
            }
            return result;

        }
        #endregion


        /// <summary>
        /// Get Count
        /// </summary>
        /// <returns></returns>
        public static int GetCorActionsCout()
        {
            // Counts rows whose IsDeleted is NULL, and returns 0 on any error. A row holding
            // IsDeleted = 0 is left out of this count, yet GetList still shows it, so the two
            // numbers can differ.
            int result = 0;
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Corrective_Actions Where IsDeleted IS NULL", sp);
                if (dt.Rows.Count > 0)
                {
                    // count(*) always yields one row. The value is read through ToString before
                    // Convert.ToInt32.
                    result = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Get Count
        /// </summary>
        /// <returns></returns>
        public static int GetCorActionsUnSyncCount()
        {
            // Counts rows that already have a server carID, carry no pending edit flag and are not
            // soft-deleted. Any error returns 0.
            int result = 0;
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[0];
                // IsUpdated and IsDeleted are tested with IS NULL, so a row holding 0 in either
                // column is not counted.
                DataTable dt = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Corrective_Actions Where carID IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", sp);
                if (dt.Rows.Count > 0)
                {
                    result = Convert.ToInt32(dt.Rows[0]["TotalRecords"].ToString());
                }
            }
            catch (Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Get CorrectiveAction
        /// </summary>
        /// <param name="mInspectionResultId"></param>
        /// <returns></returns>
        public Corrective_ActionsModel GetEditCorrectiveAction(int mInspectionResultId)
        {
            // Loads the corrective action attached to one inspection result, with its pictures,
            // into a single model. If no row matches, the fresh model is returned with an empty
            // picture list. On any error the partly filled model is returned.
            Corrective_ActionsModel correctiveActionsModel = new Corrective_ActionsModel();
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[] {
                    new SQLiteParameter("@mInspectionResultId", mInspectionResultId)
                };


                // The command holds two SELECTs, read back as two tables of the DataSet. The first
                // holds the action rows; the second holds the pictures of every action belonging
                // to the same inspection result.
                DataSet ds = DALSQLite.GetDataSet(@"SELECT car.mcarID ,car.carID ,car.mItemID ,car.ItemID ,car.Observation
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
                                                                           WHERE  car.mInspectionResultId = @mInspectionResultId;", sp);


                DataTable dtCorActions = ds.Tables[0];
                // Tables[1] holds pictures for all actions of that inspection result, not only the
                // action whose fields end up in the model.
                DataTable dtCorActionspic = ds.Tables[1];

                // Each row writes into the same model. When several actions share the inspection
                // result, the last row's values are the ones kept.
                for (int i = 0; i < dtCorActions.Rows.Count; i++)
                {

                    // The server ids carID, ItemID and InspectionResultId are null for rows never
                    // uploaded, so they are copied only when present. The local ids mcarID,
                    // mItemID and mInspectionResultId are read without a check.
                    if (dtCorActions.Rows[i]["carID"] != DBNull.Value)
                    {
                        correctiveActionsModel.carID = Convert.ToInt32(dtCorActions.Rows[i]["carID"]);
                    }
                    correctiveActionsModel.mcarID = Convert.ToInt32(dtCorActions.Rows[i]["mcarID"]);

                    if (dtCorActions.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        correctiveActionsModel.ItemID = Convert.ToInt32(dtCorActions.Rows[i]["ItemID"]);
                    }
                    correctiveActionsModel.mItemID = Convert.ToInt32(dtCorActions.Rows[i]["mItemID"]);

                    if (dtCorActions.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        correctiveActionsModel.InspectionResultId = Convert.ToInt32(dtCorActions.Rows[i]["InspectionResultId"]);
                    }
                    correctiveActionsModel.mInspectionResultId = Convert.ToInt32(dtCorActions.Rows[i]["mInspectionResultId"]);

                    if (dtCorActions.Rows[i]["Observation"] != DBNull.Value)
                    {
                        correctiveActionsModel.Observation = dtCorActions.Rows[i]["Observation"].ToString();
                    }
                    if (dtCorActions.Rows[i]["Comments"] != DBNull.Value)
                    {
                        correctiveActionsModel.Comments = dtCorActions.Rows[i]["Comments"].ToString();
                    }

                    if (dtCorActions.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        correctiveActionsModel.RecomendedActions = dtCorActions.Rows[i]["RecomendedActions"].ToString();
                    }
                    // Status, CriticalityId and JobNo are read without a null check. A null in any
                    // of them throws, and the catch returns the model filled up to that column.
                    correctiveActionsModel.Status = Convert.ToInt32(dtCorActions.Rows[i]["Status"]);
                    correctiveActionsModel.CriticalityId = Convert.ToInt32(dtCorActions.Rows[i]["CriticalityId"]);
                    correctiveActionsModel.JobNo = Convert.ToInt32(dtCorActions.Rows[i]["JobNo"]);

                }


                // The list is created after the action loop, so it exists even when no picture
                // rows come back.
                correctiveActionsModel.correctiveActionpiclist = new List<Corrective_Actions_PicturesModel>();
                for (int i = 0; i < dtCorActionspic.Rows.Count; i++)
                {
                    Corrective_Actions_PicturesModel correctiveActionsPicModel = new Corrective_Actions_PicturesModel();
                    if (dtCorActionspic.Rows[i]["car_pic_ID"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.car_pic_ID = Convert.ToInt32(dtCorActionspic.Rows[i]["car_pic_ID"]);
                    }
                    correctiveActionsPicModel.mcar_pic_ID = Convert.ToInt32(dtCorActionspic.Rows[i]["mcar_pic_ID"]);

                    if (dtCorActionspic.Rows[i]["carID"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.carID = Convert.ToInt32(dtCorActionspic.Rows[i]["carID"]);
                    }

                    correctiveActionsPicModel.mcarID = Convert.ToInt32(dtCorActionspic.Rows[i]["mcarID"]);

                    if (dtCorActionspic.Rows[i]["carImageBinary"] != DBNull.Value)
                    {
                        // The image column is cast straight to byte[], so a non-null value must be
                        // stored as a blob.
                        correctiveActionsPicModel.carImageBinary = (byte[])dtCorActionspic.Rows[i]["carImageBinary"];
                    }

                    // ThumbnailPath is selected by the query but not copied into the model.
                    if (dtCorActionspic.Rows[i]["PicturePath"] != DBNull.Value)
                        correctiveActionsPicModel.PicturePath = dtCorActionspic.Rows[i]["PicturePath"].ToString();

                    correctiveActionsModel.correctiveActionpiclist.Add(correctiveActionsPicModel);

                }


            }
            catch (Exception)
            {

            }
            // The caller always receives a model; with no data, its ids stay at their defaults.
            return correctiveActionsModel;
        }


        /// <summary>
        /// Get CorrectiveAction
        /// </summary>
        /// <param name="mCarId"></param>
        /// <returns></returns>
        public Corrective_ActionsModel GetEditCorrectiveActionById(int mCarId)
        {
            // Loads the same way as GetEditCorrectiveAction, but keyed on one action's mcarID, so
            // the picture list holds only the pictures joined to that action. Errors return the
            // partly filled model.
            Corrective_ActionsModel correctiveActionsModel = new Corrective_ActionsModel();
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[] {
                    new SQLiteParameter("@mcarID", mCarId)
                };


                // This picture SELECT leaves out ThumbnailPath; the column reads that follow match
                // GetEditCorrectiveAction.
                DataSet ds = DALSQLite.GetDataSet(@"SELECT car.mcarID ,car.carID ,car.mItemID ,car.ItemID ,car.Observation, car.Comments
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
                                                                           WHERE  car.mcarID = @mcarID;", sp);


                DataTable dtCorActions = ds.Tables[0];
                DataTable dtCorActionspic = ds.Tables[1];

                // If more than one row came back, later rows would overwrite earlier ones in the
                // same model.
                for (int i = 0; i < dtCorActions.Rows.Count; i++)
                {

                    if (dtCorActions.Rows[i]["carID"] != DBNull.Value)
                    {
                        correctiveActionsModel.carID = Convert.ToInt32(dtCorActions.Rows[i]["carID"]);
                    }
                    correctiveActionsModel.mcarID = Convert.ToInt32(dtCorActions.Rows[i]["mcarID"]);

                    if (dtCorActions.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        correctiveActionsModel.ItemID = Convert.ToInt32(dtCorActions.Rows[i]["ItemID"]);
                    }
                    correctiveActionsModel.mItemID = Convert.ToInt32(dtCorActions.Rows[i]["mItemID"]);

                    if (dtCorActions.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        correctiveActionsModel.InspectionResultId = Convert.ToInt32(dtCorActions.Rows[i]["InspectionResultId"]);
                    }
                    correctiveActionsModel.mInspectionResultId = Convert.ToInt32(dtCorActions.Rows[i]["mInspectionResultId"]);

                    if (dtCorActions.Rows[i]["Observation"] != DBNull.Value)
                    {
                        correctiveActionsModel.Observation = dtCorActions.Rows[i]["Observation"].ToString();
                    }

                    if (dtCorActions.Rows[i]["Comments"] != DBNull.Value)
                    {
                        correctiveActionsModel.Comments = dtCorActions.Rows[i]["Comments"].ToString();
                    }

                    if (dtCorActions.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        correctiveActionsModel.RecomendedActions = dtCorActions.Rows[i]["RecomendedActions"].ToString();
                    }
                    // A null Status, CriticalityId or JobNo throws here, and the catch returns
                    // what has been filled so far.
                    correctiveActionsModel.Status = Convert.ToInt32(dtCorActions.Rows[i]["Status"]);
                    correctiveActionsModel.CriticalityId = Convert.ToInt32(dtCorActions.Rows[i]["CriticalityId"]);
                    correctiveActionsModel.JobNo = Convert.ToInt32(dtCorActions.Rows[i]["JobNo"]);

                }


                // Created before the picture loop, so an action without pictures still gets an
                // empty, non-null list.
                correctiveActionsModel.correctiveActionpiclist = new List<Corrective_Actions_PicturesModel>();
                for (int i = 0; i < dtCorActionspic.Rows.Count; i++)
                {
                    Corrective_Actions_PicturesModel correctiveActionsPicModel = new Corrective_Actions_PicturesModel();
                    if (dtCorActionspic.Rows[i]["car_pic_ID"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.car_pic_ID = Convert.ToInt32(dtCorActionspic.Rows[i]["car_pic_ID"]);
                    }
                    correctiveActionsPicModel.mcar_pic_ID = Convert.ToInt32(dtCorActionspic.Rows[i]["mcar_pic_ID"]);

                    if (dtCorActionspic.Rows[i]["carID"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.carID = Convert.ToInt32(dtCorActionspic.Rows[i]["carID"]);
                    }

                    correctiveActionsPicModel.mcarID = Convert.ToInt32(dtCorActionspic.Rows[i]["mcarID"]);

                    if (dtCorActionspic.Rows[i]["carImageBinary"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.carImageBinary = (byte[])dtCorActionspic.Rows[i]["carImageBinary"];
                    }

                    if (dtCorActionspic.Rows[i]["PicturePath"] != DBNull.Value)
                    {
                        correctiveActionsPicModel.PicturePath = dtCorActionspic.Rows[i]["PicturePath"].ToString();
                    }
                    correctiveActionsModel.correctiveActionpiclist.Add(correctiveActionsPicModel);

                }


            }
            catch (Exception)
            {

            }
            return correctiveActionsModel;
        }



        /// <summary>
        /// Get UnSynced Corrective Actions
        /// </summary>
        /// <returns></returns>
        public List<Corrective_ActionsModel> GetUnSyncCorrectiveActions()
        {
            // Returns every row still waiting for upload: rows with no carID yet, and rows edited
            // since their last upload (IsUpdated = 1). These models are the input shape that Sync
            // accepts.
            List<Corrective_ActionsModel> data = new List<Corrective_ActionsModel>();
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[0];

                // The WHERE does not test IsDeleted, so a soft-deleted row that lacks a carID or
                // has IsUpdated = 1 is also returned.
                DataTable dt = DALSQLite.GetDataTable(
                                                     @"SELECT
                                                                                           mcarID , carID , mItemID , ItemID , Observation
                                                                                         , RecomendedActions , Status , Comments, CriticalityId , mInspectionResultId , InspectionResultId
                                                                                         , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo
                                                                                      FROM Corrective_Actions item
                                                                                       Where carID IS NULL  OR IsUpdated =1;", sp);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Corrective_ActionsModel item = new Corrective_ActionsModel();

                    if (dt.Rows[i]["carID"] != DBNull.Value)
                    {
                        item.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    }
                    else
                    {
                        // A missing carID becomes 0 in the model, so callers can test carID == 0
                        // to find rows the server has never seen.
                        item.carID = 0;
                    }
                    item.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);

                    if (dt.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        item.InspectionResultId = Convert.ToInt32(dt.Rows[i]["InspectionResultId"]);
                    }
                    item.mInspectionResultId = Convert.ToInt32(dt.Rows[i]["mInspectionResultId"]);

                    item.mItemID = Convert.ToInt32(dt.Rows[i]["mItemID"]);

                    if (dt.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        item.ItemID = Convert.ToInt32(dt.Rows[i]["ItemID"]);
                    }

                    // JobNo, Status, CriticalityId, the dates and the local ids are converted
                    // without null checks. A null there throws, and the catch returns the rows
                    // added before the failing one.
                    item.JobNo = Convert.ToInt32(dt.Rows[i]["JobNo"]);

                    if (dt.Rows[i]["Observation"] != DBNull.Value)
                    {
                        item.Observation = Convert.ToString(dt.Rows[i]["Observation"]);
                    }
                    if (dt.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        item.RecomendedActions = Convert.ToString(dt.Rows[i]["RecomendedActions"]);
                    }
                    item.Status = Convert.ToInt32(dt.Rows[i]["Status"]);

                    item.CriticalityId = Convert.ToInt32(dt.Rows[i]["CriticalityId"]);

                    if (dt.Rows[i]["Comments"] != DBNull.Value)
                    {
                        item.Comments = Convert.ToString(dt.Rows[i]["Comments"]);
                    }
                    item.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    // Reading through ToString turns a database null into an empty string.
                    // ConvertToRequest later uses these values as UserInfo ids.
                    item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                    data.Add(item);
                }
            }
            catch (Exception)
            {

            }
            return data;

        }


        /// <summary>
        /// Get UnSynced deleteCorrectiveActions
        /// </summary>
        /// <returns></returns>
        public List<Entity> GetUnsyncdeleteCorrectiveActionsSqliteItem()
        {
            // Collects the server ids of soft-deleted rows in the Entity shape that DeleteSync
            // posts. Any error returns the list built so far.
            List<Entity> data = new List<Entity>();
            try
            {
                SQLiteParameter[] sp = new SQLiteParameter[0];
                // Soft-deleted rows are reported by server id (carID). A row with no carID is left
                // out until it has been uploaded and given one.
                DataTable dt = DALSQLite.GetDataTable("select carID from Corrective_Actions where IsDeleted = 1 and carID IS NOT NULL", sp);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each Entity carries only the carID.
                    Entity entity = new Entity
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["carID"].ToString())
                    };

                    data.Add(entity);
                }
            }
            catch (Exception)
            {
            }
            return data;
        }

        /// <summary>
        /// Get UnSynced Corrective Actions
        /// </summary>
        /// <returns></returns>
        public List<Corrective_ActionsModel> GetUnSyncCorrectiveActions(int itemid)
        {
            // Same selection as the parameterless overload, narrowed to one local item by mitemid.
            // Unlike that overload, a missing carID is left at the model's default rather than set
            // to 0 explicitly.
            List<Corrective_ActionsModel> data = new List<Corrective_ActionsModel>();
            try
            {
                // A one-element array holds the single @itemid parameter.
                SQLiteParameter[] sp = new SQLiteParameter[1];
                sp[0] = new SQLiteParameter("@itemid", itemid);

                // The parentheses keep the OR inside the item filter. With itemid 5, only rows of
                // item 5 that are new or edited come back.
                DataTable dt = DALSQLite.GetDataTable(
                                                     @"SELECT
                                                                                           mcarID , carID , mItemID , ItemID , Observation
                                                                                         , RecomendedActions , Status , Comments, CriticalityId , mInspectionResultId , InspectionResultId
                                                                                         , CreatedOn , ModifiedOn , CreatedBy , ModifiedBy , JobNo
                                                                                      FROM Corrective_Actions item WHERE mitemid = @itemid AND (carID is Null OR IsUpdated =1);", sp);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Corrective_ActionsModel item = new Corrective_ActionsModel();

                    if (dt.Rows[i]["carID"] != DBNull.Value)
                    {
                        item.carID = Convert.ToInt32(dt.Rows[i]["carID"]);
                    }
                    item.mcarID = Convert.ToInt32(dt.Rows[i]["mcarID"]);

                    if (dt.Rows[i]["InspectionResultId"] != DBNull.Value)
                    {
                        item.InspectionResultId = Convert.ToInt32(dt.Rows[i]["InspectionResultId"]);
                    }
                    item.mInspectionResultId = Convert.ToInt32(dt.Rows[i]["mInspectionResultId"]);

                    item.mItemID = Convert.ToInt32(dt.Rows[i]["mItemID"]);

                    if (dt.Rows[i]["ItemID"] != DBNull.Value)
                    {
                        item.ItemID = Convert.ToInt32(dt.Rows[i]["ItemID"]);
                    }

                    // The same unchecked conversions apply as in the other overload, so one null
                    // row ends the read early.
                    item.JobNo = Convert.ToInt32(dt.Rows[i]["JobNo"]);

                    if (dt.Rows[i]["Observation"] != DBNull.Value)
                    {
                        item.Observation = Convert.ToString(dt.Rows[i]["Observation"]);
                    }
                    if (dt.Rows[i]["RecomendedActions"] != DBNull.Value)
                    {
                        item.RecomendedActions = Convert.ToString(dt.Rows[i]["RecomendedActions"]);
                    }
                    item.Status = Convert.ToInt32(dt.Rows[i]["Status"]);

                    item.CriticalityId = Convert.ToInt32(dt.Rows[i]["CriticalityId"]);

                    if (dt.Rows[i]["Comments"] != DBNull.Value)
                    {
                        item.Comments = Convert.ToString(dt.Rows[i]["Comments"]);
                    }
                    item.CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]);
                    item.ModifiedOn = Convert.ToDateTime(dt.Rows[i]["ModifiedOn"]);
                    item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                    data.Add(item);
                }
            }
            catch (Exception)
            {

            }
            return data;

        }

        /// <summary>
        /// Method to sync corrective actions to dos cloud
        /// </summary>
        /// <param name="correctiveactionList"></param>
        /// <returns></returns>

        public List<SyncResult> SaveCorrectiveActionsForMobile(List<Corrective_ActionsModel> correctiveactionList)
        {
            // Writes each received corrective action to SQL Server rather than the local SQLite
            // file, one stored-procedure call per model. It returns one SyncResult per model, in
            // input order, unless an exception stops the loop.
            List<SyncResult> list = new List<SyncResult>();
            using (SqlConnection sqlConnection = Connections.GetConnection())
            {
                try
                {
                    string storedProcName = "[dbo].[usp_SaveCorrectiveActionForMobile]";

                    foreach (Corrective_ActionsModel cor_Action in correctiveactionList)
                    {
                        SyncResult syncResult = new SyncResult();

                        System.Data.DataTable dt = new System.Data.DataTable();

                        // A new adapter and command are built for each model, so parameters from
                        // one model never carry over to the next.
                        using (SqlDataAdapter sqlda = new SqlDataAdapter(storedProcName, sqlConnection))
                        {
                            sqlda.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run with no time limit.
                            sqlda.SelectCommand.CommandTimeout = 0;

                            sqlda.SelectCommand.Parameters.AddWithValue("@carID", cor_Action.carID);
                            sqlda.SelectCommand.Parameters.AddWithValue("@ItemID", cor_Action.ItemID);
                            sqlda.SelectCommand.Parameters.AddWithValue("@Observation", cor_Action.Observation);
                            sqlda.SelectCommand.Parameters.AddWithValue("@RecomendedActions", cor_Action.RecomendedActions);

                            sqlda.SelectCommand.Parameters.AddWithValue("@Status", cor_Action.Status);
                            sqlda.SelectCommand.Parameters.AddWithValue("@Comments", cor_Action.Comments);

                            sqlda.SelectCommand.Parameters.AddWithValue("@CreatedBy", cor_Action.CreatedBy);
                            sqlda.SelectCommand.Parameters.AddWithValue("@ModifiedBy", cor_Action.ModifiedBy);
                            sqlda.SelectCommand.Parameters.AddWithValue("@JobNo", cor_Action.JobNo);
                            sqlda.SelectCommand.Parameters.AddWithValue("@CriticalityId", cor_Action.CriticalityId);
                            sqlda.SelectCommand.Parameters.AddWithValue("@InspectionResultId", cor_Action.InspectionResultId);
                            // The local key mcarID is sent as @SyncId, and the same value goes
                            // into SyncResult.SyncId below. That is the value
                            // UpdateCorrectiveActionsSyncResultSqlite later matches against
                            // mcarID.
                            sqlda.SelectCommand.Parameters.AddWithValue("@SyncId", cor_Action.mcarID);

                            // Fill opens and closes the connection itself when it is not already
                            // open, and places the procedure's first result set in dt.
                            sqlda.Fill(dt);

                            // When the procedure returns no row, the SyncResult keeps its defaults
                            // but is still added, so the output keeps one entry per input.
                            if (dt.Rows.Count > 0)
                            {
                                syncResult.EntityId = dt.Rows[0]["EntityId"].ToString();
                                syncResult.EntityName = dt.Rows[0]["EntityName"].ToString();
                                syncResult.SyncId = cor_Action.mcarID.ToString();
                                syncResult.ErrorMessage = dt.Rows[0]["ErrorMessage"].ToString();
                                // ErrorOccured is cast directly to bool, so the procedure must
                                // return it as a bit. A null there throws and goes to the catch.
                                syncResult.ErrorOccured = (bool)dt.Rows[0]["ErrorOccured"];
                            }
                        }

                        list.Add(syncResult);
                    }

                }
                catch (Exception ex)
                {

                    // An exception stops the loop. Results for earlier models stay in the list,
                    // and one extra error entry named "SaveInspectionResult" is appended with the
                    // message in place of the remaining models.
                    SyncResult res = new SyncResult
                    {

                        EntityName = "SaveInspectionResult",
                        ErrorOccured = true,
                        ErrorMessage = ex.Message
                    };
                    list.Add(res);
                }
                finally
                {
                }
            }
            return list;
        }


        /// <summary>
        /// Update After Sync
        /// </summary>
        /// <param name="sycnResultlist"></param>
        /// <returns></returns>
        public int UpdateCorrectiveActionsSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            // Applies server replies to the local store. For each reply without an error, the row
            // whose mcarID equals the reply's SyncId gets carID set to the reply's EntityId and
            // its edit flag cleared, and its pictures get the same carID. For example, EntityId
            // "310" with SyncId "42" sets carID 310 on row 42 and on the pictures with mcarID 42.
            int result = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            foreach (var sr in sycnResultlist)
                            {
                                // Failed replies are skipped, so those rows keep a null carID or
                                // IsUpdated = 1 and are selected again for the next upload.
                                if (!sr.ErrorOccured)
                                {

                                    List<SQLiteParameter> spList = new List<SQLiteParameter>();
                                    // EntityId and SyncId are strings converted with
                                    // Convert.ToInt32. A null converts to 0, and non-numeric text
                                    // throws, which rolls back every update in this call and
                                    // returns -1.
                                    spList.Add(new SQLiteParameter("@carID", Convert.ToInt32(sr.EntityId)));
                                    spList.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(sr.SyncId)));

                                    SQLiteParameter[] sp = spList.ToArray<SQLiteParameter>();

                                    // Clearing IsUpdated to NULL takes the row out of
                                    // GetUnSyncCorrectiveActions. Together with the new carID, it
                                    // moves the row into the GetCorActionsUnSyncCount tally.
                                    command.CommandText = @"Update
                                                                                   Corrective_Actions
                                                                                       Set
                                                                                      carID = @carID  ,IsUpdated = NULL
                                                                                    where mcarID = @SyncId;

                                                                                    Update
                                                                                       Corrective_Actions_Pictures
                                                                                    Set
                                                                                       carID = @carID
                                                                                    where mcarID = @SyncId;";
                                    if (sp == null || sp.Length == 0)
                                    {
                                        result = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(sp);
                                        result = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // One commit covers all replies, so a failure on any reply discards
                            // the updates for all of them.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    result = -1;
                }
                finally
                {
                }
            }
            // result is the row count of the last executed update, 0 if nothing ran, or -1 on
            // error.
            return result;

        }

        /// <summary>
        /// Get the generic Datatable
        /// </summary>
        /// <param name="search"></param>
        /// <param name="zoneId"></param>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public DataTable GetList(string search = null, int? zoneId = null, int? areaId = null)
        {
            // Builds the rows for the corrective-action list: one row per live action with its
            // newest picture, item type, reference number, location, prompt text, severity name
            // and status name. The rows are filtered by a text search and, optionally, by zone and
            // area. On any error an empty table is returned.
            DataTable data = new DataTable();
            try
            {
                // The search text is wrapped in % signs for LIKE. When search is null this gives
                // "%%", which matches any non-null value, so the text filter then passes every row
                // with at least one of the four searched columns set.
                List<SQLiteParameter> parameterList = new List<SQLiteParameter>() { new SQLiteParameter("@search", "%" + search + "%") };
                if (zoneId != null)
                {
                    parameterList.Add(new SQLiteParameter("@ZoneId", (int)zoneId));
                }
                if (areaId != null)
                {
                    parameterList.Add(new SQLiteParameter("@AreaId", (int)areaId));
                }

    // Inner joins drop any action that lacks a matching status, inspection result, prompt, item,
    // level, area, zone or item-type row. The picture subquery takes the blob of the newest
    // picture by CreatedOn, or null when there is none. Location joins the zone, area and level
    // names with spaces. A row counts as live when IsDeleted is 0 or null.
    string qry = @"SELECT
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
                // The zone and area conditions are appended only when a value was given, matching
                // the parameters added above. For example, zoneId 3 with areaId null adds only the
                // zone condition.
                if (zoneId != null)
                {
                    qry += " AND inpz.mZoneID = @zoneId";
                }
                if (areaId != null)
                {
                    qry += " AND inpa.mAreaId = @areaId";
                }

                DataSet ds = DALSQLite.GetDataSet(qry, parameterList.ToArray());
                // Only the first table of the DataSet is used.
                data = ds.Tables[0];
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return data;
        }

        /// <summary>
        /// Get Criticality Dictionary For Chart
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, int> GetCriticalitySummaryForChart()
        {
            // Maps each criticality name to the number of actions in view_corrective_actions whose
            // severity equals that name. A criticality with no actions still appears, with a count
            // of 0.
            Dictionary<string, int> data = new Dictionary<string, int>();
            try
            {
                // null is passed for the parameters because the query has no placeholders.
                DataTable dt = DALSQLite.GetDataTable("select c.criticalityname, (select count(ca.mcarid) from view_corrective_actions ca where ca.severity = c.criticalityname) as total from criticality c", null);
                foreach (DataRow dr in dt.Rows)
                {
                    // Dictionary.Add throws on a repeated key. Two criticalities with the same
                    // name therefore end the loop through the catch, leaving only the names read
                    // before it.
                    data.Add(dr[0].ToString(), Convert.ToInt32(dr[1]));
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return data;
        }
        #region API CALLS

        /// <summary>
        /// Convert list to corresponding request model list
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<CorrectiveActionRequestModel> ConvertToRequest(List<Corrective_ActionsModel> list)
        {
            // Copies each local model into the API request model by reflection. Each public
            // property of the local model is matched by name against the request model's
            // properties, and the first match receives the value; properties with no match are
            // dropped, and a name match with an incompatible type makes SetValue throw. CreatedBy
            // and ModifiedBy are wrapped in a UserInfo whose Id is the stored string.
            List<CorrectiveActionRequestModel> requestModelList = new List<CorrectiveActionRequestModel>();
            // Example: a model with mcarID 42, SyncId null and CreatedBy "u1" yields a request
            // with SyncId "42" and CreatedBy.Id "u1". A null CreatedBy or ModifiedBy makes
            // ToString throw, which leaves this method and reaches Sync's catch as -1. A SyncId of
            // "0" is kept as is, because only null is tested.
            foreach (var item in list)
            {
                //Instantiate request model
                CorrectiveActionRequestModel requestItem = new CorrectiveActionRequestModel();

                //Get the type of parent model
                Type type = item.GetType();

                //Get all properties of parent model
                PropertyInfo[] properties = type.GetProperties();

                //Loop through the properties of the model
                foreach (var property in properties)
                {
                    //if property is created by or modified by (a string in the parent model) you have to convert it to UserInfo type of the request model
                    if (property.Name == "CreatedBy" || property.Name == "ModifiedBy")
                    {
                        //Instantiate UserInfo to make it as request model for created by and modified by 
                        UserInfo userInfo = new UserInfo
                        {
                            Id = property.GetValue(item, null).ToString()
                        };

                        //loop through properties of request model
                        foreach (PropertyInfo requestModelProperty in requestItem.GetType().GetProperties())
                        {
                            //if request model property name is equal to current model property
                            if (requestModelProperty.Name == property.Name)
                            {
                                //set the value of request model property to current property i.e userinfo model
                                requestModelProperty.SetValue(requestItem, userInfo);
                                //exit the loop
                                break;
                            }
                        }
                    }
                    else
                    {
                        //loop through properties of request model
                        foreach (PropertyInfo requestModelProperty in requestItem.GetType().GetProperties())
                        {
                            //if request model property name is equal to current model property
                            if (requestModelProperty.Name == property.Name)
                            {
                                //set the value of request model property to the value of current property
                                requestModelProperty.SetValue(requestItem, property.GetValue(item));
                                //exit the loop
                                break;
                            }
                        }
                    }
                }
                //Use the local id as sync id when none is set
                if (item.SyncId == null && item.mcarID > 0)
                    requestItem.SyncId = item.mcarID.ToString();

                //Add to list
                requestModelList.Add(requestItem);
            }
            //return the converted list
            return requestModelList;
        }


        /// <summary>
        /// Synchronize Corrective Actions to Cloud
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public int Sync(List<Corrective_ActionsModel> list)
        {
            // Uploads a batch and stores the returned server ids locally. It returns 0 when the
            // whole round trip runs, and -1 when conversion, the call or the local update throws;
            // the local update's own -1 is not passed on.
            int result = 0;
            try
            {
                //Converting the list to request model as needed by the API
                List<CorrectiveActionRequestModel> requestList = ConvertToRequest(list);
                // The body is a JSON object with one property, CorrectiveActionsList, holding the
                // converted models.
                Dictionary<string, List<CorrectiveActionRequestModel>> paramDictionary = new Dictionary<string, List<CorrectiveActionRequestModel>> { { "CorrectiveActionsList", requestList } };
                string paramJsonString = JsonConvert.SerializeObject(paramDictionary);

                //Calling the api
                List<SyncResult> responseList = DOSApi.Execute<List<SyncResult>>(SAVE_CORRECTIVE_ACTIONS, RestSharp.Method.POST, paramJsonString, null);

                //Check for any Error
                foreach (SyncResult syncResult in responseList)
                {
                    // Replies flagged as errors are stored through SyncResult.Save.
                    // UpdateCorrectiveActionsSyncResultSqlite skips them, so those rows are
                    // selected again by the next GetUnSyncCorrectiveActions.
                    if (syncResult.ErrorOccured) syncResult.Save();
                }

                //Update Sync Id in local db
                UpdateCorrectiveActionsSyncResultSqlite(responseList);

            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "Corrective_Actions.Sync()", false);
                // Any exception, including one thrown by ConvertToRequest, ends here after being
                // logged.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Synchronize Delete Correction Actions to Cloud
        /// </summary>
        /// <param name="correctiveActionsIds"></param>
        /// <returns></returns>
        public int DeleteSync(List<Entity> correctiveActionsIds)
        {
            // Posts the server ids of soft-deleted rows, then removes locally every row the server
            // confirmed. It returns the number of replies, failed ones included, or 0 on any
            // exception, so a 0 does not tell an empty reply from a failure.
            try
            {


                // The body has the form {"Ids": [...]}, holding the Entity list exactly as passed
                // in.
                Dictionary<string, List<Entity>> paramDictionary = new Dictionary<string, List<Entity>> { { "Ids", correctiveActionsIds } };
                string paramJsonString = JsonConvert.SerializeObject(paramDictionary);


                //Calling the api
                List<SyncResult> responseList = DOSApi.Execute<List<SyncResult>>(DELETE_CORRECTIVE_ACTIONS, RestSharp.Method.POST, paramJsonString, null);

                //Check for any Error
                foreach (SyncResult syncResult in responseList)
                {
                    // Failed deletions are saved as SyncResults and left in the local table, where
                    // they stay soft-deleted until a later DeleteSync succeeds.
                    if (syncResult.ErrorOccured) syncResult.Save();
                }

                //Remove the synced deletions from local db
                 DeleteCorrectiveActionsAfterSyncSqlite(responseList);

                // The result of DeleteCorrectiveActionsAfterSyncSqlite, including its -1, is not
                // used; the reply count is returned either way.
                return responseList.Count;

            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionItems.DeleteSync()", false);
                return 0;
            }
        }




        #endregion

    }
}
