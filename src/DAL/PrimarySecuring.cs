/*
 * Keeps a local SQLite PrimarySecuring table in step with a remote API in both directions. A row
 * created on the device is stored with Id 0 and a locally generated number in SyncId.
 * GetUnSyncPrimarySecuring collects those Id 0 rows, Sync posts them, and UpdateSyncResultSqlite
 * writes the server's Id back by matching SyncId, which takes the rows out of the pending set.
 * Server lists are written with the bulk upsert, which matches rows by Id or by trimmed,
 * case-insensitive name. Screen lists read only rows with mPSId above 0 and key them by mPSId.
 * Each write method opens its own connection and transaction and clears the connection pools when
 * it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IxsaVo.DAL;
using IxsaVo.Common;
using IxsaVo.Model;
using System.Data.SqlClient;
using System.Data.SQLite;
using Newtonsoft.Json;
using IxsaVo.RequestModel;
using RestSharp;

namespace IxsaVo.DAL
{
    public class PrimarySecuring
    {
        #region Insert Update 

        /// <summary>
        /// Upserts a list of models in one transaction: each model with a non-empty Name is checked
        /// for an existing row by Id or by name, then updated or inserted. Returns the affected
        /// count of the last statement run, 0 for an empty list, or -1 when anything throws; in
        /// that case Commit is never reached and disposing the transaction rolls back every item.
        /// </summary>
        public int BulkInsertUpdatePrimarySecuringSqlite(List<PrimarySecuringModel> primarySecuringList)
        {

            int retval = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            // Counts rows sharing the Id or the trimmed, case-insensitive name, so
                            // a stored ' Strap ' matches an incoming 'strap'.
                            string existQuery = "SELECT count(*) As IsExists From PrimarySecuring where Id = @Id OR UPPER(TRIM(Name)) = UPPER(TRIM(@Name)) ";
                            string query = null;
                            foreach (PrimarySecuringModel model in primarySecuringList)
                            {
                                // Models without a name are skipped entirely: they are neither
                                // written nor reflected in retval.
                                if (!string.IsNullOrEmpty(model.Name))
                                {
                                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                                    DataTable dt = new DataTable();
                                    SQLiteCommand sqlcmd = new SQLiteCommand(existQuery, conn);
                                    // A model arriving without a SyncId gets its Id as text, so
                                    // the row is not stored with an empty SyncId.
                                    if (string.IsNullOrEmpty(model.SyncId))
                                        model.SyncId = model.Id.ToString();
                                    sqlcmd.Parameters.AddWithValue("@Name", model.Name);
                                    sqlcmd.Parameters.AddWithValue("@Id", model.Id);
                                    using (sqlcmd)
                                    using (var da = new SQLiteDataAdapter(sqlcmd))
                                        da.Fill(dt);

                                    // COUNT(*) yields a single row even when nothing matches, so
                                    // the choice rests on the IsExists value.
                                    if (dt.Rows.Count > 0)
                                    {
                                        if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                        {
                                            // The rows the check found are updated: a row renamed
                                            // on the server is found by its Id, and a local row of
                                            // that name takes the server's Id.
                                            query = @"Update
                                                            PrimarySecuring
                                                              SET
                                                               Id = @Id, Name = @Name ,  ModifiedOn = @ModifiedOn , SyncId = @SyncId,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  Id = @Id OR UPPER(TRIM(Name)) = UPPER(TRIM(@Name))";
                                        }
                                        else
                                        {
                                            // No match, so a new row is inserted; only this branch
                                            // binds the creation columns, which the update query
                                            // does not use.
                                            query = @"INSERT INTO PrimarySecuring
                                                                   (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                            param.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                            param.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                        }
                                    }
                                    param.Add(new SQLiteParameter("@Id", model.Id));
                                    // The name is stored trimmed, which is how the existence check
                                    // compares it.
                                    param.Add(new SQLiteParameter("@Name", model.Name.Trim()));
                                    param.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                    param.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                                    param.Add(new SQLiteParameter("@SyncId", model.SyncId));

                                    SQLiteParameter[] parms = param.ToArray();
                                    cmd.CommandText = query;
                                    // parms holds at least the five shared parameters here, so the
                                    // branch without parameters is not taken.
                                    if (parms == null || parms.Length == 0)
                                    {
                                        retval = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // The same cmd is reused for every item, and AddRange
                                        // appends to its parameter collection, so the earlier
                                        // item's parameters are cleared first.
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.AddRange(parms);
                                        retval = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // One commit for the whole list, so either every upsert lands or none
                            // does.
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    CommonMethods.LogError(ex.Message, "PrimarySecuring.BulkInsert()", false);
                    retval = -1;
                }
                finally
                {
                    // Runs after success or failure and clears every pooled SQLite connection, not
                    // only this one.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retval;
        }

        /// <summary>
        /// Picks the next local number as the highest stored Id plus the count of pending rows (Id
        /// 0) plus one. For example, a max Id of 40 with three pending rows gives 44. Any failure
        /// yields 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                // IFNULL makes an empty table give 0, so there the first number is 1 plus the
                // pending count.
                int maxid = Convert.ToInt32(DALSQLite.GetSaclar("select IFNULL(MAX(Id), 0) AS MaxId from PrimarySecuring", null));
                int forstart = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from PrimarySecuring where id = 0", null));

                return ((maxid + forstart) + 1);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves a row edited or created on the device and changes the model passed in. The model
        /// gets a number in SyncId, taken from GetNewID when Id is 0 and otherwise from its own Id.
        /// Id is then set to 0, so an inserted row is picked up by GetUnSyncPrimarySecuring. The
        /// user and both timestamps are taken from the login and the clock. Returns the affected
        /// count, or -1 on error.
        /// </summary>
        public int InsertUpdatePrimarySecuringSqlite(PrimarySecuringModel model)
        {
            int retval = 0;
            if (model.Id == 0)
                model.Id = GetNewID();

            // Order matters: SyncId has to be taken from Id before the next line sets Id to 0.
            model.SyncId = model.Id.ToString();
            model.Id = 0;
            model.CreatedBy = GetLoginParameter.UserId;
            model.ModifiedBy = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            // Unlike the bulk check, this one does not trim, so names that differ
                            // only by outer spaces count as different.
                            string existQuery = "SELECT count(*) As IsExists From PrimarySecuring where UPPER(Name) = UPPER(@Name)";
                            string query = null;

                            List<SQLiteParameter> param = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();
                            SQLiteCommand sqlcmd = new SQLiteCommand(existQuery, conn);
                            sqlcmd.Parameters.AddWithValue("@Name", model.Name);
                            new SQLiteDataAdapter(sqlcmd).Fill(dt);

                            if (dt.Rows.Count > 0)
                            {
                                if (model.mPSId > 0 || Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // An edit or an existing name updates the row picked by mPSId, which
                                    // comes from the caller's model, not from the matched row.
                                    // SyncId is not changed here.
                                    query = @"Update
                                                            PrimarySecuring
                                                              SET
                                                               Name = @Name ,  ModifiedOn = @ModifiedOn ,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  mPSId = @mPSId";

                                    param.Add(new SQLiteParameter("@mPSId", model.mPSId));
                                }
                                else
                                {
                                    // A new name with no mPSId is inserted with Id 0 and the
                                    // generated SyncId, which marks it as waiting to be uploaded.
                                    query = @"INSERT INTO PrimarySecuring
                                                                   (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                    param.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    param.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                    param.Add(new SQLiteParameter("@Id", model.Id));
                                }
                            }
                            // These are bound in both branches; the update query does not use
                            // @SyncId.
                            param.Add(new SQLiteParameter("@Name", model.Name));
                            param.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            param.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                            param.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            SQLiteParameter[] parms = param.ToArray();
                            cmd.CommandText = query;

                            if (parms == null || parms.Length == 0)
                            {
                                retval = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(parms);
                                retval = cmd.ExecuteNonQuery();
                            }
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is not logged here; callers only see -1.
                    retval = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retval;

        }

        #endregion

        #region Select

        /// <summary>
        /// Upper-cases the name in C# and the stored name in SQL, so the two must match apart from
        /// letter case. Returns true when at least one row matches. A null name throws before the
        /// query runs.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] targetCounts = new SQLiteParameter[1];
            targetCounts[0] = new SQLiteParameter("@Name", name.ToUpper());
            object retval = DALSQLite.GetSaclar("SELECT count(*) FROM PrimarySecuring WHERE Upper(Name) = @Name", targetCounts);
            if (retval != null)
                return Convert.ToBoolean(Convert.ToInt32(retval));
            else
                return false;
        }

        /// <summary>
        /// Removes every row, including rows still waiting to sync, and returns what ExecNonQuery
        /// returns.
        /// </summary>
        public int DeletePrimarySecuringToSqlite()
        {
            SQLiteParameter[] targetCounts = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM PrimarySecuring", targetCounts);
        }

        /// <summary>
        /// Fetches the list from the API. The response replaces the empty default only when Success
        /// is true. A false flag, or an exception, which is swallowed, yields a response holding an
        /// empty list.
        /// </summary>
        public PrimarySecuringlistResponse GetAllPrimarySecuringForMobile()
        {
            PrimarySecuringlistResponse data = new PrimarySecuringlistResponse
            {
                primarySecuringlist = new List<PrimarySecuringModel>()
            };

            DataSet ds = new DataSet();

            try
            {

                Dictionary<string, object> postParameters = new Dictionary<string, object>();

                PrimarySecuringlistResponse res = DOSApi.Execute<PrimarySecuringlistResponse>(CommonMethods.GET_PRIMARY_SECURINGS, Method.GET, "", postParameters);


                if (res.Success == true)
                {
                    data = res;
                }
            }
            catch (Exception ex)
            {

            }

            return data;
        }


        /// <summary>
        /// Builds a dropdown list whose first entry is always a fixed 'Primary Securing' option
        /// with Id 0, followed by rows with mPSId above 0 sorted by upper-cased name. Option Ids
        /// are mPSId, the same key InsertUpdatePrimarySecuringSqlite updates by, not the server Id.
        /// On an error the list keeps the entries added so far.
        /// </summary>
        public List<OptionSet> GetPrimarySecuringOptionSetToSqlite()
        {
            List<OptionSet> data = new List<OptionSet>();
            OptionSet temp = new OptionSet();
            temp.Id = 0;
            temp.Value = "Primary Securing";
            data.Insert(0, temp);
            try
            {
                SQLiteParameter[] targetCounts = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select mPSId,Id,Name from PrimarySecuring where mPSId > 0  order by upper(Name)", targetCounts);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet t = new OptionSet { Id = Convert.ToInt32(dt.Rows[i]["mPSId"].ToString()), Value = dt.Rows[i]["Name"].ToString() };
                    data.Add(t);
                }

            }
            catch (Exception ex)
            {

            }


            return data;
        }

        /// <summary>
        /// Returns rows with mPSId above 0 for display, optionally filtered to names that contain
        /// name. A blank or whitespace name means no filter. Returns null on error.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                SQLiteParameter[] targetCounts = new SQLiteParameter[0];
                string strSql = "Select mPSId,Id,Name from PrimarySecuring where mPSId > 0  order by Upper(Name)";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The search text is bound as a parameter and wrapped in % by SQLite's ||
                    // operator, so 'tar' matches both 'Tarp' and 'Guitar'; SQLite's LIKE ignores
                    // ASCII letter case by default.
                    strSql = "Select mPSId,Id,Name from PrimarySecuring where mPSId > 0 and Name like '%' || @Name || '%'  order by Upper(Name)";
                    targetCounts = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }
                DataTable dt = DALSQLite.GetDataTable(strSql, targetCounts);
                return dt;

            }
            catch (Exception ex)
            {
                return null;
            }
        }


        #endregion

        #region sync

        /// <summary>
        /// Collects the pending rows, those still at Id 0, as request models. Returns an empty list
        /// when there are none or when an error is logged.
        /// </summary>
        public static List<PrimarySecuringRequestModel> GetUnSyncPrimarySecuring()
        {
            List<PrimarySecuringRequestModel> data = new List<PrimarySecuringRequestModel>();
            try
            {
                SQLiteParameter[] TargetCounts = new SQLiteParameter[0];

                DataTable dt = DALSQLite.GetDataTable("Select * from PrimarySecuring Where id = 0", TargetCounts);
                if (dt.Rows.Count > 0)
                {
                    data = CommonMethods.ToList<PrimarySecuringRequestModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message;
                CommonMethods.LogError(errorMsg, "PrimarySecuring.GetUnSyncPrimarySecuring()", false);
            }
            return data;
        }

        /// <summary>
        /// Writes server Ids back. For each result without ErrorOccured, the local row whose SyncID
        /// equals the result's SyncId and whose Id is still 0 gets EntityId as its Id. For example,
        /// SyncId '44' with EntityId 1203 moves that row out of the pending set. Results with
        /// errors leave their rows pending for the next sync. Returns the last update count, or -1
        /// with nothing committed if any statement or conversion throws.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int retval = 0;
            using (var conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            foreach (SyncResult model in sycnResultlist)
                            {
                                if (!model.ErrorOccured)
                                {
                                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                                    // Both values have to parse as integers; a non-numeric string
                                    // throws and aborts the whole batch.
                                    param.Add(new SQLiteParameter("@ID", Convert.ToInt32(model.EntityId)));
                                    param.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(model.SyncId)));
                                    SQLiteParameter[] parms = param.ToArray();
                                    // The Id = 0 guard stops a row that already has a server Id
                                    // from being overwritten when the same result comes back
                                    // again.
                                    cmd.CommandText = @"
                                                                            Update
                                                                               PrimarySecuring
                                                                              Set
                                                                                Id = @ID
                                                                             where SyncID = @SyncId and Id = 0;";
                                    if (parms == null || parms.Length == 0)
                                    {
                                        retval = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // As in the bulk upsert, the reused command is cleared
                                        // before each result's parameters are added.
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.AddRange(parms);
                                        retval = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    retval = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return retval;
        }

        /// <summary>
        /// Posts the given rows and applies the outcome. Returns 0 on success, or -1 if the
        /// request, the result handling or the local write-back fails.
        /// </summary>
        public int Sync(List<PrimarySecuringRequestModel> list)
        {
            int retval = 0;
            try
            {
                Dictionary<string, List<PrimarySecuringRequestModel>> primarySecuringlist = new Dictionary<string, List<PrimarySecuringRequestModel>>();
                // The list is sent as a JSON object with one property, primarySecuringlist, that
                // holds the array.
                primarySecuringlist.Add("primarySecuringlist", list);
                string primarySecuringlistJson = JsonConvert.SerializeObject(primarySecuringlist);
                List<SyncResult> result = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_PRIMARY_SECURING, Method.POST, primarySecuringlistJson, null);

                // Results flagged with errors are passed to Save, and the write-back then skips
                // them. A null result makes this loop throw, and the catch returns -1.
                foreach (SyncResult syncresultobj in result)
                {
                    if (syncresultobj.ErrorOccured)
                        syncresultobj.Save();
                }
                // A failed local write-back is reported as -1.
                if (UpdateSyncResultSqlite(result) < 0)
                    retval = -1;
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message;
                CommonMethods.LogError(errorMsg, "PrimarySecuring.Sync()", false);
                retval = -1;
            }
            return retval;
        }

        #endregion

    }
}
