/*
 * Keeps a local SQLite table of inspection zones in step with a remote API. Zones made on the
 * device are stored with ZoneID 0, IsSynced 0 and a local SyncId. GetUnSyncInspectionZones and
 * Sync post them, and UpdateSyncResultSqlite then writes the server ZoneID back onto the row with
 * the matching SyncId. Zones that come from the server are written with their own ZoneID and
 * IsSynced 1 through BulkInsertUpdateInspectionZonesSqlite. Offline deletes either flag a synced
 * row with IsDelete or remove a local-only row, and DeleteSync with
 * DeleteInspectionZonesAfterSyncSqlite carries server deletions through to the local table. Most
 * methods log or swallow exceptions and return -1, 0, null or an empty list instead of throwing.
 */
namespace IxsaVo.DAL
{

    #region using references

    using Common;
    using IxsaVo.Model;
    using IxsaVo.RequestModel;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using static Common.CommonMethods;

    #endregion using references

    /// <summary>
    /// Data access for inspection zones in the local SQLite store and the remote API.
    /// </summary>
    internal class InspectionZones
    {

        /// <summary>
        /// Bulks the insert update inspection zones sqlite.
        /// </summary>
        /// <param name="inspection_Zoneslist">The inspection zoneslist.</param>
        /// <returns></returns>
        public int BulkInsertUpdateInspectionZonesSqlite(List<Inspection_ZonesModel> inspection_Zoneslist)
        {
            // Holds the affected-row count of the last statement run, not a total for the whole
            // list; it becomes -1 if any step throws.
            var result = 0;
            using (var conn = Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        // All rows share one transaction that is committed once after the loop, so
                        // an exception on any row means none of the list is saved.
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            // The count query returns a row for every ZoneID, so the existence
                            // check never sees an empty table; the count is 0 or more.
                            string isExistsQuery = "SELECT count(*) As IsExists From Inspection_Zones where ZoneID = @ZoneID", query = null;
                            foreach (Inspection_ZonesModel model in inspection_Zoneslist)
                            {
                                var parameterList = new List<SQLiteParameter>();
                                DataTable result1 = new DataTable();
                                // This lookup runs as its own command on the same connection,
                                // separate from cmd, which runs the write.
                                SQLiteCommand Sqlcmd = new SQLiteCommand(isExistsQuery, conn);

                                // Rows coming from the server get their ZoneID as text for SyncId
                                // when none was given, e.g. ZoneID 42 becomes SyncId "42".
                                if (string.IsNullOrEmpty(model.SyncId))
                                    model.SyncId = model.ZoneID.ToString();

                                Sqlcmd.Parameters.AddWithValue("@ZoneID", model.ZoneID);
                                new SQLiteDataAdapter(Sqlcmd).Fill(result1);
                                if (result1.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(result1.Rows[0]["IsExists"]) > 0)
                                    {
                                        // A row already exists for this server ZoneID, so only its
                                        // name, order, rig and modification details are
                                        // overwritten; CreatedOn, CreatedBy and SyncId are left as
                                        // stored.
                                        query = @"Update Inspection_Zones
                                                            SET
                                                              ZoneName = @ZoneName ,ZoneOrder = @ZoneOrder, RigID =  @RigID ,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                         WHERE ZoneID = @ZoneID";

                                    }
                                    else
                                    {
                                        // New server rows keep the server ZoneID, which sets them
                                        // apart from locally created zones stored with ZoneID 0.
                                        query = @"INSERT INTO Inspection_Zones
                                                                        (ZoneID ,ZoneName, Zoneorder,RigID, CreatedOn ,ModifiedOn
                                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                           VALUES (@ZoneID ,@ZoneName ,@Zoneorder, @RigID ,@CreatedOn ,@ModifiedOn
                                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";

                                        parameterList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));/* for insert */
                                        parameterList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));/* for insert */
                                    }
                                }
                                parameterList.Add(new SQLiteParameter("@ZoneID", model.ZoneID));
                                // The name is trimmed before it is stored; a null ZoneName throws
                                // here, which the catch turns into a -1 result.
                                parameterList.Add(new SQLiteParameter("@ZoneName", model.ZoneName.Trim()));
                                parameterList.Add(new SQLiteParameter("@Zoneorder", model.ZoneOrder));
                                parameterList.Add(new SQLiteParameter("@RigID", model.RigID));
                                parameterList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                parameterList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                parameterList.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                // SyncId and IsSynced are used only by the insert statement, and
                                // IsSynced is always 1 because these rows already exist on the
                                // server.
                                parameterList.Add(new SQLiteParameter("@IsSynced", 1));

