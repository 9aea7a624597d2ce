/*
 * Keeps a local SQLite table of inspection areas in step with a remote service. Areas arrive from
 * the service and are upserted by server AreaId, local edits are upserted by local mAreaId or by
 * name within a zone, and rows still at AreaId 0 are uploaded and then stamped with their server
 * ids. Two kinds of key run through the methods: AreaId and ZoneID are the server's ids, while
 * mAreaId and mZoneID are local ones, and Inspection_Zones is used to translate zone keys between
 * the two. The upload path is GetUnSyncInspectionAreas, then Sync, which posts the rows and hands
 * the per-row results to UpdateSyncResultSqlite, with SyncId tying each result back to its row.
 * Methods that open their own transaction return -1 when they catch an exception.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no state; every method opens its own connection through
    /// Connections.GetSqliteConnection, so calls do not depend on one another.
    /// </summary>
    public class InspectionAreas
    {
        /// <summary>
        /// Upserts a batch of areas received from the server, matching each on its server AreaId: a
        /// match has its name, zone, modifier and SyncId overwritten, and a miss is inserted
        /// already marked IsSynced = 1. All rows share one transaction, so a failure on any of them
        /// rolls back the whole batch and returns -1; otherwise the result is the affected-row
        /// count of the last statement, and 0 for an empty list.
        /// </summary>
        public int BulkInsertUpdateInspectionAreasSqlite(List<Inspection_AreasModel> inspection_Areaslist)
        {
            int retValue = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            // count(*) always yields exactly one row, so the Rows.Count check
                            // below always passes and the choice rests on the count value.
                            string sql = "SELECT count(*) As IsExists From Inspection_Areas where AreaId = @AreaId";


                            string cmdText = null;
                            foreach (Inspection_AreasModel zone in inspection_Areaslist)
                            {
                                List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                                DataTable dataTable = new DataTable();
                               
                                SQLiteCommand scmd = new SQLiteCommand(sql, conn);
                                // An empty SyncId is filled with the server ZoneID as text before
                                // either statement writes it; a SyncId that is already set is
                                // kept.
                                if (String.IsNullOrEmpty(zone.SyncId)) zone.SyncId = zone.ZoneID.ToString();
                                scmd.Parameters.AddWithValue("@AreaId", zone.AreaId);
                                new SQLiteDataAdapter(scmd).Fill(dataTable);
                                // Translates the server ZoneID into the local zone key through
                                // Inspection_Zones; when the zone is not stored locally this gives
                                // 0, and an inserted row then gets mZoneID 0.
                                zone.mZoneID = GetmZoneIdByPK(zone.ZoneID);
                               
                                if (dataTable.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dataTable.Rows[0]["IsExists"]) > 0)
                                    {
                                        // An existing row keeps its CreatedOn, CreatedBy, mZoneID
                                        // and IsSynced; only the columns listed here change.
                                        cmdText = @"Update
                                                            Inspection_Areas
                                                                 SET
                                                              AreaName = @AreaName , ZoneID =  @ZoneID ,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy, SyncId = @SyncId
                                                            WHERE AreaId = @AreaId;";
                                    }
                                    else
                                    {
                                        // Only the insert writes creation fields, so those
                                        // parameters are added in this branch alone.
                                        cmdText = @"INSERT INTO Inspection_Areas
                                                            (AreaId ,AreaName ,ZoneID,mZoneID, CreatedOn ,ModifiedOn
                                                            ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                            VALUES(@AreaId ,@AreaName , @ZoneID,@mZoneID ,@CreatedOn ,@ModifiedOn
                                                            ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced)";
                                        paramList.Add(new SQLiteParameter("@CreatedOn", zone.CreatedOn));
                                        paramList.Add(new SQLiteParameter("@CreatedBy", zone.CreatedById));
                                    }
                                }

                                paramList.Add(new SQLiteParameter("@AreaId", zone.AreaId));
                                // A null AreaName throws here, which lands in the catch and rolls
                                // back every row of the batch.
                                paramList.Add(new SQLiteParameter("@AreaName", zone.AreaName.Trim()));
                                paramList.Add(new SQLiteParameter("@ZoneID", zone.ZoneID));
                                paramList.Add(new SQLiteParameter("@mZoneID", zone.mZoneID));
                                paramList.Add(new SQLiteParameter("@ModifiedOn", zone.ModifiedOn));
                                paramList.Add(new SQLiteParameter("@ModifiedBy", zone.ModifiedById));
                                paramList.Add(new SQLiteParameter("@SyncId", zone.SyncId));
                                // Rows that came from the server are stored as already synced, so
                                // the IsSynced = 0 filter in GetUnSyncInspectionAreas leaves them
                                // out.
                                paramList.Add(new SQLiteParameter("@IsSynced", 1));



                                SQLiteParameter[] paramArray = paramList.ToArray();
                                cmd.CommandText = cmdText;
                                if (paramArray == null || paramArray.Length == 0)
                                {
                                    retValue = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(paramList.ToArray());
                                    retValue = cmd.ExecuteNonQuery();
                                }

                            }

                            

                            // Committing only after the loop makes the batch all-or-nothing;
                            // leaving the using block without Commit, as the catch path does,
                            // discards the transaction's changes.
                            tran.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    retValue = -1;
                    // Only the message is logged; the caller sees -1.
                    CommonMethods.LogError(ex.Message, "Inspection_Areas.BulkInsert()", false);
                }
                finally
                {
                }
            }
            return retValue;
        }

        /// <summary>
        /// Produces the next SyncId for a locally created area; any exception is logged and 0 is
        /// returned instead.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int retValue = Convert.ToInt32(DALSQLite.GetSaclar("select max(areaid) from inspection_areas", null));
                int newCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from inspection_areas where areaid = 0", null));
                // The value is also kept above every SyncId still held by an unsynced row.
                int maxSyncId = Convert.ToInt32(DALSQLite.GetSaclar("select ifnull(max(cast(SyncId as integer)), 0) from inspection_areas where areaid = 0", null));
                // Takes the larger of highest AreaId plus the count of unsynced rows and the
                // highest unsynced SyncId, then adds one: with max AreaId 40, three rows at AreaId
                // 0 and their highest SyncId 45, the result is max(43, 45) + 1 = 46.
                return Math.Max(retValue + newCount, maxSyncId) + 1;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionAreas.BulkInsert()", false);
                return 0;
            }
        }

        /// <summary>
        /// Saves one locally edited area. It returns the rows updated, or for a new row the
        /// last_insert_rowid value, which is also written into model.mAreaId; -1 means an exception
        /// discarded the work, and nothing is logged. A fresh SyncId is drawn only when the area
        /// has no server AreaId yet, and only the insert writes it, since the update text leaves
        /// SyncId unchanged.
        /// </summary>
        public int InsertUpdateInspectionAreasSqlite(Inspection_AreasModel model)
        {
            int retValue = 0;			
            if(model.AreaId == 0)
                model.SyncId = GetNewID().ToString();
            // The Id fields are copied from CreatedBy and ModifiedBy so both pairs on the model
            // carry the same values; the SQL below binds CreatedBy and ModifiedBy.
            model.CreatedById = model.CreatedBy;
            model.ModifiedById = model.ModifiedBy;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            string sql = "";
                            // A known mAreaId is matched by key alone. Without one, the
                            // name is matched case- and space-insensitively, so retyping an
                            // existing name in the same zone updates that row instead of adding a
                            // duplicate.
                            if (model.mAreaId > 0) {
                                // IFNULL around the subquery makes the lookup always return one
                                // row, holding the matched mAreaId or 0, so 0 means no existing
                                // row.
                                sql = "SELECT IFNULL((SELECT mAreaId FROM Inspection_Areas WHERE mAreaId = @mAreaId LIMIT 1),0) AS mAreaId";
                            }
                            else{
                                sql = "SELECT IFNULL((SELECT mAreaId FROM Inspection_Areas WHERE mZoneID = @mZoneID and TRIM(UPPER(AreaName)) = TRIM(UPPER(@AreaName)) LIMIT 1),0) AS mAreaId";
                            }

                            string cmdText = null;
                           
                            List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                            DataTable dataTable = new DataTable();
                           
                            SQLiteCommand scmd = new SQLiteCommand(sql, conn);
                            if (model.mAreaId > 0) {
                                scmd.Parameters.AddWithValue("@mAreaId", model.mAreaId);
                            }
                            else{
                                scmd.Parameters.AddWithValue("@AreaName", model.AreaName);
                            }
                             // @mZoneID is bound in both cases, but only the name-based lookup
                             // text refers to it.
                             scmd.Parameters.AddWithValue("@mZoneID", model.mZoneID);
                            new SQLiteDataAdapter(scmd).Fill(dataTable);

                            if (dataTable.Rows.Count > 0)
                            {
                                // A positive value selects the update path; 0 from the IFNULL
                                // fallback selects the insert.
                                if (Convert.ToInt32(dataTable.Rows[0]["mAreaId"]) > 0)
                                {
                                    cmdText = @"Update
                                                            Inspection_Areas
                                                                 SET
                                                              AreaName = @AreaName , ZoneID =  @ZoneID , mZoneID = @mZoneID,
                                                              ModifiedOn =  @ModifiedOn , ModifiedBy = @ModifiedBy
                                                            WHERE mAreaId = @mAreaId;";
                                    // The update is keyed on the mAreaId found by the lookup,
                                    // which is also written back into the model.
                                    model.mAreaId = Convert.ToInt32(dataTable.Rows[0]["mAreaId"]);
                                    paramList.Add(new SQLiteParameter("@mAreaId", model.mAreaId));
                                }
                                else
                                {
                                    // The trailing SELECT makes the batch return the new row's
                                    // rowid, which ExecuteScalar reads below.
                                    cmdText = @"INSERT INTO Inspection_Areas
                                                            (AreaId ,AreaName ,ZoneID,mZoneID, CreatedOn ,ModifiedOn
                                                            ,CreatedBy  ,ModifiedBy ,SyncId,IsSynced)
                                                            VALUES(@AreaId ,@AreaName , @ZoneID, @mZoneID ,@CreatedOn ,@ModifiedOn
                                                            ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@IsSynced);

                                                                 SELECT last_insert_rowid(); ";
                                    paramList.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    paramList.Add(new SQLiteParameter("@CreatedBy", model.CreatedBy));
                                    // IsSynced is bound only for the insert; an update leaves the
                                    // stored flag as it was.
                                    paramList.Add(new SQLiteParameter("@IsSynced", model.IsSynced));
                                }
                            }

                                // These values are bound for both statements, though the update
                                // text references only some of them.
                                paramList.Add(new SQLiteParameter("@AreaId", model.AreaId));
                                paramList.Add(new SQLiteParameter("@AreaName", model.AreaName));
                                paramList.Add(new SQLiteParameter("@ZoneID", model.ZoneID));
                                paramList.Add(new SQLiteParameter("@mZoneID", model.mZoneID));
                                paramList.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                paramList.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedBy));
                                paramList.Add(new SQLiteParameter("@SyncId", model.SyncId));



                                SQLiteParameter[] paramArray = paramList.ToArray();
                                cmd.CommandText = cmdText;
                                if (paramArray == null || paramArray.Length == 0)
                                {
                                    retValue = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(paramList.ToArray());
                                    if (model.mAreaId > 0) {
                                         retValue = cmd.ExecuteNonQuery();
                                        }
                                    else{
                                        // The insert batch ends in a SELECT, so ExecuteScalar
                                        // yields a long. mAreaId is still 0 here only when the
                                        // lookup missed, so the insert text runs.
                                        long result = (long)cmd.ExecuteScalar();
                                        // Convert.ToInt32 throws for a rowid beyond the int range,
                                        // which also ends in the catch and -1.
                                        retValue = Convert.ToInt32(result);
                                        // A non-positive result leaves model.mAreaId untouched.
                                        if (retValue > 0) {
                                            model.mAreaId = retValue;
                                           }
                                    }
                                }                            

                            tran.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The exception is swallowed without logging; the uncommitted transaction is
                    // discarded when its using block disposes it, so -1 is the only sign of
                    // failure.
                    retValue = -1;
                    
                }
                finally
                {
                }
            }
            return retValue;
        }

        /// <summary>
        /// Removes every area row, synced or not, with no filter; the return value is whatever
        /// DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteInspectionAreasToSqlite()
        {
            SQLiteParameter[] paramArray = new SQLiteParameter[] { };
            return DALSQLite.ExecNonQuery("DELETE FROM Inspection_Areas", paramArray);
        }

        /// <summary>
        /// Builds a pick list for one local zone. Index 0 is always a placeholder with Id 0 and the
        /// text "Area", followed by the zone's areas ordered by upper-cased name and keyed by local
        /// mAreaId. If the query fails, the exception is swallowed and only the placeholder is
        /// returned.
        /// </summary>
        public List<OptionSet> GetAreaOptionSetToSqlite(int mZoneId)
        {
            List<OptionSet> retVal = new List<OptionSet>();
            OptionSet Option = new OptionSet();
            Option.Id = 0;
            Option.Value = "Area";
            retVal.Insert(0, Option);

            try
            {
                SQLiteParameter[] paramArr = new SQLiteParameter[1];
                paramArr[0] = new SQLiteParameter("@mZoneID", mZoneId);
                DataTable dt = DALSQLite.GetDataTable("Select mAreaId,AreaName from Inspection_Areas Where mZoneID = @mZoneID order by upper(AreaName)", paramArr);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet Opt = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["mAreaId"].ToString()),
                        Value = dt.Rows[i]["AreaName"].ToString()
                    };
                    retVal.Add(Opt);
                }
            }
            catch (Exception ex)
            {

            }
            return retVal;
        }
       /// <summary>
       /// Lists AreaId and AreaName for one server ZoneID, ordered by upper-cased name; null rather
       /// than an empty table signals a failed query.
       /// </summary>
       public DataTable GetList(int zoneId)
        {
            try
            {
                SQLiteParameter[] paramArr = new SQLiteParameter[1];
                paramArr[0] = new SQLiteParameter("@zoneId", zoneId);
                DataTable dt = DALSQLite.GetDataTable("Select AreaId,AreaName from Inspection_Areas Where  ZoneID = @zoneId  order by upper(AreaName)", paramArr);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Tells whether a local zone already has an area with this name, ignoring surrounding
        /// spaces and letter case. The argument is upper-cased and trimmed in C# and compared with
        /// Upper(TRIM(AreaName)), so " pump room" matches a stored "Pump Room ". A null name throws
        /// before the query runs.
        /// </summary>
        public bool IsExists(string name, int mZoneid)
        {
            SQLiteParameter[] paramArray = new SQLiteParameter[2];
            paramArray[0] = new SQLiteParameter("@AreaName", name.ToUpper().Trim());
            paramArray[1] = new SQLiteParameter("@mZoneID", mZoneid);
            string sql = "SELECT count(*) FROM Inspection_Areas WHERE Upper(TRIM(AreaName)) = @AreaName AND mZoneID = @mZoneID ";
            object returnData = DALSQLite.GetSaclar(sql, paramArray);
            // Any nonzero count, duplicates included, yields true; a null scalar yields false.
            if (returnData != null)
                return Convert.ToBoolean(Convert.ToInt32(returnData));
            else return false;
        }


        /// <summary>
        /// Fetches areas for a rig from the remote service. The result starts with an empty
        /// InspectionAreas list and is replaced by the service response only when Success is set; a
        /// failed response or any exception, such as a null response, leaves the empty result.
        /// </summary>
        public InspectionAreaListResponse GetInspectionAreasForMobile(int rigId, int pageNumber = 1, int maxRecords = 10, int areaId = 0, DateTime? lastSynced = null)
        {
            InspectionAreaListResponse result = new InspectionAreaListResponse() {  InspectionAreas = new List<Inspection_AreasModel>() };
            if (lastSynced.HasValue)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            DataSet dsCompare = new DataSet();
            try
            {
               
                // Only RigId and maxRecords are sent as query parameters.
                Dictionary<string, object> queryParams = new Dictionary<string, object> {
                    {"RigId",rigId },
                    {"maxRecords",maxRecords }
                };
                InspectionAreaListResponse res = DOSApi.Execute<InspectionAreaListResponse>(CommonMethods.GET_INSPECTION_AREAS, RestSharp.Method.GET, "", queryParams);
                // A response whose Success is false is dropped entirely, even if it carries areas.
                if (res.Success)
                {
                    result = res;
                   
                }

    
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }



            
            return result;
        }
       
        /// <summary>
        /// Collects rows created locally and not yet uploaded, those with AreaId 0 and IsSynced 0,
        /// as request models for Sync. Errors are logged, and the rows gathered before the error
        /// are returned, or an empty list.
        /// </summary>
        public static List<InspectionAreaRequestModel> GetUnSyncInspectionAreas()
        {
            List<InspectionAreaRequestModel> list = new List<InspectionAreaRequestModel>();
            try
            {
                SQLiteParameter[] paramArray = new SQLiteParameter[] { };
                // The join fills in the server ZoneID when the area was saved before its zone had
                // one: for an area with ZoneID 0 and mZoneID 7 whose zone row now has ZoneID 120,
                // the query returns 120. The join condition is false when the area already has a
                // ZoneID or no local zone key, and COALESCE then keeps the area's own ZoneID.
                string query = @"SELECT 
                                        ia.mAreaId,
                                        ia.AreaId,
                                        ia.AreaName,
                                        COALESCE(iz.ZoneID, ia.ZoneID) as ZoneID,
                                        ia.mZoneID,
                                        ia.SyncId,
                                        ia.CreatedOn,
                                        ia.CreatedBy,
                                        ia.ModifiedOn,
                                        ia.ModifiedBy
                                    FROM Inspection_Areas ia
                                    LEFT JOIN Inspection_Zones iz ON 
                                        (ia.ZoneID = 0 AND ia.mZoneID > 0 AND iz.mZoneID = ia.mZoneID) 
                                        Where ia.AreaId = 0  AND ia.IsSynced = 0";
                DataTable dt = DALSQLite.GetDataTable(query, paramArray);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        InspectionAreaRequestModel obj = new InspectionAreaRequestModel
                        {
                            AreaId = Convert.ToInt32(dr["AreaId"]),
                            AreaName = dr["AreaName"]?.ToString() ?? string.Empty,
                            ZoneID = Convert.ToInt32(dr["ZoneID"]),
                            CreatedOn = Convert.ToDateTime(dr["CreatedOn"]),
                            ModifiedOn = Convert.ToDateTime(dr["ModifiedOn"]),
                            SyncId = Convert.ToInt32(dr["SyncId"]),
                            CreatedBy = new UserInfo() {Id = dr["CreatedBy"].ToString() },
                            ModifiedBy = new UserInfo() { Id = dr["ModifiedBy"].ToString() },
                        };
                        list.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                string mess = ex.Message;
                CommonMethods.LogError(mess, "Inspection_Areas.GetUnSyncInspectionAreas()", false);
            }
            return list;
        }
        /// <summary>
        /// Stamps uploaded rows with the outcome from the server. For each result without an error,
        /// the row whose SyncId matches and whose AreaId is still 0 gets the server id from
        /// EntityId, IsSynced = 1 and ZoneID from LocalFKId; the AreaId = 0 condition keeps an
        /// already stamped row from being matched again. Failed results are skipped, so
        /// GetUnSyncInspectionAreas still returns their rows. The return is the row count of the
        /// last update run, 0 if none ran, or -1 after an exception with nothing committed.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int retValue = 0;

            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            foreach (SyncResult syncObj in sycnResultlist)
                            {
                                if (!syncObj.ErrorOccured)
                                {
                                    List<SQLiteParameter> paramList = new List<SQLiteParameter>();

                                    // A value that will not convert to int throws here and rolls
                                    // back every update in the list.
                                    paramList.Add(new SQLiteParameter("@ID", Convert.ToInt32(syncObj.EntityId)));
                                    paramList.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(syncObj.SyncId)));
                                    paramList.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(syncObj.LocalFKId)));
                                    SQLiteParameter[] paramArray = paramList.ToArray();
                                    cmd.CommandText = @"
                                                                            Update
                                                                               Inspection_Areas
                                                                              Set
                                                                                AreaId = @ID,
                                                                                IsSynced = 1  ,
                                                                                ZoneID = @LocalFKId
                                                                             where SyncId = @SyncId and AreaId = 0;";
                                    if (paramArray == null || paramArray.Length == 0)
                                    {
                                        retValue = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(paramList.ToArray());
                                        retValue = cmd.ExecuteNonQuery();
                                    }

                                }

                            }
                            tran.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    retValue = -1;
                }
                finally
                {
                }
            }
            return retValue;
        }

        /// <summary>
        /// Uploads unsynced areas and records the outcome locally. The list is posted as a JSON
        /// object with a single "InspectionAreas" key; each failed result is saved through
        /// SyncResult.Save, and each successful one gets LocalFKId set to the ZoneID that was sent
        /// for the same SyncId, so the local row ends up with the zone id the upload used. Returns
        /// 0 even when individual rows failed, and -1 only when an exception is caught, including
        /// one from a null response list.
        /// </summary>
        public int Sync(List<InspectionAreaRequestModel> list)
        {
            int Status = 0;
            try
            {
                Dictionary<string, List<InspectionAreaRequestModel>> obj = new Dictionary<string, List<InspectionAreaRequestModel>>();
                obj.Add("InspectionAreas", list);
                string model = JsonConvert.SerializeObject(obj);
                List<SyncResult> SyncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_AREAS, RestSharp.Method.POST, model, null);
                foreach (var item in SyncResultList)
                {
                    if (item.ErrorOccured)
                    {
                       
                        item.Save();
                    }
                    else
                    {
                        // Results are matched back to the sent models by SyncId; with duplicate
                        // SyncIds the first match supplies the ZoneID, and a result with no match
                        // keeps its LocalFKId as received.
                        var InspectionArea = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();
                        if (InspectionArea != null)
                        {
                            item.LocalFKId = InspectionArea.ZoneID;
                        }
                    }
                }
                // Runs for every result, failed ones included; UpdateSyncResultSqlite itself skips
                // entries with ErrorOccured set.
                UpdateSyncResultSqlite(SyncResultList);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionResults.Sync()", false);
                Status = -1;
            }
            return Status;
        }

        /// <summary>
        /// Returns the server AreaId of the first row whose name equals the argument, with none of
        /// the trimming or upper-casing that IsExists applies. 0 comes back when nothing matches,
        /// when the match is not yet synced, and when an error occurs, which is only written to the
        /// console.
        /// </summary>
        public int GetAreaIdByName(string areaName)
        {
            int retval = 0;
            try
            {
                using (SQLiteConnection conn = Connections.GetSqliteConnection())
                {


                    // No ORDER BY is given, so with duplicate names SQLite decides which row is
                    // read first.
                    string sql = "SELECT AreaId FROM Inspection_Areas WHERE AreaName = @AreaName";


                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@AreaName", areaName);

                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                retval = Convert.ToInt32(dr["AreaId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + err.Message);
            }

            return retval;
        }  

         /// <summary>
         /// Same lookup as GetAreaIdByName but returning the local mAreaId, so a row that is not
         /// yet synced is still found.
         /// </summary>
         public int GetmAreaIdByName(string areaName)
        {
            int retval = 0;
            try
            {
                using (SQLiteConnection conn = Connections.GetSqliteConnection())
                {


                    string sql = "SELECT mAreaId FROM Inspection_Areas WHERE AreaName = @AreaName";


                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@AreaName", areaName);

                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                retval = Convert.ToInt32(dr["mAreaId"]);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("An error occurred while retrieving the zone ID by name: " + err.Message);
            }

            return retval;
        }

             /// <summary>
             /// Converts a local zone key to the zone's server ZoneID through Inspection_Zones; 0
             /// means no such zone, a stored ZoneID of 0, or a caught error.
             /// </summary>
             public int GetZoneIdByPK(int mZoneId)
            {
                int retval = 0;
                try
                {
                    using (SQLiteConnection conn = Connections.GetSqliteConnection())
                    {


                        string sql = "SELECT ZoneID FROM Inspection_Zones WHERE mZoneID = @mZoneID";


                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                        {
                            cmd.Parameters.AddWithValue("@mZoneID", mZoneId);

                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    retval = Convert.ToInt32(dr["ZoneID"]);
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Console.WriteLine("An error occurred while retrieving the zone ID by mzoneId: " + err.Message);
                }

                return retval;
            }

            /// <summary>
            /// The reverse of GetZoneIdByPK, from server ZoneID to local mZoneID, as used by
            /// BulkInsertUpdateInspectionAreasSqlite; 0 when the zone is not stored locally or the
            /// query fails.
            /// </summary>
            public int GetmZoneIdByPK(int ZoneId)
            {
                int retval = 0;
                try
                {
                    using (SQLiteConnection conn = Connections.GetSqliteConnection())
                    {


                        string sql = "SELECT mZoneID FROM Inspection_Zones WHERE ZoneID = @ZoneID";


                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                        {
                            cmd.Parameters.AddWithValue("@ZoneID", ZoneId);

                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    retval = Convert.ToInt32(dr["mZoneID"]);
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Console.WriteLine("An error occurred while retrieving the zone ID by mzoneId: " + err.Message);
                }

                return retval;
            }

             /// <summary>
             /// Returns every row with the given mAreaId, mapped onto Inspection_AreasModel by
             /// CommonMethods.ToList; the list is empty when nothing matches or when the query
             /// fails, in which case the error is logged.
             /// </summary>
             public List<Inspection_AreasModel> GetSyncInspectionAreas(int mareaid)
                   {
                       List<Inspection_AreasModel> list = new List<Inspection_AreasModel>();
                       try
                       {
                           SQLiteParameter[] paramArray = new SQLiteParameter[]
                           {
                               new SQLiteParameter("@mAreaId", mareaid)
                           };
                          

                           DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Inspection_Areas WHERE mAreaId = @mAreaId", paramArray);
                           if (dt.Rows.Count > 0)
                           {
                               list = CommonMethods.ToList<Inspection_AreasModel>(dt);
                           }
                       }
                       catch (Exception ex)
                       {
                           string mess = ex.Message;
                           CommonMethods.LogError(mess, "Inspection_Areas.GetUnSyncInspectionZones()", false);
                       }
                       return list;
                   }

              /// <summary>
              /// Lists the local mAreaId of every area in one local zone; if reading fails partway,
              /// the ids read so far are returned and the error goes only to the console.
              /// </summary>
              public List<int> GetAreaIdsByZoneId(int mzoneId)
               {
                   List<int> areaIds = new List<int>();

                   try
                   {
                       using (SQLiteConnection conn = Connections.GetSqliteConnection())
                       {
                           string sql = "SELECT mAreaId FROM Inspection_Areas WHERE mZoneId = @mZoneId";

                           using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                           {
                               cmd.Parameters.AddWithValue("@mZoneId", mzoneId);

                               using (SQLiteDataReader dr = cmd.ExecuteReader())
                               {
                                   while (dr.Read())
                                   {
                                       int areaId = Convert.ToInt32(dr["mAreaId"]);
                                       areaIds.Add(areaId);
                                   }
                               }
                           }
                       }
                   }
                   catch (Exception ex)
                   {
                       Console.WriteLine("An error occurred while retrieving Area IDs by Zone ID: " + ex.Message);
                   }

                   return areaIds;
               }
            /// <summary>
            /// Removes rows the server reports as deleted, matching on server AreaId from each
            /// error-free result's EntityId; results with errors leave their rows in place. All
            /// deletes share one transaction, and the return is the count from the last delete, 0
            /// when none ran, or -1 after an exception.
            /// </summary>
            public int DeleteInspectionAreasAfterSyncSqlite(List<SyncResult> deleteSyncList)
            {
                int retValue = 0;
                using (SQLiteConnection conn = Connections.GetSqliteConnection())
                {
                    try
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            using (SQLiteTransaction tran = conn.BeginTransaction())
                            {
                                string sql = @"DELETE FROM Inspection_Areas
                                                    where
                                                       AreaId = @AreaId";

                                foreach (SyncResult syncObj in deleteSyncList)
                                {
                                    if (!syncObj.ErrorOccured)
                                    {
                                        List<SQLiteParameter> paramList = new List<SQLiteParameter>();
                                        paramList.Add(new SQLiteParameter("@AreaId", syncObj.EntityId));
                                        SQLiteParameter[] paramArray = paramList.ToArray();
                                        cmd.CommandText = sql;
                                        if (paramArray == null || paramArray.Length == 0)
                                        {
                                            retValue = cmd.ExecuteNonQuery();
                                        }
                                        else
                                        {
                                            cmd.Parameters.AddRange(paramList.ToArray());
                                            retValue = cmd.ExecuteNonQuery();
                                        }

                                    }
                                }
                                tran.Commit();
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        retValue = -1;
                    }
                    finally
                    {
                    }
                }
                return retValue;

            }

            /// <summary>
            /// Asks the service to delete areas by id: the ids are wrapped in d&lt;int&gt; values
            /// and posted under a single "Ids" key. Failed results are saved through
            /// SyncResult.Save but returned with the rest, which suits
            /// DeleteInspectionAreasAfterSyncSqlite since it skips them. An exception is logged and
            /// gives an empty list.
            /// </summary>
            public List<SyncResult> DeleteSync(List<Entity> ids)
            {
                try
                {
                    List<d<int>> idList = ids.Select(entity => new d<int>(entity.Id)).ToList();
                    Dictionary<string, List<object>> obj = new Dictionary<string, List<object>>
             {
                 { "Ids",idList.Cast<object>().ToList() }
             };
                    string model = JsonConvert.SerializeObject(obj);
                    List<SyncResult> SyncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_AREAS, RestSharp.Method.POST, model, null);
                    foreach (var item in SyncResultList)
                    {
                        if (item.ErrorOccured) item.Save();
                    }
                    return SyncResultList;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    CommonMethods.LogError(msg, "InspectionPrompt.DeleteSync()", false);
                    return new List<SyncResult>();
                }
        }
        
         /// <summary>
         /// Deletes one area locally by its mAreaId. If CommonDAL.GetAreaIdByPK finds a server
         /// AreaId, the row is kept and only flagged IsDelete = 1; if it finds none, the row is
         /// removed outright. Returns the affected-row count, or -1 after an exception with nothing
         /// committed.
         /// </summary>
         public int DeleteInspectionAreaOffLineSqlite(int mAreaId)
               {
                   int retValue = 0;
                   using (SQLiteConnection conn = Connections.GetSqliteConnection())
                   {
                       try
                       {
                           int localAreaId = CommonDAL.GetAreaIdByPK(mAreaId);

                           string sql = "";
                           using (SQLiteCommand cmd = new SQLiteCommand(conn))
                           {
                               using (SQLiteTransaction tran = conn.BeginTransaction())
                               {
                                    // Each statement also checks AreaId itself, so if the lookup
                                    // and the stored row disagree, neither statement touches the
                                    // row and 0 is returned.
                                    if (localAreaId > 0) {
                                            sql = @"Update Inspection_Areas
                                                Set IsDelete = 1
                                                    where
                                                       mAreaId = @mAreaId AND AreaId > 0";
                                               }
                                               else {
                                           sql = @"DELETE FROM Inspection_Areas
                                                    where
                                                       mAreaId = @mAreaId AND AreaId = 0";
                                               }
                                       cmd.Parameters.AddWithValue("@mAreaId", mAreaId);
                                       cmd.CommandText = sql;
                                       retValue = cmd.ExecuteNonQuery();

                                   tran.Commit();
                               }
                           }

                       }
                       catch (Exception ex)
                       {
                           retValue = -1;
                       }
                       finally
                       {
                       }
                   }
                   return retValue;

               }
         
    }
}
