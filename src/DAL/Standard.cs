/*
 * Keeps the local SQLite Standard table in step with the server using two keys per row:
 * mStandardID, taken from last_insert_rowid when a row is created here, and StandardID, which
 * stays 0 until a sync result writes the server's EntityId into it. Server downloads go through
 * BulkInsertUpdateStandardSqlite, and screen edits go through InsertUpdateStandardSqlite, which
 * sets IsUpdated on changes. GetUnSyncStandards collects rows with StandardID 0 or IsUpdated 1,
 * Sync posts them, and UpdateSyncResultSqlite writes the returned ids back into matching rows by
 * SyncId. The methods share no fields; each opens its own connection or goes through DALSQLite.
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
using static IxsaVo.Common.CommonMethods;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no state, so instances are interchangeable and each call stands on its own; the write
    /// methods open a connection, run one transaction and clear all SQLite pools when they finish.
    /// </summary>
    public class Standard
    {
        /// <summary>
        /// Writes a batch of server records in one transaction and returns the row count of the
        /// last statement run, 0 for an empty list, or -1 after any exception. On -1 the error is
        /// logged and nothing is committed, because the transaction is disposed without Commit.
        /// </summary>
        public int BulkInsertUpdateStandardSqlite(List<StandardModel> standardlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction objTrans = conn.BeginTransaction())
                        {
                            // Matches on StandardID, or on name after trimming and upper-casing both
                            // sides, so " abc" and "ABC" count as the same standard, together with
                            // the ItemtypeID and Standardtypeid values exactly as received.
                            string isroleExistsqry = @"SELECT count(*) As IsExists From Standard where StandardID = @StandardID OR (UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) 
                                                    AND ItemtypeID = @ItemtypeID AND Standardtypeid = @Standardtypeid)";
                            string strQry = null;
                            foreach (IxsaVo.Model.StandardModel model in standardlist)
                            {
                                List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                                DataTable dt = new DataTable();
                                SQLiteCommand cmdIsStanardtypeExists = new SQLiteCommand(isroleExistsqry, conn);
                                // A record without a SyncId takes its StandardID as text, so
                                // StandardID 17 gives SyncId "17".
                                if (string.IsNullOrEmpty(model.SyncId))
                                {
                                    model.SyncId = model.StandardID.ToString();
                                }
                                cmdIsStanardtypeExists.Parameters.AddWithValue("@Name", model.Name);
                                cmdIsStanardtypeExists.Parameters.AddWithValue("@Standardtypeid", model.Standardtypeid);
                                cmdIsStanardtypeExists.Parameters.AddWithValue("@ItemtypeID", model.ItemtypeID);
                                cmdIsStanardtypeExists.Parameters.AddWithValue("@StandardID", model.StandardID);

                                new SQLiteDataAdapter(cmdIsStanardtypeExists).Fill(dt);

                                var standardtyperecords = 0;
                                var standardrecords = 0;

                                // The local m-keys are looked up only for positive ids and stay 0
                                // otherwise. standardrecords holds the item type value and feeds
                                // @mItemtypeID, while standardtyperecords feeds @mStandardtypeid.
                                if (model.ItemtypeID > 0)
                                {
                                    standardrecords = CommonDAL.GetmItemTypeIdByItemTypeId((int)model.ItemtypeID);
                                }

                                if (model.Standardtypeid > 0)
                                {
                                    standardtyperecords = CommonDAL.GetmStandardTypeIDByStandardTypeID((int)model.Standardtypeid);
                                }

                                // A count(*) query always returns exactly one row, so this branch
                                // always runs and strQry is always set before it is used.
                                if (dt.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        // The update targets the rows the check found, which take
                                        // the incoming StandardID, and it leaves the
                                        // mStandardtypeid, mItemtypeID, CreatedOn and CreatedBy
                                        // columns as they are.
                                        strQry = @" Update
                                                            " + NameValues.StandardTable + @"
                                                               SET
                                                              StandardID = @StandardID, Standardtypeid = @Standardtypeid , Name = @Name ,
                                                              ItemtypeID = @ItemtypeID , ModifiedOn = @ModifiedOn ,
                                                              ModifiedBy = @ModifiedBy, SyncId = @SyncId
                                                            WHERE  StandardID  = @StandardID OR (UPPER(TRIM(Name)) = UPPER(TRIM(@Name))
                                                            AND ItemtypeID = @ItemtypeID AND Standardtypeid = @Standardtypeid)";
                                    }
                                    else
                                    {
                                        strQry = @"INSERT INTO [" + NameValues.StandardTable + @"]
                                                                        ([StandardID]  ,[Standardtypeid],[mStandardtypeid]   ,[Name]  ,[ItemtypeID] ,[mItemtypeID]  ,[CreatedOn]  ,[ModifiedOn]  ,[CreatedBy]
                                                                        ,[ModifiedBy]  ,[SyncId])
                                                            VALUES(@StandardID ,@Standardtypeid,@mStandardtypeid  ,@Name  ,@ItemtypeID ,@mItemtypeID  ,@CreatedOn   ,@ModifiedOn   ,@CreatedBy
                                                                        ,@ModifiedBy  ,@SyncId)";
                                        // Creation stamps are bound only for inserts, so an update
                                        // keeps the stored creation values.
                                        paramList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        paramList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    }
                                }

                                paramList.Add(new SQLiteParameter("@StandardID", model.StandardID));
                                paramList.Add(new SQLiteParameter("@Standardtypeid", model.Standardtypeid));
                                paramList.Add(new SQLiteParameter("@mStandardtypeid", standardtyperecords));
                                // Name is stored trimmed. A null Name throws here, which sends the
                                // whole batch to the catch block, returning -1 and committing
                                // nothing.
                                paramList.Add(new SQLiteParameter("@Name", model.Name.Trim()));
                                paramList.Add(new SQLiteParameter("@ItemtypeID", (int?)model.ItemtypeID));
                                paramList.Add(new SQLiteParameter("@mItemtypeID", (int?)standardrecords));
                                paramList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                paramList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                paramList.Add(new SQLiteParameter("@SyncId", model.SyncId));

                                SQLiteParameter[] param = paramList.ToArray();
                                cmd.CommandText = strQry;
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
                            // One commit after the loop makes the batch all-or-nothing.
                            objTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "Standard.BulkInsert()");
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
        /// Builds a fresh SyncId from the largest StandardID plus the number of rows still at
        /// StandardID 0, plus one. For example, a max of 40 with three pending rows gives 44, and
        /// after that row is added as pending the next call gives 45. Any exception yields 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                var mStandardId = Convert.ToInt32(DALSQLite.GetSaclar("select max(standardid) from standard", null));
                var count = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from standard where standardid = 0", null));
                return mStandardId + count + 1;
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// Saves one record from the screen. When mStandardID is positive it matches on that;
        /// otherwise it matches on name together with the local item type and standard type keys.
        /// An insert returns the new mStandardID and also stores it on the model, an update returns
        /// the affected row count, and any exception returns -1 without logging.
        /// </summary>
        public int InsertUpdateStandardSqlite(StandardModel model)
        {
            int result = 0;
            string isroleExistsqry = "";
            if (model != null && model.mStandardID > 0)
            {
                isroleExistsqry = @"SELECT count(*) As IsExists From Standard where mStandardID = @mStandardID";
            }
            else
            {
                isroleExistsqry = @"SELECT count(*) As IsExists From Standard where UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) AND mItemtypeID = @mItemtypeID AND mStandardtypeid = @mStandardtypeid";
            }
            // Only a brand-new record with no SyncId gets one from GetNewID, so re-saving a record
            // keeps the SyncId it already has.
            if (model.mStandardID == 0 && string.IsNullOrWhiteSpace(model.SyncId))
            {
                model.SyncId = GetNewID().ToString();
            }
            // Both creation and modification stamps are set to the current user and time, but on
            // the update path only the modification pair reaches the table.
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    bool isInsertMode = false;
                    // Turns the local standard type key into the server key. A missing
                    // mStandardtypeid is looked up as 0, and a result of 0 leaves the model's
                    // Standardtypeid as it was.
                    var standardtypeId = CommonDAL.GetStandardTypeIDByPK(model.mStandardtypeid ?? 0);
                    if (standardtypeId > 0)
                    {
                        model.Standardtypeid = standardtypeId;
                    }

                    // itmtypeid stays 0 when no positive mItemtypeID is given, and that 0 is what
                    // gets stored as ItemtypeID. GetUnSyncStandards later fills zero server keys
                    // in again before sending.
                    var itmtypeid = 0;
                    if (model.mItemtypeID != null && model.mItemtypeID.Value > 0)
                    {
                        itmtypeid = CommonDAL.GetItemTypeIdByPK(model.mItemtypeID.Value);
                        model.ItemtypeID = itmtypeid;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction objTrans = conn.BeginTransaction())
                        {
                            string strQry = null;
                            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();
                            SQLiteCommand cmdIsrol = new SQLiteCommand(isroleExistsqry, conn);
                            if (model != null && model.mStandardID > 0)
                            {
                                cmdIsrol.Parameters.AddWithValue("@mStandardID", model.mStandardID);
                            }
                            else
                            {
                                cmdIsrol.Parameters.AddWithValue("@Name", model.Name);
                                cmdIsrol.Parameters.AddWithValue("@mItemtypeID", model.mItemtypeID);
                                cmdIsrol.Parameters.AddWithValue("@mStandardtypeid", model.mStandardtypeid);
                            }

                            new SQLiteDataAdapter(cmdIsrol).Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // IsUpdated = 1 flags an edited row so GetUnSyncStandards
                                    // selects it even after it already has a StandardID.
                                    strQry = @" Update
                                                            " + NameValues.StandardTable + @"
                                                               SET
                                                              Standardtypeid = @Standardtypeid,mStandardtypeid = @mStandardtypeid  , Name = @Name ,
                                                              ItemtypeID = @ItemtypeID,mItemtypeID = @mItemtypeID , ModifiedOn = @ModifiedOn ,
                                                              ModifiedBy = @ModifiedBy, IsUpdated = 1
                                                            WHERE  mStandardId  = @mStandardId OR (@mStandardId = 0 AND UPPER(TRIM(Name)) = UPPER(TRIM(@Name))
                                                            AND mItemtypeID = @mItemtypeID AND mStandardtypeid = @mStandardtypeid)";
                                    paramList.Add(new SQLiteParameter("@mStandardId", model.mStandardID));

                                }
                                else
                                {
                                    isInsertMode = true;
                                    // The trailing SELECT last_insert_rowid() lets ExecuteScalar
                                    // return the new row's id from the same command as the insert.
                                    strQry = @"INSERT INTO [" + NameValues.StandardTable + @"]
                                                                        ([StandardID]  ,[Standardtypeid],[mStandardtypeid]  ,[Name]  ,[ItemtypeID],[mItemtypeID]  ,[CreatedOn]  ,[ModifiedOn]  ,[CreatedBy]
                                                                        ,[ModifiedBy]  ,[SyncId])
                                                            VALUES(@StandardID ,@Standardtypeid,@mStandardtypeid  ,@Name  ,@ItemtypeID,@mItemtypeID   ,@CreatedOn   ,@ModifiedOn   ,@CreatedBy
                                                                        ,@ModifiedBy  ,@SyncId);

                                                                          SELECT last_insert_rowid();
                                                                                                ";
                                    paramList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    paramList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    // StandardID is written as the model carries it; a row stored
                                    // with 0 stays pending until UpdateSyncResultSqlite replaces
                                    // that value.
                                    paramList.Add(new SQLiteParameter("@StandardID", model.StandardID));
                                }
                            }

                            // The server keys are bound from the lookups above rather than from
                            // the model, so a failed lookup stores 0 even when the model held
                            // another value.
                            paramList.Add(new SQLiteParameter("@Standardtypeid", standardtypeId));
                            paramList.Add(new SQLiteParameter("@mStandardtypeid", model.mStandardtypeid));
                            paramList.Add(new SQLiteParameter("@Name", model.Name));
                            paramList.Add(new SQLiteParameter("@ItemtypeID", itmtypeid));
                            paramList.Add(new SQLiteParameter("@mItemtypeID", model.mItemtypeID));
                            paramList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            paramList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            paramList.Add(new SQLiteParameter("@SyncId", model.SyncId));

                            SQLiteParameter[] param = paramList.ToArray();
                            cmd.CommandText = strQry;
                            if (param == null || param.Length == 0)
                            {
                                result = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                if (isInsertMode)
                                {
                                    cmd.Parameters.AddRange(param);
                                    // ExecuteScalar hands back the 64-bit value of
                                    // last_insert_rowid, which is narrowed to int for the result
                                    // and for model.mStandardID.
                                    var newId = (Int64)cmd.ExecuteScalar();
                                    model.mStandardID = result = Convert.ToInt32(newId);
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            objTrans.Commit();
                        }
                    }
                }
                catch (Exception)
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
        /// Returns true when a row with the same trimmed, case-insensitive name exists for the
        /// given standard type key in mStandardTypeId. The name must not be null, because ToUpper
        /// is called on it before the query runs.
        /// </summary>
        public bool IsExists(string name, int mstandardtypeid)
        {
            SQLiteParameter[] param = new SQLiteParameter[]{
                new SQLiteParameter("@Name", name.ToUpper()),
                new SQLiteParameter("@mStandardId", mstandardtypeid)
            };
            object objCount = DALSQLite.GetSaclar("SELECT count(*) FROM [" + NameValues.StandardTable + "] WHERE Upper(TRIM(Name)) = Upper(TRIM(@Name)) AND mStandardTypeId = @mStandardId", param);
            if (objCount != null) return Convert.ToBoolean(Convert.ToInt32(objCount));
            else return false;
        }

        /// <summary>
        /// Removes every row in the table, synced or not.
        /// </summary>
        public int DeleteStandardToSqlite()
        {
            SQLiteParameter[] param = new SQLiteParameter[] {};
            return DALSQLite.ExecNonQuery("DELETE FROM " + NameValues.StandardTable, param);
        }

        /// <summary>
        /// Matches on StandardID, so passing 0 removes every row that has not yet received an id
        /// from the server.
        /// </summary>
        public int DeleteStandardToSqlite(int id)
        {
            SQLiteParameter[] param = new SQLiteParameter[]
            {
                new SQLiteParameter("@StandardID", id),
            };
            return DALSQLite.ExecNonQuery("DELETE FROM " + NameValues.StandardTable + " WHERE StandardID = @StandardID", param);
        }
        /// <summary>
        /// Compares names ignoring case and every space character, so "Rev 04" matches "rev04".
        /// Returns the StandardId of the first match, or 0 when nothing matches or an error is
        /// swallowed.
        /// </summary>
        public int GetStandardId(string name)
        {
            int result = 0;
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@name", name) };
                DataTable dt = DALSQLite.GetDataTable("Select StandardId from " + NameValues.StandardTable + " Where  REPLACE(LOWER(name), ' ', '') = REPLACE(LOWER(@name), ' ', '')", param);
                if (dt.Rows.Count > 0)
                {
                    result = Convert.ToInt32(dt.Rows[0]["StandardId"].ToString());
                }
            }
            catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// Lists the saved standards for one local item type as Id/Value choices, ordered by
        /// upper-cased name, and skips rows whose mStandardId is 0 or lower. An exception returns
        /// whatever had been collected so far.
        /// </summary>
        public List<OptionSet> GetStandardOptionSetByItemTypeToSqlite(int mitemtypeId)
        {
            List<OptionSet> list = new List<OptionSet>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mitemtypeId", mitemtypeId) };
                DataTable dt = DALSQLite.GetDataTable("Select mStandardId,name from " + NameValues.StandardTable + " where mItemtypeId = @mitemtypeId and mStandardId > 0 Order by upper(name)", param);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet op = new OptionSet { Id = Convert.ToInt32(dt.Rows[i]["mStandardId"].ToString()), Value = dt.Rows[i]["name"].ToString() };
                    list.Add(op);
                }

                // A fixed default entry with Id 0 is placed first whenever the list is empty or no
                // name starts, ignoring case, with that entry's prefix, so the choice list is
                // never empty.
                if (!(list.Count > 0))
                {
                    OptionSet op = new OptionSet { Id = 0, Value = "Drops Reliable Securing Rev 04" };
                    list.Insert(0, op);
                }
                else
                {
                    bool isfound = list.Count(x => x.Value.ToLower().StartsWith("drops reliable securing")) > 0 ? true : false;
                    if (!isfound)
                    {
                        OptionSet op = new OptionSet { Id = 0, Value = "Drops Reliable Securing Rev 04" };
                        list.Insert(0, op);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return list;
        }

        /// <summary>
        /// Fetches the server list of standards and sends only maxrecords as a request value. The
        /// returned object always has a non-null Standards list: it is empty when the call fails or
        /// reports no success.
        /// </summary>
        public StandardsListResponse GetStandards(int pageNumber = 1, int maxRecords = 10, int standardId = 0, DateTime? lastSyned = default(DateTime?), string orderBy = "CreatedOn", string sortMethod = "DESC")
        {
            StandardsListResponse result = new StandardsListResponse { Standards = new List<StandardModel>() };
            if (lastSyned != null)
            {
                lastSyned = lastSyned.Value.AddDays(-1);
            }
            DataSet ds = new DataSet();
            try
            {
                Dictionary<string, object> p = new Dictionary<string, object>();
                p.Add("maxrecords", maxRecords);
                var rsp = DOSApi.Execute<StandardsListResponse>(CommonMethods.GET_STANDARDS, Method.GET, "", p);
                if (rsp.Success)
                {
                    result = rsp;
                }
            }
            catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// Builds the grid source for the standards screen. The comma joins act as inner joins, so
        /// a standard whose standard type (matched on the server id) or item type (matched on the
        /// local id) is not found drops out, as do standard types whose mStandardID is not
        /// positive.
        /// </summary>
        public DataTable GetStandardsList(string searchKeyword = "")
        {
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { };
                string qry = @"select s.mStandardID,s.StandardID, s.Name as Standard, it.Name as ItemType, st.StandardName as StandardType, st.CurrentInspection";
                qry = qry + " from standard s, itemtype it, standardtype st";
                qry = qry + " where st.standardid = s.standardtypeid and it.mItemTypeID = s.mItemtypeID and st.mStandardID > 0";

                // The keyword is wrapped in % signs so it matches anywhere in the standard, item
                // type or standard type name. An empty keyword leaves the query unfiltered.
                if (!string.IsNullOrEmpty(searchKeyword))
                {
                    param = new SQLiteParameter[] { new SQLiteParameter("@searchKeyword", "%" + searchKeyword + "%") };
                    qry = qry + " and (s.Name like @searchKeyword or it.Name like @searchKeyword or st.StandardName like @searchKeyword)";
                }

                DataTable dt = DALSQLite.GetDataTable(qry, param);

                return dt;
            }
            catch (Exception ex)
            {
                // After the message is shown the method returns null, so callers must check for
                // null before binding.
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Name is compared with a plain = here, so case and surrounding spaces must match exactly.
        /// When no row matches, Rows[0] throws, a message box appears and an empty StandardModel is
        /// returned.
        /// </summary>
        public StandardModel GetStandardModel(string name, int mStandardId)
        {
            StandardModel model = new StandardModel();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@name", name), new SQLiteParameter("@mStandardId", mStandardId) };
                string query = "select * from standard where name = @name and mStandardID = @mStandardId";
                DataTable dt = DALSQLite.GetDataTable(query, param);
                model = GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Loads by local key alone. A missing row shows the exception text and returns an empty
        /// StandardModel rather than null.
        /// </summary>
        public StandardModel GetStandardModelbymStandardId(int mStandardId)
        {
            StandardModel model = new StandardModel();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mStandardId", mStandardId) };
                string query = "select * from standard where mStandardID = @mStandardId";
                DataTable dt = DALSQLite.GetDataTable(query, param);
                model = GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Treats id as the local mstandardid, not the server StandardID, and behaves like the
        /// lookup above when no row matches.
        /// </summary>
        public StandardModel GetStandardModel(int id)
        {
            StandardModel model = new StandardModel();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mstandardid", id) };
                string query = "select * from standard where mstandardid = @mstandardid";
                DataTable dt = DALSQLite.GetDataTable(query, param);
                model = GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
            return model;
        }

        /// <summary>
        /// Collects rows never sent (StandardId 0) or edited since the last send (IsUpdated 1),
        /// mapped into request models. Errors are logged and the list gathered so far is returned,
        /// which may be empty.
        /// </summary>
        public static List<StandardRequestModel> GetUnSyncStandards()
        {
            List<StandardRequestModel> list = new List<StandardRequestModel>();
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable("Select * from " + NameValues.StandardTable + " Where StandardId = 0 or IsUpdated = 1", param);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<StandardRequestModel>(dt);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // The request carries server keys, so any server key still at 0 is
                            // resolved from the stored local key. A lookup that also fails leaves
                            // the key at 0.
                            if (item.mStandardtypeid > 0 && item.Standardtypeid == 0)
                            {
                                item.Standardtypeid = CommonDAL.GetStandardTypeIDByPK(item.mStandardtypeid.Value);
                            }

                            if (item.mItemtypeID > 0 && item.ItemtypeID == 0)
                            {
                                item.ItemtypeID = CommonDAL.GetItemTypeIdByPK(item.mItemtypeID.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string t = ex.Message;
                CommonMethods.LogError(t, "Standard.GetUnSyncStandards()");
            }
            return list;
        }

        /// <summary>
        /// Applies the server's sync answers in one transaction and returns the row count of the
        /// last update run, 0 when no result succeeded, or -1 after any exception, in which case
        /// nothing is committed.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction objTrans = conn.BeginTransaction())
                        {
                            foreach (SyncResult res in sycnResultlist)
                            {
                                // Failed results are skipped, so their rows keep StandardId 0 or
                                // IsUpdated 1 and are sent again next time.
                                if (!res.ErrorOccured)
                                {
                                    List<SQLiteParameter> prms = new List<SQLiteParameter>();
                                    // Every id is converted to int, so a non-numeric EntityId or
                                    // SyncId throws and the whole batch is rolled back.
                                    prms.Add(new SQLiteParameter("@ID", Convert.ToInt32(res.EntityId)));
                                    prms.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(res.SyncId)));
                                    prms.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(res.LocalFKId)));
                                    prms.Add(new SQLiteParameter("@LocalFKId1", Convert.ToInt32(res.LocalFKId1)));
                                    SQLiteParameter[] param = prms.ToArray();
                                    // Only rows with the matching SyncID that are still at
                                    // StandardId 0 or already hold the returned id are changed.
                                    // The server keys written come from Sync's LocalFKId and
                                    // LocalFKId1.
                                    cmd.CommandText = @"
                                                                            Update
                                                                               " + NameValues.StandardTable + @"
                                                                              Set IsUpdated = 0,
                                                                                StandardId = @ID,
                                                                                ItemtypeID = @LocalFKId,
                                                                                Standardtypeid = @LocalFKId1
                                                                             where SyncID = @SyncId and (StandardId = 0 or StandardId = @ID);";

                                    if (param == null || param.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                };
                            }
                            objTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "Standard.UpdateSyncResultSqlite()");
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
        /// Posts the pending records, matches each result back to the sent record by SyncId, and
        /// hands the results to UpdateSyncResultSqlite. Returns 0 on success, and -1 when that
        /// update fails or an exception reaches this method's catch, such as a null response.
        /// </summary>
        public int Sync(List<StandardRequestModel> list)
        {
            int result = 0;
            try
            {
                Dictionary<string, List<StandardRequestModel>> dic = new Dictionary<string, List<StandardRequestModel>>();
                // The server expects the records under the SearchStandardList key of a JSON
                // object.
                dic.Add("SearchStandardList", list);
                string json = JsonConvert.SerializeObject(dic);
                List<SyncResult> myDeserializedObjList = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_STANDARDS, Method.POST, json, null);
                foreach (var item in myDeserializedObjList)
                {
                    if (item.ErrorOccured)
                    {
                        // Results with errors are passed to their own Save method and are not
                        // matched back to a sent record.
                        item.Save();
                    }
                    else
                    {
                        //get the clientside id for local id generation
                        StandardRequestModel model = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();
                        // The item type key is taken from the local mItemtypeID when it is
                        // present, falling back to ItemtypeID. If no sent record matches the
                        // SyncId, model is null, the fallback test throws, and no results are
                        // written at all.
                        if (model != null && model.mItemtypeID != null)
                        {
                            item.LocalFKId = CommonDAL.GetItemTypeIdByPK(model.mItemtypeID.Value);
                        }
                        else if (model.ItemtypeID != null && model.ItemtypeID > 0)
                        {
                            item.LocalFKId = model.ItemtypeID.Value;
                        }

                        // The standard type key follows the same order, local mStandardtypeid
                        // first and Standardtypeid as the fallback.
                        if (model != null && model.mStandardtypeid != null)
                        {
                            item.LocalFKId1 = CommonDAL.GetStandardTypeIDByPK(model.mStandardtypeid.Value);
                        }
                        else if (model.Standardtypeid != null && model.Standardtypeid > 0)
                        {
                            item.LocalFKId1 = model.Standardtypeid.Value;
                        }
                    }
                }
                // Successful results are written back only after every result has been processed,
                // so any exception in the loop leaves the local table unchanged.
                if (UpdateSyncResultSqlite(myDeserializedObjList) < 0)
                {
                    result = -1;
                }
            }
            catch (Exception ex)
            {
                string t = ex.Message;
                CommonMethods.LogError(t, "Standard.Sync()");
                result = -1;
            }
            return result;
        }
    }
}
