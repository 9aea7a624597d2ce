/*
 * Keeps the local ReferenceCode table (item types) in step with the server and serves it to pick
 * lists. Server data arrives in bulk through BulkInsertUpdateItemTypeSqlite, and user edits go
 * through InsertUpdateRefCodeSqlite; both pick UPDATE or INSERT by first counting rows with the
 * same RefCodeId. A row created locally is stored with RefCodeId 0 and a generated SyncId, and an
 * edited row gets IsUpdated = 1. GetUnSyncItemTypes collects those rows, Sync posts them, and
 * UpdateSyncResultSqlite writes the server's ids back by matching SyncId. The option-set list
 * reads only rows with RefCodeId above 0, so unsent rows stay out of it until a sync gives them an
 * id.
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
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.DAL
{
    public class RefrenceCode
    {

        /// <summary>
        /// Upserts every incoming item in one transaction. Each item's RefCodeId is counted first.
        /// An existing row gets its RefCode and modified fields overwritten and IsUpdated set to 0,
        /// and a missing one is inserted with the created fields too. Returns the row count of the
        /// last statement run, so 1 for a normal non-empty list and 0 for an empty one. On any
        /// exception the error is logged, nothing is committed and -1 is returned.
        /// </summary>
        public int BulkInsertUpdateItemTypeSqlite(List<RefCodeModel> refCodeList)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            var queryCheck = @"SELECT count(*) As IsExists From ReferenceCode where RefCodeId = @RefCodeId";
                            string sql = null;

                            foreach (var refCode in refCodeList)
                            {
                                List<SQLiteParameter> para = new List<SQLiteParameter>();

                                DataTable dataTableCheck = new DataTable();
                                SQLiteCommand cmd = new SQLiteCommand(queryCheck, conn);
                                if (string.IsNullOrEmpty(refCode.SyncId.ToString())) refCode.SyncId = refCode.RefCodeId;
                                cmd.Parameters.AddWithValue("@RefCodeId", refCode.RefCodeId);
                                // COUNT(*) yields exactly one row even when nothing matches, so an
                                // IsExists of 0 selects the INSERT branch.
                                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd)) adapter.Fill(dataTableCheck);
                                cmd.Dispose();
                                if (dataTableCheck.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dataTableCheck.Rows[0]["IsExists"]) > 0)
                                    {
                                        sql = @"Update ReferenceCode
                                                            SET
                                                             RefCode = @RefCode , ModifiedOn = @ModifiedOn ,
                                                            ModifiedBy = @ModifiedBy, IsUpdated = 0
                                                         WHERE RefCodeId = @RefCodeId";
                                    }
                                    else
                                    {
                                        sql = @"INSERT INTO ReferenceCode

                                                        (RefCodeId ,RefCode , CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@RefCodeId ,@RefCode ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";

                                        // Created fields are bound only for the insert, so an
                                        // update keeps the row's original CreatedOn and CreatedBy.
                                        para.Add(new SQLiteParameter("@CreatedOn", refCode.CreatedOn));
                                        para.Add(new SQLiteParameter("@CreatedBy", refCode.CreatedBy));
                                    }
                                }

                                para.Add(new SQLiteParameter("@RefCodeId", refCode.RefCodeId));
                                // RefCode is trimmed before storing in both branches; a null
                                // RefCode throws here and sends the whole batch to the catch
                                // block.
                                para.Add(new SQLiteParameter("@RefCode", refCode.RefCode.Trim()));
                                para.Add(new SQLiteParameter("@ModifiedOn", refCode.ModifiedOn));
                                para.Add(new SQLiteParameter("@ModifiedBy", refCode.ModifiedBy));
                                para.Add(new SQLiteParameter("@SyncId", refCode.SyncId));

                                var mypara = para.ToArray();

                                command.CommandText = sql;
                                if (mypara == null || mypara.Length == 0)
                                {
                                    result = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(mypara);
                                    result = command.ExecuteNonQuery();
                                }
                            }

                            // Commit runs only after every item succeeded; an exception before it
                            // leaves the transaction uncommitted when the using block disposes it,
                            // so a batch is stored entirely or not at all.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    CommonMethods.LogError(msg, "ReferenceCode.BulkInsert()", false);
                    result = -1;

                }
                finally
                {
                    // Runs whether or not the batch failed and empties the SQLite connection
                    // pools, so no pooled connection stays open after the call.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Builds an id for a locally created row as the highest RefCodeId plus the number of rows
        /// still at RefCodeId 0, plus one. Because each new local row raises that count, successive
        /// creations get distinct values: with a highest id of 40, the first gives 41 and the next
        /// gives 40 + 1 + 1 = 42. Returns 0 if either query throws.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int newIdActive = Convert.ToInt32(DALSQLite.GetSaclar("select max(RefCodeId) from ReferenceCode", null));

                int newZeroId = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from ReferenceCode where RefCodeId = 0", null));

                return newIdActive + newZeroId + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one item type edited in the client and returns the row count, or -1 after logging
        /// an error. Both user fields are set to the logged-in user and both timestamps to now
        /// before the write, but CreatedOn and CreatedBy reach the table only when the row is
        /// inserted.
        /// </summary>
        public int InsertUpdateRefCodeSqlite(RefCodeModel model)
        {
            int result = 0;

            var queryCheck = @"SELECT count(*) As IsExists From ReferenceCode where RefCodeId = @RefCodeId";

            // A new item keeps RefCodeId 0 in the table, which marks it for upload, and the
            // generated id is kept only as SyncId. Example: GetNewID returns 43, so the row is
            // written with RefCodeId 0 and SyncId 43.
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
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            string sql = null;
                            List<SQLiteParameter> para = new List<SQLiteParameter>();

                            DataTable dataTableCheck = new DataTable();

                            SQLiteCommand cmd = new SQLiteCommand(queryCheck, conn);

                            // For a new item the existence check looks for the generated SyncId in
                            // the RefCodeId column rather than for 0.
                            if (model.RefCodeId == 0)
                                cmd.Parameters.AddWithValue("@RefCodeId", model.SyncId);
                            else
                                cmd.Parameters.AddWithValue("@RefCodeId", model.RefCodeId);

                            new SQLiteDataAdapter(cmd).Fill(dataTableCheck);

                            if (dataTableCheck.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dataTableCheck.Rows[0]["IsExists"]) > 0)
                                {
                                    // Setting IsUpdated = 1 makes GetUnSyncItemTypes send this
                                    // change on the next sync.
                                    sql = @"Update ReferenceCode
                                                            SET
                                                             RefCode = @RefCode , ModifiedOn = @ModifiedOn ,
                                                            ModifiedBy = @ModifiedBy, IsUpdated = 1
                                                         WHERE RefCodeId = @RefCodeId";
                                }
                                else
                                {
                                    sql = @"INSERT INTO ReferenceCode

                                                        (RefCodeId ,RefCode , CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@RefCodeId ,@RefCode ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";

                                    para.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    para.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                }
                            }

                            para.Add(new SQLiteParameter("@RefCodeId", model.RefCodeId));
                            para.Add(new SQLiteParameter("@RefCode", model.RefCode.Trim()));
                            para.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            para.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            para.Add(new SQLiteParameter("@SyncId", model.SyncId));

                            var mypara = para.ToArray();

                            command.CommandText = sql;
                            if (mypara == null || mypara.Length == 0)
                            {
                                result = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(mypara);
                                result = command.ExecuteNonQuery();
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    CommonMethods.LogError(msg, "ReferenceCode.BulkInsert()", false);
                    result = -1;

                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every row from the ItemType table, not ReferenceCode, and returns the count
        /// DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteItemTypeToSqlite()
        {

            SQLiteParameter[] parameters = new SQLiteParameter[] { };
            int result = DALSQLite.ExecNonQuery("DELETE FROM ItemType", parameters);
            return result;
        }

        /// <summary>
        /// Gets Item Types IntoOptionSet from Sqlite
        /// </summary>
        /// <returns>List of Items of OptionSet</returns>
        public List<OptionSet> GetItemTypeOptionSetToSqlite()
        {

            // Index 0 holds a placeholder with Id 0 and the text "ReferenceCode". A bound list
            // therefore always has a header entry, even when the table is empty or the query
            // throws, since errors are swallowed.
            List<OptionSet> optionsetList = new List<OptionSet>();
            OptionSet optionset = new OptionSet();
            optionset.Id = 0;
            optionset.Value = "ReferenceCode";
            optionsetList.Insert(0, optionset);
            try
            {

                SQLiteParameter[] parameters = new SQLiteParameter[] { };

                // Only rows with RefCodeId above 0 are listed, so items created locally and not
                // yet synced are left out; upper() makes the sort ignore letter case.
                DataTable dt = DALSQLite.GetDataTable("Select RefCodeId,RefCode from ReferenceCode where RefCodeId > 0 order by upper(RefCode)", parameters);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet optionsetitem = new OptionSet { Id = Convert.ToInt32(dt.Rows[i]["RefCodeId"].ToString()), Value = dt.Rows[i]["RefCode"].ToString() };

                    optionsetList.Add(optionsetitem);
                }
            }
            catch (Exception exeption)
            {

            }
            return optionsetList;
        }

        /// <summary>
        /// Gets Item types of specific item into option set from Sqlite
        /// </summary>
        /// <returns> option set of specific item </returns>
        public OptionSet GetItemTypeOptionSet(int itemId)
        {
            // When the item has no matching type or the lookup throws, the caller gets this
            // OptionSet with the default values of a new OptionSet.
            OptionSet optionSet = new OptionSet();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                   new SQLiteParameter("@itemid",itemId)
                };

                // The subquery reads the item's itemtypeid from inspection_items by mitemid; if
                // there is no such item the outer query matches nothing and no row is copied.
                DataTable dt = DALSQLite.GetDataTable("SELECT RefCodeId, RefCode FROM ReferenceCode where RefCodeId = (select itemtypeid from inspection_items where mitemid = @itemid)", parameters);

                if (dt.Rows.Count > 0)
                {
                    optionSet.Id = Convert.ToInt32(dt.Rows[0]["RefCodeId"].ToString());
                    optionSet.Value = dt.Rows[0]["RefCode"].ToString();
                }
            }
            catch (Exception exeption)
            {

            }
            return optionSet;
        }


        /// <summary>
        /// Asks the server for item types and returns its response only when Success is true;
        /// maxrecords is the only query parameter sent. On an unsuccessful response or any
        /// exception, including a null response, the caller gets a response with an empty ItemTypes
        /// list.
        /// </summary>
        public ItemTypesListResponse GetItemTypesForMobile(int pageNumber = 1, int maxRecords = 10, int typeId = 0, DateTime? lastSynced = null, string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = "")
        {
            ItemTypesListResponse result = new ItemTypesListResponse() { ItemTypes = new List<ItemTypeModel>() };

            if (lastSynced.HasValue)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }

            DataSet Ds = new DataSet();

            try
            {
                Dictionary<String, Object> data_paramters = new Dictionary<string, object>();
                data_paramters.Add("maxrecords", maxRecords);

                ItemTypesListResponse data = DOSApi.Execute<ItemTypesListResponse>(CommonMethods.GET_ITEM_TYPES, Method.GET, "", data_paramters);

                if (data.Success)
                {
                    result = data;
                }

            }
            catch (Exception ex)
            {
            }


            return result;
        }

        /// <summary>
        /// Compares names case-insensitively by upper-casing both sides, so "valve" matches a
        /// stored "Valve". A count above 0 gives true, and a null name throws before the query
        /// runs.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[1];
            parameters[0] = new SQLiteParameter("@RefCode", name.ToUpper());

            var result = DALSQLite.GetSaclar("SELECT count(*) FROM ReferenceCode WHERE Upper(RefCode) = @RefCode", parameters);
            if (result != null) return Convert.ToBoolean(Convert.ToInt32(result));
            return false;
        }

        /// <summary>
        /// Gets List of Refernce Codes
        /// </summary>
        /// <returns>Reference code List</returns>
        public DataTable GetList(string name = "")
        {
            // Reads the ItemType table, not ReferenceCode, and keeps rows with ItemTypeId above 0
            // sorted without regard to case. A non-empty name becomes a substring match: "pump"
            // turns into the pattern %pump%, which SQLite's LIKE compares case-insensitively for
            // ASCII letters. Returns null if the query throws, so callers must check before
            // binding.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };

                string query = "Select ItemTypeID, Name from ItemType where ItemTypeId > 0  order by upper(Name)";
                if (!string.IsNullOrEmpty(name))
                {
                    query = "Select ItemTypeID, Name from ItemType where ItemTypeId > 0 AND Name like @Name  order by upper(Name)";
                    parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", "%" + name + "%") };
                }

                DataTable dt = DALSQLite.GetDataTable(query, parameters);
                return dt;
            }
            catch (Exception exeption)
            {
                return null;
            }
        }


        /// <summary>
        /// Gets List of Item Type / Reference Codes
        /// </summary>
        /// <returns>Reference code List</returns>
        public static List<ReferenceCodeRequestModel> GetUnSyncItemTypes()
        {

            // Collects the rows to upload. RefCodeId 0 marks a row created locally and never
            // acknowledged, and IsUpdated 1 marks one edited since it was stored. Rows are mapped
            // by CommonMethods.ToList, and an error is logged and yields an empty list.
            List<ReferenceCodeRequestModel> result = new List<ReferenceCodeRequestModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };

                DataTable dt = DALSQLite.GetDataTable("Select * from ReferenceCode Where RefCodeId = 0 or IsUpdated = 1", parameters);

                if (dt.Rows.Count > 0)
                {
                    result = CommonMethods.ToList<ReferenceCodeRequestModel>(dt);
                }
            }
            catch (Exception exeption)
            {
                var msg = exeption.Message;
                CommonMethods.LogError(msg, "ReferenceCode.GetUnSyncItemTypes()", false);
            }

            return result;
        }

        /// <summary>
        /// Update Reference Code List after Sync.
        /// </summary>
        /// <returns>number of rows affected</returns>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            // Applies the server's answers in one transaction, skipping entries flagged
            // ErrorOccured. For each other entry, the row whose SyncID equals the entry's SyncId
            // and whose RefCodeId is 0 or already the EntityId receives the EntityId and IsUpdated 0. Example:
            // SyncId 43 with EntityId 518 turns the local row (RefCodeId 0, SyncId 43) into
            // RefCodeId 518, after which it appears in pick lists. Returns the count of the last
            // update run, or -1 on an exception, which is not logged.
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            foreach (var syncResult in sycnResultlist)
                            {
                                if (!syncResult.ErrorOccured)
                                {
                                    List<SQLiteParameter> para = new List<SQLiteParameter>();

                                    // Both ids go through Convert.ToInt32, so a non-numeric value
                                    // throws and the whole list is left uncommitted.
                                    para.Add(new SQLiteParameter("@ID", Convert.ToInt32(syncResult.EntityId)));
                                    para.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncResult.SyncId)));

                                    var mypara = para.ToArray();

                                    command.CommandText = @"
                                                                            Update
                                                                               ReferenceCode
                                                                              Set IsUpdated = 0,
                                                                                RefCodeId = @ID
                                                                             where SyncID = @SyncId and (RefCodeId = 0 or RefCodeId = @ID);";
                                    if (mypara == null || mypara.Length == 0)
                                    {
                                        result = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(mypara);
                                        result = command.ExecuteNonQuery();
                                    }
                                }
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }


        /// <summary>
        /// Uploads the given rows and records the outcome. The list is posted as JSON of the form
        /// {"RefCodeList":[...]}, each answer flagged ErrorOccured is passed to its own Save, and
        /// the full answer list then goes to UpdateSyncResultSqlite. Returns 0 even when single
        /// rows failed or the local update returned -1. Only an exception here, such as a null
        /// answer list reaching the loop, is logged and returns -1.
        /// </summary>
        public int Sync(List<ReferenceCodeRequestModel> list)
        {
            int result = 0;
            try
            {
                Dictionary<string, List<ReferenceCodeRequestModel>> data = new Dictionary<string, List<ReferenceCodeRequestModel>>();
                data.Add("RefCodeList", list);

                var jsonObj = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                List<SyncResult> sycnResultlist = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_REF_CODE, Method.POST, jsonObj, null);

                foreach (var syncResult in sycnResultlist)
                {
                    if (syncResult.ErrorOccured)
                        syncResult.Save();
                }

                UpdateSyncResultSqlite(sycnResultlist);

            }
            catch (Exception exeption)
            {
                var msg = exeption.Message;
                CommonMethods.LogError(msg, "ReferenceCode.Sync()", false);
                result = -1;
            }
            return result;
        }
    }
}
