/*
 * Keeps a local SQLite table of safety securing entries in step with a server. Server entries come
 * in through GetAllSecuringForMobile and are saved by BulkInsertUpdateSqlite, matched on SSId.
 * Entries added locally by InsertUpdate get SSId 0 and a generated SyncId. GetUnSync collects them
 * and Sync uploads them, then UpdateSyncResultSqlite writes the returned server ids back, matched
 * on SyncId. Each write method opens its own connection and uses a single transaction, and most
 * methods report errors as -1, false, null or an empty list rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data;
using System.Linq;
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using RestSharp;

namespace IxsaVo.DAL
{
    public class SafetySecuring
    {
        /// <summary>
        /// Used only by CreateTableIfNotExists; every other query in the class spells the table
        /// name out literally, so changing this value alone would not move them.
        /// </summary>
        private string TABLE_NAME = "SafetySecuring";

        /// <summary>
        /// Every instance runs the table check, so constructing this class touches the database;
        /// the bool result is ignored here.
        /// </summary>
        public SafetySecuring()
        {
            CreateTableIfNotExists();
        }

        /// <summary>
        /// Returns true when the table already exists or was just created, and false on any
        /// exception; the sqlite_master lookup comes first because the CREATE statement has no IF
        /// NOT EXISTS and would fail on a second run.
        /// </summary>
        public bool CreateTableIfNotExists()
        {
            // Id is the local autoincrement key, SSId holds the server id (0 while a locally added
            // row is unsynced), and SyncId is the local reference that sync results are matched
            // by.
            string CreateTableString = "CREATE TABLE " + TABLE_NAME;
            CreateTableString += "(Id INTEGER PRIMARY KEY AUTOINCREMENT,";
            CreateTableString += "SSId INTEGER,";
            CreateTableString += "SSName VARCHAR(200),";
            CreateTableString += "SyncId VARCHAR(100),";
            CreateTableString += "CreatedBy VARCHAR(100),";
            CreateTableString += "ModifiedBy VARCHAR(200),";
            CreateTableString += "CreatedOn DATETIME,";
            CreateTableString += "ModifiedOn DATETIME)";

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    SQLiteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT name FROM sqlite_master WHERE name='" + TABLE_NAME + "'";
                    var result = cmd.ExecuteScalar();

                    // ExecuteScalar gives the first catalog name matching TABLE_NAME, or null when
                    // there is none; a match means there is nothing to create.
                    if (result != null && result.ToString() == TABLE_NAME) return true;

                    cmd.CommandText = CreateTableString;
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Each method in this class that opens a connection empties all SQLite
                    // connection pools when it finishes, so the next call opens a fresh
                    // connection.
                    SQLiteConnection.ClearAllPools();
                }
            }
        }

        /// <summary>
        /// Saves a list from the server in a single transaction and returns the row count of the
        /// last statement run, or -1 if any step failed. Entries whose name is null or empty are
        /// skipped. A row counts as already present when its SSId matches, and the update that
        /// follows picks its row by that SSId.
        /// </summary>
        public int BulkInsertUpdateSqlite(List<SafetySecuringModel> securingList)
        {
            // res ends up as the count from the last statement run, not a total; it stays 0 when
            // the list is empty or every entry has an empty name.
            int res = 0;          
            using (SQLiteConnection sqliteConn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sqliteConn))
                    {
                        using (SQLiteTransaction trans = sqliteConn.BeginTransaction())
                        {
                            // Counts rows already holding this server id; a count above zero
                            // selects the UPDATE, otherwise the INSERT.
                            string existsQuery = "SELECT count(*) As IsExists From SafetySecuring where SSId = @SSId";
                            string checkExistsSql = null;
                            foreach (SafetySecuringModel pr in securingList)
                            {
                                if (!string.IsNullOrEmpty(pr.SSName))
                                {
                                    List<SQLiteParameter> param = new List<SQLiteParameter>();

                                    DataTable dt = new DataTable();
                                    SQLiteCommand adcExists = new SQLiteCommand(existsQuery, sqliteConn);
                                    // Server entries without a SyncId get their SSId as text, e.g.
                                    // SSId 42 gives SyncId "42", so every saved row carries a
                                    // SyncId.
                                    if (string.IsNullOrEmpty(pr.SyncId))
                                        pr.SyncId = pr.SSId.ToString();
                                    adcExists.Parameters.AddWithValue("@SSId", pr.SSId);
                                    // The existence command and its adapter are disposed right
                                    // after filling dt, while the shared cmd lives for the whole
                                    // loop.
                                    using (adcExists)
                                    using (SQLiteDataAdapter da = new SQLiteDataAdapter(adcExists))
                                        da.Fill(dt);
                                    // count(*) without GROUP BY returns exactly one row, so after
                                    // a successful fill one of the two branches below is always
                                    // taken.
                                    if (dt.Rows.Count > 0)
                                    {
                                        if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                        {
                                            checkExistsSql = @"Update
                                                            SafetySecuring
                                                              SET
                                                               SSName = @Name ,  ModifiedOn = @ModifiedOn , SyncId = @SyncId,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  SSId = @Id";
                                        }else
                                        {
                                            // CreatedOn and CreatedBy are bound only for the
                                            // insert, because the update leaves the creation
                                            // fields of an existing row as they are.
                                            checkExistsSql = @"INSERT INTO SafetySecuring
                                                                   (SSId ,SSName,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";

                                             param.Add(new SQLiteParameter("@CreatedOn", pr.CreatedOn));
                                            param.Add(new SQLiteParameter("@CreatedBy", pr.CreatedBy));
                                        }
                                    }
                                    // These five parameters are bound on both paths; the INSERT
                                    // and UPDATE texts both use @Id, @Name, @ModifiedOn,
                                    // @ModifiedBy and @SyncId.
                                    param.Add(new SQLiteParameter("@Id", pr.SSId));
                                    // The name is stored trimmed.
                                    param.Add(new SQLiteParameter("@Name", pr.SSName.Trim()));
                                    param.Add(new SQLiteParameter("@ModifiedOn", pr.ModifiedOn));
                                    param.Add(new SQLiteParameter("@ModifiedBy", pr.ModifiedBy));
                                    param.Add(new SQLiteParameter("@SyncId", pr.SyncId));
                                    SQLiteParameter[] args = param.ToArray();
                                    // The same command object serves every entry; only its text
                                    // changes and the new parameters are added each pass.
                                    cmd.CommandText = checkExistsSql;
                                    
                                    if (args == null || args.Length == 0)
                                    {
                                        res = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(args);
                                        res = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // The commit comes only after the whole loop; an exception on any
                            // entry skips it, and disposing the uncommitted transaction rolls back
                            // every row of the list.
                            trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    string mm = ex.Message;
                    // The message is logged and -1 returned; callers can tell failure from success
                    // only by the negative value.
                    CommonMethods.LogError(ex.Message, "SafetySecuring.BulkInsert()", false);
                    res = -1;       //Some exception occured during operation query.
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return res;
        }

        /// <summary>
        /// To Get new Safety Securing Id
        /// </summary>
        /// <returns></returns>
        private Int32 GetNewID()
        {
            // Returns 0 when either query throws; InsertUpdate would then store "0" as the SyncId.
            try
            {
                // The new id is the largest SSId plus the number of rows still at SSId 0, plus
                // one; e.g. a maximum of 12 with three unsynced rows gives 12 + 3 + 1 = 16, and an
                // empty table gives 0 + 0 + 1 = 1.
                var res = Convert.ToInt32(DALSQLite.GetSaclar("select  IFNULL(MAX(SSid), 0) AS MaxId from SafetySecuring", null)) +
                     Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from SafetySecuring where SSid = 0", null));
                return res + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores a user-entered entry as a local, unsynced row; it overwrites SyncId, SSId,
        /// creator, modifier and both timestamps on the passed model, so the caller sees these
        /// values afterwards. Returns the affected row count, or -1 on an exception.
        /// </summary>
        public int InsertUpdate(SafetySecuringModel model)
        {
            int res = 0;
            // GetNewID runs on its own connection before this method opens one, so the id is read
            // outside the transaction below.
            model.SyncId = GetNewID().ToString();
            // With SSId forced to 0, the test below takes the INSERT branch, and the row keeps
            // SSId 0 until UpdateSyncResultSqlite writes the server id.
            model.SSId = 0;
            // Creator and modifier both come from the logged-in user, and both timestamps use
            // local time.
            model.CreatedBy = GetLoginParameter.UserId;
            model.ModifiedBy = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (SQLiteConnection sqliteConn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sqliteConn))
                    {
                        using (SQLiteTransaction trans = sqliteConn.BeginTransaction())
                        {

                            string existsQuery = "SELECT count(*) As IsExists From SafetySecuring where UPPER(SSName) = @SSName";
                            string checkExistsSql = null;
                            List<SQLiteParameter> param = new List<SQLiteParameter>();
                            if (model.SSId > 0)
                            {
                                checkExistsSql = @"Update
                                                            SafetySecuring
                                                              SET
                                                               ssname = @Name ,  ModifiedOn = @ModifiedOn ,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  ssid = @SyncId";
                            }
                            else
                            {

                                // The row is written with SSId 0 and the SyncId from GetNewID,
                                // which is how GetUnSync and UpdateSyncResultSqlite find it later.
                                checkExistsSql = @"INSERT INTO SafetySecuring
                                                                   (ssid ,SSName,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@ssid ,@SSName,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";

                                param.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                param.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                            }
                            param.Add(new SQLiteParameter("@ssid", model.SSId));
                            // The name is stored exactly as entered, without the trimming that
                            // BulkInsertUpdateSqlite applies.
                            param.Add(new SQLiteParameter("@SSName", model.SSName));
                            param.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            param.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                            param.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            SQLiteParameter[] args = param.ToArray();
                            cmd.CommandText = checkExistsSql;
                            if (args == null || args.Length == 0)
                            {
                                res = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(args);
                                res = cmd.ExecuteNonQuery();
                            }
                            // Committed only if the statement succeeded; on an exception the
                            // method returns -1 and the transaction is rolled back on disposal.
                            trans.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    res = -1;       //Some exception occured during operation query.
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return res;
        }

        /// <summary>
        /// Case-insensitive check: both the argument and the stored names are upper-cased before
        /// comparing, so "rope" matches "ROPE".
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] sqlParam = new SQLiteParameter[1];
            sqlParam[0] = new SQLiteParameter("@Name", name.ToUpper());
            var result = DALSQLite.GetSaclar("SELECT count(*) FROM SafetySecuring WHERE Upper(SSName) = @Name", sqlParam);
            if (result != null)
                return Convert.ToBoolean(Convert.ToInt32(result));
            return false;
        }

        /// <summary>
        /// Removes every row, synced or not, and passes back DALSQLite.ExecNonQuery's result
        /// unchanged.
        /// </summary>
        public int DeletePrimarySecuringToSqlite()
        {
            SQLiteParameter[] args = new SQLiteParameter[] {
            };
            var res = DALSQLite.ExecNonQuery("DELETE FROM SafetySecuring", args);
            return res;
        }


        /// <summary>
        /// On a response whose Success is false, or on an exception, the pre-built response with an
        /// empty list is returned, so callers get a non-null list either way.
        /// </summary>
        public SafetySecuringListResponse GetAllSecuringForMobile()
        {
            SafetySecuringListResponse res = new SafetySecuringListResponse() { SafetySecuringlist = new List<SafetySecuringModel>() };

            DataSet ds = new DataSet();
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                // A GET with an empty body and no query parameters.
                SafetySecuringListResponse dj = DOSApi.Execute<SafetySecuringListResponse>(CommonMethods.GET_SECURITY_SECURINGS, Method.GET, "", parameters);
                if (dj.Success)
                {
                    res = dj;
                    
                }
            }
            catch (Exception)
            {
            }
            return res;
        }

        /// <summary>
        /// The first option is a placeholder with Id 0 and the text "Safety Securing"; stored
        /// entries follow, ordered by name regardless of case. On an exception the list holds
        /// whatever was added before it.
        /// </summary>
        public List<OptionSet> GetSafetySecuringOptionSetToSqlite()
        {
            List<OptionSet> EmailsTypeList = new List<OptionSet>();
            OptionSet detail = new OptionSet();
            detail.Id = 0;
            detail.Value = "Safety Securing";
            EmailsTypeList.Insert(0, detail);

            try
            {
                SQLiteParameter[] args = new SQLiteParameter[] { };
                var dt = DALSQLite.GetDataTable("Select mSID,SSId,SSName from SafetySecuring where mSID > 0  order by upper(SSName)", args);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The option Id comes from the mSID column, not from SSId.
                    OptionSet detail1 = new OptionSet()
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mSID"].ToString()),
                        Value = dt.Rows[i]["SSName"].ToString()
                    };
                    EmailsTypeList.Add(detail1);
                }
            }
            catch (Exception)
            {
            }
            return EmailsTypeList;
        }

        /// <summary>
        /// Only rows with a server id above zero are returned, so unsynced local rows are left out;
        /// returns null on an exception, unlike the other readers, which return an empty list.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                SQLiteParameter[] args = new SQLiteParameter[] { };
                string query = "Select mSID,SSId,SSName from SafetySecuring where SSId > 0  order by Upper(SSName)";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The wildcards are joined to the bound parameter inside SQL, so the search
                    // text is matched as a substring without being spliced into the query;
                    // SQLite's LIKE ignores case for ASCII letters by default.
                    query = "Select mSID,SSId,SSName from SafetySecuring where SSId > 0 and SSName like '%' || @Name || '%'  order by Upper(SSName)";
                    args = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }
                var SafetySecuringList = DALSQLite.GetDataTable(query, args);
                return SafetySecuringList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Static, so it can be called without constructing the class and without its table check;
        /// returns the rows still at SSId 0, or an empty list when there are none or the read
        /// fails.
        /// </summary>
        public static List<RequestModel.SafetySecuringRequestModel> GetUnSync()
        {
            List<RequestModel.SafetySecuringRequestModel> employeeList = new List<SafetySecuringRequestModel>();
            try
            {
                SQLiteParameter[] args = new SQLiteParameter[] { };
                var SafetySecuringList = DALSQLite.GetDataTable("Select * from SafetySecuring Where SSid = 0", args);
                if (SafetySecuringList.Rows.Count > 0)
                {
                    employeeList = SafetySecuringList.ToList<RequestModel.SafetySecuringRequestModel>();
                }
            }
            catch (Exception ex)
            {
                string m = ex.Message;
                CommonMethods.LogError(m, "SafetySecuring.GetUnSync", false);
            }
            return employeeList;
        }

        /// <summary>
        /// For each result without an error, sets SSId to the server's EntityId on the matching
        /// local row; failed results are skipped. Returns the count from the last update, or -1 on
        /// an exception, in which case the whole batch is rolled back.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int res = 0;
            using (SQLiteConnection sqliteConn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sqliteConn))
                    {
                        using (SQLiteTransaction trans = sqliteConn.BeginTransaction())
                        {
                            foreach (SyncResult syncItem in sycnResultlist)
                            {
                                if (!syncItem.ErrorOccured)
                                {
                                    List<SQLiteParameter> param = new List<SQLiteParameter>();
                                    // Both ids go through Convert.ToInt32; a value that cannot
                                    // convert throws, which lands in the catch and discards the
                                    // entire batch.
                                    param.Add(new SQLiteParameter("@ID", Convert.ToInt32(syncItem.EntityId)));
                                    param.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(syncItem.SyncId)));
                                    SQLiteParameter[] args = param.ToArray();
                                    // The row is matched by its SyncId and only while SSId is
                                    // still 0. Applying the same result twice therefore leaves an
                                    // already synced row unchanged.
                                    cmd.CommandText = @"
                                                                            Update
                                                                               SafetySecuring
                                                                              Set
                                                                                SSId = @ID
                                                                             where SyncId = @SyncId and SSId = 0;";
                                    if (args == null || args.Length == 0)
                                    {
                                        res = cmd.ExecuteNonQuery();
                                        continue;
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(args);
                                        res = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Committed only after every result has been applied, so the
                            // write-back is all or nothing.
                            trans.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    res = -1;       //Some exception occured during operation query.
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return res;
        }

        /// <summary>
        /// Uploads the entries under the key "SafetySecuringlist". Failed items are saved through
        /// SyncResult.Save before the successful ones are written back. The method returns 0 even
        /// when some items failed. It returns -1 only when the call throws or the write-back fails.
        /// </summary>
        public int Sync(List<SafetySecuringRequestModel> list)
        {
            int res = 0;
            try
            {

                // The body is a JSON object with a single key holding the list, e.g.
                // {"SafetySecuringlist":[...]}.
                Dictionary<string, List<SafetySecuringRequestModel>> jobActivity = new Dictionary<string, List<SafetySecuringRequestModel>>();
                jobActivity.Add("SafetySecuringlist", list);
                string content = JsonConvert.SerializeObject(jobActivity);
                List<SyncResult> syncResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_SAFETRY_SECURING, Method.POST, content);
                foreach (var item in syncResult)
                {
                    // Failed items are kept through SyncResult.Save, and their local rows stay at
                    // SSId 0, so GetUnSync returns them on the next run.
                    if (item.ErrorOccured) item.Save();
                }
                // Only the successful results change local rows; a negative return from the
                // write-back turns into -1 here.
                if (UpdateSyncResultSqlite(syncResult) < 0) res = -1;
            }
            catch (Exception ex)
            {
                string m = ex.Message;
                CommonMethods.LogError(m, "SafetySecuring.Sync()", false);
                res = -1;
            }
            return res;
        }
    }
}
