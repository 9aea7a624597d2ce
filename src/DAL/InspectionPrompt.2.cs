/*
 * Keeps the local SQLite table Item_Inspection_Prompt in step with the inspection prompts held by
 * the DOS service, and serves that table to screens as tables and option lists. Server data comes
 * in through GetInspectionPromptsForMobile and is merged by
 * BulkInsertionUpdateItemInspectionPromptSqlite, while local edits go through
 * InsertUpdateItemInspectionPromptSqlite, which numbers new rows with GetNewID. Pending rows, with
 * server ID 0 or IsUpdated = 1, are read by GetUnSyncInspectionPrompts and posted by Sync, which
 * hands the returned results to UpdateSyncResultSqlite to store server IDs and clear IsUpdated.
 * Deletes take two routes: synced rows go through DeleteSync and then
 * DeleteInspectionPromptsAfterSyncSqlite, and rows that never reached the server are removed by
 * DeleteInspectionPromptsOFFLineSqlite. Each key comes as a plain column and an m-prefixed local
 * column, and CommonDAL lookups translate between the two.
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
    /// Holds no fields, so every call stands alone: each method either opens its own SQLite
    /// connection or goes through DALSQLite.
    /// </summary>
    public class InspectionPrompt
    {
        #region() Local Database

        /// <summary>
        /// Merges a list of prompts from the server into the local table in one transaction. For
        /// each model it counts matching rows, then runs an UPDATE if any exist or an INSERT
        /// otherwise. It returns the row count of the last statement run, 0 for an empty list, or
        /// -1 after any exception, in which case nothing is committed.
        /// </summary>
        public int BulkInsertionUpdateItemInspectionPromptSqlite(List<Item_Inspection_PromptModel> itemInspectionPromptlist)
        {
            int result = 0;
            // The connection is disposed at the end of the call, and the finally block clears
            // every pool whether the merge worked or failed.
            using (SQLiteConnection con = IxsaVo.Common.Connections.GetSqliteConnection())
            {
                try
                {
                    // Every row's write shares this one command and one transaction, so a failure
                    // on any row leaves the whole batch uncommitted.
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    using (SQLiteTransaction objTran = con.BeginTransaction())
                    {
                        // A row matches when its trimmed prompt text is equal ignoring case and at
                        // least one positive server key is equal. For example " rust " with
                        // ItemTypeID 5 matches a stored "RUST" with ItemTypeID 5. The "> 0" guards
                        // stop a column holding 0 from matching a model that also holds 0 there.
                        string checkExistsSql = @"SELECT count(*) As IsExists From Item_Inspection_Prompt where UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and 
                                                 ((ItemTypeID > 0 AND ItemTypeID = @ItemTypeID) OR 
                                                  (PSId > 0 and PSId = @PSId) OR 
                                                  (SCSId > 0 and SCSId = @SCSId) OR 
                                                  (SSId > 0 AND SSId = @SSId) )";

                        string sql = null;
                        // Each model gets a fresh parameter list, result table and check command,
                        // but sql and cmd carry over from one row to the next.
                        foreach (Item_Inspection_PromptModel model in itemInspectionPromptlist)
                        {
                            List<SQLiteParameter> param = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();

                            SQLiteCommand myCommand = new SQLiteCommand(checkExistsSql, con);

                            // Server rows without a SyncId use their server ID instead. The UPDATE
                            // branch finds rows by the same text and key rule as the check above.
                            if (string.IsNullOrEmpty(model.SyncId))
                                model.SyncId = model.inspectionpromptID.ToString();

                            myCommand.Parameters.AddWithValue("@Prompt", model.Prompt);
                            myCommand.Parameters.AddWithValue("@ItemTypeID", model.ItemTypeID);
                            myCommand.Parameters.AddWithValue("@PSId", model.PSId);
                            myCommand.Parameters.AddWithValue("@SCSId", model.SCSId);
                            myCommand.Parameters.AddWithValue("@SSId", model.SSId);

                            var mItemTypeID = 0;
                            var mPSId = 0;
                            var mSCSId = 0;
                            var mSSId = 0;

                            // Only the first positive key, in the order ItemType, PS, SCS, SS, is
                            // translated to a local key; the other local keys stay 0. For example
                            // ItemTypeID 0, PSId 7, SCSId 3 and SSId null give mPSId =
                            // GetmPrimeryKeyforSecurings(7, 3, 0), while mSCSId stays 0.
                            if (model.ItemTypeID > 0)
                            {
                                mItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId((int)model.ItemTypeID);
                            }
                            else if (model.PSId > 0)
                            {
                                mPSId = CommonDAL.GetmPrimeryKeyforSecurings((int)model.PSId, model.SCSId ?? 0, model.SSId ?? 0);
                            }
                            else if (model.SCSId > 0)
                            {
                                mSCSId = CommonDAL.GetmPrimeryKeyforSecurings(model.PSId ?? 0, (int)model.SCSId, model.SSId ?? 0);
                            }
                            else if (model.SSId > 0)
                            {
                                mSSId = CommonDAL.GetmPrimeryKeyforSecurings(model.PSId ?? 0, model.SCSId ?? 0, (int)model.SSId);
                            }

                            // The adapter and check command are disposed right after the fill, so
                            // each row leaves no open reader behind before cmd writes.
                            SQLiteDataAdapter da = new SQLiteDataAdapter(myCommand);
                            da.Fill(dt);
                            da.Dispose();
                            myCommand.Dispose();

                            // SELECT count(*) returns a single row, so the choice depends on
                            // IsExists.
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // The UPDATE finds rows by the same text and key rule as the
                                    // check. It leaves SyncId, CreatedOn and the m-prefixed
                                    // columns as stored, and sets IsUpdated to 1, which puts the
                                    // row in the GetUnSyncInspectionPrompts result.
                                    sql = @"Update Item_Inspection_Prompt
                                                            SET
                                                             Prompt = @Prompt , Reference = @Reference ,
                                                             ItemTypeID = @ItemTypeID , ModifiedOn = @ModifiedOn,
                                                             ModifiedBy = @ModifiedBy, IsUpdated = 1,
                                                                PSid=@PSid, SCSId=@SCSId, SSId=@SSId
                                                          WHERE  UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and
                                                                 ((ItemTypeID > 0 AND ItemTypeID = @ItemTypeID) OR
                                                                  (PSId > 0 and PSId = @PSid) OR
                                                                  (SCSId > 0 and SCSId = @SCSId) OR
                                                                  (SSId > 0 AND SSId = @SSId) )";
                                }
                                else
                                {
                                    // Only the INSERT writes the local keys worked out above, and
                                    // only this branch adds CreatedOn and CreatedBy.
                                    sql = @"INSERT INTO Item_Inspection_Prompt
                                                        (inspectionpromptID  ,Prompt  ,Reference ,ItemTypeID,mItemTypeID  ,CreatedOn ,ModifiedOn
                                                        ,CreatedBy ,ModifiedBy ,SyncId ,PSid,mPSid ,SCSId,mSCSId ,SSId,mSSId)
                                                        VALUES(@inspectionpromptID ,@Prompt ,@Reference ,@ItemTypeID,@mItemTypeID,@CreatedOn  ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy ,@SyncId ,@PSid,@mPSid ,@SCSId,@mSCSId ,@SSId,@mSSId)";

                                    param.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    param.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                                }
                            }

                            // Both statements take their values from this one set of parameters,
                            // each bound by name.
                            param.Add(new SQLiteParameter("@inspectionpromptID", (int)model.inspectionpromptID));
                            // The prompt is stored trimmed. Matching still applies TRIM and UPPER
                            // on both sides, so spacing and case in older rows make no difference.
                            param.Add(new SQLiteParameter("@Prompt", model.Prompt.Trim()));
                            param.Add(new SQLiteParameter("@Reference", model.Reference));
                            param.Add(new SQLiteParameter("@ItemTypeID", model.ItemTypeID));
                            param.Add(new SQLiteParameter("@mItemTypeID", mItemTypeID));
                            param.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            param.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            param.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            param.Add(new SQLiteParameter("@PSid", model.PSId));
                            param.Add(new SQLiteParameter("@mPSid", mPSId));
                            param.Add(new SQLiteParameter("@SCSId", model.SCSId));
                            param.Add(new SQLiteParameter("@mSCSId", mSCSId));
                            param.Add(new SQLiteParameter("@SSId", model.SSId));
                            param.Add(new SQLiteParameter("@mSSId", mSSId));

                            SQLiteParameter[] parameterList = param.ToArray();

                            cmd.CommandText = sql;

                            if (parameterList == null || parameterList.Length == 0)
                            {
                                result = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(parameterList);
                                result = cmd.ExecuteNonQuery();
                            }
                        }
                        // The commit runs only after every model has been written.
                        objTran.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged under the BulkInsert tag, and -1 tells the caller the
                    // batch was dropped.
                    CommonMethods.LogError(ex.Message, "InspectionPrompt.BulkInsert()");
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
        /// Works out the next SyncId for a row made on this device: one more than the largest
        /// server ID or numeric SyncId. Both maxima count because the bulk merge stores server IDs
        /// as SyncIds. For example, a largest inspectionpromptID of 40 and a largest SyncId of 52
        /// give 53.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int maxID = Convert.ToInt32(DALSQLite.GetSaclar("select max(inspectionpromptID) from Item_Inspection_Prompt", null));
                // SQLite's CAST turns text that isn't a number into 0, so such SyncIds do not
                // raise the maximum.
                int newID = Convert.ToInt32(DALSQLite.GetSaclar("select max(CAST(SyncId AS INTEGER)) from Item_Inspection_Prompt", null));

                return Math.Max(maxID, newID) + 1;
            }
            catch (Exception)
            {
                // Any failure of the two lookups gives 0 and not an exception.
                return 0;
            }
        }

        /// <summary>
        /// Saves one prompt entered on this device. It maps the local keys to plain keys, stamps
        /// user and time, and checks for an existing row by text and local keys. It then updates
        /// that row or inserts a new one in its own transaction, returning the row count, or -1
        /// after an exception.
        /// </summary>
        public int InsertUpdateItemInspectionPromptSqlite(Item_Inspection_PromptModel model)
        {
            int result = 0;
            // Unlike the bulk merge, this check matches on the m-prefixed local keys, as the model
            // arrives with local keys set.
            string checkExistsSql = @"SELECT count(*) As IsExists From Item_Inspection_Prompt where UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and 
                                                 ((mItemTypeID > 0 AND mItemTypeID = @mItemTypeID) OR 
                                                  (mPSId > 0 and mPSId = @mPSId) OR 
                                                  (mSCSId > 0 and mSCSId = @mSCSId) OR 
                                                  (mSSId > 0 AND mSSId = @mSSId) )";

            // Only rows without a server ID get a new SyncId here; a row that already has one
            // keeps its SyncId.
            if (model.inspectionpromptID == 0)
                model.SyncId = GetNewID().ToString();

            int itemTypeId = 0;
            int psid = 0;
            int scsid = 0;
            int ssid = 0;

            // Only the first positive local key, in the order ItemType, PS, SCS, SS, is
            // translated, and the matching plain key on the model is set. PSId, SCSId and SSId are
            // written from the local variables psid, scsid and ssid, so the ones that were not
            // chosen are stored as 0. For example mItemTypeID 9 stores ItemTypeID from
            // GetItemTypeIdByPK(9) and PSId = SCSId = SSId = 0.
            if (model.mItemTypeID > 0)
            {
                itemTypeId = CommonDAL.GetItemTypeIdByPK((int)model.mItemTypeID);
                model.ItemTypeID = itemTypeId;
            }
            else if (model.mPSId > 0)
            {
                psid = CommonDAL.GetSecuringKeysbymPK((int)model.mPSId, model.mSCSId ?? 0, model.mSSId ?? 0);
                model.PSId = psid;
            }
            else if (model.mSCSId > 0)
            {
                scsid = CommonDAL.GetSecuringKeysbymPK(model.mPSId ?? 0, (int)model.mSCSId, model.mSSId ?? 0);
                model.SCSId = scsid;
            }
            else if (model.mSSId > 0)
            {
                ssid = CommonDAL.GetSecuringKeysbymPK(model.mPSId ?? 0, model.mSCSId ?? 0, (int)model.mSSId);
                model.SSId = ssid;
            }

            // Creator and modifier are both the logged-in user and both times are now; the UPDATE
            // uses only the Modified pair.
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;

            using (SQLiteConnection con = IxsaVo.Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    using (SQLiteTransaction objTran = con.BeginTransaction())
                    {
                        string sql = null;
                        List<SQLiteParameter> param = new List<SQLiteParameter>();
                        DataTable dt = new DataTable();

                        SQLiteCommand myCommand = new SQLiteCommand(checkExistsSql, con);

                        myCommand.Parameters.AddWithValue("@Prompt", model.Prompt);
                        myCommand.Parameters.AddWithValue("@mItemTypeID", model.mItemTypeID);
                        myCommand.Parameters.AddWithValue("@mPSId", model.mPSId);
                        myCommand.Parameters.AddWithValue("@mSCSId", model.mSCSId);
                        myCommand.Parameters.AddWithValue("@mSSId", model.mSSId);

                        SQLiteDataAdapter da = new SQLiteDataAdapter(myCommand);

                        da.Fill(dt);

                        if (dt.Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                            {
                                // The first clause pins the row to the model's server ID. With ID
                                // 87 only the row whose inspectionpromptID is 87 changes. With ID
                                // 0 the second clause must also hold, so only an unsynced row with
                                // the same text and a matching local key changes.
                                sql = @"Update Item_Inspection_Prompt
                                                            SET
                                                             Prompt = @Prompt , Reference = @Reference ,
                                                             ItemTypeID = @ItemTypeID , ModifiedOn = @ModifiedOn,
                                                             ModifiedBy = @ModifiedBy, IsUpdated = 1,
                                                            PSid=@PSid, SCSId=@SCSId, SSId=@SSId
                                                          WHERE  inspectionpromptID  = @inspectionpromptID AND (@inspectionpromptID > 0 OR
                                                                 (UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and
                                                                 ((mItemTypeID > 0 AND mItemTypeID = @mItemTypeID) OR
                                                                  (mPSId > 0 and mPSId = @mPSid) OR
                                                                  (mSCSId > 0 and mSCSId = @mSCSId) OR
                                                                  (mSSId > 0 AND mSSId = @mSSId) )))";
                            }
                            else
                            {
                                sql = @"INSERT INTO Item_Inspection_Prompt
                                                        (inspectionpromptID  ,Prompt  ,Reference ,ItemTypeID,mItemTypeID   ,CreatedOn ,ModifiedOn
                                                        ,CreatedBy ,ModifiedBy ,SyncId ,PSid,mPSid ,SCSId,mSCSId ,SSId,mSSId)
                                                        VALUES(@inspectionpromptID ,@Prompt ,@Reference ,@ItemTypeID,@mItemTypeID,@CreatedOn  ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy ,@SyncId ,@PSid,@mPSid ,@SCSId,@mSCSId ,@SSId,@mSSId)";

                                param.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                param.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));
                            }
                        }

                        // Missing local keys are bound as 0 so the "> 0" tests in the SQL treat
                        // them as absent.
                        param.Add(new SQLiteParameter("@inspectionpromptID", (int)model.inspectionpromptID));
                        param.Add(new SQLiteParameter("@Prompt", model.Prompt));
                        param.Add(new SQLiteParameter("@Reference", model.Reference));
                        param.Add(new SQLiteParameter("@ItemTypeID", model.ItemTypeID));
                        param.Add(new SQLiteParameter("@mItemTypeID", model.mItemTypeID ?? 0));
                        param.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                        param.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                        param.Add(new SQLiteParameter("@SyncId", model.SyncId));
                        param.Add(new SQLiteParameter("@PSid", psid));
                        param.Add(new SQLiteParameter("@mPSid", model.mPSId ?? 0));
                        param.Add(new SQLiteParameter("@SCSId", scsid));
                        param.Add(new SQLiteParameter("@mSCSId", model.mSCSId ?? 0));
                        param.Add(new SQLiteParameter("@SSId", ssid));
                        param.Add(new SQLiteParameter("@mSSId", model.mSSId ?? 0));

                        SQLiteParameter[] parameterList = param.ToArray();

                        cmd.CommandText = sql;

                        if (parameterList == null || parameterList.Length == 0)
                        {
                            result = cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd.Parameters.AddRange(parameterList);
                            result = cmd.ExecuteNonQuery();
                        }

                        // The commit covers a single statement, so the row is written whole or not
                        // at all.
                        objTran.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and -1 is returned; the model keeps the IDs, users and
                    // times set above.
                    CommonMethods.LogError(ex.Message, "InspectionPrompt.InsertUpdate()");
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
        /// Clears every row of the table with no filter, and returns whatever
        /// DALSQLite.ExecNonQuery gives back.
        /// </summary>
        public int DeleteInspectionPromptToSqlite()
        {
            SQLiteParameter[] parameterList = new SQLiteParameter[0];

            return DALSQLite.ExecNonQuery(sql: "DELETE FROM Item_Inspection_Prompt", parameterList: parameterList);
        }
        #endregion

        #region () DOS
        /// <summary>
        /// Fetches prompts from the DOS service for the merge step. The result always holds a list:
        /// an empty one unless the call reports Success.
        /// </summary>
        public InspectionPromptsListResponse GetInspectionPromptsForMobile(int pageNumber = 1, int maxRecords = 10, int promptId = 0, DateTime? lastSynced = null, string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = "")
        {
            InspectionPromptsListResponse result = new InspectionPromptsListResponse { InspectionPrompt = new List<Item_Inspection_PromptModel>() };

            if (lastSynced != null)
            {
                lastSynced = ((DateTime)lastSynced).AddDays(-1);
            }

            try
            {
                // The request carries maxRecords under the key maxrecords.
                var paramsDictionary = new Dictionary<string, object>()
                {
                    { "maxrecords", maxRecords }
                };

                // On failure, or on an exception (which is logged), the caller gets an empty
                // list and not null.
                var response = DOSApi.Execute<InspectionPromptsListResponse>(CommonMethods.GET_INSPECTION_PROMPTS, Method.GET, "", paramsDictionary);

                if (response.Success)
                {
                    result = response;
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionPrompt.GetInspectionPromptsForMobile()");
            }

            return result;

        }

        /// <summary>
        /// Lists every prompt of a local item type, each with its stored result for the given local
        /// item where one exists. The LEFT JOIN keeps prompts without a result and fills nulls for
        /// the result columns. A prompt with two results for the item shows twice. Any exception
        /// leaves an empty table.
        /// </summary>
        public DataTable GetPromptByItemTypeIdToSqlite(int mitemTypeID, int mItemId)
        {
            DataTable dt = new DataTable();

            try
            {

                SQLiteParameter[] parameterList = new SQLiteParameter[]{
                    new SQLiteParameter("@mitemTypeID", mitemTypeID),
                    new SQLiteParameter("@mItemId", mItemId)
                };

                // Rows are sorted by upper-case prompt text, so order does not depend on letter
                // case.
                dt = DALSQLite.GetDataTable(sql: @"SELECT prmpt.mInspectionpromptID,prmpt.inspectionpromptID, inpR.mIns_res_ID, inpR.ins_res_ID ,prmpt.Prompt, inpR.Results
                                                                        FROM Item_Inspection_Prompt prmpt
                                                                           LEFT JOIN Inspection_Results inpR on prmpt.mInspectionpromptID =  inpR.mInspectionpromptID AND inpR.mItemId =  @mItemId
                                                                        WHERE prmpt.mItemTypeID = @mitemTypeID  order by upper(prmpt.Prompt)"
                                                , parameterList: parameterList);

            }
            catch (Exception ex)
            {

            }
            return dt;
        }

        /// <summary>
        /// Lists prompts that match any positive local key, with the given item's results joined
        /// where present. A key of 0 adds no filter, so mItemTypeID 0 and mPSId 4 return prompts
        /// with mPSId 4, and all four at 0 return no rows.
        /// </summary>
        public DataTable GetPromptToSqlite(int mitemTypeID, int mItemId, int mPSId, int mscsid, int mssid)
        {
            DataTable dt = new DataTable();

            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[5];
                parameterList[0] = new SQLiteParameter("@mItemTypeID", mitemTypeID);
                parameterList[1] = new SQLiteParameter("@mItemId", mItemId);
                parameterList[2] = new SQLiteParameter("@mPSId", mPSId);
                parameterList[3] = new SQLiteParameter("@mSCSId", mscsid);
                parameterList[4] = new SQLiteParameter("@mSSId", mssid);

                // DISTINCT removes rows that would repeat exactly once the join has run.
                string sql = @"SELECT Distinct  prmpt.mInspectionpromptID, prmpt.inspectionpromptID, 
                                inpR.mIns_res_ID, 
                                inpR.ins_res_ID, 
                                prmpt.Prompt, 
                                inpR.Results
                         FROM Item_Inspection_Prompt prmpt
                         LEFT JOIN Inspection_Results inpR 
                         ON prmpt.mInspectionpromptID = inpR.mInspectionpromptID 
                         AND inpR.mItemId = @mItemId
                         WHERE (@mItemTypeID > 0 AND prmpt.mItemTypeID = @mItemTypeID)
                            OR (@mPSId > 0 AND prmpt.mPSId = @mPSId )
                            OR (@mSCSId > 0 AND prmpt.mSCSId = @mSCSId )
                            OR (@mSSId > 0 AND prmpt.mSSId = @mSSId )
                         ORDER BY UPPER(prmpt.Prompt)";

                dt = DALSQLite.GetDataTable(sql, parameterList: parameterList);
            }
            catch (Exception ex)
            {
                // Errors are written to the console and the empty table is returned.
                Console.WriteLine("Error: " + ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Builds a drop-down list for a local item type whose first entry is the "Select
        /// Inspection Prompt" item with Id 0. Option Ids are local prompt IDs.
        /// </summary>
        public List<OptionSet> GetInspectionPromptsOptionSetToSqlite(int mitemTypeID, int mpsid, int mscsid, int mssid)
        {
            List<OptionSet> optionsetList = new List<OptionSet>();
            OptionSet optionset = new OptionSet();
            optionset.Id = 0;
            optionset.Value = "Select Inspection Prompt";
            optionsetList.Insert(0, optionset);
            try
            {

                SQLiteParameter[] parameterList = new SQLiteParameter[4];
                parameterList[0] = new SQLiteParameter("@mItemTypeId", mitemTypeID);
                parameterList[1] = new SQLiteParameter("@mPSId", mpsid);
                parameterList[2] = new SQLiteParameter("@mSCSId", mscsid);
                parameterList[3] = new SQLiteParameter("@mSSId", mssid);
                // mItemTypeID must equal the given value, even when that value is 0, while each
                // securing key filters only when it is not 0. For example (5, 0, 0, 0) gives every
                // prompt of local item type 5.
                DataTable dt = DALSQLite.GetDataTable(sql: "Select minspectionpromptid,Prompt from Item_Inspection_Prompt where minspectionpromptid > 0 AND mItemTypeID = @mItemTypeId AND (@mPSId = 0 OR mPSId = @mPSId) AND (@mSCSId = 0 OR mSCSId = @mSCSId) AND (@mSSId = 0 OR  mSSId = @mSSId)  order by upper(Prompt)", parameterList: parameterList);

                // Rows are added after the placeholder, in the SQL's sort order.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet os = new OptionSet();

                    os.Id = Convert.ToInt32(dt.Rows[i]["minspectionpromptid"].ToString());
                    os.Value = dt.Rows[i]["Prompt"].ToString();

                    optionsetList.Add(os);
                }
            }
            catch (Exception ex)
            {

            }

            return optionsetList;
        }

        /// <summary>
        /// Same drop-down list, but filtered on the plain ItemTypeID, with server prompt IDs as
        /// option Ids. The inspectionpromptid &gt; 0 test leaves out rows not yet synced.
        /// </summary>
        public List<OptionSet> GetInspectionPromptsOptionSetToSqlite(int itemTypeID)
        {
            List<OptionSet> optionsetList = new List<OptionSet>();
            OptionSet optionset = new OptionSet();
            optionset.Id = 0;
            optionset.Value = "Select Inspection Prompt";
            optionsetList.Insert(0, optionset);
            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[1];
                parameterList[0] = new SQLiteParameter("@ItemTypeId", itemTypeID);

                DataTable dt = DALSQLite.GetDataTable(sql: "Select inspectionpromptid,Prompt from Item_Inspection_Prompt where inspectionpromptid > 0 AND ItemTypeID = @ItemTypeId order by upper(Prompt)", parameterList: parameterList);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet os = new OptionSet();

                    os.Id = Convert.ToInt32(dt.Rows[i]["inspectionpromptid"].ToString());
                    os.Value = dt.Rows[i]["Prompt"].ToString();

                    optionsetList.Add(os);
                }
            }
            catch (Exception ex)
            {

            }

            return optionsetList;
        }

        /// <summary>
        /// Gives the local prompt ID that has the given local result ID for this item type, or 0 if
        /// there is none. The join is on local IDs, and the IS NOT NULL test makes the LEFT JOIN
        /// behave as an inner join.
        /// </summary>
        public int GetInspectionPromptId(int mitemTypeID, int mResId)
        {
            DataTable dt = new DataTable();
            int mInspvID = 0;

            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[]{
                    new SQLiteParameter("@mitemTypeID", mitemTypeID),
                    new SQLiteParameter("@mResId", mResId)
                };

                dt = DALSQLite.GetDataTable(sql: @"SELECT  prmpt.minspectionpromptID,prmpt.inspectionpromptID, inpR.mIns_res_ID, inpR.ins_res_ID ,prmpt.Prompt, inpR.Results
                                                                        FROM Item_Inspection_Prompt prmpt
                                                                           LEFT JOIN Inspection_Results inpR on prmpt.mInspectionpromptID =  inpR.mInspectionpromptID AND inpR.mins_res_id =  @mResId
                                                                        WHERE prmpt.mItemTypeID = @mitemTypeID and inpR.mins_res_id is not null  order by prmpt.Prompt"
                                                , parameterList: parameterList);


                // With several matches, the first row in plain Prompt order gives the ID. Any
                // exception leaves 0.
                if (dt.Rows.Count > 0)
                    mInspvID = Convert.ToInt32(dt.Rows[0]["minspectionpromptID"].ToString());

            }
            catch (Exception ex)
            {

            }
            return mInspvID;
        }

        /// <summary>
        /// Tells whether a prompt with this name exists for the local item type. The name is
        /// upper-cased in C# and the column in SQL, but neither side is trimmed. A null scalar
        /// counts as false.
        /// </summary>
        public bool IsExists(string name, int mitemtypeid)
        {
            SQLiteParameter[] parameterList = new SQLiteParameter[2];
            parameterList[0] = new SQLiteParameter("@Prompt", name.ToUpper());
            parameterList[1] = new SQLiteParameter("mItemTypeID", mitemtypeid);


            var result = DALSQLite.GetSaclar("SELECT count(*) FROM Item_Inspection_Prompt WHERE Upper(Prompt) = @Prompt AND mItemTypeID = @mItemTypeID", parameterList);

            if (result != null)
                return Convert.ToBoolean(Convert.ToInt32(result));
            else
                return false;
        }

        /// <summary>
        /// Returns the ID, prompt and item type name for the list screen, or null if the query
        /// throws. The comma join drops prompts whose mItemTypeID has no row in ItemType.
        /// </summary>
        public DataTable GetList(string name = "", int mitemtypeid = 0)
        {
            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[0];

                string sql = "SELECT ip.minspectionPromptID AS ID, ip.Prompt, it.Name AS ItemType FROM Item_Inspection_Prompt ip, ItemType it WHERE ip.mItemTypeID = it.mItemTypeID AND Prompt <> '' ";

                // A name swaps the empty-prompt test for a LIKE on %name%. SQLite's LIKE ignores
                // ASCII case, so "rus" finds "Rust".
                if (!string.IsNullOrEmpty(name))
                {
                    sql = "SELECT ip.minspectionPromptID AS ID, ip.Prompt, it.Name AS ItemType FROM Item_Inspection_Prompt ip, ItemType it WHERE ip.mItemTypeID = it.mItemTypeID AND Prompt like @Name ";
                    parameterList = new SQLiteParameter[] { new SQLiteParameter("@Name", "%" + name + "%") };
                }

                // The item type filter is added to the SQL text as an integer literal, so it needs
                // no parameter.
                if (mitemtypeid > 0)
                    sql = sql + " AND ip.mItemTypeID = " + mitemtypeid;

                sql = sql + " ORDER BY upper(ip.Prompt)";

                DataTable dt = DALSQLite.GetDataTable(sql: sql, parameterList: parameterList);
                return dt;

            }
            catch (Exception ex)
            {
                return null;
            }


        }


        /// <summary>
        /// Gathers rows the server still needs: never sent (server ID 0) or edited since the last
        /// sync (IsUpdated = 1). Rows are mapped into request models by matching column names. On
        /// an exception it logs and returns the list built so far.
        /// </summary>
        public static List<InspectionPromptRequestModel> GetUnSyncInspectionPrompts()
        {
            List<InspectionPromptRequestModel> inspectionPromptList = new List<InspectionPromptRequestModel>();
            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[0];

                DataTable dt = DALSQLite.GetDataTable("Select * from Item_Inspection_Prompt Where inspectionpromptID = 0 or IsUpdated = 1", parameterList: parameterList);

                if (dt.Rows.Count > 0)
                {
                    inspectionPromptList = CommonMethods.ToList<InspectionPromptRequestModel>(dt);

                    if (inspectionPromptList != null && inspectionPromptList.Count > 0)
                    {
                        // Fills any plain key that is 0 while its local key is positive, using
                        // CommonDAL, so the server gets its own keys. For example mItemTypeID 12
                        // with ItemTypeID 0 gets ItemTypeID from GetItemTypeIdByPK(12).
                        foreach (InspectionPromptRequestModel prompt in inspectionPromptList)
                        {
                            if (prompt.mItemTypeID > 0 && prompt.ItemTypeID == 0)
                                prompt.ItemTypeID = CommonDAL.GetItemTypeIdByPK(prompt.mItemTypeID);

                            if (prompt.mPSId > 0 && prompt.PSId == 0)
                                prompt.PSId = CommonDAL.GetPSIdByPK(prompt.mPSId);

                            if (prompt.mSCSId > 0 && prompt.SCSId == 0)
                                prompt.SCSId = CommonDAL.GetSSIdByPK(prompt.mSCSId);

                            if (prompt.mSSId > 0 && prompt.SSId == 0)
                                prompt.SSId = CommonDAL.GetSIdByPK(prompt.mSSId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                CommonMethods.LogError(err, "InspectionPrompt.GetUnSyncInspectionPrompts()");
            }
            return inspectionPromptList;
        }

        /// <summary>
        /// Gives the server ID of a local prompt for DeleteSync, one entry per matching row. A row
        /// that was never synced has server ID 0 and gives an empty list.
        /// </summary>
        public static List<Entity> GetUnSyncDeleteInspectionPrompts(int mselectedPromptId)
        {
            List<Entity> inspectionPromptList = new List<Entity>();
            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[]{
                    new SQLiteParameter("@minspectionpromptID", mselectedPromptId)
                };

                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Item_Inspection_Prompt WHERE minspectionpromptID = @minspectionpromptID AND inspectionpromptID>0", parameterList: parameterList);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Entity os = new Entity();

                    os.Id = Convert.ToInt32(dt.Rows[i]["inspectionpromptID"].ToString());

                    inspectionPromptList.Add(os);
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                CommonMethods.LogError(err, "InspectionPrompt.GetUnSyncDeleteInspectionPrompts()");
            }
            return inspectionPromptList;
        }

        /// <summary>
        /// Returns the local ID of a prompt that was never synced, for
        /// DeleteInspectionPromptsOFFLineSqlite. A row already on the server gives an empty list.
        /// </summary>
        public static List<Entity> GetoffLineDeleteInspectionPrompts(int mselectedPromptId)
        {
            List<Entity> inspectionPromptList = new List<Entity>();
            try
            {
                SQLiteParameter[] parameterList = new SQLiteParameter[]{
                    new SQLiteParameter("@minspectionpromptID", mselectedPromptId)
                };

                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Item_Inspection_Prompt WHERE minspectionpromptID = @minspectionpromptID AND inspectionpromptID=0", parameterList: parameterList);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Entity os = new Entity();

                    os.Id = Convert.ToInt32(dt.Rows[i]["minspectionpromptID"].ToString());

                    inspectionPromptList.Add(os);
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                CommonMethods.LogError(err, "InspectionPrompt.GetUnSyncDeleteInspectionPrompts()");
            }
            return inspectionPromptList;
        }

        /// <summary>
        /// Writes the server's answers to a sync back into the local rows in one transaction.
        /// Results with ErrorOccured are skipped. It returns the count from the last update run, or
        /// -1 on an exception, which is not logged.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;
            using (SQLiteConnection con = IxsaVo.Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    using (SQLiteTransaction objTran = con.BeginTransaction())
                    {
                        // Each row needs SyncId and either inspectionpromptID = 0, or the same
                        // server ID with IsUpdated = 1, so a result that
                        // was already applied, or that arrives twice, changes nothing. ItemTypeID
                        // is set twice. The COALESCE copy overwrites @LocalFKId when ItemType has
                        // a row for mItemTypeID, and otherwise keeps the current column value.
                        string updateSql = @"
                                                                    Update
                                                                       Item_Inspection_Prompt
                                                                      Set IsUpdated = 0,
                                                                            ItemTypeID = @LocalFKId,
                                                                            PSId = @LocalFKId1,
                                                                            SCSId = @LocalFKId2,
                                                                            SSId = @LocalFKId3,
                                                                        inspectionpromptID = @ID,
                                                                        ItemTypeID = COALESCE(
                                                                                            (SELECT ItemTypeID FROM ItemType WHERE mItemTypeID = Item_Inspection_Prompt.mItemTypeID),
                                                                                            ItemTypeID  -- Keep original value if subquery returns NULL
                                                                                                )
                                                                     where SyncID = @SyncId and (inspectionpromptID = 0 or (inspectionpromptID = @ID and IsUpdated = 1));";

                        // For example a result with EntityId 87 and SyncId 53 finds the row whose
                        // SyncId is 53 and server ID is 0. That row gets inspectionpromptID 87 and
                        // IsUpdated 0, plus the local foreign keys from the result.
                        foreach (SyncResult model in sycnResultlist)
                        {
                            if (model.ErrorOccured == false)
                            {
                                List<SQLiteParameter> param = new List<SQLiteParameter>();

                                // EntityId carries the server's ID for the row and SyncId the key
                                // the row was sent with; both must convert to integers.
                                param.Add(new SQLiteParameter("@ID", Convert.ToInt32(model.EntityId)));
                                param.Add(new SQLiteParameter("@SyncID", Convert.ToInt32(model.SyncId)));
                                param.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(model.LocalFKId)));
                                param.Add(new SQLiteParameter("@LocalFKId1", Convert.ToInt32(model.LocalFKId1)));
                                param.Add(new SQLiteParameter("@LocalFKId2", Convert.ToInt32(model.LocalFKId2)));
                                param.Add(new SQLiteParameter("@LocalFKId3", Convert.ToInt32(model.LocalFKId3)));

                                SQLiteParameter[] parameterList = param.ToArray();

                                cmd.CommandText = updateSql;

                                if (parameterList == null || parameterList.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameterList);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        // A failure on any result rolls back the whole batch, leaving those rows
                        // pending for the next sync.
                        objTran.Commit();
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

        #endregion


        #region () API methods

        /// <summary>
        /// Posts pending prompts to the DOS service and records the outcome. Results with errors
        /// are saved through SyncResult.Save. Successful ones get the keys from their request row
        /// attached before UpdateSyncResultSqlite writes them. Returns 0, or -1 if this method
        /// throws.
        /// </summary>
        public int Sync(List<InspectionPromptRequestModel> list)
        {
            int returnResult = 0;
            try
            {
                Dictionary<string, List<InspectionPromptRequestModel>> keyValues = new Dictionary<string, List<InspectionPromptRequestModel>>();
                keyValues.Add("ItemInspectionPromptList", list);

                // The body has the form {"ItemInspectionPromptList": [ ... ]}, with one object for
                // each request model.
                string json = JsonConvert.SerializeObject(keyValues);

                var response = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_PROMPTS, Method.POST, json);

                foreach (SyncResult item in response)
                {
                    if (item.ErrorOccured)
                        item.Save();
                    else
                    {
                        // Results are paired with requests by SyncId. A result with no matching
                        // request keeps the foreign key values it arrived with.
                        var resultRequest = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();
                        if (resultRequest != null)
                        {
                            // These are the plain keys looked up from each local key, which the
                            // update writes to ItemTypeID, PSId, SCSId and SSId.
                            item.LocalFKId = CommonDAL.GetItemTypeIdByPK(resultRequest.mItemTypeID);
                            item.LocalFKId1 = CommonDAL.GetPSIdByPK(resultRequest.mPSId);
                            item.LocalFKId2 = CommonDAL.GetSSIdByPK(resultRequest.mSCSId);
                            item.LocalFKId3 = CommonDAL.GetSIdByPK(resultRequest.mSSId);
                        }
                    }
                }
                // Every result is passed on, errors included, since UpdateSyncResultSqlite skips
                // those itself.
                UpdateSyncResultSqlite(response);
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                CommonMethods.LogError(err, "InspectionPrompt.Sync()");
                returnResult = -1;
            }
            return returnResult;
        }

        /// <summary>
        /// Deletes the local rows the server confirmed as deleted, matching EntityId against the
        /// server ID. Rows whose result reports an error stay. It returns the last row count, or -1
        /// on an exception, in which case nothing is committed.
        /// </summary>
        public int DeleteInspectionPromptsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int result = 0;
            using (SQLiteConnection con = IxsaVo.Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    using (SQLiteTransaction objTran = con.BeginTransaction())
                    {
                        string updateSql = @"DELETE FROM Item_Inspection_Prompt
                                                    where
                                                       inspectionpromptID = @inspectionpromptID";
                        foreach (SyncResult model in deleteSyncList)
                        {
                            if (model.ErrorOccured == false)
                            {
                                List<SQLiteParameter> param = new List<SQLiteParameter>();

                                param.Add(new SQLiteParameter("@inspectionpromptID", model.EntityId));

                                SQLiteParameter[] parameterList = param.ToArray();

                                cmd.CommandText = updateSql;

                                if (parameterList == null || parameterList.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameterList);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        objTran.Commit();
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
        /// Deletes rows that never reached the server, by local ID. The inspectionpromptID = 0 test
        /// leaves synced rows alone even if their local ID is passed. Ids of 0 or below are
        /// skipped.
        /// </summary>
        public int DeleteInspectionPromptsOFFLineSqlite(List<Entity> deleteSyncList)
        {
            int result = 0;
            using (SQLiteConnection con = IxsaVo.Common.Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    using (SQLiteTransaction objTran = con.BeginTransaction())
                    {
                        string updateSql = @"DELETE FROM Item_Inspection_Prompt
                                                    where
                                                       minspectionpromptID = @minspectionpromptID AND inspectionpromptID = 0";
                        foreach (Entity model in deleteSyncList)
                        {
                            if (model.Id > 0)
                            {
                                List<SQLiteParameter> param = new List<SQLiteParameter>();

                                param.Add(new SQLiteParameter("@minspectionpromptID", model.Id));

                                SQLiteParameter[] parameterList = param.ToArray();

                                cmd.CommandText = updateSql;

                                if (parameterList == null || parameterList.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(parameterList);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        objTran.Commit();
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
        /// Asks the DOS service to delete prompts by server ID, and returns its results so the
        /// caller can remove the same rows locally.
        /// </summary>
        public List<SyncResult> DeleteSync(List<Entity> ids)
        {
            try
            {
                // The IDs are wrapped as objects, giving a body such as
                // {"Ids":[{"Id":5},{"Id":9}]}.
                var enumerable = ids.Select(entity => new { Id = entity.Id });
                var entityIds = enumerable.ToList();

                var data = new Dictionary<string, List<object>> { { "Ids", entityIds.Cast<object>().ToList() } };
                var json = JsonConvert.SerializeObject(data);
                List<SyncResult> result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_PROMPTS, Method.POST, json);
                // Failed deletions are saved through SyncResult.Save, but they stay in the
                // returned list with ErrorOccured set.
                foreach (SyncResult item in result)
                {
                    if (item.ErrorOccured)
                        item.Save();
                }

                return result;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                CommonMethods.LogError(err, "InspectionPrompt.DeleteSync()");
                // On an exception the error is logged and an empty list is returned, so the caller
                // deletes nothing locally.
                return new List<SyncResult>();
            }

        }

        #endregion
    }


}
