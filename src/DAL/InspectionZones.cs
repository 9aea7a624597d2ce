/*
 * Keeps a local SQLite table of inspection zones in step with the server, where ZoneID is the
 * server's id and stays 0 until the server has accepted a locally created zone, while mZoneID
 * identifies the row locally. Server lists are fetched through DOSApi and written with the bulk
 * upsert, which marks every row as synced. Zones created offline get a fresh SyncId, are read back
 * as unsynced rows, posted by Sync, and then take the server's id through UpdateSyncResultSqlite,
 * matched on SyncId. Offline deletes either remove local-only rows or flag server-known rows, and
 * server-confirmed deletes are removed afterwards by ZoneID.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using Newtonsoft.Json;


namespace IxsaVo.DAL
{
    internal class InspectionZones
    {
        /// <summary>
        /// Upserts a server-supplied list in one transaction, keyed on ZoneID, and stores every row
        /// with IsSynced = 1. The return value is the row count of the last statement run (normally
        /// 1), not a total, or -1 if any step threw. The commit is reached only after the loop, so
        /// a failure part-way leaves none of the batch applied.
        /// </summary>
        public int BulkInsertUpdateInspectionZonesSqlite(List<Inspection_ZonesModel> inspection_Zoneslist)
        {
            int created = 0;
            using (SQLiteConnection oCn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand oCmd = new SQLiteCommand(oCn))
                    {
                        using (SQLiteTransaction _trans = oCn.BeginTransaction())
                        {
                            // Counts existing rows with this ZoneID; a count above zero selects
                            // UPDATE, and zero selects INSERT.
                            string cellCount = "SELECT count(*) As IsExists From Inspection_Zones where ZoneID = @ZoneID";
                            string lcSqlCmd = null;
                            foreach (Inspection_ZonesModel model in inspection_Zoneslist)
                            {
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                DataTable isExists = new DataTable();
                                using (SQLiteCommand ocmdCount = new SQLiteCommand(cellCount, oCn))
                                {
                                    // Rows coming from the server have no local SyncId, so the server
                                    // ZoneID doubles as one. For example, ZoneID 42 is stored with
                                    // SyncId "42".
                                    if (string.IsNullOrEmpty(model.SyncId)) model.SyncId = model.ZoneID.ToString();
                                    ocmdCount.Parameters.AddWithValue("@ZoneID", model.ZoneID);
                                    using (SQLiteDataAdapter countAdapter = new SQLiteDataAdapter(ocmdCount))
                                        countAdapter.Fill(isExists);
                                }
                                if (isExists.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(isExists.Rows[0]["IsExists"]) > 0)
                                    {
                                        // An update leaves CreatedOn, CreatedBy, SyncId and
                                        // IsSynced as they were, so only name, order, rig and
                                        // modification details follow the server.
                                        lcSqlCmd = @"Update Inspection_Zones
                                                            SET
                                                              ZoneName = @ZoneName ,ZoneOrder = @ZoneOrder, RigID =  @RigID ,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                         WHERE ZoneID = @ZoneID";
                                    }
                                    else
                                    {
                                        lcSqlCmd = @"INSERT INTO Inspection_Zones
                                                                        (ZoneID ,ZoneName, Zoneorder,RigID, CreatedOn ,ModifiedOn
                                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                           VALUES (@ZoneID ,@ZoneName ,@ZoneOrder, @RigID ,@CreatedOn ,@ModifiedOn
                                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";

                                        // Creation fields are bound only on the insert path,
                                        // because the UPDATE text never references them.
                                        parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    }
                                }

                                parameters.Add(new SQLiteParameter("@ZoneID", model.ZoneID));
                                parameters.Add(new SQLiteParameter("@ZoneName", model.ZoneName.Trim()));
                                parameters.Add(new SQLiteParameter("@ZoneOrder", model.ZoneOrder));
                                parameters.Add(new SQLiteParameter("@RigID", model.RigID));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                // Server data is by definition already synced, so IsSynced is
                                // fixed at 1 rather than taken from the model.
                                parameters.Add(new SQLiteParameter("@IsSynced", 1));
                                SQLiteParameter[] _params = parameters.ToArray();
                                oCmd.CommandText = lcSqlCmd;
                                if (_params == null || _params.Count() == 0)
                                    created = (int)oCmd.ExecuteNonQuery();
                                else
                                {
                                    oCmd.Parameters.AddRange(_params);
                                    created = (int)oCmd.ExecuteNonQuery();
                                }
                            }
                            // All upserts become visible together here; if an exception skips this
                            // call, disposing the transaction discards the batch.
                            _trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    created = -1;
                    // The catch logs the message and reports -1; the finally clears every SQLite
                    // connection pool, including after a success.
                    CommonMethods.LogError(ex.Message, "InspectionZones.BulkInsert()");
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return created;
        }

        /// <summary>
        /// Produces the next SyncId for a zone created offline: the largest stored SyncId, plus the
        /// number of rows still without a server id (zoneid = 0), plus one. For example, a largest
        /// SyncId of 12 and 2 unsynced rows give 15. Any failure yields 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int reportId = Convert.ToInt32(DALSQLite.GetSaclar("select max(SyncId) from inspection_zones", null));
                int deleteCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from inspection_zones where zoneid = 0", null));
                return reportId + deleteCount + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one zone edited on this device, updating the matching local row or inserting a new
        /// one, inside a single transaction. It returns the affected row count, or -1 after logging
        /// a failure. The model is changed in place: SyncId may be replaced, the creator and
        /// modifier ids are copied, and mZoneID is set to the row that was found.
        /// </summary>
        public int InsertUpdateInspectionZonesSqlite(Inspection_ZonesModel model)
        {
            int created = 0;

            // A zone without a server id gets a fresh SyncId from GetNewID, which later lets the
            // server's answer be matched back to this row.
            if (model.ZoneID <= 0)
                model.SyncId = GetNewID().ToString();
            // The SQL binds CreatedById and ModifiedById, so the values in CreatedBy and
            // ModifiedBy are copied into them first.
            model.CreatedById = model.CreatedBy;
            model.ModifiedById = model.ModifiedBy;

            using (SQLiteConnection oCn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand oCmd = new SQLiteCommand(oCn))
                    {
                        using (SQLiteTransaction _trans = oCn.BeginTransaction())
                        {
                            string cellCount = "";
                            // With a known mZoneID the row is looked up directly. Otherwise the
                            // lookup is by name, trimmed and case-insensitive, so "Drill Floor"
                            // also matches a stored " drill floor ". IFNULL turns "no row" into 0,
                            // so the query always returns exactly one row.
                            if (model.mZoneID > 0)
                            {
                                cellCount = "SELECT IFNULL((SELECT mZoneID FROM Inspection_Zones WHERE mZoneID = @mZoneID LIMIT 1),0) AS mZoneID";
                            }
                            else
                            {
                                cellCount = "SELECT IFNULL((SELECT mZoneID FROM Inspection_Zones WHERE TRIM(UPPER(ZoneName)) = TRIM(UPPER(@ZoneName)) LIMIT 1),0) AS mZoneID";
                            }

                            string lcSqlCmd = null;
                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                            DataTable isExists = new DataTable();
                            SQLiteCommand ocmdCount = new SQLiteCommand(cellCount, oCn);
                            if (model.mZoneID > 0)
                            {
                                ocmdCount.Parameters.AddWithValue("@mZoneID", model.mZoneID);
                            }
                            else
                            {
                                ocmdCount.Parameters.AddWithValue("@ZoneName", model.ZoneName);
                            }
                            new SQLiteDataAdapter(ocmdCount).Fill(isExists);
                            int _mZoneId = 0;
                            if (isExists.Rows.Count > 0)
                            {
                                // The mZoneID that was found is written back into the model. A
                                // name match therefore turns an intended insert into an update of
                                // the existing row: saving "Pipe Deck" when row 7 is already named
                                // "PIPE DECK" updates row 7.
                                model.mZoneID = _mZoneId = Convert.ToInt32(isExists.Rows[0]["mZoneID"]);
                                if (_mZoneId > 0)
                                {
                                    // The update is keyed on mZoneID and leaves ZoneID, SyncId,
                                    // IsSynced and the creation fields untouched.
                                    lcSqlCmd = @"Update Inspection_Zones
                                                            SET
                                                              ZoneName = @ZoneName, ZoneOrder = @ZoneOrder , RigID =  @RigID ,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                         WHERE mZoneID = @mZoneID";
                                    parameters.Add(new SQLiteParameter("@mZoneID", model.mZoneID));
                                }
                                else
                                {
                                    // A new row is stored with the model's ZoneID (0 for an
                                    // offline zone), the SyncId set above, and the caller's
                                    // IsSynced flag. This puts it in the set that
                                    // GetUnSyncInspectionZones picks up when ZoneID is 0 and
                                    // IsSynced is 0.
                                    lcSqlCmd = @"INSERT INTO Inspection_Zones
                                                                        (ZoneID ,ZoneName,ZoneOrder ,RigID, CreatedOn ,ModifiedOn
                                                                        ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                           VALUES (@ZoneID ,@ZoneName ,@ZoneOrder, @RigID ,@CreatedOn ,@ModifiedOn
                                                                        ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";

                                    parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                    parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                    parameters.Add(new SQLiteParameter("@IsSynced", model.IsSynced));
                                }
                            }

                            parameters.Add(new SQLiteParameter("@ZoneID", model.ZoneID));
                            parameters.Add(new SQLiteParameter("@ZoneName", model.ZoneName));
                            parameters.Add(new SQLiteParameter("@ZoneOrder", model.ZoneOrder));
                            parameters.Add(new SQLiteParameter("@RigID", model.RigID));
                            parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));

                            SQLiteParameter[] _params = parameters.ToArray();
                            oCmd.CommandText = lcSqlCmd;
                            if (_params == null || _params.Count() == 0)
                                created = (int)oCmd.ExecuteNonQuery();
                            else
                            {
                                oCmd.Parameters.AddRange(_params);
                                created = (int)oCmd.ExecuteNonQuery();
                            }
                            // Lookup and write share one transaction, so both take effect together
                            // or not at all.
                            _trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    created = -1;
                    CommonMethods.LogError(ex.Message, "InspectionZones.Insert()");
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return created;
        }

        /// <summary>
        /// Reports whether any stored zone name equals name when case is ignored; unlike the save
        /// path, surrounding spaces are not trimmed. Any non-zero count gives true, and a null
        /// scalar gives false.
        /// </summary>
        public bool IsExists(string name)
        {
            SQLiteParameter[] _params = new SQLiteParameter[1];
            _params[0] = new SQLiteParameter("@ZoneName", name.ToUpper());
            object lcValue = DALSQLite.GetSaclar(@"SELECT count(*) FROM Inspection_Zones WHERE Upper(ZoneName) = @ZoneName", _params);

            if (lcValue != null) return Convert.ToBoolean(Convert.ToInt32(lcValue)); else return false;
        }

        /// <summary>
        /// Removes every zone row, whether synced or not, and returns what DALSQLite.ExecNonQuery
        /// reports.
        /// </summary>
        public int DeleteInspectionZonesToSqlite()
        {
            SQLiteParameter[] _params = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery(@"DELETE FROM Inspection_Zones", _params);
        }

        /// <summary>
        /// Requests the rig's zone list from the server, sending only RigId and maxRecords. It
        /// returns the server response when Success is set; otherwise, or if the call throws, it
        /// returns an empty, non-null InspectionZones list, so callers can iterate without a null
        /// check. Nothing is written locally here.
        /// </summary>
        public InspectionZonesListResponse GetInspectionZonesForMobile(int rigId, int pageNumber = 1, int maxRecords = 10000, int zoneId = 0, DateTime? lastSynced = null)
        {
            InspectionZonesListResponse zonelist = new InspectionZonesListResponse() { InspectionZones = new List<Inspection_ZonesModel>() };
            if (lastSynced != null)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            DataSet ds = new DataSet();
            try
            {
                var body = new Dictionary<string, object>();
                body.Add("RigId", rigId);
                body.Add("maxRecords", maxRecords);
                InspectionZonesListResponse result = DOSApi.Execute<InspectionZonesListResponse>(CommonMethods.GET_INSPECTION_ZONES, RestSharp.Method.GET, "", body);
                if (result.Success)
                {
                    zonelist = result;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
            return zonelist;
        }

        /// <summary>
        /// Collects zones created on this device that the server has not yet accepted (ZoneID 0 and
        /// IsSynced 0) as request models for Sync. A null ZoneOrder stays null. Creator and
        /// modifier are sent as UserInfo objects holding only the stored id text. Errors are
        /// logged, and any rows converted before the failure are still returned.
        /// </summary>
        public static List<InspectionZoneRequestModel> GetUnSyncInspectionZones()
        {
            List<InspectionZoneRequestModel> list = new List<InspectionZoneRequestModel>();

            try
            {
                SQLiteParameter[] _params = new SQLiteParameter[0];
                DataTable lcDs = DALSQLite.GetDataTable(@"Select * from Inspection_Zones Where zoneid = 0 AND IsSynced = 0 ", _params);
                if (lcDs.Rows.Count > 0)
                {

                    foreach (DataRow row in lcDs.Rows)
                    {
                        InspectionZoneRequestModel model = new InspectionZoneRequestModel
                        {
                            ZoneID = Convert.ToInt32(row["ZoneID"]),
                            mZoneID = Convert.ToInt32(row["mZoneID"]),
                            ZoneName = row["ZoneName"].ToString(),
                            ZoneOrder = row["ZoneOrder"] != DBNull.Value ? (int?)Convert.ToInt32(row["ZoneOrder"]) : null,
                            RigID = Convert.ToInt32(row["RigID"]),
                            CreatedOn = Convert.ToDateTime(row["CreatedOn"]),
                            ModifiedOn = Convert.ToDateTime(row["ModifiedOn"]),
                            SyncId = Convert.ToInt32(row["SyncId"]),
                            CreatedBy = new UserInfo
                            {
                                Id = row["CreatedBy"].ToString()
                            },
                            ModifiedBy = new UserInfo
                            {
                                Id = row["ModifiedBy"].ToString()
                            }
                        };
                        list.Add(model);
                    }

                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "Inspection_Zones.GetUnSyncInspectionZones()");
            }
            return list;
        }

        /// <summary>
        /// Returns the rows whose mZoneID equals mzoneid, mapped by CommonMethods.ToList. It gives
        /// an empty list when there is no match or an error, which is logged under the
        /// GetUnSyncInspectionZones label.
        /// </summary>
        public List<Inspection_ZonesModel> GetSyncInspectionZones(int mzoneid)
        {

            List<Inspection_ZonesModel> list = new List<Inspection_ZonesModel>();

            try
            {
                SQLiteParameter[] _params = new SQLiteParameter[] {
                        new SQLiteParameter("@mzoneid",mzoneid)
                };
                DataTable lcDs = DALSQLite.GetDataTable(@"SELECT * FROM Inspection_Zones WHERE mZoneID = @mzoneid", _params);
                if (lcDs.Rows.Count > 0)
                {
                    list = CommonMethods.ToList<Inspection_ZonesModel>(lcDs);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "Inspection_Zones.GetUnSyncInspectionZones()");
            }
            return list;
        }

        /// <summary>
        /// Builds the entries for a zone picker. A placeholder with Id 0 always comes first, then
        /// every row with mZoneID above 0 sorted by name without regard to case. Each entry's Id is
        /// the local mZoneID, not the server ZoneID. Errors are swallowed, so at worst only the
        /// placeholder is returned.
        /// </summary>
        public List<OptionSet> GetZoneOptionSetToSqlite()
        {
            List<OptionSet> list = new List<OptionSet>();

            OptionSet option = new OptionSet();
            option.Id = 0;
            option.Value = "Area/Section";
            list.Insert(0, option);

            try
            {
                SQLiteParameter[] _params = new SQLiteParameter[0];
                DataTable lcDs = DALSQLite.GetDataTable(@"Select mZoneID,ZoneID,ZoneName from Inspection_Zones where mZoneID > 0 AND IFNULL(IsDelete,0) = 0  order by upper(ZoneName)", _params);

                for (int i = 0; i < lcDs.Rows.Count; i++)
                {
                    int id = Convert.ToInt32(lcDs.Rows[i]["mZoneID"].ToString());
                    OptionSet optionSet = new OptionSet
                    {
                        Id = Convert.ToInt32(lcDs.Rows[i]["mZoneID"].ToString()),
                        Value = lcDs.Rows[i]["ZoneName"].ToString()
                    };
                    list.Add(optionSet);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        /// <summary>
        /// Returns ZoneID and ZoneName for all rows ordered by ZoneID, or null if the query throws;
        /// callers must handle the null.
        /// </summary>
        public DataTable GetList()
        {
            try
            {
                SQLiteParameter[] _params = new SQLiteParameter[0];
                DataTable lcDs = DALSQLite.GetDataTable(@"Select ZoneID,ZoneName from Inspection_Zones order by zoneid", _params);
                return lcDs;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Applies the server's answers to a Sync. For each result without ErrorOccured, the row
        /// created offline (ZoneId still 0) whose SyncID equals the result's SyncId receives the
        /// server id from EntityId and is marked synced. For example, a result with EntityId 305
        /// and SyncId 15 turns that row's ZoneID from 0 into 305. The return value is the last
        /// statement's row count, or -1 on failure.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int created = 0;
            using (SQLiteConnection oCn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand oCmd = new SQLiteCommand(oCn))
                    {
                        using (SQLiteTransaction _trans = oCn.BeginTransaction())
                        {
                            string lcSqlCmd = "";
                            foreach (SyncResult model in sycnResultlist)
                            {
                                // Failed results are skipped, which leaves those rows at ZoneID 0
                                // and IsSynced 0, so they are picked up by the next unsynced read.
                                if (!model.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@ZoneID", Convert.ToInt32(model.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(model.SyncId)));
                                    SQLiteParameter[] _params = parameters.ToArray();

                                    lcSqlCmd = @"
                                                                            Update
                                                                               Inspection_Zones
                                                                              Set
                                                                                ZoneID = @ZoneID,
                                                                                IsSynced = 1    
                                                                             where SyncID = @SyncId and ZoneId = 0;";
                                    oCmd.CommandText = lcSqlCmd;
                                    if (_params == null || _params.Count() == 0)
                                        created = (int)oCmd.ExecuteNonQuery();
                                    else
                                    {
                                        oCmd.Parameters.AddRange(_params);
                                        created = (int)oCmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            _trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    created = -1;
                    CommonMethods.LogError(ex.Message, "InspectionZones.UpdateSyncResultSqlite()");
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return created;
        }
        /// <summary>
        /// Posts the given zones as {"InspectionZoneList": [...]} and then updates local rows from
        /// the per-item results. Results with ErrorOccured are persisted through SyncResult.Save,
        /// and the rest are applied by UpdateSyncResultSqlite. It returns 0 even when some items
        /// failed on the server, and -1 only when the call or its processing throws.
        /// </summary>
        public int Sync(List<InspectionZoneRequestModel> list)
        {
            int created = 0;
            try
            {
                Dictionary<string, List<InspectionZoneRequestModel>> Modellist = new Dictionary<string, List<InspectionZoneRequestModel>>();
                Modellist.Add("InspectionZoneList", list);
                string jsonText = JsonConvert.SerializeObject(Modellist);
                List<SyncResult> result = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_ZONES, RestSharp.Method.POST, jsonText);
                foreach (var syncResult in result)
                {
                    if (syncResult.ErrorOccured)
                        syncResult.Save();
                }
                if (UpdateSyncResultSqlite(result) < 0)
                    created = -1;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionResults.Sync()");
                created = -1;
            }
            return created;
        }

        /// <summary>
        /// Looks up the mZoneID of the first row whose name matches zoneName exactly, with case and
        /// spaces significant. It returns 0 when no row matches or when any error occurs, and
        /// errors are written to the console only.
        /// </summary>
        public int GetZoneIdByName(string zoneName)
        {
            int mZoneId = 0;
            try
            {

                using (SQLiteConnection connection = Connections.GetSqliteConnection())
                {
                    string query = "SELECT mZoneID FROM Inspection_Zones WHERE ZoneName = @ZoneName";

                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@ZoneName", zoneName);

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mZoneId = Convert.ToInt32(reader["mZoneID"]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + ex.Message);
            }

            return mZoneId;
        }

        /// <summary>
        /// Removes local rows the server has confirmed as deleted, matching each successful
        /// result's EntityId against the server ZoneID. Results with ErrorOccured are skipped, so
        /// those rows remain. All deletes share one transaction; the return value is the last row
        /// count, or -1 if anything throws.
        /// </summary>
        public int DeleteInspectionZonesAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int created = 0;
            using (SQLiteConnection oCn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand oCmd = new SQLiteCommand(oCn))
                    {
                        using (SQLiteTransaction _trans = oCn.BeginTransaction())
                        {
                            string lcSqlCmd = @"DELETE FROM Inspection_Zones
                                                    where
                                                       ZoneID = @ZoneID";
                            foreach (SyncResult model in deleteSyncList)
                            {
                                if (!model.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@ZoneID", model.EntityId));

                                    SQLiteParameter[] _params = parameters.ToArray();
                                    oCmd.CommandText = lcSqlCmd;
                                    if (_params == null || _params.Count() == 0)
                                        created = (int)oCmd.ExecuteNonQuery();
                                    else
                                    {
                                        oCmd.Parameters.AddRange(_params);
                                        created = (int)oCmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            _trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    created = -1;
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return created;
        }

        /// <summary>
        /// Deletes a zone while offline, chosen by whether the value CommonDAL.GetZoneIdIDByPK
        /// returns for the local key is above 0. If it is, the row only gets IsDelete = 1 and keeps
        /// its data. Otherwise the row never reached the server and is removed outright. The return
        /// value is the affected row count, or -1 on failure.
        /// </summary>
        public int DeleteInspectionZonesOffLineSqlite(int mzoneId)
        {
            int created = 0;
            using (SQLiteConnection oCn = Connections.GetSqliteConnection())
            {
                try
                {
                    int ZoneId = CommonDAL.GetZoneIdIDByPK(mzoneId);
                    string lcSqlCmd = "";
                    using (SQLiteCommand oCmd = new SQLiteCommand(oCn))
                    {
                        using (SQLiteTransaction _trans = oCn.BeginTransaction())
                        {
                            // Each statement also tests ZoneID, so the flag is set only on rows
                            // with a server id and the hard delete only removes rows without one,
                            // even if the lookup above disagrees with the table.
                            if (ZoneId > 0)
                            {
                                lcSqlCmd = @"Update Inspection_Zones
                                                Set IsDelete = 1
                                                    where
                                                       mZoneID = @mZoneID AND ZoneID > 0";
                            }
                            else
                            {
                                lcSqlCmd = @"DELETE FROM Inspection_Zones
                                                    where
                                                       mZoneID = @mZoneID AND ZoneID = 0";
                            }


                            oCmd.Parameters.AddWithValue("@mZoneID", mzoneId);
                            oCmd.CommandText = lcSqlCmd;
                            created = (int)oCmd.ExecuteNonQuery();

                            _trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    created = -1;
                }
                finally { SQLiteConnection.ClearAllPools(); }
            }
            return created;
        }

        /// <summary>
        /// Posts the server ids to delete as {"Ids": [{"Id": ...}, ...]}. Each id is wrapped in an
        /// anonymous object so it serialises with the Id property name.
        /// </summary>
        public List<SyncResult> DeleteSync(List<Entity> ids)
        {
            try
            {
                var Ids = ids.Select(entity => new { entity.Id }).Cast<object>().ToList();

                Dictionary<string, List<object>> Modellist = new Dictionary<string, List<object>>();
                Modellist.Add("Ids", Ids);

                string jsonText = JsonConvert.SerializeObject(Modellist);
                List<SyncResult> result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ZONES, RestSharp.Method.POST, jsonText);
                // Results with ErrorOccured are persisted through SyncResult.Save. The full list,
                // failures included, is returned, and DeleteInspectionZonesAfterSyncSqlite accepts
                // such a list and skips the failed entries itself.
                foreach (var syncResult in result)
                {
                    if (syncResult.ErrorOccured)
                        syncResult.Save();
                }
                return result;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.DeleteSync()");
                // On any exception the error is logged and an empty list is returned, so no local
                // row is treated as deleted on the server.
                return new List<SyncResult>();
            }
        }
    }
}
