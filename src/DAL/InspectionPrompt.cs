/*
 * Keeps the local SQLite table Item_Inspection_Prompt in step with a central web service. Each row
 * carries both unprefixed ids (inspectionpromptID, ItemTypeID, PSId, SCSId, SSId), which the
 * server's sync results fill in, and their m-prefixed counterparts. Prompts downloaded from the
 * server are merged in bulk. Prompts saved locally keep inspectionpromptID 0 with a SyncId from
 * GetNewID, and changed rows get IsUpdated = 1, so GetUnSyncInspectionPrompts can collect both
 * kinds for Sync. Sync posts them and passes the returned SyncResult list to
 * UpdateSyncResultSqlite, which stamps server ids and keys into the rows. Deletions split the same
 * way: synced rows go through DeleteSync and then DeleteInspectionPromptsAfterSyncSqlite, while
 * unsynced rows are removed directly by DeleteInspectionPromptsOFFLineSqlite.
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
using System.Net.Http;
using System.Net.Http.Headers;

namespace IxsaVo.DAL
{
    /// <summary>
    /// Holds no state of its own: every method opens its own connection through Connections or
    /// DALSQLite, so calls can be made in any order, and each write method commits or abandons its
    /// own transaction.
    /// </summary>
    public class InspectionPrompt
    {
        /// <summary>
        /// Merges a list received from the server into the local table inside one transaction. For
        /// each model, a duplicate check picks update or insert, the m-prefixed keys are looked up
        /// from the unprefixed ones, and the statement runs on the shared cmd. Returns the row
        /// count of the last statement executed, 0 for an empty list, or -1 after an exception. In
        /// that case Commit is never reached, and disposing the uncommitted transaction discards
        /// the earlier rows as well.
        /// </summary>
        public int BulkInsertionUpdateItemInspectionPromptSqlite(List<Item_Inspection_PromptModel> itemInspectionPromptlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction txn = conn.BeginTransaction())
                        {
                            // A row counts as the same prompt when the trimmed, case-insensitive
                            // text matches and at least one positive stored key equals the
                            // model's. A key of 0 in the table never matches, so a stored prompt
                            // with all four keys at 0 is never found by this check.
                            string isExistQuery = @"SELECT count(*) As IsExists From Item_Inspection_Prompt where UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and 
                                                 ((ItemTypeID > 0 AND ItemTypeID = @ItemTypeID) OR 
                                                  (PSId > 0 and PSId = @PSId) OR 
                                                  (SCSId > 0 and SCSId = @SCSId) OR 
                                                  (SSId > 0 AND SSId = @SSId) )";

                            string sqlQuery = null;
                            foreach (Item_Inspection_PromptModel model in itemInspectionPromptlist)
                            {
                                // Each prompt gets a fresh parameter list and a fresh check
                                // command, which reads on the same open connection as the write.
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                DataTable dt = new DataTable();
                                SQLiteCommand cmdCheck = new SQLiteCommand(isExistQuery, conn);

                                // Rows that arrive without a SyncId take the server id as text,
                                // e.g. inspectionpromptID 57 gives SyncId "57". The UPDATE below
                                // matches on SyncId, so this lets it find the row when the same
                                // prompt is downloaded again.
                                if (string.IsNullOrEmpty(model.SyncId))
                                {
                                    model.SyncId = model.inspectionpromptID.ToString();
                                }
                                cmdCheck.Parameters.AddWithValue("@Prompt", model.Prompt);
                                cmdCheck.Parameters.AddWithValue("@ItemTypeID", model.ItemTypeID);
                                cmdCheck.Parameters.AddWithValue("@PSId", model.PSId);
                                cmdCheck.Parameters.AddWithValue("@SCSId", model.SCSId);
                                cmdCheck.Parameters.AddWithValue("@SSId", model.SSId);
                                int mItemTypeID = 0;
                                int mPSId = 0, mSCSId = 0, mSSId = 0;
                                // Only the first positive key in the order ItemTypeID, PSId,
                                // SCSId, SSId is translated; a null key compares as false and
                                // falls through to the next test. E.g. PSId 5 with SCSId 7 fills
                                // mPSId only, and mSCSId stays 0.
                                if (model.ItemTypeID > 0)
                                {
                                    mItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId((int)model.ItemTypeID);
                                }
                                else if (model.PSId > 0)
                                {
                                    // All three securing ids reach the lookup, with absent ones
                                    // passed as 0 through GetValueOrDefault, and one m-key comes
                                    // back.
                                    mPSId = CommonDAL.GetmPrimeryKeyforSecurings(model.PSId.Value, model.SCSId.GetValueOrDefault(), model.SSId.GetValueOrDefault());
                                }
                                else if (model.SCSId > 0)
                                {
                                    mSCSId = CommonDAL.GetmPrimeryKeyforSecurings(model.PSId.GetValueOrDefault(), model.SCSId.Value, model.SSId.GetValueOrDefault());
                                }
                                else if (model.SSId > 0)
                                {
                                    mSSId = CommonDAL.GetmPrimeryKeyforSecurings(model.PSId.GetValueOrDefault(), model.SCSId.GetValueOrDefault(), model.SSId.Value);
                                }

                                SQLiteDataAdapter sqlDa = new SQLiteDataAdapter(cmdCheck);
                                sqlDa.Fill(dt);
                                // count(*) always yields exactly one row, so one of the two
                                // statements is always chosen.
                                if (dt.Rows.Count > 0)
                                {
                                    if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                    {
                                        // The update matches the rows the check found, leaves the
                                        // m-columns and creation fields as stored, and sets
                                        // IsUpdated = 1, which makes GetUnSyncInspectionPrompts
                                        // pick the row up again.
                                        sqlQuery = @"Update Item_Inspection_Prompt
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
                                        sqlQuery = @"INSERT INTO Item_Inspection_Prompt
                                                        (inspectionpromptID  ,Prompt  ,Reference ,ItemTypeID,mItemTypeID  ,CreatedOn ,ModifiedOn
                                                        ,CreatedBy ,ModifiedBy ,SyncId ,PSid,mPSid ,SCSId,mSCSId ,SSId,mSSId)
                                                        VALUES(@inspectionpromptID ,@Prompt ,@Reference ,@ItemTypeID,@mItemTypeID,@CreatedOn  ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy ,@SyncId ,@PSid,@mPSid ,@SCSId,@mSCSId ,@SSId,@mSSId)";

                                        // Creation fields are bound only for the insert, because
                                        // the update text has no placeholders for them.
                                        parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                        parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));

                                    }
                                }
                                parameters.Add(new SQLiteParameter("@inspectionpromptID", model.inspectionpromptID));
                                // The text is trimmed before it is stored. Prompt must not be
                                // null, or Trim throws and the whole batch ends with -1.
                                parameters.Add(new SQLiteParameter("@Prompt", model.Prompt.Trim()));
                                parameters.Add(new SQLiteParameter("@Reference", model.Reference));
                                parameters.Add(new SQLiteParameter("@ItemTypeID", model.ItemTypeID));
                                parameters.Add(new SQLiteParameter("@mItemTypeID", mItemTypeID));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                                parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));
                                parameters.Add(new SQLiteParameter("@PSid", model.PSId));
                                parameters.Add(new SQLiteParameter("@mPSid", mPSId));
                                parameters.Add(new SQLiteParameter("@SCSId", model.SCSId));
                                parameters.Add(new SQLiteParameter("@mSCSId", mSCSId));
                                parameters.Add(new SQLiteParameter("@SSId", model.SSId));
                                parameters.Add(new SQLiteParameter("@mSSId", mSSId));

                                SQLiteParameter[] enclosedItemArray = parameters.ToArray();
                                // One command object serves every prompt in the loop; only its
                                // text and parameters are set again on each pass.
                                cmd.CommandText = sqlQuery;


                                if (enclosedItemArray == null || enclosedItemArray.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(enclosedItemArray);
                                    result = cmd.ExecuteNonQuery();
                                }
                            }
                            // Commit runs once after the loop, so a download is stored completely
                            // or not at all.
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "InspectionPrompt.BulkInsert()");
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools(); // ✅ Fully close all SQLite connections
                }
            }
            return result;
        }
        /// <summary>
        /// Produces a SyncId for a prompt created offline. It adds the largest stored
        /// inspectionpromptID, the number of rows still at 0, and one. E.g. a highest id of 40 with
        /// two offline rows gives 43, leaving a distinct number above the server range for each
        /// pending row. Any exception yields 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int serverMaxId = Convert.ToInt32(DALSQLite.GetSaclar("select max(inspectionpromptID) from Item_Inspection_Prompt", null));
                int offlineDataCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from Item_Inspection_Prompt where inspectionpromptID = 0", null)); ;
                return serverMaxId + offlineDataCount + 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Saves one prompt entered locally, keyed by its m-prefixed ids. It stamps the current
        /// user and time and fills in one unprefixed key from the local ones. It then inserts or
        /// updates inside its own transaction. Returns the affected row count, or -1 after an
        /// exception.
        /// </summary>
        public int InsertUpdateItemInspectionPromptSqlite(Item_Inspection_PromptModel model)
        {
            int result = 0;
            // Unlike the bulk check, duplicates are looked up by the m-prefixed keys as the caller
            // supplies them, still by trimmed, case-insensitive text.
            string isExistQuery = @"SELECT count(*) As IsExists From Item_Inspection_Prompt where UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and 
                                                 ((mItemTypeID > 0 AND mItemTypeID = @mItemTypeID) OR 
                                                  (mPSId > 0 and mPSId = @mPSId) OR 
                                                  (mSCSId > 0 and mSCSId = @mSCSId) OR 
                                                  (mSSId > 0 AND mSSId = @mSSId) )";
            if (model.inspectionpromptID == 0)
            {
                // A prompt the server has not assigned an id to gets its SyncId here.
                // UpdateSyncResultSqlite later uses that SyncId to match the server's reply to
                // this row.
                model.SyncId = GetNewID().ToString();
            }

            int ItemTypeID = 0, PSId = 0, SCSId = 0, SSId = 0;

            // This follows the same first-positive rule as the bulk path, in the other direction:
            // one m-key is turned into its unprefixed key and stored on the model. A null m-key
            // compares as false and converts to 0 when passed to a lookup. Which of PSId, SCSId or
            // SSId receives the result depends on which m-key was positive first.
            if (model.mItemTypeID > 0)
            {
                ItemTypeID = CommonDAL.GetItemTypeIdByPK(Convert.ToInt32(model.mItemTypeID));
                model.ItemTypeID = ItemTypeID;
            }
            else if (model.mPSId > 0)
            {
                PSId = CommonDAL.GetSecuringKeysbymPK(Convert.ToInt32(model.mPSId), Convert.ToInt32(model.mSCSId), Convert.ToInt32(model.mSSId));
                model.PSId = PSId;
            }
            else if (model.mSCSId > 0)
            {
                SCSId = CommonDAL.GetSecuringKeysbymPK(Convert.ToInt32(model.mPSId), Convert.ToInt32(model.mSCSId), Convert.ToInt32(model.mSSId));
                model.SCSId = SCSId;
            }
            else if (model.mSSId > 0)
            {
                SSId = CommonDAL.GetSecuringKeysbymPK(Convert.ToInt32(model.mPSId), Convert.ToInt32(model.mSCSId), Convert.ToInt32(model.mSSId));
                model.SSId = SSId;
            }
            // Both the creation and modification fields are set to the logged-in user and the
            // current time; the UPDATE only writes the modification pair.
            model.CreatedById = GetLoginParameter.UserId;
            model.ModifiedById = GetLoginParameter.UserId;
            model.CreatedOn = DateTime.Now;
            model.ModifiedOn = DateTime.Now;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction txn = conn.BeginTransaction())
                        {
                            string sqlQuery = null;
                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                            DataTable dt = new DataTable();
                            // The check runs before the write statement and binds the m-keys as
                            // they are on the model, nulls included.
                            SQLiteCommand cmdCheck = new SQLiteCommand(isExistQuery, conn);
                            cmdCheck.Parameters.AddWithValue("@Prompt", model.Prompt);
                            cmdCheck.Parameters.AddWithValue("@mItemTypeID", model.mItemTypeID);
                            cmdCheck.Parameters.AddWithValue("@mPSId", model.mPSId);
                            cmdCheck.Parameters.AddWithValue("@mSCSId", model.mSCSId);
                            cmdCheck.Parameters.AddWithValue("@mSSId", model.mSSId);

                            SQLiteDataAdapter sqlDa = new SQLiteDataAdapter(cmdCheck);
                            sqlDa.Fill(dt);
                            if (dt.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dt.Rows[0]["IsExists"]) > 0)
                                {
                                    // The rows the check found are updated with IsUpdated = 1,
                                    // so the change is queued for the next Sync.
                                    sqlQuery = @"Update Item_Inspection_Prompt
                                                            SET
                                                             Prompt = @Prompt , Reference = @Reference ,
                                                             ItemTypeID = @ItemTypeID , ModifiedOn = @ModifiedOn,
                                                             ModifiedBy = @ModifiedBy, IsUpdated = 1,
                                                            PSid=@PSid, SCSId=@SCSId, SSId=@SSId
                                                          WHERE UPPER(TRIM(Prompt)) = UPPER(TRIM(@Prompt)) and
                                                                ((mItemTypeID > 0 AND mItemTypeID = @mItemTypeID) OR
                                                                 (mPSId > 0 and mPSId = @mPSid) OR
                                                                 (mSCSId > 0 and mSCSId = @mSCSId) OR
                                                                 (mSSId > 0 AND mSSId = @mSSId) )";
                                }
                                else
                                {
                                    sqlQuery = @"INSERT INTO Item_Inspection_Prompt
                                                        (inspectionpromptID  ,Prompt  ,Reference ,ItemTypeID,mItemTypeID   ,CreatedOn ,ModifiedOn
                                                        ,CreatedBy ,ModifiedBy ,SyncId ,PSid,mPSid ,SCSId,mSCSId ,SSId,mSSId)
                                                        VALUES(@inspectionpromptID ,@Prompt ,@Reference ,@ItemTypeID,@mItemTypeID,@CreatedOn  ,@ModifiedOn
                                                        ,@CreatedBy  ,@ModifiedBy ,@SyncId ,@PSid,@mPSid ,@SCSId,@mSCSId ,@SSId,@mSSId)";

                                    parameters.Add(new SQLiteParameter("@CreatedOn", model.CreatedOn));
                                    parameters.Add(new SQLiteParameter("@CreatedBy", model.CreatedById));

                                }
                            }
                            parameters.Add(new SQLiteParameter("@inspectionpromptID", model.inspectionpromptID));
                            parameters.Add(new SQLiteParameter("@Prompt", model.Prompt));
                            parameters.Add(new SQLiteParameter("@Reference", model.Reference));
                            parameters.Add(new SQLiteParameter("@ItemTypeID", model.ItemTypeID));
                            // Null m-keys are written as 0 in both the insert and the update.
                            parameters.Add(new SQLiteParameter("@mItemTypeID", model.mItemTypeID ?? 0));
                            parameters.Add(new SQLiteParameter("@ModifiedOn", model.ModifiedOn));
                            parameters.Add(new SQLiteParameter("@ModifiedBy", model.ModifiedById));
                            parameters.Add(new SQLiteParameter("@SyncId", model.SyncId));
                            // The securing columns take the locally resolved values, so only the
                            // branch chosen above gives a non-zero value and the other two are
                            // written as 0. ItemTypeID comes from the model instead.
                            parameters.Add(new SQLiteParameter("@PSid", PSId));
                            parameters.Add(new SQLiteParameter("@mPSid", model.mPSId ?? 0));
                            parameters.Add(new SQLiteParameter("@SCSId", SCSId));
                            parameters.Add(new SQLiteParameter("@mSCSId", model.mSCSId ?? 0));
                            parameters.Add(new SQLiteParameter("@SSId", SSId));
                            parameters.Add(new SQLiteParameter("@mSSId", model.mSSId ?? 0));

                            SQLiteParameter[] enclosedItemArray = parameters.ToArray();
                            cmd.CommandText = sqlQuery;


                            if (enclosedItemArray == null || enclosedItemArray.Length == 0)
                            {
                                result = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(enclosedItemArray);
                                result = cmd.ExecuteNonQuery();
                            }
                            // The transaction covers just this one statement; on exception it is
                            // disposed without Commit.
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "InspectionPrompt.InsertUpdate()");
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools(); // ✅ Fully close all SQLite connections
                }
            }
            return result;
        }

        /// <summary>
        /// Empties the whole prompt table with no filter and returns whatever
        /// DALSQLite.ExecNonQuery reports.
        /// </summary>
        public int DeleteInspectionPromptToSqlite()
        {
            SQLiteParameter[] parameterValues = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Item_Inspection_Prompt", parameterValues);
        }
        /// <summary>
        /// Fetches prompts from the web service rather than the local database, sending maxRecords
        /// as the maxrecords parameter. A failed call or any exception leaves the response with an
        /// empty InspectionPrompt list.
        /// </summary>
        public InspectionPromptsListResponse GetInspectionPromptsForMobile(int pageNumber = 1, int maxRecords = 10, int promptId = 0, DateTime? lastSynced = null, string orderBy = "CreatedOn", string sortMethod = "DESC", string searchWord = "")
        {
            InspectionPromptsListResponse response = new InspectionPromptsListResponse
            {
                InspectionPrompt = new List<Item_Inspection_PromptModel>()
            };
            if (lastSynced != null)
            {
                lastSynced = lastSynced.Value.AddDays(-1);
            }
            DataSet set = new DataSet();
            try
            {
                Dictionary<string, object> @params = new Dictionary<string, object>() {
                     { "maxrecords",maxRecords }                 };

                var result = DOSApi.Execute<InspectionPromptsListResponse>(CommonMethods.GET_INSPECTION_PROMPTS, Method.GET, "", @params);

                // The server's object replaces the empty default only when it reports Success.
                if (result.Success)
                {
                    response = result;
                }
            }
            catch (Exception e)
            {
            }
            return response;
        }


        /// <summary>
        /// Lists every prompt of one local item type together with the result recorded for one
        /// item, if any. The LEFT JOIN keeps prompts with no result, and their result columns come
        /// back as DBNull. Ordering is case-insensitive on the prompt text. Any exception returns
        /// an empty table.
        /// </summary>
        public DataTable GetPromptByItemTypeIdToSqlite(int mitemTypeID, int mItemId)
        {
            DataTable dt = new DataTable();
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[]
                {
                      new SQLiteParameter("@mitemTypeID",mitemTypeID),
                    new SQLiteParameter("@mItemId",mItemId)
                };
                dt = DALSQLite.GetDataTable(@"SELECT prmpt.mInspectionpromptID,prmpt.inspectionpromptID, inpR.mIns_res_ID, inpR.ins_res_ID ,prmpt.Prompt, inpR.Results
                                                                        FROM Item_Inspection_Prompt prmpt
                                                                           LEFT JOIN Inspection_Results inpR on prmpt.mInspectionpromptID =  inpR.mInspectionpromptID AND inpR.mItemId =  @mItemId
                                                                        WHERE prmpt.mItemTypeID = @mitemTypeID  order by upper(prmpt.Prompt)",
                                                                        parameterValues);
            }
            catch (Exception ex)
            {
            }
            return dt;
        }
        /// <summary>
        /// Works like the item-type query, but a prompt also qualifies when a securing argument is
        /// positive and equals the prompt's m-key. Passing 0 for a securing argument switches that
        /// condition off. DISTINCT collapses identical result rows. Errors are written to the
        /// console, and an empty table is returned.
        /// </summary>
        public DataTable GetPromptToSqlite(int mitemTypeID, int mItemId, int mPSId, int mscsid, int mssid)


        {

            DataTable dt = new DataTable();
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[5];
                parameterValues[0] = new SQLiteParameter("@mItemTypeID", mitemTypeID);
                parameterValues[1] = new SQLiteParameter("@mItemId", mItemId);
                parameterValues[2] = new SQLiteParameter("@mPSId", mPSId);
                parameterValues[3] = new SQLiteParameter("@mSCSId", mscsid);
                parameterValues[4] = new SQLiteParameter("@mSSId", mssid);

                string sqlQuery = @"SELECT Distinct  prmpt.mInspectionpromptID, prmpt.inspectionpromptID, 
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

                dt = DALSQLite.GetDataTable(sqlQuery, parameterValues);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            return dt;
        }

        /// <summary>
        /// Builds a pick list over m-prefixed ids. A placeholder with Id 0 always comes first,
        /// followed by prompts whose mItemTypeID equals the argument and whose minspectionpromptid
        /// is positive.
        /// </summary>
        public List<OptionSet> GetInspectionPromptsOptionSetToSqlite(int mitemTypeID, int mpsid, int mscsid, int mssid)
        {
            List<OptionSet> OptionSetList = new List<OptionSet>();
            OptionSet optionSet = new OptionSet();
            optionSet.Id = 0;
            optionSet.Value = "Select Inspection Prompt";
            OptionSetList.Insert(0, optionSet);
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[4];
                parameterValues[0] = new SQLiteParameter("@mItemTypeId", mitemTypeID);
                parameterValues[1] = new SQLiteParameter("@mPSId", mpsid);
                parameterValues[2] = new SQLiteParameter("@mSCSId", mscsid);
                parameterValues[3] = new SQLiteParameter("@mSSId", mssid);
                // A securing argument of 0 makes its condition true for every row, while a
                // non-zero one requires equality. E.g. (3, 0, 8, 0) keeps prompts of item type 3
                // whose mSCSId is 8. The item-type condition has no such switch, so 0 only matches
                // prompts stored with mItemTypeID 0.
                DataTable dt = DALSQLite.GetDataTable("Select minspectionpromptid,Prompt from Item_Inspection_Prompt where minspectionpromptid > 0 AND mItemTypeID = @mItemTypeId AND (@mPSId = 0 OR mPSId = @mPSId) AND (@mSCSId = 0 OR mSCSId = @mSCSId) AND (@mSSId = 0 OR  mSSId = @mSSId)  order by upper(Prompt)",
                  parameterValues);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Option Ids here are m-prefixed prompt ids, converted from the column text.
                    OptionSet optionSetItem = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["minspectionpromptid"].ToString()),
                        Value = dt.Rows[i]["Prompt"].ToString()
                    };
                    OptionSetList.Add(optionSetItem);
                }
            }
            catch (Exception ex)
            {
            }
            return OptionSetList;
        }
        /// <summary>
        /// Has the same shape but is keyed by unprefixed ids: it matches ItemTypeID and ignores
        /// securing keys. Because inspectionpromptid must be positive, only prompts already synced
        /// are listed, and option Ids are those unprefixed ids. An error still returns the
        /// placeholder.
        /// </summary>
        public List<OptionSet> GetInspectionPromptsOptionSetToSqlite(int itemTypeID)
        {
            List<OptionSet> OptionSetList = new List<OptionSet>();
            OptionSet optionSet = new OptionSet();
            optionSet.Id = 0;
            optionSet.Value = "Select Inspection Prompt";
            OptionSetList.Insert(0, optionSet);
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[1];
                parameterValues[0] = new SQLiteParameter("@ItemTypeId", itemTypeID);
                DataTable dt = DALSQLite.GetDataTable("Select inspectionpromptid,Prompt from Item_Inspection_Prompt where inspectionpromptid > 0 AND ItemTypeID = @ItemTypeId order by upper(Prompt)",
                  parameterValues);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    OptionSet optionSetItem = new OptionSet
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["inspectionpromptid"].ToString()),
                        Value = dt.Rows[i]["Prompt"].ToString()
                    };
                    OptionSetList.Add(optionSetItem);
                }
            }
            catch (Exception ex)
            {
            }
            return OptionSetList;
        }
        /// <summary>
        /// Returns the m-prefixed id of the prompt of the given item type that owns the result row
        /// whose mins_res_id is mResId. It returns 0 when there is none or on error. The join uses
        /// the unprefixed prompt ids, and the null test in WHERE drops prompts without that result,
        /// so the LEFT JOIN behaves as an inner join.
        /// </summary>
        public int GetInspectionPromptId(int mitemTypeID, int mResId)
        {
            DataTable dt = new DataTable();
            int mPromptId = 0;
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[]
                {
                      new SQLiteParameter("@mitemTypeID",mitemTypeID),
                    new SQLiteParameter("@mResId",mResId)
                };
                dt = DALSQLite.GetDataTable(@"SELECT  prmpt.minspectionpromptID,prmpt.inspectionpromptID, inpR.mIns_res_ID, inpR.ins_res_ID ,prmpt.Prompt, inpR.Results
                                                                        FROM Item_Inspection_Prompt prmpt
                                                                           LEFT JOIN Inspection_Results inpR on prmpt.InspectionpromptID =  inpR.InspectionpromptID AND inpR.mins_res_id =  @mResId
                                                                        WHERE prmpt.mItemTypeID = @mitemTypeID and inpR.mins_res_id is not null  order by prmpt.Prompt",
                                                                        parameterValues);
                // Only the first row, by prompt text, is read; with no row the result stays 0.
                if (dt.Rows.Count > 0)
                    mPromptId = Convert.ToInt32(dt.Rows[0]["minspectionpromptID"].ToString());
            }
            catch (Exception ex)
            {
            }
            return mPromptId;
        }

        /// <summary>
        /// Tests for a case-insensitive exact match on the whole text within one local item type.
        /// Unlike the save paths, it does not trim. name must not be null. A count above 0 converts
        /// to true.
        /// </summary>
        public bool IsExists(string name, int mitemtypeid)
        {
            SQLiteParameter[] parameterValues = new SQLiteParameter[2];
            parameterValues[0] = new SQLiteParameter("@Prompt", name.ToUpper());
            parameterValues[1] = new SQLiteParameter("mItemTypeID", mitemtypeid);
            object scalarValue = DALSQLite.GetSaclar(
                "SELECT count(*) FROM Item_Inspection_Prompt WHERE Upper(Prompt) = @Prompt AND mItemTypeID = @mItemTypeID",
                parameterValues);
            if (scalarValue != null)
                return Convert.ToBoolean(Convert.ToInt32(scalarValue));
            else
                return false;
        }

        /// <summary>
        /// Lists prompts joined to their item type's Name, so prompts whose mItemTypeID has no
        /// ItemType row are left out. An empty name lists all non-empty prompts. Otherwise the name
        /// is matched anywhere in the text with LIKE, which SQLite treats case-insensitively for
        /// ASCII letters by default. Returns null on error rather than an empty table.
        /// </summary>
        public DataTable GetList(string name = "", int mitemtypeid = 0)
        {

            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[] { new SQLiteParameter("@Name", name) };
                string query = @"SELECT ip.minspectionPromptID AS ID, ip.Prompt, it.Name AS ItemType FROM Item_Inspection_Prompt ip, ItemType it WHERE ip.mItemTypeID = it.mItemTypeID AND Prompt <> '' ";
                if (!string.IsNullOrEmpty(name))
                    query = "SELECT ip.minspectionPromptID AS ID, ip.Prompt, it.Name AS ItemType FROM Item_Inspection_Prompt ip, ItemType it WHERE ip.mItemTypeID = it.mItemTypeID AND Prompt like '%' || @Name || '%' ";
                // A positive mitemtypeid narrows the list to that item type; 0 or less lists every
                // item type.
                if (mitemtypeid > 0)
                    query += " AND ip.mItemTypeID = " + mitemtypeid.ToString();
                query += " ORDER BY upper(ip.Prompt)";
                DataTable dt = DALSQLite.GetDataTable(
                    query,
                    parameterValues);
                return dt;
            }
            catch (Exception ex)
            {

                return null;
            }
        }
        /// <summary>
        /// Collects rows the server has not seen (inspectionpromptID 0) and rows changed since
        /// their last sync (IsUpdated = 1), mapped by the DataTable ToList extension. On error the
        /// message is logged, and the list is returned as far as it was built.
        /// </summary>
        public static List<InspectionPromptRequestModel> GetUnSyncInspectionPrompts()
        {
            List<InspectionPromptRequestModel> unsyncedInspectionPromptslist = new List<InspectionPromptRequestModel>();
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[] { };
                DataTable dt = DALSQLite.GetDataTable("Select * from Item_Inspection_Prompt Where inspectionpromptID = 0 or IsUpdated = 1", parameterValues);
                if (dt.Rows.Count > 0)
                {
                    unsyncedInspectionPromptslist = dt.ToList<InspectionPromptRequestModel>();
                    if (unsyncedInspectionPromptslist != null && unsyncedInspectionPromptslist.Count > 0)
                    {
                        foreach (var inspectionprompt in unsyncedInspectionPromptslist)
                        {
                            // Each unprefixed key still at 0 is filled from its m-key through the
                            // CommonDAL lookups so the request carries it. Each key is resolved on
                            // its own, so a row can have several mapped. Only the returned objects
                            // change, not the table.
                            if (inspectionprompt.mItemTypeID > 0 && inspectionprompt.ItemTypeID == 0)
                            {
                                inspectionprompt.ItemTypeID = CommonDAL.GetItemTypeIdByPK(inspectionprompt.mItemTypeID);
                            }
                            if (inspectionprompt.mPSId > 0 && inspectionprompt.PSId == 0)
                            {
                                inspectionprompt.PSId = CommonDAL.GetPSIdByPK(inspectionprompt.mPSId);
                            }
                            if (inspectionprompt.mSCSId > 0 && inspectionprompt.SCSId == 0)
                            {
                                inspectionprompt.SCSId = CommonDAL.GetSSIdByPK(inspectionprompt.mSCSId);
                            }
                            if (inspectionprompt.mSSId > 0 && inspectionprompt.SSId == 0)
                            {
                                inspectionprompt.SSId = CommonDAL.GetSIdByPK(inspectionprompt.mSSId);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.GetUnSyncInspectionPrompts()");
            }
            return unsyncedInspectionPromptslist;
        }

        /// <summary>
        /// For an m-prefixed prompt id, returns the unprefixed ids of rows already synced
        /// (inspectionpromptID above 0), ready for DeleteSync. A prompt that was never synced
        /// yields an empty list.
        /// </summary>
        public static List<Entity> GetUnSyncDeleteInspectionPrompts(int mselectedPromptId)
        {
            List<Entity> unsyncedInspectionPromptslist = new List<Entity>();
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[]
                {
                      new SQLiteParameter("@minspectionpromptID",mselectedPromptId)
                };
                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Item_Inspection_Prompt WHERE minspectionpromptID = @minspectionpromptID AND inspectionpromptID>0", parameterValues);
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Entity optionSetItem = new Entity
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["inspectionpromptID"].ToString())
                    };
                    unsyncedInspectionPromptslist.Add(optionSetItem);
                }

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.GetUnSyncDeleteInspectionPrompts()");
            }
            return unsyncedInspectionPromptslist;
        }

        /// <summary>
        /// Counterpart for prompts never sent: returns the m-prefixed id while the row still has
        /// inspectionpromptID 0, for DeleteInspectionPromptsOFFLineSqlite. A synced prompt yields
        /// an empty list here.
        /// </summary>
        public static List<Entity> GetoffLineDeleteInspectionPrompts(int mselectedPromptId)
        {
            List<Entity> unsyncedInspectionPromptslist = new List<Entity>();
            try
            {
                SQLiteParameter[] parameterValues = new SQLiteParameter[]
                {
                      new SQLiteParameter("@minspectionpromptID",mselectedPromptId)
                };
                DataTable dt = DALSQLite.GetDataTable("SELECT * FROM Item_Inspection_Prompt WHERE minspectionpromptID = @minspectionpromptID AND inspectionpromptID=0", parameterValues);
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Entity optionSetItem = new Entity
                    {
                        Id = Convert.ToInt32(dt.Rows[i]["minspectionpromptID"].ToString())
                    };
                    unsyncedInspectionPromptslist.Add(optionSetItem);
                }

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.GetUnSyncDeleteInspectionPrompts()");
            }
            return unsyncedInspectionPromptslist;
        }
        /// <summary>
        /// Writes the server's answers back inside one transaction. Each successful result stamps
        /// the returned id into inspectionpromptID, clears IsUpdated, and stores the four keys that
        /// Sync resolved. Returns the last statement's row count, or -1 after an exception with
        /// nothing committed.
        /// </summary>
        public int UpdateSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction txn = conn.BeginTransaction())
                        {
                            foreach (SyncResult resItem in sycnResultlist)
                            {
                                // Results flagged ErrorOccured are skipped, so their rows keep
                                // inspectionpromptID 0 or IsUpdated 1 and are collected again on
                                // the next sync.
                                if (!resItem.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    // Every id is passed through Convert.ToInt32, so a value it
                                    // cannot read throws and ends the whole batch with -1.
                                    parameters.Add(new SQLiteParameter("@ID", Convert.ToInt32(resItem.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(resItem.SyncId)));
                                    parameters.Add(new SQLiteParameter("@LocalFKId", Convert.ToInt32(resItem.LocalFKId)));
                                    parameters.Add(new SQLiteParameter("@LocalFKId1", Convert.ToInt32(resItem.LocalFKId1)));
                                    parameters.Add(new SQLiteParameter("@LocalFKId2", Convert.ToInt32(resItem.LocalFKId2)));
                                    parameters.Add(new SQLiteParameter("@LocalFKId3", Convert.ToInt32(resItem.LocalFKId3)));

                                    SQLiteParameter[] parms = parameters.ToArray();
                                    // Only rows with the matching SyncID that are still at
                                    // inspectionpromptID 0, or were edited under this server id,
                                    // are touched, so a given result takes effect once. The
                                    // COALESCE reads ItemTypeID from the ItemType row for the
                                    // prompt's mItemTypeID when one exists.
                                    cmd.CommandText = @"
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
                                    if (parms == null || parms.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(parms);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Commit runs once after all results are applied.
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools(); // ✅ Fully close all SQLite connections
                }
            }
            return result;
        }




        /// <summary>
        /// Pushes unsynced prompts to the server as {"ItemInspectionPromptList": [...]}. Failed
        /// results are handed to SyncResult.Save. Successful ones are matched back to their request
        /// entry so the local keys can be resolved, and then the whole list goes to
        /// UpdateSyncResultSqlite. Returns 0 when no exception occurs and -1 otherwise.
        /// </summary>
        public int Sync(List<InspectionPromptRequestModel> list)
        {
            int result = 0;
            try
            {
                var requestParmas = new Dictionary<string, List<InspectionPromptRequestModel>> {
                    { "ItemInspectionPromptList",list },
                    };
                // Despite its name, this variable holds the serialised request body, not a reply.
                var response = JsonConvert.SerializeObject(requestParmas);
                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_PROMPTS, Method.POST, response);
                foreach (var item in syncResultList)
                {
                    if (item.ErrorOccured)
                    {
                        item.Save();
                    }
                    else
                    {
                        // The result's SyncId is converted to int and compared with each request
                        // entry. The first match is used, and with no match the LocalFKId fields
                        // stay as the server sent them.
                        var inspectionprompt = list.Where(x => x.SyncId == Convert.ToInt32(item.SyncId)).FirstOrDefault();
                        if (inspectionprompt != null)//Need to update offlinesqlite table as well
                        {
                            // The same CommonDAL lookups used when building the request map the
                            // m-keys, so UpdateSyncResultSqlite writes consistent values into
                            // ItemTypeID, PSId, SCSId and SSId.
                            item.LocalFKId = CommonDAL.GetItemTypeIdByPK(inspectionprompt.mItemTypeID);
                            item.LocalFKId1 = CommonDAL.GetPSIdByPK(inspectionprompt.mPSId);
                            item.LocalFKId2 = CommonDAL.GetSSIdByPK(inspectionprompt.mSCSId);
                            item.LocalFKId3 = CommonDAL.GetSIdByPK(inspectionprompt.mSSId);
                        }
                    }
                }
                UpdateSyncResultSqlite(syncResultList);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.Sync()");
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Removes local rows whose server deletion succeeded, matching EntityId against
        /// inspectionpromptID, all in one transaction. Failed results leave their rows in place.
        /// Returns the last row count, 0 if nothing ran, or -1 after an exception with no deletion
        /// kept.
        /// </summary>
        public int DeleteInspectionPromptsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction txn = conn.BeginTransaction())
                        {
                            string sqlQuery = @"DELETE FROM Item_Inspection_Prompt
                                                    where
                                                       inspectionpromptID = @inspectionpromptID";
                            foreach (var item in deleteSyncList)
                            {
                                if (!item.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@inspectionpromptID", item.EntityId));
                                    SQLiteParameter[] enclosedItemArray = parameters.ToArray();
                                    cmd.CommandText = sqlQuery;

                                    if (enclosedItemArray == null || enclosedItemArray.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(enclosedItemArray);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools(); // ✅ Fully close all SQLite connections
                }
            }
            return result;
        }
        /// <summary>
        /// Removes prompts that never reached the server, by m-prefixed id, all in one transaction.
        /// Returns the last row count, or -1 after an exception.
        /// </summary>
        public int DeleteInspectionPromptsOFFLineSqlite(List<Entity> deleteSyncList)
        {
            int result = 0;
            using (SQLiteConnection conn = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        using (SQLiteTransaction txn = conn.BeginTransaction())
                        {
                            // The inspectionpromptID = 0 guard leaves a synced row with that id in
                            // place for the DeleteSync route.
                            string sqlQuery = @"DELETE FROM Item_Inspection_Prompt
                                                    where
                                                       minspectionpromptID = @minspectionpromptID AND inspectionpromptID = 0";
                            foreach (var item in deleteSyncList)
                            {
                                // Entities with Id 0 or less are skipped.
                                if (item.Id > 0)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    parameters.Add(new SQLiteParameter("@minspectionpromptID", item.Id));
                                    SQLiteParameter[] enclosedItemArray = parameters.ToArray();
                                    cmd.CommandText = sqlQuery;

                                    if (enclosedItemArray == null || enclosedItemArray.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(enclosedItemArray);
                                        result = cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = -1;
                }
                finally
                {
                    SQLiteConnection.ClearAllPools(); // ✅ Fully close all SQLite connections
                }
            }
            return result;
        }
        /// <summary>
        /// Asks the server to delete the given prompts, sending {"Ids":[{"Id":n},...]}. Entity.Id
        /// values are sent unchanged, so they must be unprefixed ids such as
        /// GetUnSyncDeleteInspectionPrompts returns. Failed results go to Save, and the full list
        /// is returned for DeleteInspectionPromptsAfterSyncSqlite. An exception is logged and
        /// yields an empty list, which deletes nothing locally.
        /// </summary>
        public List<SyncResult> DeleteSync(List<Entity> ids)
        {
            try
            {
                // Each Entity becomes an anonymous object with a single Id property, so the JSON
                // carries only that field.
                var tupleResult = ids.Select(entity => new { Id = entity.Id }).ToList();
                

                var requestParams = new
                {
                    Ids = tupleResult.Cast<object>().ToList()
                };
                var syncResultList = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_PROMPTS, Method.POST, JsonConvert.SerializeObject(requestParams));
                foreach (var item in syncResultList)
                {
                    if (item.ErrorOccured)
                        item.Save();

                }
                return syncResultList;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionPrompt.DeleteSync()");
                return new List<SyncResult>();
            }
        }
    }
}
