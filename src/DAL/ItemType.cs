/*
 * Keeps the local SQLite ItemType table in step with the server and serves item-type lists to the
 * UI. BulkInsertUpdateItemTypeSqlite upserts server rows with IsUpdated cleared.
 * InsertUpdateItemTypeSqlite marks local creations and edits with IsUpdated = 1 and gives new rows
 * a SyncId from GetNewID. Uploads go through GetUnSyncItemTypes, then Sync, which posts the
 * pending rows and hands the replies to UpdateSyncResultSqlite; that method matches each reply to
 * a row by SyncId and writes back the server ItemTypeID. Rows carry two ids: mItemTypeID, the
 * local id that lists and option sets return, and ItemTypeID, the server's id, where 0 marks a row
 * still waiting for upload.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using Microsoft.AspNet.SignalR.Client.Hubs;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using IxsaVo.RequestModel;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace IxsaVo.DAL
{
    public class ItemType
    {
        /// <summary>
        /// Upserts server item types in one transaction. A row counts as existing when it has the
        /// same ItemTypeID or the same name, ignoring case and outer spaces, so a locally created
        /// row with the server's name is merged into rather than duplicated. Returns the
        /// affected-row count of the last statement, 0 for an empty list, or -1 after a logged
        /// exception, in which case nothing is committed. An update can touch more than one row.
        /// </summary>
        public int BulkInsertUpdateItemTypeSqlite(List<ItemTypeModel> itemTypelist)
        {
            int ret = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var transaction = conn.BeginTransaction())
                        {
                            string existsSqlCmd = "SELECT count(*) As IsExists From ItemType where ItemTypeID = @ItemTypeID OR UPPER(TRIM(Name)) = UPPER(TRIM(@ItemTypeName))";
                            string satement = null;
                            foreach (var item in itemTypelist)
                            {
                                List<SQLiteParameter> list = new List<SQLiteParameter>();
                                DataTable dt = new DataTable();
                                SQLiteCommand cmdd = new SQLiteCommand(existsSqlCmd, conn);
                                // An item that arrives without a SyncId is given its ItemTypeID as
                                // text, so 7 becomes "7", before SyncId is bound for the insert.
                                if (string.IsNullOrEmpty(item.SyncId))
                                    item.SyncId = item.ItemTypeID.ToString();
                                cmdd.Parameters.AddWithValue("@ItemTypeName", item.Name);
                                cmdd.Parameters.AddWithValue("@ItemTypeID", item.ItemTypeID);

                                using (var da = new SQLiteDataAdapter(cmdd))
                                    da.Fill(dt);
                                cmdd.Dispose();
                                if (dt.Rows.Count > 0)
                                {
                                    // Example: a local row named " Pipe " with ItemTypeID 0 and a
                                    // server item 7 named "PIPE" give a count of 1, so the update
                                    // below sets that row's ItemTypeID to 7 and its Name to
                                    // "PIPE".
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        // The row with this ItemTypeID or this name takes the
                                        // server's id and name. Only the update branch leaves out
                                        // @CreatedOn and @CreatedBy. The insert sets IsSynced = 1
                                        // because these rows came from the server.
                                        satement = @"Update ItemType
                                                            SET
                                                             ItemTypeID = @ItemTypeID, Name = @Name , ModifiedOn = @ModifiedOn ,
                                                            ModifiedBy = @ModifiedBy, IsUpdated = 0
                                                         WHERE ItemTypeID = @ItemTypeID OR UPPER(TRIM(Name)) = UPPER(TRIM(@Name))";
                                    }
                                    else
                                    {
                                        satement = @"INSERT INTO ItemType

                                                        (ItemTypeID ,Name , CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                        VALUES(@ItemTypeID ,@Name ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,1)";
                                        list.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                                        list.Add(new SQLiteParameter("@CreatedBy", item.CreatedById));
                                    }
                                }

                                // These bindings serve both statements. @Name is stored trimmed,
                                // the same form the UPPER(TRIM(...)) lookups compare.
                                list.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                                list.Add(new SQLiteParameter("@Name", item.Name.Trim()));
                                list.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                list.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedById));
                                list.Add(new SQLiteParameter("@SyncId", item.SyncId));
                                SQLiteParameter[] parameters = list.ToArray();
                                cmd.CommandText = satement;
                                if (parameters == null || parameters.Length == 0)
                                {
                                    ret = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    // The shared command's parameters are cleared before each
                                    // item is bound.
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddRange(parameters);
                                    ret = cmd.ExecuteNonQuery();
                                }
                            }
                            // The commit comes only after every item is written, so any exception
                            // leaves the batch unapplied.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    var eMsg = ex.Message;
                    CommonMethods.LogError(eMsg, "ItemType.BulkInsert()");
                    ret = -1;
                }
                finally
                {
                    // Runs on success and failure alike, and it clears every pooled SQLite
                    // connection in the process.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return ret;
        }

        /// <summary>
        /// Produces a provisional number that becomes the SyncId of a new local item type: the
        /// highest ItemTypeID, plus the count of rows whose ItemTypeID is 0, plus one. For example,
        /// a max of 12 and three rows still at 0 give 16. Any exception returns 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int getLastID = Convert.ToInt32(DALSQLite.GetSaclar("select max(itemtypeid) from itemtype", null));
                int localZeroIds = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from itemtype where itemtypeid = 0", null));
                int newID = getLastID + localZeroIds + 1;
                return newID;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one locally edited item type. Returns the updated-row count, or for an insert the
        /// new row's id, which is also written to model.mItemTypeID; it returns -1 after a logged
        /// exception. The model is stamped with the logged-in user and the current time and marked
        /// IsUpdated = 1, so GetUnSyncItemTypes picks the row up for upload.
        /// </summary>
        public int InsertUpdateItemTypeSqlite(ItemTypeModel model)
        {
            int ret = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var transaction = conn.BeginTransaction())
                        {
                            model.IsUpdated = 1;
                            model.CreatedById = GetLoginParameter.UserId;
                            model.ModifiedById = GetLoginParameter.UserId;
                            model.CreatedOn = DateTime.Now;
                            model.ModifiedOn = DateTime.Now;
                            // A model with no local id is treated as new and gets a SyncId from
                            // GetNewID, which UpdateSyncResultSqlite later uses to match the
                            // server's reply to this row.
                            if (model.mItemTypeID == 0)
                            {
                                var newId = GetNewID();
                                model.SyncId = newId.ToString();
                            }
                            DataTable dt = new DataTable();
                            var existsSqlCmd = "";
                            // Existing items are found by local id; new ones are found by name,
                            // ignoring case and outer spaces.
                            if (model.mItemTypeID > 0)
                            {
                                existsSqlCmd = @"SELECT count(*) As IsExists From ItemType where mItemTypeID = @mItemTypeID ";
                            }
                            else
                            {
                                existsSqlCmd = @"SELECT count(*) As IsExists From ItemType where UPPER(TRIM(Name)) = UPPER(TRIM(@ItemTypeName))";
                            }
                            SQLiteCommand cmdd = new SQLiteCommand(existsSqlCmd, conn);
                            if (model.mItemTypeID > 0)
                            {
                                cmdd.Parameters.AddWithValue("@mItemTypeID", model.mItemTypeID);
                            }
                            else
                            {
                                cmdd.Parameters.AddWithValue("@ItemTypeName", model.Name);
                            }
                            new SQLiteDataAdapter(cmdd).Fill(dt);
                            // count(*) returns exactly one row, so Rows[0] is always present.
                            var idExists = Convert.ToInt32(dt.Rows[0]["IsExists"]);
                            cmd.Parameters.Clear();
                            if (idExists > 0)
                            {
                                cmd.CommandText = @"UPDATE ItemType 
                              SET Name = @Name, 
                                  ModifiedOn = @ModifiedOn, 
                                  ModifiedBy = @ModifiedBy, 
                                  IsUpdated = 1
                              WHERE mItemTypeID = @mItemTypeID";
                                cmd.Parameters.AddWithValue("@mItemTypeID", model.mItemTypeID);
                            }
                            else
                            {
                                // The INSERT and SELECT last_insert_rowid() share one command
                                // text, so ExecuteScalar returns the rowid of the row just
                                // inserted. The new row starts with IsUpdated = 1.
                                cmd.CommandText = @"INSERT INTO ItemType 
                              (ItemTypeID, Name, CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, SyncId, IsUpdated)
                              VALUES(@ItemTypeID, @Name, @CreatedOn, @ModifiedOn, @CreatedBy, @ModifiedBy, @SyncId, 1);

                                  SELECT last_insert_rowid();

                                ";
                                cmd.Parameters.AddWithValue("@ItemTypeID", model.ItemTypeID);
                            }
                            // Every parameter is bound on both paths, though the UPDATE text only
                            // refers to @Name, @ModifiedOn, @ModifiedBy and @mItemTypeID.
                            cmd.Parameters.AddWithValue("@Name", model.Name.Trim());
                            cmd.Parameters.AddWithValue("@CreatedOn", model.CreatedOn);
                            cmd.Parameters.AddWithValue("@ModifiedOn", model.ModifiedOn);
                            cmd.Parameters.AddWithValue("@CreatedBy", model.CreatedById);
                            cmd.Parameters.AddWithValue("@ModifiedBy", model.ModifiedById);
                            cmd.Parameters.AddWithValue("@SyncId", model.SyncId);
                            if (idExists > 0)
                            {
                                ret = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                // last_insert_rowid() comes back as a 64-bit integer, so it is
                                // unboxed as long before it is narrowed to int.
                                var newId = (long)cmd.ExecuteScalar();
                                model.mItemTypeID = (ret = Convert.ToInt32(newId));
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "ItemType.InsertUpdateItemTypeSqlite()");
                    ret = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes every ItemType row, synced or not.
        /// </summary>
        public int DeleteItemTypeToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery("DELETE FROM ItemType", parameters);
        }

        /// <summary>
        /// Returns a placeholder (Id 0, Value "ItemType") first, then every item type ordered by
        /// name regardless of case, each keyed by its local mItemTypeID. Exceptions are swallowed,
        /// leaving whatever had been added by then.
        /// </summary>
        public List<OptionSet> GetItemTypeOptionSetToSqlite()
        {
            List<OptionSet> optionSetList = new List<OptionSet>();
            OptionSet optionSetItem = new OptionSet();

            optionSetItem.Id = 0;
            optionSetItem.Value = "ItemType";
            optionSetList.Insert(0, optionSetItem);
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };

                DataTable dt = DALSQLite.GetDataTable("Select mItemTypeID, ItemTypeID,Name from ItemType order by upper(Name)", parameters);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet optionset = new OptionSet()
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mItemTypeID"].ToString()),
                        Value = dt.Rows[i]["Name"].ToString()
                    };

                    optionSetList.Add(optionset);
                }
            }
            catch (Exception ex)
            {
            }
            return optionSetList;
        }

        /// <summary>
        /// Finds the item type attached to an inspection item through that item's mitemtypeid
        /// column. When the item or its type is missing, or the query fails, the returned OptionSet
        /// keeps its default Id and Value.
        /// </summary>
        public OptionSet GetItemTypeOptionSet(int itemId)
        {
            OptionSet optionSetItem = new OptionSet();

            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[1];
                parameters[0] = new SQLiteParameter("@mitemid", itemId);
                DataTable dt = DALSQLite.GetDataTable("SELECT mItemTypeID,ItemTypeID, Name FROM ItemType where mItemTypeID = (select mitemtypeid from inspection_items where mitemid = @mitemid)", parameters);
                if (dt.Rows.Count > 0)
                {
                    optionSetItem.Id = Convert.ToInt32(dt.Rows[0]["mItemTypeID"].ToString());
                    optionSetItem.Value = dt.Rows[0]["Name"].ToString();
                }
            }
            catch (Exception ex)
            {
            }
            return optionSetItem;
        }

        /// <summary>
        /// Downloads item types from the server API, sending maxRecords (default 10) as maxrecords.
        /// A reply whose Success is false, or any exception, yields an object with an empty
        /// ItemTypes list.
        /// </summary>
        public ItemTypesListResponse GetItemTypesForMobile(int pageNumber = 1, int maxRecords = 10, int typeId = 0, DateTime? lastSynced = null,
            string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = "")
        {
            var itemTypesList = new ItemTypesListResponse()
            {
                ItemTypes = new List<ItemTypeModel>()
            };

            if (lastSynced is DateTime lastSyncedDateTime)
            {
                lastSynced = lastSyncedDateTime.AddDays(-1);
            }
            DataSet ds = new DataSet();
            try
            {
                var parameter = new Dictionary<string, object>
                {
                    { "maxrecords", maxRecords }
                };
                var apiResponse = DOSApi.Execute<ItemTypesListResponse>(CommonMethods.GET_ITEM_TYPES, Method.GET, "", parameter);
                if (apiResponse.Success)
                    itemTypesList = apiResponse;
            }
            catch (Exception ex)
            {
            }

            return itemTypesList;
        }

        /// <summary>
        /// Reports whether any row's name equals name, comparing case-insensitively by upper-casing
        /// both sides. Surrounding spaces are not trimmed here, and a null name throws before the
        /// query runs.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[1];
            parameters[0] = new SQLiteParameter("@Name", name.ToUpper());
            int count = Convert.ToInt32(DALSQLite.GetSaclar("SELECT count(*) FROM ItemType WHERE Upper(Name) = @Name", parameters));
            // Any count above zero maps to true, and zero maps to false.
            return Convert.ToBoolean(count);
        }

        /// <summary>
        /// Returns local item types with mItemTypeId &gt; 0, ordered by name regardless of case.
        /// When name is given, only names containing it are returned; the value is bound as a
        /// parameter and wrapped in % inside the SQL. Returns null on any exception.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                var query = "Select mItemTypeID,ItemTypeID, Name from ItemType where mItemTypeId > 0  order by upper(Name)";
                if (!string.IsNullOrEmpty(name))
                {
                    query = "Select mItemTypeID,ItemTypeID, Name from ItemType where mItemTypeId > 0 AND Name like '%' || @Name || '%'  order by upper(Name)";
                    parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }
                DataTable dt = DALSQLite.GetDataTable(query, parameters);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs exactly the same query and filter as GetList and also returns null on error.
        /// </summary>
        public DataTable GetITList(string name = "")
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                var query = "Select mItemTypeID,ItemTypeID, Name from ItemType where mItemTypeId > 0  order by upper(Name)";
                if (!string.IsNullOrEmpty(name))
                {
                    query = "Select mItemTypeID,ItemTypeID, Name from ItemType where mItemTypeId > 0 AND Name like '%' || @Name || '%'  order by upper(Name)";
                    parameters = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }
                DataTable dt = DALSQLite.GetDataTable(query, parameters);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Collects the rows waiting for upload: those without a server id (ItemTypeId = 0) and
        /// those edited locally (IsUpdated = 1), converted by CommonMethods.ToList. Returns an
        /// empty list when there are none or when the query fails; the failure is logged.
        /// </summary>
        public static List<ItemTypeRequestModel> GetUnSyncItemTypes()
        {
            List<ItemTypeRequestModel> list = new List<ItemTypeRequestModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable("Select * from ItemType Where ItemTypeId = 0 or IsUpdated = 1", parameters);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<ItemTypeRequestModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string ParameterValues = ex.Message;
                CommonMethods.LogError(ParameterValues, "ItemType.GetUnSyncItemTypes()");
            }
            return list;
        }

        /// <summary>
        /// Applies the server's sync replies and skips failed ones. Each success writes the server
        /// id and clears IsUpdated, but only on a row whose ItemTypeID is still 0 or already
        /// equals the returned server id.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int ret = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var transaction = conn.BeginTransaction())
                        {
                            // Failed results are skipped and their rows left unchanged, so
                            // GetUnSyncItemTypes selects them again next time.
                            foreach (var item in sycnResultlist)
                            {
                                if (item.ErrorOccured == false)
                                {
                                    List<SQLiteParameter> list = new List<SQLiteParameter>();

                                    // EntityId carries the server's id and SyncId identifies the
                                    // local row. Both are parsed as integers, and a value that
                                    // does not parse throws, rolling back every reply in the batch
                                    // and returning -1. For example, EntityId 42 and SyncId 16
                                    // turn the row with SyncID 16 and ItemTypeID 0 into ItemTypeID
                                    // 42 with IsUpdated 0.
                                    list.Add(new SQLiteParameter("@ID", Convert.ToInt32(item.EntityId)));
                                    list.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(item.SyncId)));

                                    SQLiteParameter[] parameters = list.ToArray();
                                    cmd.CommandText = @"
                                                                            Update
                                                                               ItemType
                                                                              Set IsUpdated = 0,
                                                                                ItemTypeID = @ID
                                                                             where SyncID = @SyncId and (ItemTypeID = 0 or ItemTypeID = @ID);";
                                    cmd.Parameters.Clear();
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        ret = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(parameters);
                                        ret = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // The method returns the affected-row count of the last successful
                            // reply, 0 when none succeeded, or -1 after an exception, which is not
                            // logged.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ret = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks up a local mItemTypeID by name, with no trimming or upper-casing applied, unlike
        /// the other lookups in this class. Returns 0 when no row matches, the column is NULL, or
        /// the query fails.
        /// </summary>
        public int GetItemTypeIdByName(string itemTypeName)
        {
            int itemTypeId = 0;

            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = @"
                                        SELECT mItemTypeID
                                        FROM ItemType
                                        WHERE Name = @Name";

                        cmd.Parameters.AddWithValue("@Name", itemTypeName);

                        // Execute the query and get the result
                        object result = cmd.ExecuteScalar();

                        if (result != null && result != DBNull.Value)
                        {
                            itemTypeId = Convert.ToInt32(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Handle unexpected exceptions
                    Console.WriteLine("Failed to retrieve ItemTypeID: " + ex.Message);
                }
            }

            return itemTypeId;
        }

        /// <summary>
        /// Uploads pending item types as JSON of the form {"ItemTypes":[...]} by POST. Each failed
        /// result is stored through SyncResult.Save, and the whole reply is then passed to
        /// UpdateSyncResultSqlite, which applies only the successful ones. Returns 0 once that has
        /// run, whatever number of rows it updated, or -1 after a logged exception.
        /// </summary>
        public int Sync(List<ItemTypeRequestModel> list)
        {
            int ret = 0;
            try
            {
                Dictionary<string, List<ItemTypeRequestModel>> objItemType = new Dictionary<string, List<ItemTypeRequestModel>>();
                objItemType.Add("ItemTypes", list);
                string values = JsonConvert.SerializeObject(objItemType);
                var response = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_ITEM_TYPES, Method.POST, values);
                foreach (var syncResult in response)
                {
                    if (syncResult.ErrorOccured)
                        syncResult.Save();
                }
                UpdateSyncResultSqlite(response);

            }
            catch (Exception ex)
            {
                string ParameterValues = ex.Message;
                CommonMethods.LogError(ParameterValues, "ItemType.Sync()");
                ret = -1;
            }
            return ret;
        }
    }
}
