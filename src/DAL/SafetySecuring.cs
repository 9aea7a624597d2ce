/*
 * Keeps a local SQLite table of safety securing options in step with the server. Downloaded lists
 * are merged into it by trimmed, case-insensitive name. Entries added on this machine are stored
 * with SSId 0, which marks them as unsynced. Sync posts those rows to the server and then writes
 * the server ids back through UpdateSyncResultSqlite. Other methods read the table for lookups,
 * searches and pick lists. Every method that opens its own connection clears the SQLite connection
 * pools when it finishes.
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

namespace IxsaVo.DAL
{
    /// <summary>
    /// Each new instance checks the schema before use, so callers can construct it and query
    /// straight away.
    /// </summary>
    public class SafetySecuring
    {
        /// <summary>
        /// Only the create and existence check use this field; every other query names the table
        /// directly.
        /// </summary>
        private String TABLE_NAME = "SafetySecuring";

        public SafetySecuring()
        {
            // Runs on every construction, so the table exists before any other method touches it.
            this.CreateTableIfNotExists();
        }

        /// <summary>
        /// Returns true whether the table already existed or was just created, and false on any
        /// exception, so a false result does not tell which step failed.
        /// </summary>
        public Boolean CreateTableIfNotExists()
        {
            var Sql = "CREATE TABLE " + TABLE_NAME;
            Sql += "(Id INTEGER PRIMARY KEY AUTOINCREMENT,";
            Sql += "SSId INTEGER,";
            Sql += "SSName VARCHAR(200),";
            Sql += "SyncId VARCHAR(100),";
            Sql += "CreatedBy VARCHAR(100),";
            Sql += "ModifiedBy VARCHAR(200),";
            Sql += "CreatedOn DATETIME,";
            Sql += "ModifiedOn DATETIME)";

            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    var cmd = connection.CreateCommand();
                    // sqlite_master holds one row per schema object; ExecuteScalar returns null
                    // when no object has this name, which sends control to the CREATE branch.
                    cmd.CommandText = "SELECT name FROM sqlite_master WHERE name='" + TABLE_NAME + "'";
                    var cnt = cmd.ExecuteScalar();
                    if (cnt != null && cnt.ToString() == TABLE_NAME)
                    {
                        return true;
                    }
                    else
                    {
                        cmd.CommandText = Sql;
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Runs on success and on failure, so no pooled connection stays open after the
                    // call.
                    SQLiteConnection.ClearAllPools();
                }
            }
        }

        /// <summary>
        /// Merges a server-supplied list into the local table inside one transaction and returns
        /// the count from the last statement run, not a running total; any exception logs, skips
        /// the commit and returns -1.
        /// </summary>
        public int BulkInsertUpdateSqlite(List<SafetySecuringModel> securingList)
        {
            Int32 affectedRows = 0;
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // Matches on SSId, or on the name with spaces trimmed and case ignored,
                            // so " Straps " from the server finds a local "straps".
                            String executeQuery = @"SELECT count(*) As IsExists From SafetySecuring where SSId = @SSId OR UPPER(TRIM(SSName)) = UPPER(TRIM(@SSName))";
                            String existsQry = null;
                            foreach (SafetySecuringModel model in securingList)
                            {
                                // Entries with a null or empty name are skipped and write nothing.
                                if (!string.IsNullOrEmpty(model.SSName))
                                {
                                    var lst = new List<SQLiteParameter>();
                                    DataTable dt = new DataTable();
                                    SQLiteCommand cmds = new SQLiteCommand(executeQuery, connection);
                                    // Server entries without a SyncId take their SSId as text, so
                                    // SSId 42 gives SyncId "42".
                                    if (String.IsNullOrEmpty(model.SyncId))
                                        model.SyncId = model.SSId.ToString();
                                    cmds.Parameters.AddWithValue("@SSName", model.SSName);
                                    cmds.Parameters.AddWithValue("@SSId", model.SSId);
                                    new SQLiteDataAdapter(cmds).Fill(dt);
                                    // count(*) always returns exactly one row, so the branch below
                                    // is always reached and the choice rests on whether the count
                                    // is above zero.
                                    if (dt.Rows.Count > 0)
                                    {
                                        if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                        {
                                            // The row with this SSId or this name takes the
                                            // server's SSId and the trimmed incoming name, for
                                            // example "Straps".
                                            existsQry = @"Update
                                                            SafetySecuring
                                                              SET
                                                               SSId = @Id, SSName = @Name ,  ModifiedOn = @ModifiedOn , SyncId = @SyncId,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  SSId = @Id OR UPPER(TRIM(SSName)) = UPPER(TRIM(@Name))";
                                        }
                                        else
                                        {
                                            // Only a new row records who created it and when; an
                                            // update leaves those columns as they were.
                                            existsQry = @"INSERT INTO SafetySecuring
                                                                   (SSId ,SSName,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                            lst.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                            lst.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                        }
                                    }
                                    lst.Add(new SQLiteParameter("@Id", model.SSId));
                                    // Names are stored trimmed, which keeps the trimmed comparison
                                    // above consistent with what is saved.
                                    lst.Add(new SQLiteParameter("@Name", model.SSName.Trim()));
                                    lst.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                    lst.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                                    lst.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                    SQLiteParameter[] parameterList = lst.ToArray();
                                    command.CommandText = existsQry;

                                    if (parameterList == null || parameterList.Length == 0)
                                    {
                                        affectedRows = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(parameterList);
                                        affectedRows = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Nothing is kept unless every entry succeeds, because an exception
                            // jumps past this commit and the transaction is discarded.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    String msg = ex.Message;
                    CommonMethods.LogError(ex.Message, "SafetySecuring.BulkInsert()", false);
                    affectedRows = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }

            return affectedRows;
        }

        /// <summary>
        /// Builds the next local key as the highest SSId plus the number of unsynced rows plus one:
        /// with a top SSId of 12 and two rows still at 0, it returns 15. Any error returns 0.
        /// </summary>
        private Int32 GetNewID()
        {
            try
            {
                var maxId = Convert.ToInt32(DALSQLite.GetSaclar("select  IFNULL(MAX(SSid), 0) AS MaxId from SafetySecuring", null));
                var modifiedCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from SafetySecuring where SSid = 0", null));
                return maxId + modifiedCount + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves a locally entered option as a new unsynced row; the model's key, audit fields and
        /// timestamps are overwritten with the current user and time before the write.
        /// </summary>
        public int InsertUpdate(SafetySecuringModel model)
        {
            Int32 affectedRows = 0;
            // The key from GetNewID is kept in SyncId, while SSId is set to 0 so that GetUnSync
            // picks the row up later.
            model.SyncId = GetNewID().ToString();
            model.SSId = 0;
            model.CreatedBy = GetLoginParameter.UserId;
            model.ModifiedBy = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            String executeQuery = @"SELECT count(*) As IsExists From SafetySecuring where UPPER(SSName) = @SSName";
                            String existsQry = null;
                            var lst = new List<SQLiteParameter>();
                            // SSId was just set to 0, so this test is always false and the INSERT
                            // branch always runs.
                            if (model.SSId > 0)
                            {
                                existsQry = @"Update
                                                            SafetySecuring
                                                              SET
                                                               ssname = @Name ,  ModifiedOn = @ModifiedOn ,
                                                               ModifiedBy = @ModifiedBy
                                                       WHERE  ssid = @SyncId";
                            }
                            else
                            {
                                existsQry = @"INSERT INTO SafetySecuring
                                                                   (ssid ,SSName,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId)
                                                        VALUES(@ssid ,@SSName,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                lst.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                lst.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                            }
                            lst.Add(new SQLiteParameter("@ssid", model.SSId));
                            lst.Add(new SQLiteParameter("@SSName", model.SSName));
                            lst.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            lst.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                            lst.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            SQLiteParameter[] parameterList = lst.ToArray();
                            command.CommandText = existsQry;

                            if (parameterList == null || parameterList.Length == 0)
                            {
                                affectedRows = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(parameterList);
                                affectedRows = command.ExecuteNonQuery();
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure returns -1 and the transaction is not committed, so no partial
                    // row is left behind.
                    affectedRows = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return affectedRows;
        }

        /// <summary>
        /// Compares names case-insensitively by upper-casing both sides, without trimming; name
        /// must not be null because ToUpper is called on it.
        /// </summary>
        public Boolean IsExists(string name)
        {
            var paramlist = new SQLiteParameter[1];
            paramlist[0] = new SQLiteParameter("@Name", name.ToUpper());
            var ret = DALSQLite.GetSaclar("SELECT count(*) FROM SafetySecuring WHERE Upper(SSName) = @Name", paramlist);
            // A count of zero becomes false and any positive count becomes true; a null scalar
            // also gives false.
            if (ret != null)
                return Convert.ToBoolean(Convert.ToInt32(ret));
            else
                return false;
        }

        /// <summary>
        /// Removes every row, synced and unsynced alike, and returns the number deleted as reported
        /// by ExecNonQuery.
        /// </summary>
        public int DeletePrimarySecuringToSqlite()
        {
            var paramlist = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM SafetySecuring", paramlist);
        }

        /// <summary>
        /// Fetches the full list from the server with a GET request. If the request fails, throws,
        /// or the response is not marked Success, the caller gets an empty list rather than null.
        /// </summary>
        public SafetySecuringListResponse GetAllSecuringForMobile()
        {
            SafetySecuringListResponse list = new SafetySecuringListResponse()
            {
                SafetySecuringlist = new List<SafetySecuringModel>()
            };
            DataSet dt = new DataSet();
            try
            {
                var param = new Dictionary<string, object>();
                var response = DOSApi.Execute<SafetySecuringListResponse>(CommonMethods.GET_SECURITY_SECURINGS, Method.GET, "", param);
                if (response.Success)
                {
                    list = response;
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Builds a pick list whose first entry is always the "Safety Securing" prompt with Id 0,
        /// followed by the stored options in case-insensitive name order.
        /// </summary>
        public List<OptionSet> GetSafetySecuringOptionSetToSqlite()
        {
            var list = new List<OptionSet>();
            OptionSet item1 = new OptionSet();
            item1.Id = 0;
            item1.Value = "Safety Securing";
            // Because the prompt is added before the try block, a failed query still returns a
            // list containing just this entry.
            list.Insert(0, item1);
            try
            {
                var param = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select mSID,SSId,SSName from SafetySecuring where mSID > 0  order by upper(SSName)", param);

                for (int a = 0; a < dt.Rows.Count; a++)
                {
                    OptionSet item = new OptionSet()
                    {
                        Id = Convert.ToInt32(dt.Rows[a]["mSID"].ToString()),
                        Value = dt.Rows[a]["SSName"].ToString()
                    };
                    list.Add(item);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Returns only rows that have a server id (SSId above 0), optionally filtered to names
        /// containing the given text, and returns null on error.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                var param = new SQLiteParameter[0];
                string query = "Select mSID,SSId,SSName from SafetySecuring where SSId > 0  order by Upper(SSName)";

                // A null, empty or whitespace-only name means no filter; any other value matches
                // anywhere in the name, so "str" finds "Straps".
                if (!string.IsNullOrWhiteSpace(name))
                {
                    query = "Select mSID,SSId,SSName from SafetySecuring where SSId > 0 and SSName like @Name  order by Upper(SSName)";
                    // The wildcards go into the parameter value rather than the SQL text, so the
                    // search text is never spliced into the query.
                    param = new SQLiteParameter[] { new SQLiteParameter("@Name", "%" + name + "%") };
                }
                DataTable dt = DALSQLite.GetDataTable(query, param);
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Sync
        /// <summary>
        /// Collects every row still at SSId 0, which are the rows added on this machine and not yet
        /// accepted by the server, mapped to request models for upload.
        /// </summary>
        public static List<SafetySecuringRequestModel> GetUnSync()
        {
            var list = new List<SafetySecuringRequestModel>();
            try
            {
                var param = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select * from SafetySecuring Where SSid = 0", param);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<SafetySecuringRequestModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "SafetySecuring.GetUnSync", false);
            }
            return list;
        }

        /// <summary>
        /// Writes server ids back onto the local rows after an upload; results flagged with an
        /// error are skipped and keep their rows unsynced, so they are sent again on the next sync.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            Int32 affectedRows = 0;
            using (var connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            foreach (SyncResult model in sycnResultlist)
                            {
                                if (!model.ErrorOccured)
                                {
                                    var lst = new List<SQLiteParameter>();
                                    // EntityId is the server's id and SyncId is matched against
                                    // the SyncId column; both are converted to Int32, so a
                                    // non-numeric value throws and the whole batch returns -1
                                    // without committing.
                                    lst.Add(new SQLiteParameter("@ID", Convert.ToInt32(model.EntityId)));
                                    lst.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(model.SyncId)));
                                    SQLiteParameter[] parameterList = lst.ToArray();
                                    // The SSId = 0 condition leaves rows that already have a
                                    // server id unchanged, so applying the same results twice
                                    // alters nothing.
                                    command.CommandText = @"
                                                                            Update
                                                                               SafetySecuring
                                                                              Set
                                                                                SSId = @ID
                                                                             where SyncId = @SyncId and SSId = 0;";

                                    if (parameterList == null || parameterList.Length == 0)
                                    {
                                        affectedRows = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(parameterList);
                                        affectedRows = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // All successful results are committed together; the return value is
                            // the count from the last update only.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    affectedRows = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }

            return affectedRows;
        }

        /// <summary>
        /// Uploads the unsynced rows and then applies the server's per-item results locally,
        /// returning 0 when the round trip completes and -1 when any step throws.
        /// </summary>
        public int Sync(List<SafetySecuringRequestModel> list)
        {
            int affectedRows = 0;

            try
            {
                var result = new Dictionary<string, List<SafetySecuringRequestModel>>();
                // The server expects the array under the key "SafetySecuringlist", so the body is
                // sent as {"SafetySecuringlist":[...]}.
                result.Add("SafetySecuringlist", list);
                var preSafetySecuringlist = JsonConvert.SerializeObject(result);

                var afterSyncResul = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_SAFETRY_SECURING, Method.POST, preSafetySecuringlist, null);

                // A null result from the API makes this loop throw, which is caught below and
                // reported as -1.
                foreach (SyncResult item in afterSyncResul)
                {
                    // Failed items are passed to Save before the local update, which itself
                    // ignores them.
                    if (item.ErrorOccured)
                        item.Save();
                }
                // The count returned here is not used, so Sync still returns 0 even when this
                // update reports -1.
                this.UpdateSyncResultSqlite(afterSyncResul);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "SafetySecuring.Sync()", false);
                affectedRows = -1;
            }
            return affectedRows;
        }
        #endregion
    }
}
