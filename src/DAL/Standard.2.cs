/*
 * Keeps a local SQLite table of standards in step with a remote service. Each row carries local
 * keys (mStandardID, mItemtypeID, mStandardtypeid) beside server keys (StandardID, ItemtypeID,
 * Standardtypeid), and CommonDAL translates between the two. Server data comes in through
 * BulkInsertUpdateStandardSqlite, while local edits go through InsertUpdateStandardSqlite, which
 * sets IsUpdated to mark them for upload. Rows whose StandardId is still 0 or whose IsUpdated is 1
 * are gathered by GetUnSyncStandards and posted by Sync. UpdateSyncResultSqlite then writes the
 * returned server ids back and clears the flag; the remaining methods read rows for lists,
 * dropdowns and detail views, or delete them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

using IxsaVo;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using IxsaVo.Model;
using System.Net.Http;
using System.Net.Http.Headers;
using IxsaVo.Configuration;
using IxsaVo.Common;
using System.Windows.Forms;
using IxsaVo.RequestModel;
using RestSharp;
using System.Security.Cryptography;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Has no fields; each method opens its own connection or goes through the DALSQLite helpers,
    /// so an instance keeps no state between calls.
    /// </summary>
    public class Standard
    {

        /// <summary>
        /// Insert or Update Standard To SQLite.
        /// </summary>
        public Int32 BulkInsertUpdateStandardSqlite(List<StandardModel> standardlist)
        {
            // Upserts rows that arrive with server keys, all inside one transaction. Returns the
            // affected-row count of the last statement only, 0 for an empty list, or -1 after a
            // logged failure. On failure the transaction is disposed without Commit, so none of
            // the batch is kept.
            Int32 count = 0;

            using (SQLiteConnection sa_conn = Connections.GetSqliteConnection())
            {
                try
                {


                    using (SQLiteCommand _sqliteCommand = new SQLiteCommand(sa_conn))
                    {
                        using (SQLiteTransaction _sqliteTransaction = sa_conn.BeginTransaction())
                        {
                            // Matching trims the name and ignores its case, so "  Grade A" and
                            // "grade a" with the same item type and standard type count as the
                            // same row.
                            string CheckExistingQry = "SELECT count(*) As IsExists From Standard where UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) " +
                                                       "AND ItemtypeID = @ItemtypeID AND Standardtypeid = @Standardtypeid";

                            String InsertUpdateFromQuery = null;
                            foreach (var e in standardlist)
                            {
                                List<SQLiteParameter> sqliteparam = new List<SQLiteParameter>();

                                var ExistCheckingTable = new DataTable();
                                var ExistCheckingCommand = new SQLiteCommand(CheckExistingQry, sa_conn);
                                {
                                    // A blank SyncId falls back to the server id as text, so every
                                    // stored row gets a SyncId; for example, StandardID 17 gives
                                    // "17".
                                    if (string.IsNullOrEmpty(e.SyncId))
                                    {
                                        e.SyncId = e.StandardID.ToString();
                                    }

                                    ExistCheckingCommand.Parameters.AddWithValue("@Name", e.Name);
                                    ExistCheckingCommand.Parameters.AddWithValue("@Standardtypeid", e.Standardtypeid);
                                    ExistCheckingCommand.Parameters.AddWithValue("@ItemtypeID", e.ItemtypeID);
                                    // count(*) always yields one row, so the IsExists value alone
                                    // decides between update and insert.
                                    new SQLiteDataAdapter(ExistCheckingCommand).Fill(ExistCheckingTable);

                                    // The local keys stay 0 when the matching server key is null
                                    // or not positive, and 0 is then what gets stored in
                                    // mItemtypeID and mStandardtypeid.
                                    var iTemTypemITemTypeId = 0;
                                    var iTemTypemStandardTypeID = 0;
                                    if (e.ItemtypeID != null && e.ItemtypeID > 0)
                                    {
                                        iTemTypemITemTypeId = CommonDAL.GetmItemTypeIdByItemTypeId((int)e.ItemtypeID);
                                    }
                                    if (e.Standardtypeid != null && e.Standardtypeid > 0)
                                    {
                                        iTemTypemStandardTypeID = CommonDAL.GetmStandardTypeIDByStandardTypeID((int)e.Standardtypeid);
                                    }
                                    if (ExistCheckingTable.Rows.Count > 0)
                                    {
                                        if (Convert.ToInt32(ExistCheckingTable.Rows[0]["IsExists"]) > 0)
                                        {
                                            // The update finds the row by server StandardID and
                                            // leaves CreatedOn and CreatedBy as they are stored.
                                            InsertUpdateFromQuery = @" Update
                                                            Standard
                                                               SET
                                                              Standardtypeid = @Standardtypeid , Name = @Name ,
                                                              ItemtypeID = @ItemtypeID , ModifiedOn = @ModifiedOn ,
                                                              ModifiedBy = @ModifiedBy, SyncId = @SyncId
                                                            WHERE  StandardID  = @StandardID";


                                        }
                                        else
                                        {
                                            InsertUpdateFromQuery = @"INSERT INTO [Standard]
                                                                        ([StandardID]  ,[Standardtypeid],[mStandardtypeid]   ,[Name]  ,[ItemtypeID] ,[mItemtypeID]  ,[CreatedOn]  ,[ModifiedOn]  ,[CreatedBy]
                                                                        ,[ModifiedBy]  ,[SyncId])
                                                            VALUES(@StandardID ,@Standardtypeid,@mStandardtypeid  ,@Name  ,@ItemtypeID ,@mItemtypeID  ,@CreatedOn   ,@ModifiedOn   ,@CreatedBy
                                                                        ,@ModifiedBy  ,@SyncId)";
                                            // Creation stamps are bound only on the insert path,
                                            // because the update statement never writes them.
                                            sqliteparam.Add(new SQLiteParameter("@CreatedOn", e.CreatedOn));
                                            sqliteparam.Add(new SQLiteParameter("@CreatedBy", e.CreatedById));
                                        }



                                    }

                                    sqliteparam.Add(new SQLiteParameter("@StandardID", e.StandardID));
                                    sqliteparam.Add(new SQLiteParameter("@Standardtypeid", e.Standardtypeid));
                                    sqliteparam.Add(new SQLiteParameter("@mStandardtypeid", iTemTypemStandardTypeID));
                                    // The name is stored trimmed; a null Name throws here, and the
                                    // whole batch ends with -1.
                                    sqliteparam.Add(new SQLiteParameter("@Name", e.Name.Trim()));
                                    sqliteparam.Add(new SQLiteParameter("@ItemtypeID", e.ItemtypeID));
                                    sqliteparam.Add(new SQLiteParameter("@mItemtypeID", iTemTypemITemTypeId));
                                    sqliteparam.Add(new SQLiteParameter("@ModifiedOn", e.ModifiedOn));
                                    sqliteparam.Add(new SQLiteParameter("@ModifiedBy", e.ModifiedById));
                                    sqliteparam.Add(new SQLiteParameter("@SyncId", e.SyncId));
                                    SQLiteParameter[] param = sqliteparam.ToArray();
                                    // One command object is reused for every item, and only its
                                    // text and parameters change per row.
                                    _sqliteCommand.CommandText = InsertUpdateFromQuery;

                                    if (param == null || param.Length == 0)
                                    {
                                        count = _sqliteCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        _sqliteCommand.Parameters.AddRange(param);
                                        count = _sqliteCommand.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commit runs once after the loop, so the batch is kept only when
                            // every row succeeded.
                            _sqliteTransaction.Commit();
                        }
                    }
                }
                catch (System.Exception excp)
                {
                    CommonMethods.LogError(excp.Message, "Standard.BulkInsert()", false);
                    count = -1;
                }

                finally
                {
                    // Runs whether or not the batch succeeded, and closes the pooled SQLite
                    // connections.
                    SQLiteConnection.ClearAllPools();


                }
            }
            return count;
        }

        /// <summary>
        /// Produces a provisional numeric sync id for a row created locally: the largest server
        /// StandardID, plus the number of rows still at StandardID 0, plus one. For example, a max
        /// of 40 with 3 unsynced rows gives 44, and if the new row is stored with StandardID 0, the
        /// next call gives 45. Any exception, including a failed conversion of either query result,
        /// yields 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                var MaxVal = Convert.ToInt32(DALSQLite.GetSaclar("select max(standardid) from standard"));
                var ZeroCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from standard where standardid = 0"));

                return MaxVal + ZeroCount + 1;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one record edited locally. Returns the new row's rowid for an insert (also written
        /// to model.mStandardID), the affected-row count for an update, or -1 for any exception,
        /// which is not logged.
        /// </summary>
        public int InsertUpdateStandardSqlite(StandardModel model)
        {
            Int32 count = 0;

            string CheckExistingQry = "";
            // A positive local key finds the row directly; without one, the row is matched by
            // trimmed, case-insensitive name plus the local item type and standard type keys.
            if (model != null && model.mStandardID > 0)
            {
                CheckExistingQry = "SELECT count(*) As IsExists From Standard where mStandardID = @mStandardID";
            }
            else
            {
                CheckExistingQry = "SELECT count(*) As IsExists From Standard where UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) AND mItemtypeID = @mItemtypeID AND mStandardtypeid = @mStandardtypeid";
            }
            // Only new records without a SyncId get one from GetNewID, so a sync id already held
            // is kept when a record is saved again.
            if (model.mStandardID == 0 && string.IsNullOrWhiteSpace(model.SyncId))
            {
                model.SyncId = GetNewID().ToString();
            }
            // Both the creation and the modification stamps are set to the current login user and
            // local time, but the update statement writes only the modification pair.
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (SQLiteConnection sa_conn = Connections.GetSqliteConnection())
            {
                try
                {
                    bool isInserted = false;
                    // Server keys come from the local keys. A null mStandardtypeid is looked up as
                    // 0, and model.Standardtypeid is replaced only when the lookup returns a
                    // positive id.
                    var iTemTypeStandardTypeID = CommonDAL.GetStandardTypeIDByPK(model.mStandardtypeid ?? 0);
                    if (iTemTypeStandardTypeID > 0)
                    {
                        model.Standardtypeid = iTemTypeStandardTypeID;
                    }
                    var iTemTypeITemTypeId = 0;
                    if (model.mItemtypeID != null && model.mItemtypeID > 0)
                    {
                        iTemTypeITemTypeId = CommonDAL.GetItemTypeIdByPK((int)model.mItemtypeID);
                        model.ItemtypeID = iTemTypeITemTypeId;
                    }


                    using (SQLiteCommand _sqliteCommand = new SQLiteCommand(sa_conn))
                    {
                        using (SQLiteTransaction _sqliteTransaction = sa_conn.BeginTransaction())
                        {
                            String InsertUpdateFromQuery = null;

                            List<SQLiteParameter> sqliteparam = new List<SQLiteParameter>();

                            var ExistCheckingTable = new DataTable();
                            var ExistCheckingCommand = new SQLiteCommand(CheckExistingQry, sa_conn);
                            {


                                if (model != null && model.mStandardID > 0)
                                {
                                    ExistCheckingCommand.Parameters.AddWithValue("@mStandardID", model.mStandardID);
                                }
                                else
                                {
                                    ExistCheckingCommand.Parameters.AddWithValue("@Name", model.Name);
                                    ExistCheckingCommand.Parameters.AddWithValue("@mItemtypeID", model.mItemtypeID);
                                    ExistCheckingCommand.Parameters.AddWithValue("@mStandardtypeid", model.mStandardtypeid);
                                }
                                new SQLiteDataAdapter(ExistCheckingCommand).Fill(ExistCheckingTable);

                                if (ExistCheckingTable.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(ExistCheckingTable.Rows[0]["IsExists"]) > 0)
                                    {
                                        // Setting IsUpdated = 1 queues the row for
                                        // GetUnSyncStandards. When @mStandardId is 0, the WHERE
                                        // falls back to the same name and local-key match used by
                                        // the existence check, so the row found there is the row
                                        // updated.
                                        InsertUpdateFromQuery = @" Update
                                                            Standard
                                                               SET
                                                              Standardtypeid = @Standardtypeid,mStandardtypeid = @mStandardtypeid  , Name = @Name ,
                                                              ItemtypeID = @ItemtypeID,mItemtypeID = @mItemtypeID , ModifiedOn = @ModifiedOn ,
                                                              ModifiedBy = @ModifiedBy, IsUpdated = 1
                                                            WHERE  mStandardId  = @mStandardId OR (@mStandardId = 0 AND UPPER(TRIM(Name)) = UPPER(TRIM(@Name))
                                                            AND mItemtypeID = @mItemtypeID AND mStandardtypeid = @mStandardtypeid)";

                                        // @mStandardID is bound only on the update path, because
                                        // the insert statement does not reference it.
                                        sqliteparam.Add(new SQLiteParameter("@mStandardID", model.mStandardID));
                                    }
                                    else
                                    {
                                        // This flag routes execution to ExecuteScalar, so the
                                        // trailing SELECT last_insert_rowid() returns the new
                                        // rowid.
                                        isInserted = true;
                                        InsertUpdateFromQuery = @"INSERT INTO [Standard]
                                                                        ([StandardID]  ,[Standardtypeid],[mStandardtypeid]  ,[Name]  ,[ItemtypeID],[mItemtypeID]  ,[CreatedOn]  ,[ModifiedOn]  ,[CreatedBy]
                                                                        ,[ModifiedBy]  ,[SyncId])
                                                            VALUES(@StandardID ,@Standardtypeid,@mStandardtypeid  ,@Name  ,@ItemtypeID,@mItemtypeID   ,@CreatedOn   ,@ModifiedOn   ,@CreatedBy
                                                                        ,@ModifiedBy  ,@SyncId);

                                                                          SELECT last_insert_rowid();
                                                                                                ";
                                        sqliteparam.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        sqliteparam.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                        sqliteparam.Add(new SQLiteParameter("@StandardID", model.StandardID));



                                    }



                                }
                                // Binds the resolved server keys rather than the model's own
                                // fields, so a lookup that found nothing stores 0.
                                sqliteparam.Add(new SQLiteParameter("@Standardtypeid", iTemTypeStandardTypeID));
                                sqliteparam.Add(new SQLiteParameter("@mStandardtypeid", model.mStandardtypeid));
                                sqliteparam.Add(new SQLiteParameter("@Name", model.Name));
                                sqliteparam.Add(new SQLiteParameter("@ItemtypeID", iTemTypeITemTypeId));
                                sqliteparam.Add(new SQLiteParameter("@mItemtypeID", model.mItemtypeID));
                                sqliteparam.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                sqliteparam.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                sqliteparam.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                SQLiteParameter[] param = sqliteparam.ToArray();
                                _sqliteCommand.CommandText = InsertUpdateFromQuery;

                                if (param == null || param.Length == 0)
                                {
                                    count = _sqliteCommand.ExecuteNonQuery();
                                }
                                else
                                {
                                    if (isInserted)
                                    {
                                        _sqliteCommand.Parameters.AddRange(param);
                                        // SQLite returns last_insert_rowid() as a 64-bit integer,
                                        // hence the cast to long before narrowing to Int32.
                                        var ScalarResult = (long)_sqliteCommand.ExecuteScalar();

                                        model.mStandardID = count = Convert.ToInt32(ScalarResult);
                                    }
                                    else
                                    {
                                        _sqliteCommand.Parameters.AddRange(param);
                                        count = _sqliteCommand.ExecuteNonQuery();
                                    }


                                }
                            }
                            // The existence check and the write share this transaction, and it is
                            // committed only when no exception was thrown.
                            _sqliteTransaction.Commit();
                        }
                    }
                }
                catch (System.Exception excp)
                {
                    count = -1;
                }

                finally
                {
                    SQLiteConnection.ClearAllPools();


                }
            }
            return count;
        }

        public bool IsExists(string name, int mstandardtypeid)
        {
            SQLiteParameter[] sqlParams = new SQLiteParameter[2];
            sqlParams[0] = new SQLiteParameter("@Name", name.ToUpper());
            sqlParams[1] = new SQLiteParameter("@mStandardId", mstandardtypeid);
            object Exists = DALSQLite.GetSaclar("SELECT count(*) FROM [Standard] WHERE Upper(TRIM(Name)) = Upper(TRIM(@Name)) AND mStandardTypeId = @mStandardId", sqlParams);
            if (Exists != null) return Convert.ToBoolean(Convert.ToInt32(Exists));
            return false;
        }

        /// <summary>
        /// Removes every standard row, synced or not, and returns the result of ExecNonQuery.
        /// </summary>
        public int DeleteStandardToSqlite()
        {
            SQLiteParameter[] sqlParams = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Standard", sqlParams);
        }

        /// <summary>
        /// Deletes by server StandardID, so an id of 0 removes every row not yet synced.
        /// </summary>
        public int DeleteStandardToSqlite(int id)
        {
            SQLiteParameter[] sqlParams = new SQLiteParameter[1];
            sqlParams[0] = new SQLiteParameter("@StandardID", id);
            return DALSQLite.ExecNonQuery("DELETE FROM Standard WHERE StandardID = @StandardID", sqlParams);
        }

        /// <summary>
        /// The name match drops all spaces and ignores case, so "Grade A 1" matches "gradea1".
        /// Returns the first matching server StandardId, or 0 when nothing matches or the query
        /// throws.
        /// </summary>
        public int GetStandardId(string name)
        {
            int StandardId = 0;
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[] { new SQLiteParameter("@name", name) };
                DataTable dt = DALSQLite.GetDataTable("Select StandardId from Standard Where  REPLACE(LOWER(name), ' ', '') = REPLACE(LOWER(@name), ' ', '')", sqlParams);
                if (dt.Rows.Count > 0)
                {
                    StandardId = Convert.ToInt32(dt.Rows[0]["StandardId"].ToString());
                }
                return StandardId;
            }
            catch (Exception ex)
            {
                return StandardId;
            }
        }

        /// <summary>
        /// Builds dropdown options for one local item type. Each Id is the local mStandardId, rows
        /// are ordered by upper-cased name, and rows without a positive local key are left out; an
        /// exception is swallowed and yields whatever was collected.
        /// </summary>
        public List<OptionSet> GetStandardOptionSetByItemTypeToSqlite(int mitemtypeId)
        {
            List<OptionSet> resultList = new List<OptionSet>();
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[] { new SQLiteParameter("@mitemtypeId", mitemtypeId) };
                DataTable dt = DALSQLite.GetDataTable("Select mStandardId,name from Standard where mItemtypeId = @mitemtypeId and mStandardId > 0 Order by upper(name)", sqlParams);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet op = new OptionSet()
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mStandardId"].ToString()),
                        Value = dt.Rows[i]["name"].ToString(),
                    };
                    resultList.Add(op);
                }

                // When the list is empty, or no entry starts with the fixed default name (compared
                // in lower case), that default entry is put first with Id 0. So the result is
                // empty only if the query itself failed.
                if (resultList.Count <= 0)
                {
                    OptionSet op = new OptionSet()
                    {
                        Id = 0,
                        Value = "Drops Reliable Securing Rev 04",
                    };
                    resultList.Insert(0, op);
                }
                else
                {
                    //Drops Reliable Securing
                    if (!(resultList.Count(x => x.Value.ToLower().StartsWith("drops reliable securing")) > 0))
                    {
                        OptionSet op = new OptionSet()
                        {
                            Id = 0,
                            Value = "Drops Reliable Securing Rev 04",
                        };
                        resultList.Insert(0, op);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return resultList;
        }

        /// <summary>
        /// Fetches standards from the remote service with a GET, sending maxrecords as the
        /// query-string value.
        /// </summary>
        public StandardsListResponse GetStandards(int pageNumber = 1, int maxRecords = 10, int standardId = 0, DateTime? lastSyned = null, string orderBy = "CreatedOn", string sortMethod = "DESC")
        {
            StandardsListResponse response = new StandardsListResponse() { Standards = new List<StandardModel>() };

            if (lastSyned != null)
            {
                lastSyned = lastSyned.Value.AddDays(-1);
            }

            DataSet dsTest = new DataSet();
            try
            {
                var queryStringParams = new Dictionary<string, object>();
                queryStringParams.Add("maxrecords", maxRecords);
                var resonse = DOSApi.Execute<StandardsListResponse>(CommonMethods.GET_STANDARDS, Method.GET, "", queryStringParams);
                // The service result replaces the default only when it reports Success. A failed
                // call or an exception returns the empty Standards list built above, never null.
                if (resonse.Success)
                {
                    response = resonse;
                }
            }
            catch (Exception ex)
            {

            }
            return response;
        }

        /// <summary>
        /// Lists standards joined to their item type through the local key, and to their standard
        /// type through standardtype.standardid matched against the row's server Standardtypeid.
        /// Only standard types with a positive mStandardID are kept.
        /// </summary>
        public DataTable GetStandardsList(string searchKeyword = "")
        {
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[0];
                string query = "select s.mStandardID,s.StandardID, s.Name as Standard, it.Name as ItemType, st.StandardName as StandardType, st.CurrentInspection";
                query += " from standard s, itemtype it, standardtype st";
                query += " where st.standardid = s.standardtypeid and it.mItemTypeID = s.mItemtypeID and st.mStandardID > 0";


                if (!string.IsNullOrEmpty(searchKeyword))
                {
                    // One parameter serves all three LIKE tests, and the keyword is wrapped in %,
                    // so "bolt" matches any name that contains it.
                    query += " and (s.Name like @searchKeyword or it.Name like @searchKeyword or st.StandardName like @searchKeyword)";
                    sqlParams = new SQLiteParameter[] { new SQLiteParameter("@searchKeyword", "%" + searchKeyword + "%") };
                }

                DataTable dt = DALSQLite.GetDataTable(query, sqlParams);
                return dt;
            }
            catch (Exception ex)
            {
                // On failure the error is shown to the user and null is returned, so callers must
                // handle a null table.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The name is compared exactly, with no trimming or case folding, unlike the other
        /// lookups. When nothing matches, Rows[0] throws, the message is shown, and an empty
        /// StandardModel is returned rather than null.
        /// </summary>
        public StandardModel GetStandardModel(string name, int mStandardId)
        {
            StandardModel item = new StandardModel();
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[2];
                sqlParams[0] = new SQLiteParameter("@name", name); sqlParams[1] = new SQLiteParameter("@mStandardId", mStandardId);
                string query = "select * from standard where name = @name and mStandardID = @mStandardId";
                DataTable dt = DALSQLite.GetDataTable(query, sqlParams);
                item = CommonMethods.GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Follows the same pattern keyed only by the local mStandardID; a missing row yields an
        /// empty model after a message box.
        /// </summary>
        public StandardModel GetStandardModelbymStandardId(int mStandardId)
        {
            StandardModel item = new StandardModel();
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[1];
                sqlParams[0] = new SQLiteParameter("@mStandardId", mStandardId);
                string query = "select * from standard where mStandardID = @mStandardId";
                DataTable dt = DALSQLite.GetDataTable(query, sqlParams);
                item = CommonMethods.GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return item;
        }



        /// <summary>
        /// Runs the same query as GetStandardModelbymStandardId; id here is the local mstandardid,
        /// not the server StandardID.
        /// </summary>
        public StandardModel GetStandardModel(int id)
        {
            StandardModel item = new StandardModel();
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[1];
                sqlParams[0] = new SQLiteParameter("@mstandardid", id);
                string query = "select * from standard where mstandardid = @mstandardid";
                DataTable dt = DALSQLite.GetDataTable(query, sqlParams);
                item = CommonMethods.GetItem<StandardModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Collects rows awaiting upload: those never given a server id (StandardId 0) and those
        /// flagged IsUpdated. Missing server foreign keys are filled in from the local keys.
        /// Failures are logged, and the list collected so far, possibly empty, is returned.
        /// </summary>
        public static List<StandardRequestModel> GetUnSyncStandards()
        {
            List<StandardRequestModel> list = new List<StandardRequestModel>();

            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select * from Standard Where StandardId = 0 or IsUpdated = 1", sqlParams);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<StandardRequestModel>(dt);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Only zero server keys are filled, so a key already stored is sent
                            // unchanged.
                            if (item.mStandardtypeid > 0 && item.Standardtypeid == 0)
                            {
                                item.Standardtypeid = CommonDAL.GetStandardTypeIDByPK((int)item.mStandardtypeid);
                            }
                            if (item.mItemtypeID > 0 && item.ItemtypeID == 0)
                            {
                                item.ItemtypeID = CommonDAL.GetItemTypeIdByPK((int)item.mItemtypeID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var error_Message = ex.Message;
                CommonMethods.LogError(error_Message, "Standard.GetUnSyncStandards()", false);
            }

            return list;
        }

        /// <summary>
        /// Applies upload results inside one transaction. Each result without ErrorOccured sets the
        /// server id and server foreign keys on its row and clears IsUpdated, while failed results
        /// are skipped. Returns the last statement's count, 0 when nothing ran, or -1 on an
        /// exception.
        /// </summary>
        public Int32 UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            Int32 count = 0;

            using (SQLiteConnection sa_conn = Connections.GetSqliteConnection())
            {
                try
                {


                    using (SQLiteCommand _sqliteCommand = new SQLiteCommand(sa_conn))
                    {
                        using (SQLiteTransaction _sqliteTransaction = sa_conn.BeginTransaction())
                        {
                            foreach (var e in sycnResultlist)
                            {
                                if (!e.ErrorOccured)
                                {
                                    List<SQLiteParameter> sqliteparam = new List<SQLiteParameter>();


                                    // EntityId, SyncId and both local foreign-key fields must
                                    // convert to Int32; otherwise the exception abandons the whole
                                    // batch with -1.
                                    sqliteparam.Add(new SQLiteParameter("@ID", Convert.ToInt32(e.EntityId)));
                                    sqliteparam.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(e.SyncId)));
                                    sqliteparam.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(e.LocalFKId)));
                                    sqliteparam.Add(new SQLiteParameter("@LocalFKId1", Convert.ToInt32(e.LocalFKId1)));


                                    SQLiteParameter[] param = sqliteparam.ToArray();
                                    // Only a row still at StandardId 0 with the matching SyncID is
                                    // changed, so a result for a row that already holds a server
                                    // id updates nothing.
                                    _sqliteCommand.CommandText = @"
                                                                            Update
                                                                               Standard
                                                                              Set IsUpdated = 0,
                                                                                StandardId = @ID,
                                                                                ItemtypeID = @LocalFKId,
                                                                                Standardtypeid = @LocalFKId1
                                                                             where SyncID = @SyncId and StandardId = 0;";

                                    if (param == null || param.Length == 0)
                                    {
                                        count = _sqliteCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        _sqliteCommand.Parameters.AddRange(param);
                                        count = _sqliteCommand.ExecuteNonQuery();
                                    }
                                }
                            }

                            _sqliteTransaction.Commit();
                        }
                    }
                }
                catch (System.Exception excp)
                {
                    count = -1;
                }

                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return count;

        }

        /// <summary>
        /// Uploads pending standards and records the outcome locally. The list is posted as JSON
        /// under the key SearchStandardList, and each returned result is completed with local
        /// foreign keys before being passed to UpdateSyncResultSqlite.
        /// </summary>
        public int Sync(List<StandardRequestModel> list)
        {
            int iCount = 0;

            try
            {
                Dictionary<string, List<StandardRequestModel>> queryparam = new Dictionary<string, List<StandardRequestModel>>();
                queryparam.Add("SearchStandardList", list);
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(queryparam);

                var sycnResultlist = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_STANDARDS, Method.POST, json);

                foreach (var item in sycnResultlist)
                {
                    // Failed results are passed to their own Save, and UpdateSyncResultSqlite
                    // later skips them.
                    if (item.ErrorOccured)
                    {
                        item.Save();
                    }
                    else
                    {
                        // Results are paired with the sent request by numeric SyncId, which is why
                        // sync ids must be integer text.
                        var standard = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();

                        // The server item type key comes from the local key when one is present;
                        // otherwise it is the server key already on the request, when that is
                        // positive.
                        if (standard != null && standard.mItemtypeID != null)
                        {
                            item.LocalFKId = CommonDAL.GetItemTypeIdByPK((int)standard.mItemtypeID);

                        }
                        else if (standard.ItemtypeID != null && standard.ItemtypeID > 0)
                        {
                            item.LocalFKId = (int)standard.ItemtypeID;
                        }

                        // The standard type key is resolved the same way into LocalFKId1, which
                        // UpdateSyncResultSqlite writes into Standardtypeid.
                        if (standard != null && standard.mStandardtypeid != null)
                        {
                            item.LocalFKId1 = CommonDAL.GetStandardTypeIDByPK((int)standard.mStandardtypeid);
                        }
                        else if (standard.Standardtypeid != null && standard.Standardtypeid > 0)
                        {
                            item.LocalFKId1 = (int)standard.Standardtypeid;
                        }

                    }
                }

                // Sync returns 0 whenever no exception escapes, whatever count this call reports.
                UpdateSyncResultSqlite(sycnResultlist);
            }
            catch (Exception ex)
            {

                var error_Message = ex.Message;
                CommonMethods.LogError(error_Message, "Standard.Sync()", false);
                // Exceptions from the post, the pairing or the local update are logged and
                // reported as -1.
                iCount = -1;
            }

            return iCount;
        }
    }
}
