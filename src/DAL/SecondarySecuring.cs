/*
 * Stores the secondary securing lookup list in the local SQLite table SecondarySecuring and
 * exchanges it with the server through DOSApi. Rows that came from the server carry the server's
 * Id. Rows added on the device are stored with Id 0 and a SyncId, and Id 0 is what marks a row as
 * not yet synced. GetUnSyncSecondarySecuring collects those rows and Sync posts them.
 * UpdateSyncResultSqlite then writes back the server Id, matching rows by SyncId. Screens read
 * rows with mSSId greater than 0 through GetList and the option-set method.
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
    public class SecondarySecuring
    {
        /// <summary>
        /// Upserts a list of server records in one transaction. A record matches an existing row if
        /// the Id is equal or if the names are equal after trimming and ignoring case. Records with
        /// an empty or null Name are skipped. Returns the row count of the last statement run, 0 if
        /// nothing ran, or -1 after any exception. On -1 the transaction is disposed without a
        /// commit, so no part of the batch is kept.
        /// </summary>
        public int BulkInsertUpdateSecondarySecuringSqlite(List<SecondarySecuringModel> secondarySecuringList)
        {
            int result = 0;
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // Both sides are trimmed and upper-cased, so " Clamp " in the table
                            // matches "clamp" from the server.
                            string strCheck = "SELECT count(*) As IsExists From SecondarySecuring where Id = @Id OR UPPER(TRIM(Name)) = UPPER(TRIM(@Name))";
                            string strquery = null;
                            foreach (SecondarySecuringModel model in secondarySecuringList)
                            {
                                if (!string.IsNullOrEmpty(model.Name))
                                {
                                    DataTable dt = new DataTable();
                                    SQLiteCommand cmdCheck = new SQLiteCommand(strCheck, connection);
                                    // A record with no SyncId gets its own Id as text. For
                                    // example, Id 7 is given SyncId "7".
                                    if (string.IsNullOrEmpty(model.SyncId))
                                        model.SyncId = model.Id.ToString();
                                    cmdCheck.Parameters.AddWithValue("@Name", model.Name);
                                    cmdCheck.Parameters.AddWithValue("@Id", model.Id);
                                    new SQLiteDataAdapter(cmdCheck).Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        // count(*) always returns exactly one row, so the only
                                        // real choice is between a count of 0 (insert) and a count
                                        // above 0 (update).
                                        if (!(Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0))
                                        {
                                            strquery = @"INSERT INTO SecondarySecuring
                                                                    (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId) 
                                                         VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                        }
                                        else
                                        {
                                            // The row with this Id or this name takes the server's
                                            // Id and name. CreatedOn and CreatedBy are left as they
                                            // were.
                                            strquery = @"Update
                                                        SecondarySecuring
                                                          SET
                                                            Id = @Id, Name = @Name ,  ModifiedOn = @ModifiedOn , SyncId = @SyncId,
                                                           ModifiedBy = @ModifiedBy
                                                        WHERE  Id = @Id OR UPPER(TRIM(Name)) = UPPER(TRIM(@Name))";
                                        }
                                    }
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@Id", model.Id));
                                    // The stored name is trimmed, which keeps the trimmed
                                    // comparison in strCheck consistent with what was written.
                                    parameters.Add(new SQLiteParameter("@Name", model.Name.Trim()));
                                    parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                    parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                    parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                                    parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                    SQLiteParameter[] para = parameters.ToArray();
                                    command.CommandText = strquery;
                                    if (para == null || para.Length == 0)
                                    {
                                        result = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(para);
                                        result = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commits only after every record has run. An exception on any record
                            // skips this line.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception e)
                {
                    string str = e.Message;
                    CommonMethods.LogError(e.Message, "SecondarySecurings.BulkInsert()", false);
                    result = -1;
                }
                finally
                {
                    // Clears all SQLite connection pools after every call, whether or not it
                    // succeeded.
                    SQLiteConnection.ClearAllPools();
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a local SyncId seed for a new row: the largest Id plus the number of unsynced
        /// rows (Id 0) plus one. For example, a maximum Id of 12 with two unsynced rows gives 15.
        /// This keeps seeds of rows added while offline from colliding with each other. Returns 0
        /// if either query throws.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int maxId = Convert.ToInt32(DALSQLite.GetSaclar("SELECT IFNULL(MAX(Id), 0) AS MaxId FROM SecondarySecuring;", null));
                int conunt = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from SecondarySecuring where id = 0", null));

                return maxId + conunt + 1;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one row entered on the device. It always writes Id 0 and stamps the current user
        /// and time, so the row is picked up by the next sync. A row whose name already exists,
        /// ignoring case but not spaces, is updated in place. Returns the affected row count, or -1
        /// after an exception, with the transaction rolled back.
        /// </summary>
        public int InsertUpdateSecondarySecuringSqlite(SecondarySecuringModel model)
        {
            int result = 0;
            // A model with Id 0 gets a fresh seed from GetNewID. A model that already has an Id
            // keeps that value as its seed.
            if (model.Id == 0)
                model.Id = GetNewID();
            // The seed moves into SyncId and Id is reset to 0. For example, a seed of 14 is stored
            // as SyncId "14" with Id 0, and UpdateSyncResultSqlite later finds the row by that
            // SyncId.
            model.SyncId = model.Id.ToString();
            model.Id = 0;
            model.CreatedBy = GetLoginParameter.UserId;
            model.ModifiedBy = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            // Unlike the bulk check, this match ignores only case: neither side is
                            // trimmed, and Id plays no part.
                            string strCheck = "SELECT count(*) As IsExists From SecondarySecuring where UPPER(Name) = UPPER(@Name)";
                            string strquery = null;
                            DataTable dt = new DataTable();
                            SQLiteCommand cmdCheck = new SQLiteCommand(strCheck, connection);
                            cmdCheck.Parameters.AddWithValue("@Name", model.Name);
                            new SQLiteDataAdapter(cmdCheck).Fill(dt);
                            List<SQLiteParameter> pm = new List<SQLiteParameter>();
                            if (dt.Rows.Count > 0)
                            {
                                if (!(Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0))
                                {
                                    strquery = @"INSERT INTO SecondarySecuring
                                                                    (Id ,Name,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId) 
                                                         VALUES(@Id ,@Name,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId)";
                                    pm.Add(new SQLiteParameter("@Id", model.Id));
                                }
                                else
                                {
                                    // The update sets only Name, ModifiedOn and ModifiedBy on rows
                                    // with the same name, so Id, SyncId, CreatedOn and CreatedBy
                                    // stay as they were.
                                    strquery = @"Update
                                                        SecondarySecuring
                                                          SET
                                                            Name = @Name ,  ModifiedOn = @ModifiedOn ,
                                                           ModifiedBy = @ModifiedBy
                                                        WHERE  UPPER(Name) = UPPER(@Name)";
                                    pm.Add(new SQLiteParameter("@mSSId", model.Id));
                                }
                            }
                            pm.Add(new SQLiteParameter("@Name", model.Name));
                            pm.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                            pm.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            pm.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                            pm.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                            pm.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            SQLiteParameter[] para = pm.ToArray();
                            command.CommandText = strquery;
                            if (para == null || para.Length == 0)
                            {
                                result = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(para);
                                result = command.ExecuteNonQuery();
                            }
                            // Reached only when the statement ran without throwing. Otherwise the
                            // catch sets -1 and the transaction is disposed uncommitted.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception e)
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
        /// Checks if SecondarySecuring (name) exists
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>Returns if SecondarySecuring exists</returns>
        public bool IsExists(string name)
        {
            SQLiteParameter[] sqLiteParameters = new SQLiteParameter[1];
            // The name is upper-cased here while the column is upper-cased in SQL, so the match
            // ignores case. A null name throws a NullReferenceException before the query runs.
            sqLiteParameters[0] = new SQLiteParameter("@Name", name.ToUpper());
            object obj = DALSQLite.GetSaclar("SELECT count(*) FROM SecondarySecuring WHERE Upper(Name) = @Name", sqLiteParameters);

            // A count above zero converts to true and zero converts to false. A null scalar is
            // also treated as false.
            if (obj != null)
                return Convert.ToBoolean(Convert.ToInt32(obj));
            else
                return false;
        }

        /// <summary>
        /// Removes every row, synced and unsynced alike, and returns whatever
        /// DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteSecondarySecuringToSqlite()
        {
            SQLiteParameter[] sq = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM SecondarySecuring", sq);
        }

        /// <summary>
        /// Fetches the secondary securing list from the server with an empty body. If the call
        /// fails, reports no success, or throws, the caller gets a response with an empty, non-null
        /// list instead of an error.
        /// </summary>
        public SecondarySecuringlistResponse GetAllPrimarySecuringForMobile()
        {
            SecondarySecuringlistResponse response = new SecondarySecuringlistResponse();
            response.secondarySecuringlist = new List<SecondarySecuringModel>();

            DataSet ds = new DataSet();
            try
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                var res = DOSApi.Execute<SecondarySecuringlistResponse>(CommonMethods.GET_SECONDARY_SECURINGS, Method.GET, "", dict);
                // A null result throws here, which the empty catch turns into the empty default
                // response.
                if (res.Success)
                {
                    response = res;
                }
            }
            catch (Exception ex)
            {
            }

            return response;
        }

        /// <summary>
        /// Returns the rows with mSSId above 0, ordered by name ignoring case, or null if the query
        /// throws.
        /// </summary>
        public DataTable GetList(string name = "")
        {
            try
            {
                SQLiteParameter[] sq = new SQLiteParameter[0];
                string Query = "Select mSSId,Id,Name from SecondarySecuring where mSSId > 0  order by Upper(Name)";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // A non-blank filter becomes a substring match built from the parameter.
                    // SQLite's LIKE ignores case for ASCII letters by default, so "cla" matches
                    // "Clamp".
                    Query = "Select mSSId,Id,Name from SecondarySecuring where mSSId > 0 and Name like '%' || @Name || '%'  order by Upper(Name)";
                    sq = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                }

                var dt = DALSQLite.GetDataTable(Query, sq);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds dropdown options from the local rows. The first entry is always a placeholder
        /// with Id 0 and the label "Secondary Securing", followed by one entry per row with mSSId
        /// above 0, keyed by mSSId.
        /// </summary>
        public List<OptionSet> GetSecondarySecuringOptionSetToSqlite()
        {
            List<OptionSet> lst = new List<OptionSet>();

            OptionSet abc = new OptionSet();
            abc.Id = 0;
            abc.Value = "Secondary Securing";
            lst.Insert(0, abc);

            try
            {
                SQLiteParameter[] sq = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select mSSId,Id,Name from SecondarySecuring where mSSId > 0 order by Upper(Name)", sq);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet op = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mSSId"].ToString()),
                        Value = dt.Rows[i]["Name"].ToString()
                    };
                    lst.Add(op);
                }

                return lst;
            }
            catch (Exception ex)
            {
                // On an error the list comes back with the placeholder and whatever rows were
                // added before the failure.
                return lst;
            }
        }

        /// <summary>
        /// Returns every row with Id 0, mapped to PrimarySecuringRequestModel for posting to the
        /// server. Returns an empty list if there are no such rows or the query throws; a throw is
        /// also logged.
        /// </summary>
        public static List<PrimarySecuringRequestModel> GetUnSyncSecondarySecuring()
        {
            List<PrimarySecuringRequestModel> _list = new List<PrimarySecuringRequestModel>();
            try
            {
                SQLiteParameter[] sq = new SQLiteParameter[0];
                DataTable dt = DALSQLite.GetDataTable("Select * from SecondarySecuring Where id = 0", sq);
                if (dt.Rows.Count > 0)
                {
                    _list = CommonMethods.ToList<PrimarySecuringRequestModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string exx = ex.Message;
                CommonMethods.LogError(ex.Message, "SecondarySecuring.GetUnSyncSecondarySecuring()", false);
            }
            return _list;
        }

        /// <summary>
        /// Writes server-assigned Ids back onto unsynced rows, all in one transaction. Results
        /// flagged ErrorOccured are skipped. Returns the row count of the last update, 0 if none
        /// ran, or -1 after an exception, with nothing committed.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            foreach (SyncResult model in sycnResultlist)
                            {
                                if (!model.ErrorOccured)
                                {
                                    List<SQLiteParameter> para = new List<SQLiteParameter>();
                                    para.Add(new SQLiteParameter("@ID", Convert.ToInt32(model.EntityId)));
                                    para.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(model.SyncId)));
                                    SQLiteParameter[] param = para.ToArray();

                                    // The Id = 0 condition makes a repeated result harmless: once
                                    // a row has its server Id, it no longer matches. For example,
                                    // EntityId 40 with SyncId 14 sets Id 40 on the unsynced row
                                    // whose SyncId is 14.
                                    command.CommandText = @"
                                                                            Update
                                                                               SecondarySecuring
                                                                              Set  
                                                                                Id = @ID 
                                                                             where SyncID = @SyncId and Id = 0;";

                                    if (param == null || param.Length == 0)
                                    {
                                        result = command.ExecuteNonQuery();
                                        continue;
                                    }
                                    command.Parameters.AddRange(param);

                                    result = command.ExecuteNonQuery();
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
        /// Posts the unsynced rows to the server, then stores the returned Ids locally. Returns 0
        /// when the call chain completes and -1 if anything throws. The result of
        /// UpdateSyncResultSqlite does not change this return value.
        /// </summary>
        public int Sync(List<PrimarySecuringRequestModel> list)
        {
            int result = 0;
            try
            {
                Dictionary<string, List<PrimarySecuringRequestModel>> dtJson = new Dictionary<string, List<PrimarySecuringRequestModel>>();
                // The request body is a JSON object with the list under the key
                // "secondarySecuringlist".
                dtJson.Add("secondarySecuringlist", list);

                string data = JsonConvert.SerializeObject(dtJson);
                var resp = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_SECONDARY_SECURING, Method.POST, data, null);
                // Save is called on each result flagged ErrorOccured. The same flag makes
                // UpdateSyncResultSqlite skip those results, so those rows keep Id 0 and go out
                // again on the next sync.
                foreach (var rs in resp)
                {
                    if (rs.ErrorOccured)
                        rs.Save();
                }
                UpdateSyncResultSqlite(resp);
            }
            catch (Exception ex)
            {
                string str = ex.Message;
                CommonMethods.LogError(ex.Message, "PrimarySecuring.Sync()", false);
                result = -1;
            }
            return result;
        }
    }
}