                                SQLiteParameter[] parameters = parameterList.ToArray();

                                cmd.CommandText = query;
                                if (parameters == null || parameters.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameters);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            // Reached only if every row succeeded; without it the transaction is
                            // rolled back when disposed.
                            dbTrans.Commit();
                        }

                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                    Common.CommonMethods.LogError(ex.Message, "InspectionZones.BulkInsert()", false);
                }
                finally
                {
                    // Clears the SQLite connection pools after every call, both on success and
                    // after an exception.
                    SQLiteConnection.ClearAllPools();
                }
            }
            return result;
        }


        /// <summary>
        /// add new id for inspectionzone
        /// </summary>
        /// <returns></returns>
        private int GetNewID()
        {
            // Builds the next local SyncId for a zone that has no server ZoneID yet.
            try
            {
                var returnvalue = Convert.ToInt32(Common.DALSQLite.GetSaclar("select max(SyncId) from inspection_zones", null));

                // Adds the number of zones still waiting for a server ID to the current maximum
                // SyncId. For example, a maximum SyncId of 7 and two rows with zoneid 0 give 7 + 2
                // + 1 = 10.
                var result1 = Convert.ToInt32(Common.DALSQLite.GetSaclar("select count(*) from inspection_zones where zoneid = 0", null));

                return returnvalue + result1 + 1;
            }
            catch (Exception)
            {
                // Any failure, such as a value that cannot convert to an int, gives 0 rather than
                // an exception.
                return 0;
            }
        }

        /// <summary>
        /// Inserts the update inspection zones sqlite.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public int InsertUpdateInspectionZonesSqlite(Inspection_ZonesModel model)
        {
            var result = 0;
            // Only zones without a server ZoneID get a fresh local SyncId; a zone that already has
            // a server ID keeps its SyncId.
            if (!(model.ZoneID > 0))
                model.SyncId = GetNewID().ToString();

            // The insert and update parameters read CreatedById and ModifiedById, so they are
            // copied from CreatedBy and ModifiedBy first.
            model.CreatedById = model.CreatedBy;
            model.ModifiedById = model.ModifiedBy;
            using (var conn = Common.Connections.GetSqliteConnection())
            {

                try
                {
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            string IsExistsQuery = "";
                            // A known local key (mZoneID) is matched directly. Otherwise the zone
                            // is matched by name, ignoring case and surrounding spaces, so "  pump
                            // room" finds an existing "PUMP ROOM".
                            if (model.mZoneID>0)
                            {
                                 // IFNULL makes the query return one row with 0 when nothing
                                 // matches, so a missing zone reads as mZoneID 0 rather than as an
                                 // empty result.
                                 IsExistsQuery = "SELECT IFNULL((SELECT mZoneID FROM Inspection_Zones WHERE mZoneID = @mZoneID LIMIT 1),0) AS mZoneID";

                            }
                            else
                            {
                                 IsExistsQuery = "SELECT IFNULL((SELECT mZoneID FROM Inspection_Zones WHERE TRIM(UPPER(ZoneName)) = TRIM(UPPER(@ZoneName)) LIMIT 1),0) AS mZoneID";

                            }
                            string query = null;
                            var parameterList = new List<SQLiteParameter>();
                            var result1 = new DataTable();
                            var Sqlcmd = new SQLiteCommand(IsExistsQuery, conn);

                            if (model.mZoneID > 0)
                            {
                                Sqlcmd.Parameters.AddWithValue("@mZoneID", model.mZoneID);

                            }
                            else
                            {
                                Sqlcmd.Parameters.AddWithValue("@ZoneName", model.ZoneName);

                            }
                            new SQLiteDataAdapter(Sqlcmd).Fill(result1);
                            int islocalexiststozone = 0;
                            if (result1.Rows.Count > 0)
                            {
                                // The matched local key is written back onto the model, so a zone
                                // found by name is then updated by its mZoneID. When nothing
                                // matched, mZoneID is reset to 0.
                                model.mZoneID = islocalexiststozone = Convert.ToInt32(result1.Rows[0]["mZoneID"]);
                                if (islocalexiststozone > 0)
                                {
                                    // The update is keyed on mZoneID and leaves ZoneID, SyncId and
                                    // IsSynced as stored.
                                    query = @"Update Inspection_Zones
                                                            SET
                                                              ZoneName = @ZoneName, ZoneOrder = @ZoneOrder , RigID =  @RigID ,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                         WHERE mZoneID = @mZoneID";
                                    parameterList.Add(new SQLiteParameter("@mZoneID", model.mZoneID));

                                }
                                else
                                {
                                    // mZoneID is not in the column list, so the new row's local
                                    // key comes from the table itself. SyncId and IsSynced come
                                    // from the model, and IsSynced is not forced to 0 here.
                                    query = @"INSERT INTO Inspection_Zones
                                                                        (ZoneID ,ZoneName,ZoneOrder ,RigID, CreatedOn ,ModifiedOn
                                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                           VALUES (@ZoneID ,@ZoneName ,@ZoneOrder, @RigID ,@CreatedOn ,@ModifiedOn
                                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";

                                    parameterList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));/* for insert */
                                    parameterList.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));/* for insert */
                                    parameterList.Add(new SQLiteParameter("@SyncId", model.SyncId));/* for insert */
                                    parameterList.Add(new SQLiteParameter("@IsSynced", model.IsSynced));/* for insert */

                                }
                            }
                            // These parameters are shared by both statements; ZoneID is passed to
                            // the update too, but only the insert uses it.
                            parameterList.Add(new SQLiteParameter("@ZoneID", model.ZoneID));
                            parameterList.Add(new SQLiteParameter("@ZoneName", model.ZoneName));
                            parameterList.Add(new SQLiteParameter("@ZoneOrder", model.ZoneOrder));
                            parameterList.Add(new SQLiteParameter("@RigID", model.RigID));
                            parameterList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            parameterList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));


                            SQLiteParameter[] parameters = parameterList.ToArray();

                            cmd.CommandText = query;
                            if (parameters == null || parameters.Length == 0)
                            {
                                result = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(parameters);
                                result = cmd.ExecuteNonQuery();
                            }
                            // One statement per call, committed in its own transaction; the return
                            // value is its affected-row count, or -1 after an exception.
                            dbTrans.Commit();
                        }

                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                    Common.CommonMethods.LogError(ex.Message, "InspectionZones.Insert()", false);
                }
                finally
                {
                    SQLiteConnection.ClearAllPools();
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified name is exists.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if the specified name is exists; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExists(string name)
        {
            // Counts zones whose upper-cased name equals the upper-cased input. The name must not
            // be null, since ToUpper runs before the query.
            SQLiteParameter[] parameters = new SQLiteParameter[1];
            parameters[0] = new SQLiteParameter("@ZoneName", name.ToUpper());
            var res = Common.DALSQLite.GetSaclar("SELECT count(*) FROM Inspection_Zones WHERE Upper(ZoneName) = @ZoneName", parameters);
            // Any non-zero count gives true. A null scalar result gives false.
            if (res != null)
                return Convert.ToBoolean(Convert.ToInt32(res));
            else
                return false;
        }

        /// <summary>
        /// Deletes the inspection zones To SQLite.
        /// </summary>
        /// <returns></returns>
        public int DeleteInspectionZonesToSqlite()
        {
            // Removes every zone row, local-only and synced alike; the parameter array is always
            // empty.
            var parameterlist = new List<SQLiteParameter>();
            SQLiteParameter[] parameters = parameterlist.ToArray();
            return Common.DALSQLite.ExecNonQuery("DELETE FROM Inspection_Zones", parameters);
        }

        /// <summary>
        /// Gets the inspection zones for mobile.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="maxRecords">The maximum records.</param>
        /// <param name="rigId">The rig identifier.</param>
        /// <param name="zoneId">The zone identifier.</param>
        /// <param name="lastSynced">The last synced.</param>
        /// <returns></returns>
        public InspectionZonesListResponse GetInspectionZonesForMobile(int rigId, int pageNumber = 1, int maxRecords = 10000, int zoneId = 0, DateTime? lastSynced = null)
        {
            // Starts with an empty list, so callers get an empty response rather than null when
            // the call fails or reports no success.
            var result = new InspectionZonesListResponse { InspectionZones = new List<Inspection_ZonesModel>() };
            if (lastSynced.HasValue)
            {
                // The date is moved back one day, but the request built below sends only RigId and
                // maxRecords.
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            var dataSet = new DataSet();
            try
            {
                var requestParams = new Dictionary<string, object>();
                requestParams.Add("RigId", rigId);
                requestParams.Add("maxRecords", maxRecords);
                // The API response replaces the empty default only when its Success flag is set;
                // exceptions are logged and the empty default is returned.
                InspectionZonesListResponse apiResult = DOSApi.Execute<InspectionZonesListResponse>(CommonMethods.GET_INSPECTION_ZONES, RestSharp.Method.GET, "", requestParams);
                if (apiResult.Success)
                {
                    result = apiResult;
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionZones.GetInspectionZonesForMobile()", false);
            }
            return result;
        }

        /// <summary>
        /// Gets the un sync inspection zones.
        /// </summary>
        /// <returns></returns>
        public static List<InspectionZoneRequestModel> GetUnSyncInspectionZones()
        {
            // Items are added one row at a time, so a conversion error part way through returns
            // the rows already read, after the error is logged.
            var list = new List<InspectionZoneRequestModel>();
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[0];
                // Unsynced zones are those created on the device (ZoneID 0) that have not yet been
                // confirmed by the server (IsSynced 0).
                DataTable dt = DALSQLite.GetDataTable("Select * from Inspection_Zones Where zoneid = 0 AND IsSynced = 0 ", parameters);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // ZoneOrder is the only column mapped with a null check; a null in any
                        // other converted column throws and ends the loop. Creator and modifier
                        // are sent as UserInfo objects carrying only the stored Id text.
                        var item = new InspectionZoneRequestModel
                        {
                            ZoneID = Convert.ToInt32(row["ZoneID"]),
                            mZoneID = Convert.ToInt32(row["mZoneID"]),
                            ZoneName = row["ZoneName"].ToString(),
                            ZoneOrder = (row["ZoneOrder"] != DBNull.Value) ? Convert.ToInt32(row["ZoneOrder"]) : (int?)null,
                            RigID = Convert.ToInt32(row["RigID"]),
                            CreatedOn = Convert.ToDateTime(row["CreatedOn"]),
                            ModifiedOn = Convert.ToDateTime(row["ModifiedOn"]),
                            SyncId = Convert.ToInt32(row["SyncId"]),
                            CreatedBy = new UserInfo { Id = row["CreatedBy"].ToString() },
                            ModifiedBy = new UserInfo { Id = row["ModifiedBy"].ToString() }

                        };
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "Inspection_Zones.GetUnSyncInspectionZones()", false);
            }
            return list;
        }

        /// <summary>
        /// Gets the sync inspection zones.
        /// </summary>
        /// <param name="mzoneid">The mzoneid.</param>
        /// <returns></returns>
        public List<Inspection_ZonesModel> GetSyncInspectionZones(int mzoneid)
        {
            // Returns an empty list, not null, when no row has this local key or when the query
            // fails.
            var list = new List<Inspection_ZonesModel>();
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                        new SQLiteParameter("@mzoneid", mzoneid)

                };
                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Inspection_Zones WHERE mZoneID = @mzoneid", parameter);
                if (dt.Rows.Count > 0)
                {
                    // Maps the rows with the ToList extension on DataTable, so model properties
                    // are filled from the columns that ToList matches.
                    list = dt.ToList<Inspection_ZonesModel>();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "Inspection_Zones.GetUnSyncInspectionZones()", false);
            }
            return list;
        }

        /// <summary>
        /// Gets the zone option set to sqlite.
        /// </summary>
        /// <returns></returns>
        public List<OptionSet> GetZoneOptionSetToSqlite()
        {
            // The first entry is always a placeholder with Id 0 and the text "Zone/Section", so
            // the list is never empty, even after a failed query.
            List<OptionSet> list = new List<OptionSet>();
            OptionSet option = new OptionSet();
            option.Id = 0;
            option.Value = "Zone/Section";
            list.Insert(0, option);
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[0];
                // Offers only rows with a local key that are not flagged deleted (a null IsDelete
                // counts as 0), sorted by name ignoring case.
                DataTable dataTable = DALSQLite.GetDataTable("Select mZoneID,ZoneID,ZoneName from Inspection_Zones where mZoneID > 0 AND IFNULL(IsDelete,0) = 0  order by upper(ZoneName)", parameters);

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    int ZoneId = Convert.ToInt32(dataTable.Rows[i]["mZoneID"].ToString());
                    OptionSet op = new OptionSet
                    {
                        Id = Convert.ToInt32(dataTable.Rows[i]["mZoneID"].ToString()),
                        Value = dataTable.Rows[i]["ZoneName"].ToString()
                    };
                    list.Add(op);
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionZones.GetZoneOptionSetToSqlite()", false);
            }
            return list;
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <returns></returns>
        public DataTable GetList()
        {
            // Returns every row, including local-only and soft-deleted ones, ordered by ZoneID;
            // failures return null rather than an empty table.
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[0];
                DataTable dataTable = DALSQLite.GetDataTable("Select ZoneID,ZoneName from Inspection_Zones order by zoneid", parameters);
                return dataTable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Updates the sync result sqlite.
        /// </summary>
        /// <param name="sycnResultlist">The sycn resultlist.</param>
        /// <returns></returns>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    // One command and one transaction serve the whole list, and the commit happens
                    // only after every result has been applied.
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            foreach (SyncResult syncResult in sycnResultlist)
                            {
                                // Results the server flagged as errors are skipped, so those rows
                                // keep ZoneID 0 and IsSynced 0 and are picked up again by
                                // GetUnSyncInspectionZones.
                                if (!syncResult.ErrorOccured)
                                {
                                    var parameterList = new List<SQLiteParameter>();

                                    // EntityId and SyncId must convert to integers; a value that
                                    // does not throws, and the method returns -1 without
                                    // committing.
                                    parameterList.Add(new SQLiteParameter("@ZoneID", Convert.ToInt32(syncResult.EntityId)));
                                    parameterList.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(syncResult.SyncId)));

                                    SQLiteParameter[] parameters = parameterList.ToArray();
                                    // Only a row that is still local (ZoneId 0) with the matching
                                    // SyncId gets the server ID and is marked synced. For example,
                                    // a result with SyncId 10 and EntityId 55 turns the local row
                                    // with SyncId 10 into ZoneID 55, IsSynced 1.
                                    cmd.CommandText = @"
                                                                            Update
                                                                               Inspection_Zones
                                                                              Set
                                                                                ZoneID = @ZoneID,
                                                                                IsSynced = 1    
                                                                             where SyncID = @SyncId and ZoneId = 0;";
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {


                                        cmd.Parameters.AddRange(parameters);
                                        result = cmd.ExecuteNonQuery();
                                    }

                                }
                            }
                            // The return value is the affected-row count of the last applied
                            // result, 0 if none was applied, or -1 on an exception.
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return result;
        }

        /// <summary>
        /// Syncs the specified list.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        public int Sync(List<InspectionZoneRequestModel> list)
        {
            int res = 0;
            try
            {
                // The request body wraps the zones under one key, giving JSON of the form
                // {"InspectionZoneList":[...]}.
                var zonelist = new Dictionary<string, List<InspectionZoneRequestModel>>();
                zonelist.Add("InspectionZoneList", list);
                string data = JsonConvert.SerializeObject(zonelist);
                // The server answers with one SyncResult per zone, which links the local SyncId to
                // the server EntityId.
                List<SyncResult> results = Common.DOSApi.Execute<List<SyncResult>>(Common.CommonMethods.SAVE_INSPECTION_ZONES, RestSharp.Method.POST, data);
                foreach (SyncResult re in results)
                {
                    // Failed results are only recorded through Save; they are not applied locally,
                    // so the zone stays unsynced.
                    if (re.ErrorOccured)
                        re.Save(); //just saves the SyncError
                }
                /* now call SQLITE PROCEDURE */
                if (this.UpdateSyncResultSqlite(results) < 0)
                    res = -1;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionResults.Sync()", false);
                // Any exception, including one from a null result list in the loop above, makes
                // Sync return -1; 0 means the post and the local update both finished.
                res = -1;
            }

            return res;
        }

        /// <summary>
        /// Gets the zone identifier by name.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <returns></returns>
        public int GetZoneIdByName(string zoneName)
        {
            // Stays 0 when no row has this name or when the lookup fails.
            int zoneId = 0;
            try
            {
                using (SQLiteConnection SqlConn = Connections.GetSqliteConnection())
                {
                    // Matches the stored name exactly as given, unlike the trimmed,
                    // case-insensitive match used in InsertUpdateInspectionZonesSqlite.
                    string query = "SELECT mZoneID FROM Inspection_Zones WHERE ZoneName = @ZoneName";
                    using (SQLiteCommand cmd = new SQLiteCommand(query, SqlConn))
                    {
                        cmd.Parameters.AddWithValue("@ZoneName", zoneName);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // Only the first matching row is read, so if several zones share a
                            // name, one mZoneID is returned.
                            if (reader.Read())
                            {
                                zoneId = Convert.ToInt32(reader["mZoneID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes to the console, not to the error log used by the other methods.
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return zoneId;
        }


        /// <summary>
        /// Deletes the inspection zones after synchronize to SQLite.
        /// </summary>
        /// <param name="deleteSyncList">The delete synchronize list.</param>
        /// <returns></returns>
        public int DeleteInspectionZonesAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            // Deletion is keyed on the server ZoneID, so only rows that have been
                            // synced can match; local-only rows have ZoneID 0.
                            string query = @"DELETE FROM Inspection_Zones
                                                    where
                                                       ZoneID = @ZoneID";
                            foreach (SyncResult syncResult in deleteSyncList)
                            {
                                // Zones whose server delete failed are kept locally.
                                if (!syncResult.ErrorOccured)
                                {
                                    var parameterList = new List<SQLiteParameter>();

                                    parameterList.Add(new SQLiteParameter("@ZoneID", syncResult.EntityId));

                                    SQLiteParameter[] parameters = parameterList.ToArray();

                                    cmd.CommandText = query;
                                    if (parameters == null || parameters.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(parameters);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Single commit for all results; an exception returns -1 and nothing
                            // in the batch is deleted.
                            dbTrans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return result;
        }


        /// <summary>
        /// Deletes the inspection zones off line to SQLite.
        /// </summary>
        /// <param name="mzoneId">The mzone identifier.</param>
        /// <returns></returns>
        public int DeleteInspectionZonesOffLineSqlite(int mzoneId)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    // The value from GetZoneIdIDByPK decides the path: a positive value is handled
                    // as a zone the server knows, and anything else as a local-only zone.
                    var CheckzoneID = CommonDAL.GetZoneIdIDByPK(mzoneId);
                    var query = "";

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (var dbTrans = conn.BeginTransaction())
                        {
                            if(CheckzoneID> 0)
                            {
                                // Synced zones are only flagged with IsDelete, which hides them
                                // from GetZoneOptionSetToSqlite while keeping the row and its
                                // ZoneID.
                                query = @"Update Inspection_Zones
                                                Set IsDelete = 1
                                                    where
                                                       mZoneID = @mZoneID AND ZoneID > 0";

                            }
                            else
                            {
                                // A zone that never reached the server is removed outright,
                                // because there is no server record to delete.
                                query = @"DELETE FROM Inspection_Zones
                                                    where
                                                       mZoneID = @mZoneID AND ZoneID = 0";


                            }
                            cmd.Parameters.AddWithValue("@mZoneID", mzoneId);
                            cmd.CommandText = query;
                             // Returns the number of rows flagged or deleted; 0 when the ZoneID
                             // condition does not match the row with this mZoneID.
                             result = cmd.ExecuteNonQuery();

                            #region Commit
                            dbTrans.Commit();
                            #endregion


                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return result;
        }

        /// <summary>
        /// Deletes the synchronize.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <returns></returns>
        public List<SyncResult> DeleteSync(List<Entity> ids)
        {
            try
            {
                // Each entity becomes an object holding only its Id, so the body reads
                // {"Ids":[{"Id":...},...]}.
                var list = ids.Select(entity => new { Id = entity.Id }).ToList();
                var param1 = new Dictionary<string, List<object>>
                {
                    { "Ids", list.Cast<object>().ToList() }
                };
                var param = JsonConvert.SerializeObject(param1);

                List<SyncResult> results = Common.DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ZONES, RestSharp.Method.POST, param);
                foreach (SyncResult re in results)
                {
                    // Failed deletes are only recorded through Save; the caller gets the full
                    // list, failures included, and can pass it to
                    // DeleteInspectionZonesAfterSyncSqlite, which skips them.
                    if (re.ErrorOccured)
                        re.Save(); //just saves the SyncError
                }
                return results;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.DeleteSync()", false);
                // On any exception the caller gets an empty list, so no local rows are deleted
                // from it.
                return new List<SyncResult>();
            }
        }
    }
}
