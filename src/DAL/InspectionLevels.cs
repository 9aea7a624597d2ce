/*
 * Keeps the local SQLite table Inspection_Levels in step with a remote API. The table holds two
 * kinds of id: LevelId and AreaID come from the server, and mLevelId and mAreaId are local keys,
 * which the lookup methods translate between. Server levels are written by
 * BulkInsertUpdateInspectionLevelsSqlite and matched on LevelId. Levels created in the app go
 * through InsertUpdateInspectionLevelsSqlite with LevelId 0 and a SyncId from GetNewID. Such rows
 * are read by GetUnSyncInspectionLevels, posted by Sync, and then stamped with their server id by
 * UpdateSyncResultSqlite through the shared SyncId. Deletes follow a similar path:
 * DeleteInspectionLevelOffLineSqlite flags or removes a row, DeleteSync posts server ids, and
 * DeleteInspectionLvlAfterSyncSqlite removes the rows whose deletes succeeded.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using RestSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using IxsaVo.RequestModel;
using System.Linq;

namespace IxsaVo.DAL
{
    public class InspectionLevels
    {
        /// <summary>
        /// Upserts a batch of server levels in one transaction, matching each on its server
        /// LevelId. Existing rows get their name, area, modified fields and SyncId updated; new
        /// rows are inserted with IsSynced 1. Returns the affected-row count of the last statement,
        /// 0 for an empty list, or -1 after logging when any exception stops the loop; Commit is
        /// then never reached, so earlier rows of the batch are not kept.
        /// </summary>
        public int BulkInsertUpdateInspectionLevelsSqlite(List<InspectionLevelsModel> inspection_Levelslist )
        {
            int id = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            // count(*) always yields exactly one row, so the existence test below
                            // depends on the count value, not on the row count.
                            string existsqlQuery = "SELECT count(*) As IsExists From Inspection_Levels where LevelId = @LevelId";
                            string sqlQuery = null;
                            foreach (InspectionLevelsModel model in inspection_Levelslist)
                            {
                                List<SQLiteParameter> objSqlParameter = new List<SQLiteParameter>();

                                // Server rows without a SyncId get their LevelId as text, so
                                // LevelId 42 gives SyncId "42". Every row written by this method
                                // therefore carries a non-empty SyncId.
                                if(string.IsNullOrEmpty(model.SyncId))
                                    model.SyncId = model.LevelId.ToString();

                                DataTable dt = new DataTable();
                                SQLiteCommand cmd = new SQLiteCommand(existsqlQuery, con);
                                cmd.Parameters.AddWithValue("@LevelId",model.LevelId);
                                new SQLiteDataAdapter(cmd).Fill(dt);

                                // Resolves the local area id from the server AreaID on a separate
                                // connection; it is 0 when Inspection_Areas has no row for that
                                // AreaID. Only the insert statement writes mAreaId, so an update
                                // leaves the stored local area id unchanged.
                                model.mAreaID = GetmAreaIdByPK(model.AreaID);
                                if (dt.Rows.Count > 0)
                                {
                                    // A count above zero selects the update; zero selects the
                                    // insert, which alone binds the creation fields.
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        // The update keeps CreatedOn, CreatedBy, IsSynced and
                                        // mAreaId as stored and changes only the name, area,
                                        // modified fields and SyncId.
                                        sqlQuery = @"Update Inspection_Levels
                                                        SET
                                                          LevelName = @LevelName , AreaID =  @AreaID ,
                                                          ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy, SyncId = @SyncId
                                                        WHERE LevelId = @LevelId;";
                                    }
                                    else
                                    {
                                        sqlQuery = @"INSERT INTO Inspection_Levels
                                                        (LevelId ,LevelName ,AreaID,mAreaId, CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                        VALUES(@LevelId ,@LevelName , @AreaID,@mAreaId ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";

                                        // The creator is taken from CreatedById here, while
                                        // InsertUpdateInspectionLevelsSqlite binds CreatedBy.
                                        objSqlParameter.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        objSqlParameter.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    }
                                }
                                objSqlParameter.Add(new SQLiteParameter("@LevelId", model.LevelId));
                                // The name is trimmed before storage. A null name throws here,
                                // which ends the whole batch in the catch block with -1.
                                objSqlParameter.Add(new SQLiteParameter("@LevelName", model.LevelName.Trim()));
                                objSqlParameter.Add(new SQLiteParameter("@AreaID", model.AreaID));
                                objSqlParameter.Add(new SQLiteParameter("@mAreaId", model.mAreaID));
                                objSqlParameter.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                objSqlParameter.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                objSqlParameter.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                // Server rows are always stored as synced, so
                                // GetUnSyncInspectionLevels, which needs IsSynced 0, never selects
                                // them.
                                objSqlParameter.Add(new SQLiteParameter("@IsSynced", 1));
                                SQLiteParameter[] sqlParam = objSqlParameter.ToArray();

                                // One command object serves every row of the loop; each pass sets
                                // its text and adds that row's parameters to its collection.
                                command.CommandText = sqlQuery;
                                if (sqlParam == null || sqlParam.Length == 0)
                                {
                                    id = command.ExecuteNonQuery();
                                }
                                else
                                {
                                    command.Parameters.AddRange(sqlParam);
                                    id = command.ExecuteNonQuery();
                                }
                            }
                            // Commit runs only after every row has been written, so the batch is
                            // stored as a whole or not at all.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    id = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Levels.BulkInsert()",false);
                }
                finally
                {
                
                }
            }
            return id;
        }

        /// <summary>
        /// Produces the next SyncId for a level created in the app. Example: if the largest server
        /// LevelId is 57 and offline rows hold SyncIds 58 and 60, the result is max(57, 60) + 1 =
        /// 61. On any exception it logs the error and returns 0.
        /// </summary>
        int GetNewID()
        {
            try
            {
                int maxID = Convert.ToInt32(DALSQLite.GetSaclar("select max(levelid) from inspection_levels", null));
                // The new SyncId is one above both the server maximum and the highest SyncId held
                // by an offline row (LevelId 0), so every new local row gets a distinct SyncId.
                int newCounter = Convert.ToInt32(DALSQLite.GetSaclar("select IFNULL(max(CAST(SyncId AS INTEGER)),0) from inspection_levels where levelid = 0", null));
                return Math.Max(maxID, newCounter) + 1;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionLevels.BulkInsert()", false);
                return 0;
            }
        }

        //^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^
        //******************************Sqlite start Insert Update Inspection Levels***********************
        //^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^
        public int InsertUpdateInspectionLevelsSqlite(InspectionLevelsModel model)
        {
            // Saves one level edited or created in the app and returns its local mLevelId, which
            // is also written back into model.mLevelId. A positive model.mLevelId is matched
            // exactly. Otherwise the level is matched by local area and by name, ignoring case and
            // surrounding spaces. A match is updated; no match means a new row is inserted. Any
            // exception yields -1 without logging.
            int id = 0;

            // A level without a server id is an offline creation and receives a fresh SyncId from
            // GetNewID, which runs on its own connection before this one opens. Levels that
            // already have a server id keep their SyncId.
            if (model.LevelId == 0)
                model.SyncId = GetNewID().ToString();

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            string existsqlQuery = "";

                            // Chooses the match rule. The IFNULL wrapper makes either query return
                            // a single row holding 0 when nothing matches.
                            if (model.mLevelId > 0)
                            {
                                existsqlQuery = "SELECT IFNULL((SELECT mLevelId FROM Inspection_Levels WHERE mLevelId = @mLevelId  LIMIT 1),0) AS mLevelId";
                            }
                            else
                            {
                                // Example: the name "Deck 2 " in mAreaId 5 matches a stored "deck
                                // 2" in mAreaId 5, because both sides are upper-cased and trimmed.
                                existsqlQuery = "SELECT IFNULL((SELECT mLevelId FROM Inspection_Levels WHERE mAreaId = @mAreaId and TRIM(UPPER(LevelName)) = TRIM(UPPER(@LevelName)) LIMIT 1),0) AS mLevelId";
                            }
                            string sqlQuery = null;
                            List<SQLiteParameter> objSqlParameter = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();
                            SQLiteCommand cmd = new SQLiteCommand(existsqlQuery, con);
                            if (model.mLevelId > 0)
                            {
                                cmd.Parameters.AddWithValue("@mLevelId", model.mLevelId);
                            }
                            else
                            {
                                cmd.Parameters.AddWithValue("@LevelName", model.LevelName);
                            }
                            cmd.Parameters.AddWithValue("@mAreaId", model.mAreaID);
                            new SQLiteDataAdapter(cmd).Fill(dt);
                            // Because of IFNULL this test always passes. The choice then rests on
                            // whether the returned mLevelId is positive, and 0 means insert.
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["mLevelId"]) > 0)
                                {
                                    // The trailing SELECT returns the matched mLevelId, so
                                    // ExecuteScalar yields an id on the update path just as on the
                                    // insert path. SyncId, IsSynced and the creation fields stay
                                    // as stored.
                                    sqlQuery = @"Update Inspection_Levels
                                                        SET
                                                          LevelName = @LevelName , AreaID =  @AreaID ,mAreaId = @mAreaId,
                                                          ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                        WHERE mLevelId = @mLevelId; 

                                                            SELECT @mLevelId;
                                                            ";
                                    // The id comes from the lookup, not from the model, so a match
                                    // by name yields the existing row's mLevelId.
                                    objSqlParameter.Add(new SQLiteParameter("@mLevelId", Convert.ToInt32(dt.Rows[0]["mLevelId"])));

                                }
                                else
                                {
                                    // mLevelId is not in the column list; the code reads
                                    // last_insert_rowid() and stores it as the row's mLevelId.
                                    sqlQuery = @"INSERT INTO Inspection_Levels
                                                        (LevelId ,LevelName ,AreaID,mAreaId, CreatedOn ,ModifiedOn
                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                        VALUES(@LevelId ,@LevelName , @AreaID,@mAreaId ,@CreatedOn ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced); 

                                                        SELECT last_insert_rowid(); 

                                                            ";
                                    objSqlParameter.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    objSqlParameter.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                    // IsSynced is taken from the model. A row saved with 0 here is
                                    // later picked up by GetUnSyncInspectionLevels.
                                    objSqlParameter.Add(new SQLiteParameter("@IsSynced", model.IsSynced));
                                }
                            }
                            // These parameters are bound for both statements. ModifiedBy comes
                            // from model.ModifiedBy, unlike the bulk path, which uses
                            // ModifiedById.
                            objSqlParameter.Add(new SQLiteParameter("@LevelId", model.LevelId));
                            objSqlParameter.Add(new SQLiteParameter("@LevelName", model.LevelName));
                            objSqlParameter.Add(new SQLiteParameter("@AreaID", model.AreaID));
                            objSqlParameter.Add(new SQLiteParameter("@mAreaId", model.mAreaID));
                            objSqlParameter.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            objSqlParameter.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                            objSqlParameter.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            SQLiteParameter[] sqlParam = objSqlParameter.ToArray();

                            command.CommandText = sqlQuery;
                            if (sqlParam == null || sqlParam.Length == 0)
                            {
                                id = command.ExecuteNonQuery();
                            }
                            else
                            {
                                command.Parameters.AddRange(sqlParam);
                                // The scalar is the value of the final SELECT, read as a 64-bit
                                // SQLite integer and narrowed to int. A positive id is copied back
                                // so the caller sees the local key.
                                Int64 retVal = (Int64)command.ExecuteScalar();
                                id = Convert.ToInt32(retVal);
                                if(id >0)
                                {
                                    model.mLevelId = id;
                                }
                            }
                            // The lookup and the write share this transaction, and nothing is
                            // committed if either one throws.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    string i = ex.Message;
                    // The exception is dropped; callers only see -1.
                    id = -1;
                }
                finally
                {

                }
            }
            return id;
        }

        //<summary>
        /// to check if the inspection level is exist or not
        /// </summary>
        /// <returns></returns>
        public bool IsExists(string name,int mareaid)
        {
            // Both sides of the name comparison are upper-cased and trimmed, and the search is
            // limited to the given local area. Any count above zero gives true. A null name throws
            // on ToUpper before the query runs.
            SQLiteParameter[] arr = new SQLiteParameter[2];
            arr[0] = new SQLiteParameter("@LevelName", name.ToUpper().Trim());
            arr[1] = new SQLiteParameter("@mAreaId", mareaid);
            object val = DALSQLite.GetSaclar("SELECT count(*) FROM Inspection_Levels WHERE Upper(TRIM(LevelName)) = @LevelName AND mAreaId = @mAreaId", arr);
            if (val != null)
                return Convert.ToBoolean(Convert.ToInt32(val));
            else
                return false;
        }
        public int DeleteInspectionLevelsToSqlite()
        {
            SQLiteParameter[] arr = new SQLiteParameter[0];
            // Removes every row in the table, synced or not, and returns what ExecNonQuery
            // reports.
            return DALSQLite.ExecNonQuery("DELETE FROM Inspection_Levels", arr);

        }
        //api
        public InspectionLevelsListResponse GetInspectionLevelsForMobile(int rigId, int pageNumber = 1, int maxRecords = 10, int levelId = 0
            , DateTime? lastSynced = null)
        {
            // The caller always gets a non-null response, holding an empty list unless the API
            // call succeeds.
            InspectionLevelsListResponse objInspectionLevelsmodel = new InspectionLevelsListResponse();
            objInspectionLevelsmodel.InspectionLevels = new List<InspectionLevelsModel>();

            if (lastSynced != null)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            DataSet ds = new DataSet();

            try
            {
                Dictionary<string, object> queryParams = new Dictionary<string, object>();
                queryParams.Add("RigId", rigId);
                queryParams.Add("maxRecords", maxRecords);

                // Only RigId and maxRecords are sent as query values. An unsuccessful response or
                // an exception leaves the empty default in place.
                InspectionLevelsListResponse response = DOSApi.Execute<InspectionLevelsListResponse>(CommonMethods.GET_INSPECTION_LEVELS, Method.GET, "", queryParams);
                if (response.Success)
                {
                    objInspectionLevelsmodel = response;
                }
            }
            catch (Exception ex)
            {
            }

            return objInspectionLevelsmodel;
        }

        // uses for order by selection  
        public List<OptionSet> GetLevelOptionSetToSqlite(int mareaId)
        {
            // A placeholder option with Id 0 and the text "Level" always comes first, so the list
            // is never empty. If the query fails, only the placeholder is returned.
            List<OptionSet> list = new List<OptionSet>();
            OptionSet os = new OptionSet();
            os.Id = 0;
            os.Value = "Level";
            list.Insert(0, os);

            try
            {
                SQLiteParameter[] arr = new SQLiteParameter[1];
                arr[0] = new SQLiteParameter("@mAreaId", mareaId);

                // Levels of the given local area are sorted ignoring case, and each option's Id
                // holds the local mLevelId, not the server LevelId.
                DataTable dt = DALSQLite.GetDataTable("Select mLevelId,LevelName from Inspection_Levels Where  mAreaId = @mAreaId  order by upper(LevelName)", arr);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet _os = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mLevelId"].ToString()),
                        Value = dt.Rows[i]["LevelName"].ToString()

                    };
                    list.Add(_os);
                }
            }
            catch (Exception ex)
            {
            }

            return list;
        }

        // uses for searching in inspection list 
        public DataTable GetList(int areaId)
        {
            try
            {
                SQLiteParameter[] arr = new SQLiteParameter[1];
                arr[0] = new SQLiteParameter("@areaId", areaId);
                // Unlike the option list, this filters on the server AreaID and returns server
                // LevelIds. It returns an empty table when there are none and null on failure, so
                // callers must handle null.
                DataTable dt = DALSQLite.GetDataTable("Select LevelId,LevelName from Inspection_Levels Where  AreaID = @areaId order by upper(LevelName)", arr);

                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        //==============================Sync=================================================================================================================

        public static List<InspectionLevelRequestModel> GetUnSyncInspectionLevels()
        {
            // Collects levels created offline that still wait for upload, meaning rows with
            // LevelId 0 and IsSynced 0. On an exception the error is logged and the rows converted
            // so far are returned.
            var list = new List<InspectionLevelRequestModel>();

            try
            {
                SQLiteParameter[] arr = new SQLiteParameter[0];
                // A level saved before its area reached the server has AreaID 0 and a local
                // mAreaId. The join then takes that area's server AreaId from Inspection_Areas,
                // and COALESCE otherwise keeps the row's own AreaID. Example: AreaID 0 and mAreaId
                // 3, where area 3 has AreaId 88, sends AreaID 88.
                DataTable dt = DALSQLite.GetDataTable(@"Select 
                                                                il.mLevelId,
                                                                il.LevelId,
                                                                il.LevelName,
                                                                COALESCE(ia.AreaId, il.AreaId) as AreaID,
                                                                il.mAreaId,
                                                                il.IsSynced,
                                                                il.SyncId,
                                                                il.CreatedOn,
                                                                il.ModifiedOn,
                                                                il.CreatedBy,
                                                                il.ModifiedBy 
                                                                from Inspection_Levels il
                                                                 LEFT JOIN Inspection_Areas ia ON 
                                                                (il.AreaID = 0 AND il.mAreaId > 0 AND il.mAreaId = ia.mAreaId) 
                                                                Where il.LevelId = 0  AND il.IsSynced = 0;", arr);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // The SyncId is parsed to an int here and later serves to match server
                        // results back to these rows. A NULL date or id column throws on
                        // conversion, which ends the loop.
                        InspectionLevelRequestModel levelModel = new InspectionLevelRequestModel
                        {
                            LevelId = Convert.ToInt32(row["LevelId"]),
                            LevelName = Convert.ToString(row["LevelName"]),
                            AreaID = Convert.ToInt32(row["AreaID"]),
                            CreatedOn = Convert.ToDateTime(row["CreatedOn"]),
                            ModifiedOn = Convert.ToDateTime(row["ModifiedOn"]),
                            SyncId = Convert.ToInt32(row["SyncId"]),
                            CreatedBy = new UserInfo { Id = row["CreatedBy"].ToString() },
                            ModifiedBy = new UserInfo { Id = row["ModifiedBy"].ToString() },
                        };
                        list.Add(levelModel);
                    }
                }
            }
            catch (Exception ex)
            {
                string i = ex.Message;
                CommonMethods.LogError(ex.Message, "Inspection_Levels.GetUnSyncInspectionLevels()", false);
            }
            return list;
        }

        /// <summary>
        /// Writes successful upload results back to their local rows. A row is found by its SyncId,
        /// and only while its LevelId is still 0. It receives the server LevelId, IsSynced 1 and
        /// AreaID from LocalFKId, so applying the same result twice changes nothing the second
        /// time. Returns the last affected count, 0 when no result applies, or -1 on an exception,
        /// with nothing committed.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int id = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            foreach (SyncResult result in sycnResultlist)
                            {
                                // Failed results are skipped; Sync has already stored them through
                                // Save.
                                if (!result.ErrorOccured)
                                {
                                    List<SQLiteParameter> objSqlParameter = new List<SQLiteParameter>();
                                    // EntityId, SyncId and LocalFKId are converted with
                                    // Convert.ToInt32, so a non-numeric value throws and abandons
                                    // the whole transaction.
                                    objSqlParameter.Add(new SQLiteParameter("@ID", Convert.ToInt32(result.EntityId)));
                                    objSqlParameter.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(result.SyncId)));
                                    objSqlParameter.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(result.LocalFKId)));

                                    SQLiteParameter[] sqlParam = objSqlParameter.ToArray();
                                    command.CommandText = @"
                                                                            Update
                                                                               Inspection_Levels
                                                                              Set
                                                                                LevelId = @ID,
                                                                                IsSynced = 1 ,
                                                                                AreaID = @LocalFKId    
                                                                             where SyncID = @SyncId and LevelId = 0;";
                                    if (sqlParam == null || sqlParam.Length == 0)
                                    {
                                        id = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(sqlParam);
                                        id = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commit follows the loop, so either all successful results are
                            // applied or none are.
                            transaction.Commit();

                        }
                    }

                }
                catch (Exception)
                {
                    id = -1;
                }
                finally
                {

                }
            }
            return id;
        }

        /// <summary>
        /// Uploads offline levels as a JSON object whose InspectionLevelList member holds the list,
        /// then applies the per-item results locally. Successful results are matched back to the
        /// request by SyncId and take the AreaID that was sent as their LocalFKId, which
        /// UpdateSyncResultSqlite then stores.
        /// </summary>
        public int Sync(List<InspectionLevelRequestModel> list)
        {
            int result = 0;
            try
            {
                Dictionary<string, List<InspectionLevelRequestModel>> queryParams = new Dictionary<string, List<InspectionLevelRequestModel>>();
                queryParams.Add("InspectionLevelList", list);
                string data = JsonConvert.SerializeObject(queryParams); ;
                List<SyncResult> syncresult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_LEVELS, RestSharp.Method.POST, data);

                foreach (SyncResult item in syncresult)
                {
                    // Failed items are kept through their own Save method and keep the LocalFKId
                    // they arrived with.
                    if (item.ErrorOccured)
                        item.Save();
                    else
                    {
                        // Example: a result with SyncId "61" matches the request item with SyncId
                        // 61, and that item's AreaID, say 88, becomes LocalFKId. If no item
                        // matches, LocalFKId stays as received.
                        var inspectionLevelInfo = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();
                        if (inspectionLevelInfo != null)
                        {
                            item.LocalFKId = inspectionLevelInfo.AreaID;
                        }
                    }
                }

                // The local update runs even for an empty result list, and then returns 0.
                int i = UpdateSyncResultSqlite(syncresult);
                if (i < 0)
                    result = -1;

            }
            catch (Exception ex)
            {
                string r = ex.Message;
                CommonMethods.LogError(r, "InspectionLevels.Sync()", false);

                result = -1;
            }
            // The result is 0 when the request and local update ran, and -1 when an exception
            // was thrown or the local update failed.
            return result;
        }

        /// <summary>
        /// Maps a server AreaId to the local mAreaId through Inspection_Areas, reading only the
        /// first matching row. Returns 0 when no row matches or when an error occurs, which is
        /// written to the console.
        /// </summary>
        public int GetmAreaIdByPK(int AreaId)
        {
            int mAreaId = 0;
            try
            {
                using (var connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT mAreaId FROM Inspection_Areas WHERE AreaId = @AreaId";

                    using (var command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@AreaId", AreaId);

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mAreaId = Convert.ToInt32(reader["mAreaId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the mArea ID by AreaId: " + ex.Message);
            }

            return mAreaId;
        }
        /// <summary>
        /// Maps a server LevelId to the local mLevelId. Returns 0 when no row matches or on error.
        /// </summary>
        public int GetmLevelIdByLevelId(int LevelId)
        {
            int mLevelid = 0;
            try
            {
                using (var connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT mLevelId FROM Inspection_Levels WHERE LevelId = @LevelId";

                    using (var command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@LevelId", LevelId);

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mLevelid = Convert.ToInt32(reader["mLevelId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return mLevelid;
        }

        /// <summary>
        /// Returns the local mLevelId, not a server id, for the first row whose name equals the
        /// argument in any area. Unlike IsExists, the name is neither trimmed nor upper-cased.
        /// Returns 0 when nothing matches or on error.
        /// </summary>
        public int GetLevelIdByName(string levelName)
        {
            int mLevelid = 0;
            try
            {
                using (var connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT mLevelId FROM Inspection_Levels WHERE LevelName = @LevelName";

                    using (var command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@LevelName", levelName);

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mLevelid =  Convert.ToInt32(reader["mLevelId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return mLevelid;
        }

        /// <summary>
        /// Returns the local mLevelId of every level in the given local area. The list is empty
        /// when there are none, and holds the ids read so far if an error interrupts the read.
        /// </summary>
        public List<int> GetLevelIdsByAreaId(int mareads)
        {
            List<int> LevelIds = new List<int>();
            try
            {
                using (var connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT mLevelId FROM Inspection_Levels WHERE mAreaId = @mAreaId";

                    using (var command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@mAreaId", mareads);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int LevelId = Convert.ToInt32(reader["mLevelId"]);
                                LevelIds.Add(LevelId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving Level IDs by Area ID: " + ex.Message);
            }

            return LevelIds;
        }

        /// <summary>
        /// Removes local rows whose server delete succeeded, matching each result's EntityId
        /// against the server LevelId. Failed results leave their rows in place. Returns the last
        /// affected count, 0 when nothing applies, or -1 on an exception, with nothing committed.
        /// </summary>
        public int DeleteInspectionLvlAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int id = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            string sqlQuery = @"DELETE FROM Inspection_Levels
                                                    where
                                                       LevelId = @LevelId";
                            foreach (SyncResult item in deleteSyncList)
                            {
                                if (!item.ErrorOccured)
                                {
                                    List<SQLiteParameter> objSqlParameter = new List<SQLiteParameter>();
                                    objSqlParameter.Add(new SQLiteParameter("@LevelId", item.EntityId));
                                    SQLiteParameter[] sqlParam = objSqlParameter.ToArray();

                                    command.CommandText = sqlQuery;
                                    if (sqlParam == null || sqlParam.Length == 0)
                                    {
                                        id = command.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        command.Parameters.AddRange(sqlParam);
                                        id = command.ExecuteNonQuery();
                                    }
                                }
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    id = -1;
                }
                finally
                {

                }
            }
            return id;
        }

        /// <summary>
        /// Returns the rows with the given local mLevelId, mapped into models by
        /// CommonMethods.ToList. Returns an empty list when there are none or when an error occurs,
        /// which is logged.
        /// </summary>
        public List<InspectionLevelsModel> GetSyncInspectionLevels(int mlevelId)
        {
            List<InspectionLevelsModel> list = new List<InspectionLevelsModel>();
            try
            {
                SQLiteParameter[] arr = new SQLiteParameter[1];
                arr[0] = new SQLiteParameter("@mlevelId", mlevelId);
                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Inspection_Levels WHERE mLevelId = @mLevelId", arr);
                if (dt.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<InspectionLevelsModel>(dt);
                }
            }
            catch (Exception ex)
            {
                string r = ex.Message;
                CommonMethods.LogError(r, "Inspection_Levels.GetSyncInspectionLevels()", false);
            }
            return list;
        }

        public List<SyncResult> DeleteSync(List<Entity> ids)
        {
            try
            {
                // Each entity is reduced to an object holding only its Id, so the body is a JSON
                // object whose Ids member lists objects with one Id each.
                var inspectionLevelsIds = ids.Select(entity => new { Id = entity.Id }).ToList();
                Dictionary<string, List<object>> queryParams = new Dictionary<string, List<object>> { { "Ids", inspectionLevelsIds.Cast<object>().ToList() } };
                string data = JsonConvert.SerializeObject(queryParams);

                // Failed results are stored through Save, and all results are returned for the
                // caller to pass to DeleteInspectionLvlAfterSyncSqlite. An exception yields an
                // empty list after logging.
                List<SyncResult> result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_LEVELS, Method.POST, data);
                foreach (SyncResult item in result)
                    if (item.ErrorOccured)
                        item.Save();

                return result;
            }
            catch (Exception ex)
            {
                string r = ex.Message;
                CommonMethods.LogError(r, "InspectionLevels.DeleteSync()", false);
                return new List<SyncResult>();
            }
        }

        /// <summary>
        /// Maps a local mAreaId to the server AreaId, the reverse of GetmAreaIdByPK. Returns 0 when
        /// no row matches or on error.
        /// </summary>
        public int GetAreaIdByPK(int mAreaId)
        {
            int aredaId = 0;
            try
            {
                using (var connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT AreaId FROM Inspection_Areas WHERE mAreaId = @mAreaId";

                    using (var command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@mAreaId", mAreaId);

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                aredaId = Convert.ToInt32(reader["AreaId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by mzoneId: " + ex.Message);
            }

            return aredaId;
        }
        /// <summary>
        /// Deletes a level offline. A level that already has a server id is kept and flagged
        /// IsDelete = 1; a level never uploaded is removed outright. Returns the affected row
        /// count, or -1 on an exception.
        /// </summary>
        public int DeleteInspectionLevelOffLineSqlite(int mLevelId)
        {
            int id = 0;
            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    // The server id, read through CommonDAL before the transaction starts, decides
                    // which statement runs.
                    int LevelId = CommonDAL.GetLevelIdByPK(mLevelId);
                    string sqlQuery = "";

                    using (SQLiteCommand command = new SQLiteCommand(con))
                    {
                        using (SQLiteTransaction transaction = con.BeginTransaction())
                        {
                            // Each statement also checks LevelId, so it touches no row whose state
                            // does not fit the chosen branch. For example, the DELETE needs
                            // LevelId 0 and removes nothing from a row that already has a server
                            // id.
                            if (LevelId > 0)
                            {
                                sqlQuery = @"Update Inspection_Levels
                                                Set IsDelete = 1
                                                    where
                                                       mLevelId = @mLevelId AND LevelId > 0";
                            }
                            else
                            {
                                sqlQuery = @"DELETE FROM Inspection_Levels
                                                    where
                                                       mLevelId = @mLevelId AND LevelId = 0";
                            }

                            command.Parameters.AddWithValue("@mLevelId", mLevelId);
                            command.CommandText = sqlQuery;
                            id = command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    id = -1;
                }
                finally
                {

                }
            }
            return id;
        }
    }
}
