/*
 * Keeps a local SQLite table of standard types in step with a remote service. Entries created on
 * this device are saved with StandardId 0 and a provisional SyncId, and edits set IsUpdated to 1.
 * GetUnSyncStandardTypes collects both kinds of row and Sync posts them. UpdateSyncResultSqlite
 * then matches the reply on SyncId, gives new rows their server id and clears IsUpdated. Server
 * rows travel the other way through BulkInsertUpdateStandardTypeSqlite, which merges them by
 * trimmed, case-folded name. The remaining methods read rows for lists and dropdowns or delete
 * them, and the sync steps must run in that order: collect, post, write back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using RestSharp;

namespace IxsaVo.DAL
{
    /// <summary>
    /// The class holds no fields. Each method opens its own connection or goes through the shared
    /// SQLite helper, so only the sync sequence imposes an order of calls.
    /// </summary>
    public class StandardType
    {
        #region Insert

        /// <summary>
        /// Merges server rows into the local table. A row whose trimmed name already exists,
        /// ignoring case, updates that local row and gives it the server id; any other row is
        /// inserted with its server id.
        /// </summary>
        public int BulkInsertUpdateStandardTypeSqlite(List<StandardTypeModel> standardtypelist)
        {
            // iResult ends as the affected-row count of the last statement run, not a total across
            // the list, or -1 after any exception.
            int iResult = 0;
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(connection))
                    {
                        using (var mySqlTrans = connection.BeginTransaction())
                        {
                            // TRIM and UPPER on both sides make " pump " and "PUMP" count as the
                            // same name, so server rows find local ones regardless of case or
                            // padding.
                            var CheckQuery = @"SELECT count(*) As IsExists From  [StandardType] where UPPER(TRIM(StandardName)) = UPPER(TRIM(@StandardName)) ";
                            string query = null;
                            foreach (var standardtype in standardtypelist)
                            {
                                var parametersList = new List<SQLiteParameter>();
                                DataTable dt = new DataTable();
                                var IsExistsCommand = new SQLiteCommand(CheckQuery, connection);
                                // A server row with no SyncId gets its StandardID as text, so that
                                // later SyncId matches can find it. For example, StandardID 42
                                // gives SyncId "42".
                                if (string.IsNullOrEmpty(standardtype.SyncId))
                                    standardtype.SyncId = standardtype.StandardID.ToString();
                                IsExistsCommand.Parameters.AddWithValue("@StandardName", standardtype.StandardName);
                                new SQLiteDataAdapter(IsExistsCommand).Fill(dt);
                                // count(*) always returns exactly one row, so this check holds
                                // whenever the query runs. The real decision is the count compared
                                // below.
                                if (dt.Rows.Count > 0)
                                {
                                    // This is the update path. The existing row keeps its creation
                                    // data, and StandardID is overwritten with the server id so
                                    // the local row takes the server's numbering.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        query = @"Update
                                                            [StandardType]
                                                                SET
                                                              StandardName = @StandardName ,  CurrentInspection = @CurrentInspection ,
                                                              ModifiedOn = @ModifiedOn , ModifiedBy = @ModifiedBy, SyncId = @SyncId, StandardID = @StandardID
                                                           WHERE  UPPER(TRIM(StandardName)) = UPPER(TRIM(@StandardName))";
                                    }
                                    else
                                    {
                                        // The insert path also needs the two creation parameters,
                                        // in addition to the shared ones added after this branch.
                                        query = @"INSERT INTO [StandardType]
                                                               ([StandardId]  ,[StandardName] ,[CurrentInspection]  ,[CreatedOn] ,[ModifiedOn] ,[CreatedBy]
                                                               ,[ModifiedBy]  ,[SyncId])
                                                   VALUES(@StandardID   ,@StandardName ,@CurrentInspection ,@CreatedOn ,@ModifiedOn  ,@CreatedBy
                                                               ,@ModifiedBy ,@SyncId)";
                                        parametersList.Add(new SQLiteParameter("@CreatedOn", standardtype.CreatedOn));
                                        parametersList.Add(new SQLiteParameter("@CreatedBy", standardtype.CreatedById));
                                    }
                                }
                                // These parameters are shared by both statements. The update sets
                                // StandardID too, so the matched local row takes the server id.
                                parametersList.Add(new SQLiteParameter("@StandardID", standardtype.StandardID));
                                parametersList.Add(new SQLiteParameter("@StandardName", standardtype.StandardName));
                                parametersList.Add(new SQLiteParameter("@CurrentInspection", standardtype.CurrentInspection));
                                parametersList.Add(new SQLiteParameter("@ModifiedOn", standardtype.ModifiedOn));
                                parametersList.Add(new SQLiteParameter("@ModifiedBy", standardtype.ModifiedById));
                                parametersList.Add(new SQLiteParameter("@SyncId", standardtype.SyncId));
                                var parameters = parametersList.ToArray();
                                cmd.CommandText = query;
                                if (parameters == null || parameters.Length == 0)
                                {
                                    iResult = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameters);
                                    iResult = cmd.ExecuteNonQuery();
                                }
                            }
                            // The commit happens only after every row has run. An exception before
                            // it leaves the transaction uncommitted, so disposal rolls the batch
                            // back, and the catch logs the error and returns -1.
                            mySqlTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "StandardTypes.BulkInsert()", false);
                    iResult = -1;
                }
                finally
                {
                    // This runs whether the merge succeeded or not, and releases the connections
                    // pooled by the SQLite provider.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return iResult;
        }

        /// <summary>
        /// Saves one row that was edited or created on this device. The result is the affected-row
        /// count, or -1 after the error is shown in a message box.
        /// </summary>
        public int InsertUpdateStandardTypeSqlite(StandardTypeModel model)
        {
            int iResult = 0;
            string CheckQuery = "";
            // A positive mStandardID means an existing local row is being edited, so it is found
            // by that key. Otherwise the trimmed, case-folded name decides whether the entry
            // already exists.
            if (model.mStandardID > 0)
            {
                CheckQuery = @"SELECT count(*) As IsExists From  [StandardType] where  mStandardID = @mStandardID ";
            }
            else
            {
                CheckQuery = @"SELECT count(*) As IsExists From  [StandardType] where  UPPER(TRIM(StandardName)) = UPPER(TRIM(@StandardName))";
            }
            // For a new entry, the value from GetNewID becomes the SyncId that pairs this row with
            // the server's reply. StandardID then goes back to 0, which marks the row as not yet
            // on the server. For example, GetNewID returning 15 gives SyncId "15" and StandardID
            // 0.
            if (model.mStandardID == 0)
            {
                //Get new ID(StandardId)
                model.StandardID = GetNewID();
                model.SyncId = model.StandardID.ToString();
                model.StandardID = 0;
            }
            //Assigning Createdby and ModifieldBy with UserID
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            //Assigning CreatedOn and ModifieldOn with current date time
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(connection))
                    {
                        using (var mySqlTrans = connection.BeginTransaction())
                        {
                            string query = null;
                            var parametersList = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();
                            // The existence check takes the one parameter that matches the branch
                            // chosen for CheckQuery above.
                            var IsExistsCommand = new SQLiteCommand(CheckQuery, connection);
                            if (model.mStandardID > 0)
                            {
                                IsExistsCommand.Parameters.AddWithValue("@mStandardID", model.mStandardID);
                            }
                            else
                            {
                                IsExistsCommand.Parameters.AddWithValue("@StandardName", model.StandardName);
                            }
                            new SQLiteDataAdapter(IsExistsCommand).Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // IsUpdated = 1 queues an edited row for the next sync. The
                                    // match is on mStandardId, or on name for a new entry, so the
                                    // name itself can change here.
                                    query = @"Update
                                                            [StandardType]
                                                                SET
                                                              StandardName = @StandardName ,  CurrentInspection = @CurrentInspection ,
                                                              ModifiedOn = @ModifiedOn , ModifiedBy = @ModifiedBy, IsUpdated = 1, SyncId = @SyncId
                                                           WHERE  mStandardId  = @mStandardId OR (@mStandardId = 0 AND UPPER(TRIM(StandardName)) = UPPER(TRIM(@StandardName)))";
                                    // Only the update statement takes @mStandardId. With
                                    // mStandardID 0, the OR branch in its WHERE clause falls back
                                    // to matching by name.
                                    parametersList.Add(new SQLiteParameter("@mStandardId", model.mStandardID));
                                }
                                else
                                {
                                    query = @"INSERT INTO [StandardType]
                                                               ([StandardId]  ,[StandardName] ,[CurrentInspection]  ,[CreatedOn] ,[ModifiedOn] ,[CreatedBy]
                                                               ,[ModifiedBy]  ,[SyncId])
                                                   VALUES(@StandardID   ,@StandardName ,@CurrentInspection ,@CreatedOn ,@ModifiedOn  ,@CreatedBy
                                                               ,@ModifiedBy ,@SyncId)";
                                    parametersList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    parametersList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    // The insert stores StandardID, which is 0 for a new entry
                                    // because of the reset above.
                                    parametersList.Add(new SQLiteParameter("@StandardID", model.StandardID));
                                }
                            }
                            //setting "@" parameters to list
                            parametersList.Add(new SQLiteParameter("@StandardName", model.StandardName.Trim()));
                            parametersList.Add(new SQLiteParameter("@CurrentInspection", model.CurrentInspection));
                            parametersList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            parametersList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            parametersList.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            //Converted into array format.
                            var parameters = parametersList.ToArray();
                            //setting the command text
                            cmd.CommandText = query;
                            if (parameters == null || parameters.Length == 0)
                            {
                                iResult = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(parameters);
                                iResult = cmd.ExecuteNonQuery();
                            }
                            // Each call runs one statement and commits it in its own transaction.
                            mySqlTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    iResult = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return iResult;
        }

        #endregion
        #region Check

        /// <summary>
        /// Compares upper-cased names without trimming, unlike the merge methods, so " Pump" and
        /// "PUMP" differ here. name must not be null, since ToUpper is called on it. A null scalar
        /// result reads as false, and any count above zero reads as true.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@StandardName", name.ToUpper())
            };
            var IsExists = Common.DALSQLite.GetSaclar("SELECT count(*) FROM StandardType WHERE Upper(StandardName) = @StandardName",
                   parameters);
            if (IsExists != null)
                return Convert.ToBoolean(Convert.ToInt32(IsExists));
            else
                return false;
        }

        #endregion

        #region Selection

        /// <summary>
        /// Builds a dropdown list whose first entry is a placeholder with Id 0 and text
        /// "StandardType". Local rows follow, ordered by name ignoring case.
        /// </summary>
        public List<OptionSet> GetStandardTypeOptionSetToSqlite()
        {
            List<OptionSet> standardTypeDefaults = new List<OptionSet>();
            OptionSet defaultModel = new OptionSet();
            defaultModel.Id = 0;
            defaultModel.Value = "StandardType";
            standardTypeDefaults.Insert(0, defaultModel);
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                // mStandardID > 0 keeps only rows that have a local key. Each option's Id is that
                // local key, not the server StandardID.
                DataTable standardTypes = Common.DALSQLite.GetDataTable("Select mStandardID,StandardID,StandardName from StandardType where mStandardID > 0 order by upper(StandardName)",
                    parameters);
                for (int i = 0; i < standardTypes.Rows.Count; i++)
                {
                    OptionSet model = new OptionSet()
                    {
                        Id = Convert.ToInt32(standardTypes.Rows[i]["mStandardID"].ToString()),
                        Value = standardTypes.Rows[i]["StandardName"].ToString()
                    };
                    standardTypeDefaults.Add(model);
                }
            }
            catch (Exception ex)
            {
                // On error the message is logged, and the list returns with the placeholder plus
                // whatever rows were added before the failure.
                CommonMethods.LogError(ex.Message, "StandardType.GetStandardTypeOptionSetToSqlite()", false);
            }
            return standardTypeDefaults;
        }

        /// <summary>
        /// Gives a provisional id for a new entry: the highest StandardID, plus the number of rows
        /// still at 0, plus 1. With a maximum of 12 and no pending rows, successive new entries get
        /// 13, then 14, then 15, because each insert adds one more row at 0. Returns 0 if either
        /// query throws.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                var maxid = Convert.ToInt32(Common.DALSQLite.GetSaclar("select max(standardid) from standardtype", null));
                var seedid = Convert.ToInt32(Common.DALSQLite.GetSaclar("select count(*) from standardtype where standardid = 0", null));
                return maxid + seedid + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// Clears the whole table with no filter and returns the helper's result.
        /// </summary>
        public int DeleteStandardTypeToSqlite()
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { };
            var iResult = Common.DALSQLite.ExecNonQuery("DELETE FROM StandardType", parameters);
            return iResult;
        }

        /// <summary>
        /// Matches on StandardID, the server id, not the local mStandardID. Rows not yet synced all
        /// have StandardID 0, so an id of 0 removes every one of them.
        /// </summary>
        public int DeleteStandardTypeToSqlite(int id)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@StandardID", id)
            };
            var iResult = Common.DALSQLite.ExecNonQuery("DELETE FROM StandardType WHERE StandardID=@StandardID", parameters);
            return iResult;
        }

        #endregion

        #region GetStandardTypesForMobile

        /// <summary>
        /// Only maxRecords is sent to the service, as "maxrecords". The reply replaces the empty
        /// default only when Success is true. Exceptions are swallowed, so a failed call yields the
        /// default response with an empty list.
        /// </summary>
        public StandardTypesListResponse GetStandardTypesForMobile(int pageNumber = 1, int maxRecords = 10, int standardTypeId = 0, DateTime? lastSynced = null, string searchWord = "")
        {
            var standardTypeResponse = new StandardTypesListResponse();
            standardTypeResponse.StandardTypes = new List<StandardTypeModel>();
            if (lastSynced.HasValue)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            DataSet dsStandardType = new DataSet();
            try
            {
                var Parameters = new Dictionary<string, object>();
                Parameters.Add("maxrecords", maxRecords);
                var StandardTypeResponse = DOSApi.Execute<StandardTypesListResponse>(CommonMethods.GET_STANDARD_TYPES, Method.GET, "", Parameters);
                if (StandardTypeResponse.Success)
                {
                    standardTypeResponse = StandardTypeResponse;
                }
            }
            catch (Exception)
            {
            }
            return standardTypeResponse;
        }

        #endregion

        #region GetStandardType
        /// <summary>
        /// Looks up through the LIKE search of GetStandardTypes, so the name matches as a substring
        /// and the first row in name order wins. For example, "Gas" can return "Natural Gas" if
        /// that sorts first. With no match, or a null table after an error, a blank model is
        /// returned.
        /// </summary>
        public StandardTypeModel Get(string name)
        {
            StandardTypeModel model = new StandardTypeModel();
            DataTable dt = GetStandardTypes(name);
            if (dt != null && dt.Rows.Count > 0)
            {
                model = CommonMethods.GetItem<StandardTypeModel>(dt.Rows[0]);
            }
            return model;
        }
        /// <summary>
        /// A null or empty keyword returns every row. Otherwise the keyword is wrapped in % on both
        /// sides for a contains match, and results are ordered by upper-cased name.
        /// </summary>
        public DataTable GetStandardTypes(string searchKeyword = "")
        {
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                string sSql = "select mStandardID,StandardID, StandardName, CurrentInspection from standardtype ";
                if (!String.IsNullOrEmpty(searchKeyword))
                {
                    sSql = sSql + " Where StandardName like @SearchKeyword";
                    parameters = new SQLiteParameter[] {
                        new SQLiteParameter("@SearchKeyword", "%" + searchKeyword + "%")
                    };
                }
                sSql = sSql + " order by upper(standardname)";
                DataTable dt = Common.DALSQLite.GetDataTable(sSql, parameters);
                return dt;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and yield null, which Get treats as no match.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads one row by its local key. If none exists, Rows[0] throws, the message box shows
        /// the error, and the blank model created above is returned.
        /// </summary>
        public StandardTypeModel GetStandardTypeModel(int id)
        {
            StandardTypeModel model = new StandardTypeModel();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@mstandardid", id)
                };
                string sSql = "select * from standardtype where mstandardid = @mstandardid";
                DataTable dt = Common.DALSQLite.GetDataTable(sSql, parameters);
                model = CommonMethods.GetItem<StandardTypeModel>(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return model;
        }

        #endregion

        #region Sync

        /// <summary>
        /// Collects the rows that need uploading: StandardId 0 marks entries the server has never
        /// accepted, and IsUpdated 1 marks edited ones. The result is an empty list when nothing is
        /// pending or an error was logged.
        /// </summary>
        public static List<StandardTypeRequestModel> GetUnSyncStandardTypes()
        {
            List<StandardTypeRequestModel> list = new List<StandardTypeRequestModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { };
                DataTable dt = Common.DALSQLite.GetDataTable(@"Select * from StandardType Where StandardId = 0 or IsUpdated = 1", parameters);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<StandardTypeRequestModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string Exception = ex.Message;
                Common.CommonMethods.LogError(Exception, "Standard.GetUnSyncStandards()", false);
            }
            return list;
        }

        /// <summary>
        /// Writes the server's reply back in one transaction. Returns the affected count of the
        /// last applied result, 0 if none were applied, or -1 after an exception is logged.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int iResult = 0;
            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(connection))
                    {
                        using (var mySqlTrans = connection.BeginTransaction())
                        {
                            foreach (var result in sycnResultlist)
                            {
                                // Results with errors are skipped, so those rows keep StandardId 0
                                // or IsUpdated 1 and are collected again on the next sync.
                                if (!result.ErrorOccured)
                                {
                                    var parametersList = new List<SQLiteParameter>();
                                    // EntityId and SyncId are converted to int here. A value that
                                    // is not a number throws, which sends the whole batch to the
                                    // -1 path before the commit.
                                    parametersList.Add(new SQLiteParameter("@ID", Convert.ToInt32(result.EntityId)));
                                    parametersList.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(result.SyncId)));
                                    var parameters = parametersList.ToArray();
                                    // Only rows still waiting for a server id (StandardId = 0)
                                    // with the matching SyncId take the server's EntityId; edited
                                    // rows only have IsUpdated cleared. Synced rows are never renumbered.
                                    cmd.CommandText = @"
                                                                            Update
                                                                               StandardType
                                                                              Set IsUpdated = 0,
                                                                                StandardId = CASE WHEN StandardId = 0 THEN @ID ELSE StandardId END
                                                                             where SyncID = @SyncId and (StandardId = 0 or IsUpdated = 1);";
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        iResult = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(parameters);
                                        iResult = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            mySqlTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "StandardType.UpdateSyncResultSqlite()", false);
                    iResult = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }
            return iResult;
        }
        /// <summary>
        /// Sends every pending row in one POST under the key "StandardTypeList", then writes the
        /// server ids back. Per-item errors are saved but do not change the return value, which is
        /// 0 unless an exception occurs or the server ids cannot be written back.
        /// </summary>
        public int Sync(List<StandardTypeRequestModel> list)
        {
            var iResult = 0;
            try
            {
                Dictionary<string, List<StandardTypeRequestModel>> standardTypeParams = new Dictionary<string, List<StandardTypeRequestModel>>();
                standardTypeParams.Add("StandardTypeList", list);
                string jsonString = JsonConvert.SerializeObject(standardTypeParams);
                // The reply is a list of SyncResult entries. If the call returns null, the loop
                // below throws and the catch returns -1.
                var SyncResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_STANDARD_TYPES, Method.POST, jsonString, null);

                foreach (var sync in SyncResult)
                {
                    // Failed items are passed to Save. UpdateSyncResultSqlite then skips those
                    // same items, so their rows stay queued for the next attempt.
                    if (sync.ErrorOccured)
                        sync.Save();
                }
                if (UpdateSyncResultSqlite(SyncResult) == -1)
                    iResult = -1;
            }
            catch (Exception ex)
            {
                string Exception = ex.Message;
                Common.CommonMethods.LogError(Exception, "Standard.Sync()", false);

                iResult = -1;
            }
            return iResult;
        }

        #endregion
    }
}
