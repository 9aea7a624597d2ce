/*
 * Keeps a local SQLite ReferenceCode table in step with a remote service and reads it for pickers
 * and lookups. Server batches are upserted by BulkInsertUpdateItemTypeSqlite with IsUpdated
 * cleared. Local edits go through InsertUpdateRefCodeSqlite, which either stores a new row with
 * RefCodeId 0 and a generated SyncId, or marks an existing row with IsUpdated = 1.
 * GetUnSyncItemTypes collects those pending rows. Sync posts them and hands the returned
 * SyncResult list to UpdateSyncResultSqlite, which writes server ids back, matching rows by
 * SyncId. The write methods each open their own connection and transaction, log failures, return
 * -1 and clear all connection pools at the end.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;


namespace IxsaVo.DAL
{
    /// <summary>
    /// Stateless data-access class: every method opens its own connection or goes through the
    /// DALSQLite and DOSApi helpers, so instances share no state.
    /// </summary>
    public class RefrenceCode
    {


        #region SQLite DB Related Methods

        /// <summary>
        /// Upserts each server code by RefCodeId inside a single transaction. It returns the row
        /// count of the last statement run, 0 for an empty list, and -1 if anything throws. On an
        /// exception Commit is skipped and the disposed transaction rolls back the whole batch, not
        /// just the failing row.
        /// </summary>
        public int BulkInsertUpdateItemTypeSqlite(List<RefCodeModel> refCodeList)
        {
            int retResult = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand insertCommand = new SQLiteCommand(conn))
                    {

                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {

                            #region PreprareQuery
                            string queryString = "SELECT count(*) As IsExists From ReferenceCode where RefCodeId = @RefCodeId";
                            string queryStringInsert = null;
                            #endregion
                            foreach (RefCodeModel model in refCodeList)
                            {
                                List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                                DataTable dataTable = new DataTable();
                                SQLiteCommand existCommand = new SQLiteCommand(queryString, conn);
                                // When SyncId renders as an empty string, the server id is used as
                                // SyncId so UpdateSyncResultSqlite can later match the row by
                                // SyncId.
                                if (string.IsNullOrEmpty(model.SyncId.ToString()))
                                    model.SyncId = model.RefCodeId;
                                existCommand.Parameters.AddWithValue("@RefCodeId", model.RefCodeId);

                                using (SQLiteDataAdapter existAdapter = new SQLiteDataAdapter(existCommand))
                                    existAdapter.Fill(dataTable);
                                existCommand.Dispose();
                                // A count query returns exactly one row, so this test normally
                                // passes, and the IsExists value alone decides between UPDATE and
                                // INSERT.
                                if (dataTable.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dataTable.Rows[0]["IsExists"]) > 0)
                                    {
                                        // IsUpdated = 0 marks the row as matching the server,
                                        // since this batch came from the server. The UPDATE
                                        // ignores @SyncId and the creation fields.
                                        queryStringInsert = @"Update ReferenceCode
                                                            SET
                                                             RefCode = @RefCode , ModifiedOn = @ModifiedOn ,
                                                            ModifiedBy = @ModifiedBy, IsUpdated = 0
                                                         WHERE RefCodeId = @RefCodeId";

                                    }
                                    else
                                    {
                                        // Server rows are inserted with their real RefCodeId,
                                        // which is non-zero, so the RefCodeId = 0 test in
                                        // GetUnSyncItemTypes does not treat them as pending.
                                        queryStringInsert = @"INSERT INTO ReferenceCode

                                                        (RefCodeId ,RefCode , CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@RefCodeId ,@RefCode ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                        paraList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        paraList.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                    }
                                }

                                paraList.Add(new SQLiteParameter("@RefCodeId", model.RefCodeId));
                                // Trim throws on a null RefCode, which sends the whole batch to
                                // the catch block and returns -1.
                                paraList.Add(new SQLiteParameter("@RefCode", model.RefCode.Trim()));
                                paraList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                paraList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                                paraList.Add(new SQLiteParameter("@SyncId", model.SyncId));

                                SQLiteParameter[] paramsArray = paraList.ToArray();
                                insertCommand.CommandText = queryStringInsert;
                                if (paramsArray == null || paramsArray.Length == 0)
                                {
                                    retResult = insertCommand.ExecuteNonQuery();
                                }
                                else
                                {

                                    insertCommand.Parameters.AddRange(paramsArray);
                                    retResult = insertCommand.ExecuteNonQuery();
                                }
                            }
                            // Commit runs once, after every row has been written, so the batch is
                            // stored either in full or not at all.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    String errorMessage = ex.Message;
                    CommonMethods.LogError(errorMessage, "ReferenceCode.BulkInsert()", false);
                    retResult = -1;
                }
                finally
                {
                    // Runs on success and on failure alike, releasing pooled connections after
                    // each call.
                    SQLiteConnection.ClearAllPools();

                }

            }
            return retResult;
        }
        /// <summary>
        /// Derives a provisional number that is larger than any stored RefCodeId: the current
        /// maximum plus the count of pending rows (RefCodeId 0) plus one. For example, a maximum of
        /// 40 with 2 pending rows gives 43. If either query or conversion throws, it returns 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int max = Convert.ToInt32(DALSQLite.GetSaclar("select max(RefCodeId) from ReferenceCode", null));
                int count = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from ReferenceCode where RefCodeId = 0", null));
                return max + count + 1;
            }
            catch (Exception) { return 0; }
        }
        /// <summary>
        /// Saves a code edited on this device and stamps it with the logged-in user and the current
        /// time. Returns the affected row count, or -1 on failure.
        /// </summary>
        public int InsertUpdateRefCodeSqlite(RefCodeModel model)
        {
            int retResult = 0;
            string queryString = "SELECT count(*) As IsExists From ReferenceCode where RefCodeId = @RefCodeId";
            // A new code gets a provisional number in SyncId only, and RefCodeId goes back to 0.
            // The row therefore counts as pending until UpdateSyncResultSqlite stores the server
            // id.
            if (model.RefCodeId == 0)
            {
                model.RefCodeId = GetNewID();
                model.SyncId = model.RefCodeId;
                model.RefCodeId = 0;
            }
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand insertCommand = new SQLiteCommand(conn))
                    {

                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {

                            #region PreprareQuery
                            string queryStringInsert = null;
                            #endregion
                            List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                            DataTable dataTable = new DataTable();
                            SQLiteCommand existCommand = new SQLiteCommand(queryString, conn);
                            // For a new code the existence check looks for a RefCodeId equal to
                            // the provisional SyncId. With a maximum of 40 and 2 pending rows, it
                            // looks for RefCodeId 43, finds none, and takes the INSERT path,
                            // storing RefCodeId 0 with SyncId 43.
                            if (model.RefCodeId == 0)
                                existCommand.Parameters.AddWithValue("@RefCodeId", model.SyncId);
                            else
                                existCommand.Parameters.AddWithValue("@RefCodeId", model.RefCodeId);
                            new SQLiteDataAdapter(existCommand).Fill(dataTable);
                            if (dataTable.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dataTable.Rows[0]["IsExists"]) > 0)
                                {
                                    // Setting IsUpdated = 1 makes GetUnSyncItemTypes pick up the
                                    // edited row on the next sync.
                                    queryStringInsert = @"Update ReferenceCode
                                                            SET
                                                             RefCode = @RefCode , ModifiedOn = @ModifiedOn ,
                                                            ModifiedBy = @ModifiedBy, IsUpdated = 1
                                                         WHERE RefCodeId = @RefCodeId";

                                }
                                else
                                {
                                    queryStringInsert = @"INSERT INTO ReferenceCode

                                                        (RefCodeId ,RefCode , CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@RefCodeId ,@RefCode ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                    paraList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    paraList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                }
                            }

                            // For a new code this is 0, so the inserted row is stored as pending.
                            paraList.Add(new SQLiteParameter("@RefCodeId", model.RefCodeId));
                            paraList.Add(new SQLiteParameter("@RefCode", model.RefCode.Trim()));
                            paraList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            paraList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            paraList.Add(new SQLiteParameter("@SyncId", model.SyncId));

                            SQLiteParameter[] paramsArray = paraList.ToArray();
                            insertCommand.CommandText = queryStringInsert;
                            if (paramsArray == null || paramsArray.Length == 0)
                            {
                                retResult = insertCommand.ExecuteNonQuery();
                            }
                            else
                            {

                                insertCommand.Parameters.AddRange(paramsArray);
                                retResult = insertCommand.ExecuteNonQuery();
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    String errorMessage = ex.Message;
                    // Failures here are logged under the same label that the bulk method uses.
                    CommonMethods.LogError(errorMessage, "ReferenceCode.BulkInsert()", false);
                    retResult = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();

                }

            }
            return retResult;
        }
        /// <summary>
        /// Clears every row of the ItemType table, not ReferenceCode, and returns the helper's
        /// result. There is no try block here.
        /// </summary>
        public int DeleteItemTypeToSqlite()
        {
            SQLiteParameter[] paramsArray = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM ItemType", paramsArray);
        }
        /// <summary>
        /// Builds a picker list that starts with a placeholder (Id 0, "ReferenceCode"), followed by
        /// stored codes sorted case-insensitively. The RefCodeId &gt; 0 filter leaves out pending
        /// local rows. Any error is swallowed, so the caller always gets at least the placeholder.
        /// </summary>
        public List<OptionSet> GetItemTypeOptionSetToSqlite()
        {
            List<OptionSet> options = new List<OptionSet>();
            OptionSet des = new OptionSet();
            des.Id = 0;
            des.Value = "ReferenceCode";

            options.Insert(0, des);

            try
            {
                SQLiteParameter[] paramsArray = new SQLiteParameter[0];
                DataTable dataTable = DALSQLite.GetDataTable("Select RefCodeId,RefCode from ReferenceCode where RefCodeId > 0 order by upper(RefCode)", paramsArray);
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {

                    OptionSet option = new OptionSet()
                    { Id = Convert.ToInt32(dataTable.Rows[i]["RefCodeId"].ToString()), Value = dataTable.Rows[i]["RefCode"].ToString() };
                    options.Add(option);
                }
            }
            catch (Exception)
            {
            }
            return options;
        }

        /// <summary>
        /// Finds the code whose RefCodeId matches the itemtypeid of the inspection item with the
        /// given mitemid. If nothing matches or an error occurs, it returns a new OptionSet with
        /// default values.
        /// </summary>
        public OptionSet GetItemTypeOptionSet(int itemId)
        {
            OptionSet option = new OptionSet();
            try
            {
                var paramsArray = new SQLiteParameter[1];
                paramsArray[0] = new SQLiteParameter("@itemid", itemId);
                var dataTable = DALSQLite.GetDataTable("SELECT RefCodeId, RefCode FROM ReferenceCode where RefCodeId = (select itemtypeid from inspection_items where mitemid = @itemid)", paramsArray);
                if (dataTable.Rows.Count > 0)
                {
                    option.Id = Convert.ToInt32(dataTable.Rows[0]["RefCodeId"].ToString());
                    option.Value = dataTable.Rows[0]["RefCode"].ToString();
                }
            }
            catch (Exception)
            {
            }
            return option;
        }

        /// <summary>
        /// Fetches item types from the remote service, sending only maxRecords as a parameter. It
        /// returns the service response when Success is true, and otherwise a response with an
        /// empty ItemTypes list. Exceptions are swallowed.
        /// </summary>
        public ItemTypesListResponse GetItemTypesForMobile(int pageNumber = 1, int maxRecords = 10,
            int typeId = 0, DateTime? lastSynced = null, string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = "")
        {
            if (lastSynced.HasValue)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            ItemTypesListResponse response = new ItemTypesListResponse() { ItemTypes = new List<ItemTypeModel>() };
            DataSet ds = new DataSet();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "maxrecords", maxRecords }
                };

                // If Execute returns null, reading Success throws, and the catch block leaves the
                // empty response in place.
                var mobileResponse = DOSApi.Execute<ItemTypesListResponse>(CommonMethods.GET_ITEM_TYPES, RestSharp.Method.GET, "", parameters);
                if (mobileResponse.Success)
                {
                    response = mobileResponse;
                }

            }
            catch (Exception)
            {
            }
            return response;
        }
        /// <summary>
        /// Compares names case-insensitively by upper-casing both sides. Any non-zero count gives
        /// true. A null name throws here, since this method has no try block.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] paramsArray = new SQLiteParameter[1];
            paramsArray[0] = new SQLiteParameter("@RefCode", name.ToUpper());
            object Count = DALSQLite.GetSaclar("SELECT count(*) FROM ReferenceCode WHERE Upper(RefCode) = @RefCode", paramsArray);
            if (Count != null)
                return Convert.ToBoolean(Convert.ToInt32(Count));
            else
                return false;
        }
        /// <summary>
        /// Reads the ItemType table, optionally filtered to names containing the given text. The
        /// pattern is built in SQL from a bound parameter, so the text is never spliced into the
        /// query. Returns null on any exception.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                SQLiteParameter[] paramsArray = new SQLiteParameter[0];
                string query = "Select ItemTypeID, Name from ItemType where ItemTypeId > 0  order by upper(Name)";

                if (!string.IsNullOrEmpty(name))
                {
                    query = "Select ItemTypeID, Name from ItemType where ItemTypeId > 0 AND Name like '%' || @Name || '%'  order by upper(Name)";
                    paramsArray = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }

                DataTable dataTable = DALSQLite.GetDataTable(query, paramsArray);
                return dataTable;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Sync Code Table


        /// <summary>
        /// Pending rows are the new local ones (RefCodeId 0) and the edited ones (IsUpdated 1).
        /// They are mapped to request models by column name, and the result is an empty list when
        /// there are none or an error occurs.
        /// </summary>
        public static List<ReferenceCodeRequestModel> GetUnSyncItemTypes()
        {
            List<ReferenceCodeRequestModel> itemTypesList = new List<ReferenceCodeRequestModel>();

            try
            {
                SQLiteParameter[] paramsArray = new SQLiteParameter[0];

                DataTable dataTable = DALSQLite.GetDataTable("Select * from ReferenceCode Where RefCodeId = 0 or IsUpdated = 1", paramsArray);
                if (dataTable.Rows.Count > 0)
                {
                    itemTypesList = CommonMethods.ToList<ReferenceCodeRequestModel>(dataTable);
                }
            }
            catch (Exception ex)
            {
                String errorMessage = ex.Message;
                CommonMethods.LogError(errorMessage, "ReferenceCode.GetUnSyncItemTypes()", false);
            }
            return itemTypesList;
        }


        /// <summary>
        /// Writes the server's answers back after an upload, skipping results flagged with an
        /// error. Example: a pending row with SyncId 43 and a result with EntityId 57 and SyncId 43
        /// leave that row with RefCodeId 57 and IsUpdated 0. Returns the count of the last update,
        /// 0 if no result succeeded, or -1 on failure.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int retResult = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand insertCommand = new SQLiteCommand(conn))
                    {

                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            string queryString = "";
                            foreach (var item in sycnResultlist)
                            {
                                // Failed results are left untouched, so their rows stay pending
                                // and are sent again on the next sync.
                                if (!item.ErrorOccured)
                                {
                                    #region PreprareQuery
                                    List<SQLiteParameter> paraList = new List<SQLiteParameter>();
                                    paraList.Add(new SQLiteParameter("@ID", Convert.ToInt32(item.EntityId)));
                                    paraList.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(item.SyncId)));
                                    SQLiteParameter[] paramsArray = paraList.ToArray();
                                    // The RefCodeId condition limits a result to a pending row or
                                    // the row that already holds the same server id. Edited rows
                                    // that already have an id are cleared by this statement too.
                                    queryString = @"
                                                                            Update
                                                                               ReferenceCode
                                                                              Set IsUpdated = 0,
                                                                                RefCodeId = @ID
                                                                             where SyncID = @SyncId and (RefCodeId = 0 or RefCodeId = @ID);";
                                    #endregion
                                    insertCommand.CommandText = queryString;
                                    if (paramsArray == null || paramsArray.Length == 0)
                                    {
                                        retResult = insertCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {

                                        insertCommand.Parameters.AddRange(paramsArray);
                                        retResult = insertCommand.ExecuteNonQuery();
                                    }
                                }
                            }
                            // All successful results are committed together, so an exception part
                            // way through writes none of them.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // As in the other methods, this failure is logged.
                    String errorMessage = ex.Message;
                    CommonMethods.LogError(errorMessage, "ReferenceCode.UpdateSyncResultSqlite()", false);
                    retResult = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();

                }

            }
            return retResult;
        }
        /// <summary>
        /// Uploads pending codes and then records the server ids. It returns 0 on success,
        /// and -1 if the call or parsing throws or the write-back itself failed.
        /// </summary>
        public int Sync(List<ReferenceCodeRequestModel> list)
        {
            int result = 0;
            try
            {
                // The request body is a JSON object with a single RefCodeList property holding the
                // pending rows.
                var saveRefCodeRequest = new Dictionary<string, List<ReferenceCodeRequestModel>>() {
                        { "RefCodeList", list  },
                    };
                string request = JsonConvert.SerializeObject(saveRefCodeRequest);
                List<SyncResult> syncResults = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_REF_CODE, RestSharp.Method.POST, request);

                // A null result list throws here, and the catch block turns that into -1.
                foreach (var item in syncResults)
                {
                    // Failed results are passed to their own Save method. UpdateSyncResultSqlite
                    // skips them, so their rows remain pending.
                    if (item.ErrorOccured)
                        item.Save();
                }
                if (UpdateSyncResultSqlite(syncResults) < 0)
                    result = -1;
            }
            catch (Exception ex)
            {
                String errorMessage = ex.Message;
                CommonMethods.LogError(errorMessage, "ReferenceCode.Sync()", false);
                result = -1;
            }
            return result;
        }


        #endregion
    }
}
