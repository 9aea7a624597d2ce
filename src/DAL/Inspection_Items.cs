/*
 * Keeps inspection items in the local SQLite store and moves them to and from the server. Local
 * rows are keyed by mItemId and hold the server's ItemId once synced. Edits set IsUpdated, and
 * deleting a synced row sets IsDeleted; those flags decide what the sync methods collect. Sync
 * validates unsynced items, batches them and posts them, then UpdateInpsectionItemSyncResultSqlite
 * writes the server keys back into the item and its pictures, results and corrective actions.
 * Deletes take the same route through DeleteSync and DeleteInspectionItemsAfterSyncSqlite, while
 * the grid, chart and report queries read the same tables.
 */
using AutoUpdaterDotNET;
using IxsaVo.Common;
using IxsaVo.DataModel;
using IxsaVo.Model;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static iTextSharp.text.pdf.AcroFields;

namespace IxsaVo.DAL
{
    /// <summary>
    /// The class holds no state except LastConnectionError. Each method works through the DALSQLite
    /// helpers, opens its own connection, or uses one passed in by the caller, so an instance can
    /// be created for a single call and thrown away.
    /// </summary>
    public class Inspection_Items
    {
        /// <summary>
        /// Predicts the next local key without inserting anything. It takes the highest mItemId,
        /// adds the number of rows that have no server ItemId yet, and adds one. Example: highest
        /// mItemId 40 and three rows with ItemId 0 or NULL give 44. IFNULL makes an empty table
        /// start at 1. Any failure is logged and returns 0, a value the formula never yields on
        /// success because its smallest result is 1.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                int itemID = Convert.ToInt32(DALSQLite.GetSaclar("select IFNULL(MAX(mItemId), 0) AS MaxId from Inspection_Items", null));
                int newRows = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from Inspection_Items where ItemId = 0 OR ItemId IS NULL", null));
                return itemID + newRows + 1;
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionAreas.BulkInsert()");
                return 0;
            }
        }

        /// <summary>
        /// Copies a row's own mItemId into its SyncId, because UpdateInpsectionItemSyncResultSqlite
        /// later finds the row by mItemId = SyncId. It runs one UPDATE inside a transaction on a
        /// fresh connection. It returns the rows affected: 1 when the row exists, 0 when it does
        /// not, and -1 on any exception. That exception is swallowed without logging.
        /// </summary>
        public int UpdateInpsectionItemSyncID(int mItemId)
        {
            int result = 0;

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        using (var transaction = con.BeginTransaction())
                        {
                            var parameters = new List<SQLiteParameter>
                        {
                            new SQLiteParameter("@mItemId", mItemId),
                        };

                            var param = parameters.ToArray();

                            cmd.CommandText = "Update\r\n                                                            Inspection_Items\r\n                                                                Set\r\n                                                            SyncId = @mItemId\r\n                                                           \r\n                                                            where mItemId = @mItemId;";

                            // param always holds the single @mItemId entry, so the else branch is
                            // the one taken here.
                            if (param == null || param.Length == 0)
                            {
                                result = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(param);
                                result = cmd.ExecuteNonQuery();
                            }

                            // Without Commit, disposing the transaction at the end of the using
                            // block rolls it back and the UPDATE is lost.
                            transaction.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    result = -1;
                }

            }

            return result;
        }

        /// <summary>
        /// Inserts a new item when mItemId is 0 or less; otherwise it updates the row with that
        /// mItemId. Either way it returns the local key, or -1 on failure. Audit fields are stamped
        /// from the logged-in user and the clock. The server-side LevelId, ItemTypeID and
        /// StandardId are looked up from their local m-prefixed counterparts before the SQL runs,
        /// so a caller only needs to fill the local keys.
        /// </summary>
        public int AddUpdateInspectionItemsSqlite(Inspection_ItemsModel item)
        {
            try
            {
                string strSQL = null;
                var parameters = new List<SQLiteParameter>();
                item.CreatedBy = GetLoginParameter.UserId;
                item.ModifiedBy = GetLoginParameter.UserId;
                // Both stamps are set on every call, but the UPDATE text lists only ModifiedOn and
                // ModifiedBy. An edit therefore leaves the stored creation time and creator
                // unchanged.
                item.CreatedOn = DateTime.Now;
                item.ModifiedOn = DateTime.Now;
                item.LevelId = CommonDAL.GetLevelIdByPK(item.mLevelId);
                item.ItemTypeID = CommonDAL.GetItemTypeIdByPK(item.mItemTypeID);
                int newID = 0;
                // Only a positive local mStandardId triggers the lookup. A null or non-positive
                // one leaves StandardId as the caller set it.
                if (item.mStandardId != null && item.mStandardId > 0)
                {
                    item.StandardId = CommonDAL.GetStandardIdIDByPK(item.mStandardId.GetValueOrDefault());
                }
                // The insert omits mItemId and ItemId, so ItemId stays NULL. That NULL is what
                // makes GetUnSyncInspectionItems pick the new row up for its first upload. The
                // trailing SELECT last_insert_rowid() hands GetSaclar the new row id, which the
                // rest of the method treats as the new mItemId.
                if (item.mItemId <= 0)
                {
                    strSQL = "INSERT INTO Inspection_Items\r\n" +
                             "                                    (LevelId,mLevelId,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess\r\n" +
                             "                                    ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition\r\n" +
                             "                                    ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber\r\n" +
                             "                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo,ReferenceCode, Comments,ItemTag,InspectorId)\r\n" +
                             "\r\n" +
                             "                                    VALUES(@LevelId,@mLevelId,@ReferenceNo,@Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess\r\n" +
                             "                                    ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition\r\n" +
                             "                                    ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId  ,@Status ,@ItemSerialNumber\r\n" +
                             "                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo,@RefCode,@Comments,@ItemTag,@InspectorId);\r\n" +
                              "\r\n" +
                              "                                    SELECT last_insert_rowid();";

                    parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                    parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                    parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));

                }
                else
                {
                    // The update sets IsUpdated = 1, the flag GetUnSyncInspectionItems reads to
                    // resend an item that was already synced. It ends with SELECT @mItemId, so the
                    // scalar result is the caller's own key rather than a row count.
                    strSQL = "UPDATE\r\n" +
                             "                                            [Inspection_Items]\r\n" +
                             "                                            SET\r\n" +
                             "                                                 [LevelId] = @LevelId\r\n" +
                             "                                                ,[mLevelId] = @mLevelId\r\n" +
                             "                                                ,[ReferenceNo] = @ReferenceNo\r\n" +
                             "                                                ,[Weight] = @Weight\r\n" +
                             "                                                ,[Height] = @Height\r\n" +
                             "                                                ,[RopeAccessRequired] = @RopeAccessRequired\r\n" +
                             "                                                ,[DynamicDropAccess] = @DynamicDropAccess\r\n" +
                             "                                                ,[CanItemBeRemoved] = @CanItemBeRemoved\r\n" +
                             "                                                ,[InspectionFrequency] = @InspectionFrequency\r\n" +
                             "                                                ,[ItemTypeID] = @ItemTypeID\r\n" +
                             "                                                ,[mItemTypeID] = @mItemTypeID\r\n" +
                             "                                                ,[Control] = @Control\r\n" +
                             "                                                ,[Condition] = @Condition\r\n" +
                             "                                                ,[PrimaryRetention] = @PrimaryRetention\r\n" +
                             "                                                ,[SecondaryRetention] = @SecondaryRetention\r\n" +
                             "                                                ,[Saftey] = @Saftey\r\n" +
                             "                                                ,[ModifiedOn] = @ModifiedOn\r\n" +
                             "                                                ,[ModifiedBy] = @ModifiedBy\r\n" +
                             "                                                ,[SyncId] = @SyncId\r\n" +
                             "                                                ,[StandardId] = @StandardId\r\n" +
                             "                                                ,[mStandardId] = @mStandardId\r\n" +
                             "                                                ,[Status] = @Status\r\n" +
                             "                                                ,[ItemSerialNumber] = @ItemSerialNumber\r\n" +
                             "                                                ,[WeightUnit] = @WeightUnit\r\n" +
                             "                                                ,[HeightUnit] = @HeightUnit\r\n" +
                             "                                                ,[DrawingRefNo] = @DrawingRefNo\r\n" +
                             "                                                ,[ReferenceCode] = @RefCode\r\n" +
                             "                                                ,[Comments] = @Comments\r\n" +
                             "                                                ,[ItemTag] = @ItemTag\r\n" +
                              "                                                ,[InspectorId] = @InspectorId\r\n" +
                              "                                                ,[IsUpdated]  = 1\r\n" +
                             "\r\n" +
                             "                                            WHERE mItemId = @mItemId;\r\n" +
                             "\r\n" +
                             "                                            SELECT @mItemId;";

                    parameters.Add(new SQLiteParameter("@mItemId", item.mItemId));
                    parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                }

                parameters.Add(new SQLiteParameter("@LevelId", item.LevelId));
                parameters.Add(new SQLiteParameter("@mLevelId", item.mLevelId));
                parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                parameters.Add(new SQLiteParameter("@ReferenceNo", item.ReferenceNo));
                parameters.Add(new SQLiteParameter("@Weight", item.Weight));
                parameters.Add(new SQLiteParameter("@Height", item.Height));
                parameters.Add(new SQLiteParameter("@RopeAccessRequired", item.RopeAccessRequired));
                parameters.Add(new SQLiteParameter("@DynamicDropAccess", item.DynamicDropAccess));
                parameters.Add(new SQLiteParameter("@CanItemBeRemoved", item.CanItemBeRemoved));
                parameters.Add(new SQLiteParameter("@InspectionFrequency", item.InspectionFrequency));
                parameters.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                parameters.Add(new SQLiteParameter("@mItemTypeID", item.mItemTypeID));
                parameters.Add(new SQLiteParameter("@Control", item.Control));
                parameters.Add(new SQLiteParameter("@Condition", item.Condition));
                parameters.Add(new SQLiteParameter("@PrimaryRetention", item.PrimaryRetention));
                parameters.Add(new SQLiteParameter("@SecondaryRetention", item.SecondaryRetention));
                parameters.Add(new SQLiteParameter("@Saftey", item.Saftey));
                parameters.Add(new SQLiteParameter("@SyncId", item.SyncId));
                parameters.Add(new SQLiteParameter("@StandardId", item.StandardId));
                parameters.Add(new SQLiteParameter("@mStandardId", item.mStandardId));
                parameters.Add(new SQLiteParameter("@Status", item.Status));
                parameters.Add(new SQLiteParameter("@ItemSerialNumber", item.ItemSerialNumber));
                parameters.Add(new SQLiteParameter("@WeightUnit", item.WeightUnit));
                parameters.Add(new SQLiteParameter("@HeightUnit", item.HeightUnit));
                parameters.Add(new SQLiteParameter("@DrawingRefNo", item.DrawingRefNo));
                // The model's ReferenceCode is bound under the name @RefCode, which is the name
                // both SQL texts use for the ReferenceCode column.
                parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));
                parameters.Add(new SQLiteParameter("@InspectorId", item.InspectorId));

                // The scalar comes from the trailing SELECT: the new row id after an insert, or
                // the echoed mItemId after an update. Example: inserting when the last rowid was
                // 56 returns 57.
                int result = Convert.ToInt32(DALSQLite.GetSaclar(strSQL, parameters.ToArray()));

                // A row whose SyncId is empty or "0" gets SyncId set to its own key; an edited row
                // that already has one keeps it. Example: a new row with key 57 ends up with
                // SyncId "57". The return value of that update is ignored, so a failure there does
                // not change this method's result.
                if(result > 0 && (string.IsNullOrWhiteSpace(item.SyncId) || item.SyncId == "0" ))
                {                   
                    UpdateInpsectionItemSyncID(result);                    
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure in the key lookups or the SQL is logged, and -1 is returned instead
                // of a key.
                CommonMethods.LogError(ex.Message, "InspectionItems.BulkInsert()");
                return -1;
            }
        }

        /// <summary>
        /// Loads server items into the local table in one transaction on a fresh connection. For
        /// each item, the server LevelId, ItemTypeID and StandardId are translated to local keys.
        /// The server ItemId is written into both mItemId and ItemId, so a downloaded row's local
        /// key equals its server key. Returns the row count of the last insert, or 0 for an empty
        /// list. If anything fails it logs the error and returns -1, and the uncommitted
        /// transaction rolls back on dispose.
        /// </summary>
        public int BulkInsertInspectionItemsSqlite(List<Inspection_ItemsModel> inspection_Itemslist)
        {
            int result = 0;

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        using (var transaction = con.BeginTransaction())
                        {
                            string str = "INSERT INTO Inspection_Items\r\n" +
                                                    "                                                    (mItemId,LevelId,mLevelId,ItemId ,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess\r\n" +
                                                    "                                                    ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition\r\n" +
                                                    "                                                    ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber\r\n" +
                                                    "                                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,InspectorId)\r\n" +
                                                    "\r\n" +
                                                    "                                                    VALUES(@ItemId,@LevelId,@mLevelId,@ItemId ,@ReferenceNo , @Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess\r\n" +
                                                    "                                                    ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition\r\n" +
                                                    "                                                    ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId ,@Status ,@ItemSerialNumber\r\n" +
                                                    "                                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo, @RefCode, @Comments,@ItemTag,@InspectorId)";


                            foreach (Inspection_ItemsModel item in inspection_Itemslist)
                            {
                                var parameters = new List<SQLiteParameter>();

                                int nmLevelId = CommonDAL.GetmLevelIdByLevelId(item.LevelId);
                                int nmItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId(item.ItemTypeID);
                                // StandardId is optional. A null or non-positive StandardId stores
                                // mStandardId as 0 instead of calling the lookup.
                                int nmStandardId = 0;
                                if (item.StandardId != null && item.StandardId.Value > 0)
                                {
                                    nmStandardId = CommonDAL.GetmStandardIDByStandardID(item.StandardId.GetValueOrDefault());
                                }
                                parameters.Add(new SQLiteParameter("@LevelId", item.LevelId));
                                parameters.Add(new SQLiteParameter("@mLevelId", nmLevelId));
                                parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                                parameters.Add(new SQLiteParameter("@ReferenceNo", item.ReferenceNo));
                                parameters.Add(new SQLiteParameter("@Weight", item.Weight));
                                parameters.Add(new SQLiteParameter("@Height", item.Height));
                                parameters.Add(new SQLiteParameter("@RopeAccessRequired", item.RopeAccessRequired));
                                parameters.Add(new SQLiteParameter("@DynamicDropAccess", item.DynamicDropAccess));
                                parameters.Add(new SQLiteParameter("@CanItemBeRemoved", item.CanItemBeRemoved));
                                parameters.Add(new SQLiteParameter("@InspectionFrequency", item.InspectionFrequency));
                                parameters.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                                parameters.Add(new SQLiteParameter("@mItemTypeID", nmItemTypeID));
                                parameters.Add(new SQLiteParameter("@Control", item.Control));
                                parameters.Add(new SQLiteParameter("@Condition", item.Condition));
                                parameters.Add(new SQLiteParameter("@PrimaryRetention", item.PrimaryRetention));
                                parameters.Add(new SQLiteParameter("@SecondaryRetention", item.SecondaryRetention));
                                parameters.Add(new SQLiteParameter("@Saftey", item.Saftey));                               
                                parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                                parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                                parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                                parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                                parameters.Add(new SQLiteParameter("@SyncId", item.SyncId));
                                parameters.Add(new SQLiteParameter("@StandardId", item.StandardId));
                                parameters.Add(new SQLiteParameter("@mStandardId", nmStandardId));
                                parameters.Add(new SQLiteParameter("@Status", item.Status));
                                parameters.Add(new SQLiteParameter("@ItemSerialNumber", item.ItemSerialNumber));
                                parameters.Add(new SQLiteParameter("@WeightUnit", item.WeightUnit));
                                parameters.Add(new SQLiteParameter("@HeightUnit", item.HeightUnit));
                                parameters.Add(new SQLiteParameter("@DrawingRefNo", item.DrawingRefNo));
                                parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                                parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                                parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));
                                parameters.Add(new SQLiteParameter("@InspectorId", item.InspectorId));
                                var param = parameters.ToArray();

                                cmd.CommandText = str;

                                if (param == null || param.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    result = cmd.ExecuteNonQuery();
                                }

                            }

                            // One commit for the whole list makes the load all-or-nothing: an
                            // exception on any item leaves none of them stored.
                            transaction.Commit();
                        }
                    }

                }
                catch (Exception ex)
                {
                    result = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Items.BulkInsert()");
                }

            }
            return result;
        }

        /// <summary>
        /// Runs the same insert as the overload above, but on a connection and transaction owned by
        /// the caller, so the load can join a larger unit of work. Nothing is committed here.
        /// Exceptions are logged and rethrown so the caller can decide to roll back. Because of the
        /// rethrow, the -1 assigned in the catch is never returned.
        /// </summary>
        public int BulkInsertInspectionItemsSqlite(List<Inspection_ItemsModel> inspection_Itemslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int result = 0;

            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(connection))
                {
                    // Binding the command to the caller's transaction keeps each insert inside the
                    // caller's unit of work, so a rollback there removes them too.
                    cmd.Transaction = transaction;
                    string str = "INSERT INTO Inspection_Items\r\n" +
                                            "                                (mItemId,LevelId,mLevelId,ItemId ,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess\r\n" +
                                            "                                ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition\r\n" +
                                            "                                ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber\r\n" +
                                            "                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,InspectorId)\r\n" +
                                            "                                VALUES(@ItemId,@LevelId,@mLevelId,@ItemId ,@ReferenceNo , @Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess\r\n" +
                                            "                                ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition\r\n" +
                                            "                                ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId ,@Status ,@ItemSerialNumber\r\n" +
                                            "                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo, @RefCode, @Comments,@ItemTag,@InspectorId)";

                    foreach (Inspection_ItemsModel item in inspection_Itemslist)
                    {
                        // The same command object is reused for every item. Clearing first ensures
                        // that each insert carries only the current item's values and not the
                        // previous item's parameters.
                        cmd.Parameters.Clear();

                        int nmLevelId = CommonDAL.GetmLevelIdByLevelId(item.LevelId);
                        int nmItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId(item.ItemTypeID);
                        int nmStandardId = 0;
                        if (item.StandardId != null && item.StandardId.Value > 0)
                        {
                            nmStandardId = CommonDAL.GetmStandardIDByStandardID(item.StandardId.GetValueOrDefault());
                        }

                        cmd.CommandText = str;
                        cmd.Parameters.Add(new SQLiteParameter("@LevelId", item.LevelId));
                        cmd.Parameters.Add(new SQLiteParameter("@mLevelId", nmLevelId));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                        cmd.Parameters.Add(new SQLiteParameter("@ReferenceNo", item.ReferenceNo));
                        cmd.Parameters.Add(new SQLiteParameter("@Weight", item.Weight));
                        cmd.Parameters.Add(new SQLiteParameter("@Height", item.Height));
                        cmd.Parameters.Add(new SQLiteParameter("@RopeAccessRequired", item.RopeAccessRequired));
                        cmd.Parameters.Add(new SQLiteParameter("@DynamicDropAccess", item.DynamicDropAccess));
                        cmd.Parameters.Add(new SQLiteParameter("@CanItemBeRemoved", item.CanItemBeRemoved));
                        cmd.Parameters.Add(new SQLiteParameter("@InspectionFrequency", item.InspectionFrequency));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                        cmd.Parameters.Add(new SQLiteParameter("@mItemTypeID", nmItemTypeID));
                        cmd.Parameters.Add(new SQLiteParameter("@Control", item.Control));
                        cmd.Parameters.Add(new SQLiteParameter("@Condition", item.Condition));
                        cmd.Parameters.Add(new SQLiteParameter("@PrimaryRetention", item.PrimaryRetention));
                        cmd.Parameters.Add(new SQLiteParameter("@SecondaryRetention", item.SecondaryRetention));
                        cmd.Parameters.Add(new SQLiteParameter("@Saftey", item.Saftey));                      
                        cmd.Parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                        cmd.Parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                        cmd.Parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                        cmd.Parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                        cmd.Parameters.Add(new SQLiteParameter("@SyncId", item.SyncId));
                        cmd.Parameters.Add(new SQLiteParameter("@StandardId", item.StandardId));
                        cmd.Parameters.Add(new SQLiteParameter("@mStandardId", nmStandardId));
                        cmd.Parameters.Add(new SQLiteParameter("@Status", item.Status));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemSerialNumber", item.ItemSerialNumber));
                        cmd.Parameters.Add(new SQLiteParameter("@WeightUnit", item.WeightUnit));
                        cmd.Parameters.Add(new SQLiteParameter("@HeightUnit", item.HeightUnit));
                        cmd.Parameters.Add(new SQLiteParameter("@DrawingRefNo", item.DrawingRefNo));
                        cmd.Parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                        cmd.Parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));
                        cmd.Parameters.Add(new SQLiteParameter("@InspectorId", item.InspectorId));


                        result = cmd.ExecuteNonQuery();


                    }
                }

            }
            catch (Exception ex)
            {
                result = -1;
                CommonMethods.LogError(ex.Message, "Inspection_Items.BulkInsert(Transaction)");
                throw; // Ensuance rollback  at the caller level
            }
            return result;
        }

        /// <summary>
        /// Runs a SQL Server procedure for each item id, then passes the images tied to the
        /// returned ids to ImageApi.DeleteImagesWithFolder. Result sets 1 to 3 hold ids of
        /// corrective actions, closed corrective actions and client checklists; these, plus the
        /// item itself, become ImageModel entries. One SyncResult named INSPECTION_ITEMS is
        /// returned per entity. When that entity's work throws, its result is flagged with the
        /// message and the loop moves on to the next id.
        /// </summary>
        public List<SyncResult> DeleteInspectionItems(List<Entity> deleteInspectionItem)
        {
            List<SyncResult> syncResults = new List<SyncResult>();

            using (SqlConnection con = Connections.GetConnection())
            {
                List<Entity> listcArIds = new List<Entity>();

                List<Entity> listCloseCars = new List<Entity>();

                List<Entity> listIds = new List<Entity>();
                foreach (Entity entity in deleteInspectionItem)
                {
                    SyncResult syncResult = new SyncResult() { EntityName = "INSPECTION_ITEMS" };
                    // The three id lists are shared across iterations and cleared first. Otherwise
                    // ids found for one item would also be sent for the next.
                    listcArIds.Clear();
                    listCloseCars.Clear();
                    listIds.Clear();
                    syncResult.EntityId = entity.Id.ToString();

                    try
                    {

                        DataSet dt = new DataSet();

                        DataTable carResult = new DataTable();
                        DataTable cloasecarResult = new DataTable();
                        DataTable clientChecklistresult = new DataTable();
                        DataTable itemDetails = new DataTable();

                        using (SqlDataAdapter dataadapter = new SqlDataAdapter("[dbo].[usp_DeleteAndGetRelatedEntityIdsForImageDelete]", con))

                        {
                            dataadapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run with no time limit.
                            dataadapter.SelectCommand.CommandTimeout = 0;
                            dataadapter.SelectCommand.Parameters.AddWithValue("@itemId", entity.Id);

                            dataadapter.Fill(dt);
                            // Tables 1, 2 and 3 are read whenever any result set comes back, so
                            // the procedure has to return at least four. A shorter reply throws,
                            // and the catch marks this entity as failed. Table 0 is not read.
                            if (dt.Tables.Count > 0)
                            {
                                if (dt.Tables[1].Rows.Count > 0)
                                {
                                    carResult = dt.Tables[1];


                                    for (int i = 0; i < carResult.Rows.Count; i++)
                                    {

                                        Entity carsEntity = new Entity();

                                        carsEntity.Id = Convert.ToInt32(carResult.Rows[i]["Id"]);

                                        listcArIds.Add(carsEntity);

                                    }

                                }



                                if (dt.Tables[2].Rows.Count > 0)
                                {
                                    cloasecarResult = dt.Tables[2];

                                    for (int i = 0; i < cloasecarResult.Rows.Count; i++)
                                    {

                                        Entity carsEntity = new Entity();

                                        carsEntity.Id = Convert.ToInt32(cloasecarResult.Rows[i]["Id"]);

                                        listCloseCars.Add(carsEntity);

                                    }

                                }

                                if (dt.Tables[3].Rows.Count > 0)
                                {
                                    clientChecklistresult = dt.Tables[3];

                                    for (int i = 0; i < clientChecklistresult.Rows.Count; i++)
                                    {

                                        Entity carsEntity = new Entity();

                                        carsEntity.Id = Convert.ToInt32(clientChecklistresult.Rows[i]["Id"]);

                                        listIds.Add(carsEntity);

                                    }

                                }

                            }


                        }

                        List<ImageModel> imageModel = new List<ImageModel>();

                        // The item's own images are always listed first, so the list is never
                        // empty when it reaches the count check below.
                        ImageModel itemImage = new ImageModel()
                        {
                            IsInspectionItemImage = true,
                            Id = entity.Id.ToString()
                        };
                        imageModel.Add(itemImage);


                        foreach (var item in listcArIds)

                        {
                            ImageModel itemImage1 = new ImageModel()
                            {
                                IsCorrectiveActionImage = true,
                                Id = item.Id.ToString()
                            };

                            imageModel.Add(itemImage1);

                        }

                        foreach (var item in listCloseCars)

                        {
                            ImageModel itemImage1 = new ImageModel()
                            {
                                IsCloseCorrectiveActionImage = true,
                                Id = item.Id.ToString()
                            };

                            imageModel.Add(itemImage1);

                        }

                        foreach (var item in listIds)

                        {

                            ImageModel itemImage1 = new ImageModel()
                            {
                                IsClientChecklistImage = true,
                                Id = item.Id.ToString()
                            };

                            imageModel.Add(itemImage1);

                        }

                        if (imageModel != null && imageModel.Count > 0)
                        {
                            ImageApi.DeleteImagesWithFolder(imageModel);
                        }
                    }
                    catch (Exception ex)
                    {

                        // The failure is recorded on this entity only. The connection stays open
                        // and the next id is still processed.
                        syncResult.EntityId = entity.Id.ToString();
                        syncResult.ErrorOccured = true;
                        syncResult.ErrorMessage = ex.Message;

                    }
                    finally
                    {

                    }

                    syncResults.Add(syncResult);



                }


            }



            return syncResults;

        }

        /// <summary>
        /// Deletes, inside one transaction, every local row belonging to each item the server
        /// reports as deleted without error. Results with ErrorOccured set are skipped, so those
        /// items keep IsDeleted = 1 and GetUnsyncdeleteInspectionsSqliteItem returns them again.
        /// Rows are matched on the server ItemId carried in EntityId. Returns the count from the
        /// last statement run, 0 if nothing ran, or -1 on an exception; in that case the
        /// transaction rolls back on dispose.
        /// </summary>
        public int DeleteInspectionItemsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int result = 0;

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        using (var transaction = con.BeginTransaction())
                        {
                            // Child tables are cleared before the item, in this order: pictures of
                            // the item's corrective actions (found through mcarID), the corrective
                            // actions, the results, the item pictures, and finally the item row.
                            // This leaves no child row pointing at a missing item.
                            string str = "DELETE FROM Corrective_Actions_Pictures\r\n" +
                                                "                                                    where\r\n" +
                                                "                                                        mcarID\r\n" +
                                                "                                                        in (\r\n" +
                                                "                                                              Select mcarID FROM Corrective_Actions where ItemId = @ItemId\r\n" +
                                                "                                                            );\r\n" +
                                                "                                                DELETE FROM  Corrective_Actions\r\n" +
                                                "                                                where ItemId = @ItemId;\r\n" +
                                                "                                                DELETE FROM  Inspection_Results\r\n" +
                                                "                                                where ItemId = @ItemId;\r\n" +
                                                "                                                DELETE FROM  Inspection_Item_Pictures\r\n" +
                                                "                                                where ItemId = @ItemId;\r\n" +
                                                "                                                DELETE FROM  Inspection_Items\r\n" +
                                                "                                                where ItemId = @ItemId";

                            foreach (SyncResult item in deleteSyncList)
                            {
                                if (!item.ErrorOccured)
                                {
                                    var parameters = new List<SQLiteParameter>();
                                    // EntityId holds the server ItemId, as returned by the request
                                    // DeleteSync makes.
                                    parameters.Add(new SQLiteParameter("@ItemId", item.EntityId));
                                    var param = parameters.ToArray();

                                    cmd.CommandText = str;

                                    if (param == null || param.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        result = cmd.ExecuteNonQuery();
                                    }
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

            }

            return result;

        }

        /// <summary>
        /// Deletes an item from the grid in one of two ways. A positive itemId means the item
        /// exists on the server: the item and its corrective-action pictures, corrective actions,
        /// results and pictures are flagged IsDeleted = 1 with IsUpdated cleared, leaving them for
        /// GetUnsyncdeleteInspectionsSqliteItem and DeleteSync. Otherwise the item was never
        /// synced, and its rows are removed outright by mItemId. Returns the affected count from
        /// ExecNonQuery, or -1 on any exception, which is not logged.
        /// </summary>
        public int DeleteInspectionItemsSyncSqliteForGrid(int itemId = 0, int mItemId = 0)
        {
            try
            {
                string strSQL = null;
                var parameters = new List<SQLiteParameter>();
                if (itemId > 0)
                {
                    // Clearing IsUpdated keeps a deleted synced item out of
                    // GetUnSyncInspectionItems, which would otherwise resend it as an edit.
                    // IsDeleted also drops it from the grid and count queries that filter on
                    // IsDeleted IS NULL.
                    strSQL = "Update\r\n" +
                             "                                Corrective_Actions_Pictures\r\n" +
                             "                                  Set\r\n" +
                             "                                  IsUpdated = NULL,IsDeleted = 1\r\n" +
                             "                                where\r\n" +
                             "                                carID\r\n" +
                             "                                    in (\r\n" +
                             "                                         Select carID FROM Corrective_Actions where ItemID = @ItemId\r\n" +
                             "                                       );\r\n" +
                             "                                Update\r\n" +
                             "                                  Corrective_Actions\r\n" +
                             "                                Set\r\n" +
                             "                                  IsUpdated = NULL,IsDeleted = 1\r\n" +
                             "                                  where ItemID = @ItemId;\r\n" +
                             "\r\n" +
                             "                                Update\r\n" +
                             "                                Inspection_Results\r\n" +
                             "                                  Set\r\n" +
                             "                                  IsUpdated = NULL,IsDeleted = 1\r\n" +
                             "                                where ItemID = @ItemId;\r\n" +
                             "\r\n" +
                             "                                Update\r\n" +
                             "                                Inspection_Item_Pictures\r\n" +
                             "                                  Set\r\n" +
                             "                                 IsUpdated = NULL,IsDeleted = 1\r\n" +
                             "                                where ItemId = @ItemId;\r\n" +
                             "\r\n" +
                             "                                Update\r\n" +
                             "                                Inspection_Items\r\n" +
                             "                                 Set\r\n" +
                             "                                 IsUpdated = NULL,IsDeleted = 1\r\n" +
                             "                                where ItemId = @ItemId";
                    parameters.Add(new SQLiteParameter("@ItemId", itemId));
                }
                else
                {
                    // In this branch, corrective-action pictures are matched through mcarID and
                    // everything else through mItemId. Rows of an unsynced item have no server
                    // keys to match on.
                    strSQL = "DELETE FROM Corrective_Actions_Pictures where mcarID\r\n" +
                                "                                       in (Select mcarID FROM Corrective_Actions where mItemId = @mItemId);\r\n" +
                                "                                    DELETE FROM  Corrective_Actions where mItemId = @mItemId;\r\n" +
                                "                                    DELETE FROM  Inspection_Results where mItemId = @mItemId;\r\n" +
                                "                                    DELETE FROM  Inspection_Item_Pictures where mItemId = @mItemId;\r\n" +
                                "                                    DELETE FROM  Inspection_Items where mItemId = @mItemId";
                    parameters.Add(new SQLiteParameter("@mItemId", mItemId));
                }
                int result = DALSQLite.ExecNonQuery(strSQL, parameters.ToArray());
                return result;
            }
            catch (Exception ex)
            {
                string strmessage = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Empties the whole local item table with no filter and no transaction of its own. Child
        /// tables such as pictures and results are untouched, and exceptions reach the caller.
        /// </summary>
        public int DeleteInspectionItemsToSqlite()
        {
            SQLiteParameter[] parameter = new SQLiteParameter[]
            {         };
            return DALSQLite.ExecNonQuery("DELETE FROM Inspection_Items", parameter);
        }

        /// <summary>
        /// Builds the one-row DataTable that SaveInspectionItemsForMobile sends as a table-valued
        /// parameter. Rows.Add places values by position, so the row array must list values in the
        /// same order as the columns. A value of the wrong type makes Rows.Add throw. The SyncId
        /// column carries the local mItemId as text rather than the model's SyncId.
        /// </summary>
        public DataTable GetDataTableFromInspectionItemList(Inspection_ItemsModel m)
        {
            DataTable dt = new DataTable("Inspection_Items_TypeTable");

            dt.Columns.Add("LevelId", typeof(int));
            dt.Columns.Add("ReferenceNo", typeof(string));
            dt.Columns.Add("Weight", typeof(float));
            dt.Columns.Add("Height", typeof(float));
            dt.Columns.Add("RopeAccessRequired", typeof(bool));
            dt.Columns.Add("DynamicDropAccess", typeof(bool));
            dt.Columns.Add("CanItemBeRemoved", typeof(bool));
            dt.Columns.Add("InspectionFrequency", typeof(DateTime));
            dt.Columns.Add("ItemTypeID", typeof(int));
            dt.Columns.Add("Control", typeof(string));
            dt.Columns.Add("Condition", typeof(string));
            dt.Columns.Add("PrimaryRetention", typeof(string));
            dt.Columns.Add("SecondaryRetention", typeof(string));
            dt.Columns.Add("Saftey", typeof(string));         
            dt.Columns.Add("CreatedOn", typeof(DateTime));
            dt.Columns.Add("ModifiedOn", typeof(DateTime));
            dt.Columns.Add("CreatedBy", typeof(string));
            dt.Columns.Add("ModifiedBy", typeof(string));         
            dt.Columns.Add("ItemId", typeof(int));
            dt.Columns.Add("SyncId", typeof(string));
            dt.Columns.Add("StandardId", typeof(int));
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("OwnerId", typeof(Guid));
            dt.Columns.Add("ItemSerialNumber", typeof(string));
            dt.Columns.Add("WeightUnit", typeof(string));
            dt.Columns.Add("HeightUnit", typeof(string));

            dt.Rows.Add(new object[]
            {
             m.LevelId                    ,
             m.ReferenceNo                ,
             m.Weight                     ,
             m.Height                     ,
             m.RopeAccessRequired         ,
             m.DynamicDropAccess          ,
             m.CanItemBeRemoved           ,
             m.InspectionFrequency        ,
             m.ItemTypeID                 ,
             m.Control                    ,
             m.Condition                  ,
             m.PrimaryRetention           ,
             m.SecondaryRetention         ,
             m.Saftey        ,
             m.CreatedOn                  ,
             m.ModifiedOn                 ,
             m.CreatedBy                  ,
             m.ModifiedBy,
             m.ItemId,
             m.mItemId.ToString()        ,
             m.StandardId         ,
             m.Status              ,
             m.OwnerId             ,
             m.ItemSerialNumber    ,
            m.WeightUnit  ,
            m.HeightUnit


            });

            return dt;
        }

        /// <summary>
        /// Suggests the next reference number: one more than the largest numeric ReferenceNo across
        /// all rows, deleted ones included. The cast to FLOAT makes "9" and "10" compare as numbers
        /// rather than text, and SQLite turns text with no leading number into 0. Example: entries
        /// "7", "12" and "A3" give a maximum of 12 and return "13". On an empty table MAX returns
        /// NULL, which reads as an empty string and gives "1".
        /// </summary>
        public string GetNextReferenceNo()
        {
            object maxno = DALSQLite.GetSaclar("SELECT MAX(CAST(REFERENCENO AS FLOAT)) AS REFNO FROM INSPECTION_ITEMS", null);
            if (maxno != null)
            {
                if (string.IsNullOrEmpty(maxno.ToString()))
                    return "1";
                else
                {
                    // float.Parse uses the current culture, and a fractional maximum stays
                    // fractional: 12.5 returns "13.5".
                    float maxnoi = float.Parse(maxno.ToString());
                    return (maxnoi + 1).ToString();
                }
            }
            else
                return "1";
        }

        /// <summary>
        /// Loads one item for editing, with its location chain and pictures. The first query joins
        /// level, area and zone by local keys. If any of those rows is missing, the query returns
        /// no row and the model keeps its defaults. The second query lists the item's pictures. Any
        /// exception is shown in a message box, and the partly filled model is still returned, so
        /// callers get an object even after a failure.
        /// </summary>
        public Inspection_ItemsModel GetEditItemInventory(int mitemId)
        {

            Inspection_ItemsModel item = new Inspection_ItemsModel();
            try
            {

                var parameters = new SQLiteParameter[]
                    {
                    new SQLiteParameter("@mitemId", mitemId)

                    };

                // Both statements run in one call and come back as Tables[0] and Tables[1], which
                // is why the two tables are read by index below.
                DataSet ds = DALSQLite.GetDataSet(

                                           @"SELECT
                                                                                    item.mItemId,item.ItemId,item.ReferenceNo,item.Condition,item.ItemSerialNumber,inpL.LevelId,inpL.mLevelId,inpa.AreaId,inpa.mAreaId,inpz.ZoneID,inpz.mZoneID
                                                                                    ,item.Control,item.ItemTypeID,item.mItemTypeID,item.Weight,item.Height, item.Comments,item.ItemTag,InspectorId, strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
                                                                                    ,item.RopeAccessRequired, item.DynamicDropAccess , item.CanItemBeRemoved,item.PrimaryRetention, item.DrawingRefNo, item.ReferenceCode
                                                                                    ,item.SecondaryRetention, item.Saftey ,item.StandardID,item.mStandardID,item.Status,item.CreatedBy, item.ModifiedBy,item.InspectorId

                                                                                FROM Inspection_Items item
                                                                                    INNER JOIN Inspection_Levels inpL on inpL.mLevelId = item.mLevelId
                                                                                    INNER JOIN Inspection_Areas inpa on inpa.mAreaId = inpL.mAreaId
                                                                                    INNER JOIN Inspection_Zones inpz on inpz.mZoneID = inpa.mZoneID
                                                                                WHERE mItemId = @mitemId;

                                                                                SELECT
                                                                                     mPictureId ,PictureId ,ItemId  ,mItemId
                                                                                    ,CreatedOn  ,ModifiedOn  ,CreatedBy
                                                                                    ,ModifiedBy  ,PicturePath  ,Picture
                                                                                    ,ThumbnailPath ,itemImageBinary

                                                                                FROM Inspection_Item_Pictures
                                                                                WHERE mItemId = @mItemId;
                                                                                "
                                        , parameters);

                DataTable dt = ds.Tables[0];
                DataTable dtPictures = ds.Tables[1];

                // i stays 0, so only the first item row is read.
                int i = 0;

                if (dt.Rows.Count > 0)
                {
                    // ItemId is NULL for items never synced. It is read only when present and
                    // otherwise keeps the model's default.
                    if (dt.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                    }

                    item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);
                    item.ReferenceNo = dt.Rows[i]["ReferenceNo"].ToString();
                    item.DrawingRefNo = dt.Rows[i]["DrawingRefNo"].ToString();
                    item.LevelId = Convert.ToInt32(dt.Rows[i]["LevelId"]);
                    item.mLevelId = Convert.ToInt32(dt.Rows[i]["mLevelId"]);
                    item.AreaId = Convert.ToInt32(dt.Rows[i]["AreaId"]);
                    item.mAreaId = Convert.ToInt32(dt.Rows[i]["mAreaId"]);
                    item.ZoneID = Convert.ToInt32(dt.Rows[i]["ZoneID"]);
                    item.mZoneID = Convert.ToInt32(dt.Rows[i]["mZoneID"]);
                    item.ItemTypeID = Convert.ToInt32(dt.Rows[i]["ItemTypeID"]);
                    item.mItemTypeID = Convert.ToInt32(dt.Rows[i]["mItemTypeID"]);
                    // These direct casts need the stored values to arrive as double and bool. A
                    // NULL or differently typed value throws, and the catch below shows the
                    // message and stops filling the model.
                    item.Weight = (double)dt.Rows[i]["Weight"];
                    item.Height = (double)dt.Rows[i]["Height"];
                    item.RopeAccessRequired = (bool)dt.Rows[i]["RopeAccessRequired"];
                    item.DynamicDropAccess = (bool)dt.Rows[i]["DynamicDropAccess"];
                    item.CanItemBeRemoved = (bool)dt.Rows[i]["CanItemBeRemoved"];
                    item.ReferenceCode = dt.Rows[i]["ReferenceCode"].ToString();
                    item.Comments = dt.Rows[i]["Comments"].ToString();
                    item.ItemTag = dt.Rows[i]["ItemTag"].ToString();
                    if ((dt.Rows[i]["InspectorId"] != DBNull.Value)) item.InspectorId = Convert.ToInt32(dt.Rows[i]["InspectorId"]);
                    // strftime in the query already formatted this value as month-day-year with
                    // dashes. ParseExact with MM-dd-yyyy and the invariant culture reads it back
                    // regardless of the machine's date settings. The slash replacement handles
                    // text that arrives with slashes instead.
                    if (dt.Rows[i]["InspectionFrequency"] != DBNull.Value)
                    {
                        string strDate = dt.Rows[i]["InspectionFrequency"].ToString();
                        strDate = strDate.Replace("/", "-");
                        DateTime dtInspectionFrequency = DateTime.ParseExact(strDate, "MM-dd-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        item.InspectionFrequency = dtInspectionFrequency;
                    }

                    item.Control = dt.Rows[i]["Control"].ToString();
                    item.Condition = dt.Rows[i]["Condition"].ToString();
                    item.PrimaryRetention = dt.Rows[i]["PrimaryRetention"].ToString();
                    item.SecondaryRetention = dt.Rows[i]["SecondaryRetention"].ToString();
                    item.Saftey = dt.Rows[i]["Saftey"].ToString();

                    if (dt.Rows[i]["Status"] != DBNull.Value)
                    {
                        item.Status = dt.Rows[i]["Status"].ToString();
                    }

                    if (dt.Rows[i]["StandardID"] != DBNull.Value)
                    {
                        item.StandardId = Convert.ToInt32(dt.Rows[i]["StandardID"]);
                    }

                    if (dt.Rows[i]["mStandardID"] != DBNull.Value)
                    {
                        item.mStandardId = Convert.ToInt32(dt.Rows[i]["mStandardID"]);
                    }


                    if (dt.Rows[i]["ItemSerialNumber"] != DBNull.Value)
                    {
                        item.ItemSerialNumber = dt.Rows[i]["ItemSerialNumber"].ToString();
                    }

                    if (dt.Rows[i]["CreatedBy"] != DBNull.Value)
                    {
                        item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                    }

                    if (dt.Rows[i]["ModifiedBy"] != DBNull.Value)
                    {
                        item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();
                    }
                }
                // The picture list is created even when no item row was found, so callers can
                // iterate it without a null check.
                item.Inspection_Item_Pictures = new List<Inspection_Item_PicturesModel>();

                for (int n = 0; n < dtPictures.Rows.Count; n++)
                {
                    Inspection_Item_PicturesModel p = new Inspection_Item_PicturesModel();

                    if (dtPictures.Rows[n]["ItemId"] != DBNull.Value)
                    {
                        p.ItemId = Convert.ToInt32(dtPictures.Rows[n]["ItemId"]);
                    }

                    if (dtPictures.Rows[n]["PictureId"] != DBNull.Value)
                    {
                        p.PictureId = Convert.ToInt32(dtPictures.Rows[n]["PictureId"]);
                    }

                    p.mItemId = Convert.ToInt32(dtPictures.Rows[n]["mItemId"]);
                    p.mPictureId = Convert.ToInt32(dtPictures.Rows[n]["mPictureId"]);

                    if (dtPictures.Rows[n]["PicturePath"] != DBNull.Value)
                    {
                        p.PicturePath = dtPictures.Rows[n]["PicturePath"].ToString();
                    }

                    if (dtPictures.Rows[n]["Picture"] != DBNull.Value)
                    {
                        p.Picture = dtPictures.Rows[n]["Picture"].ToString();
                    }

                    if (dtPictures.Rows[n]["ThumbnailPath"] != DBNull.Value)
                    {
                        p.ThumbnailPath = dtPictures.Rows[n]["ThumbnailPath"].ToString();
                    }

                    if (dtPictures.Rows[n]["itemImageBinary"] != DBNull.Value)
                    {
                        p.itemImageBinary = (byte[])dtPictures.Rows[n]["itemImageBinary"];
                    }

                    // CreatedOn and ModifiedOn are cast directly. A picture row with NULL in
                    // either throws, and the load ends at that picture.
                    p.CreatedOn = (DateTime)dtPictures.Rows[n]["CreatedOn"];
                    p.ModifiedOn = (DateTime)dtPictures.Rows[n]["ModifiedOn"];
                    p.CreatedBy = dtPictures.Rows[n]["CreatedBy"].ToString();
                    p.ModifiedBy = dtPictures.Rows[n]["ModifiedBy"].ToString();

                    item.Inspection_Item_Pictures.Add(p);
                }
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                MessageBox.Show(strMessage);
            }
            return item;
        }

        /// <summary>
        /// Counts items that are not soft-deleted, meaning rows whose IsDeleted is NULL. Any error
        /// is swallowed and reported as 0, so 0 can mean either an empty table or a failed query.
        /// </summary>
        public static int GetInspectionItemsCout()
        {
            int TotalRecords = 0;
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {        };
                DataTable dtCount = new DataTable();
                dtCount = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Inspection_Items Where IsDeleted IS NULL", parameter);

                if (dtCount.Rows.Count > 0)
                {
                    TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"].ToString());
                }

            }
            catch (Exception)
            {

            }
            return TotalRecords;
        }

        /// <summary>
        /// Reads mItemId, ItemtypeID, Prompts, Results and Overdue for every row of
        /// VIEW_INSPECTION_SUMMARY and converts the table with CommonMethods.ToList. On error the
        /// message is shown to the user and an empty list is returned.
        /// </summary>
        public List<InspectionSummary> GetInspectionSummary()
        {
            List<InspectionSummary> inspectionList = new List<InspectionSummary>();

            try
            {
                string strSQL = "SELECT mItemId, ItemtypeID, Prompts, Results, Overdue FROM VIEW_INSPECTION_SUMMARY"; ;

                DataTable dt = DALSQLite.GetDataTable(strSQL, null);

                inspectionList = CommonMethods.ToList<InspectionSummary>(dt);

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

            return inspectionList;
        }

        /// <summary>
        /// Get inspection summary only (Overdue, In Progress, Completed, Other)
        /// </summary>
        public Dictionary<string, int> GetInspectionChartSummaryFast()
        {
            // Every key starts at 0, so the chart always gets all four categories, even when the
            // query fails or finds nothing.
            var summary = new Dictionary<string, int>
            {
                { "Overdue", 0 },
                { "In Progress", 0 },
                { "Completed", 0 },
                { "Other", 0 }
            };

            try
            {
                // Each CASE adds one for every view row that passes its test, and the tests
                // overlap: a row with Results 0 and Overdue 0 counts as both overdue and
                // completed. Example: Prompts 5 with Results 2 falls in "In Progress", and Results
                // 0 falls in "Overdue". "Other" comes from a separate subquery over
                // Inspection_Items. It counts items whose local item type has no row in
                // Item_Inspection_Prompt, with no IsDeleted filter.
                string strSQL = @"
                                SELECT
                                    SUM(CASE WHEN Results <= 0 THEN 1 ELSE 0 END) AS OverdueCount,
                                    SUM(CASE WHEN Results > 0 AND Results < Prompts THEN 1 ELSE 0 END) AS InProgressCount,
                                    SUM(CASE WHEN Overdue <= 0 THEN 1 ELSE 0 END) AS CompletedCount,
                                        (
                                            SELECT COUNT(*)
                                            FROM Inspection_Items ii
                                            WHERE NOT EXISTS (
                                                SELECT 1
                                                FROM Item_Inspection_Prompt p
                                                WHERE p.mItemtypeID = ii.mItemtypeID
                                            )
                                        ) AS Other
                                FROM VIEW_INSPECTION_SUMMARY ";

                DataTable dt = DALSQLite.GetDataTable(strSQL, null);

                // SUM over an empty view yields NULL rather than 0, so each column is checked for
                // DBNull before conversion.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    summary["Overdue"] = row["OverdueCount"] != DBNull.Value ? Convert.ToInt32(row["OverdueCount"]) : 0;
                    summary["In Progress"] = row["InProgressCount"] != DBNull.Value ? Convert.ToInt32(row["InProgressCount"]) : 0;
                    summary["Completed"] = row["CompletedCount"] != DBNull.Value ? Convert.ToInt32(row["CompletedCount"]) : 0;
                    summary["Other"] = row["Other"] != DBNull.Value ? Convert.ToInt32(row["Other"]) : 0;
                }
            }
            catch (Exception ex)
            {
                // On failure the zero-filled dictionary is returned, so a broken query shows as an
                // empty chart rather than an error.
                CommonMethods.LogError(ex.Message, "Inspection_Items.GetInspectionChartSummaryFast");
            }

            return summary;
        }

        /// <summary>
        /// Groups items by their Control text and counts the items for each distinct value,
        /// skipping NULL and empty Control. The value comes back under the alias Days and the count
        /// as Total, for mapping into InspectionChecklist. Errors are shown in a message box and
        /// give an empty list.
        /// </summary>
        public List<InspectionChecklist> GetInspectionChecklist()
        {
            List<InspectionChecklist> inspectionChecklists = new List<InspectionChecklist>();

            try
            {
                string strSQL = "select distinct control as Days, count(mitemid) as Total  from inspection_items where control is not null and control != '' group by control";

                DataTable dt = DALSQLite.GetDataTable(strSQL, null);

                inspectionChecklists = CommonMethods.ToList<InspectionChecklist>(dt);

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

            return inspectionChecklists;
        }

        /// <summary>
        /// Counts items that already carry a server ItemId and are flagged neither as edited nor as
        /// deleted, that is, synced rows with no pending change. Errors are swallowed and give 0.
        /// </summary>
        public static int GetInspectionItemsUnSyncCount()
        {
            int TotalRecords = 0;
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {        };
                DataTable dtCount = new DataTable();
                dtCount = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Items
                                                                                          Where ItemId IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", parameter);

                if (dtCount.Rows.Count > 0)
                {
                    TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"].ToString());
                }

            }
            catch (Exception)
            {

            }
            return TotalRecords;
        }

        /// <summary>
        /// Returns one page of grid rows plus the total matching count, filtered by search text and
        /// optionally by zone and area. When a positive zone or area is given, paging is skipped
        /// and every matching row is returned; otherwise LIMIT offset,count applies. Each row
        /// carries the newest picture's binary and thumbnail path and a location string combining
        /// zone, area and level. Errors go to the console, and the result keeps an empty table and
        /// a default total.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryForGridSqlite_old(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            iteminventoryResponsSqlite result = new iteminventoryResponsSqlite()
            {
                iteminventoryList = new DataTable(),
            };

            try
            {
                var parameters = new List<SQLiteParameter>();
                bool GetAllRecordsFlag = false;
                // Wrapping the text in % gives a substring match. A null search becomes "%%",
                // which LIKE matches against any non-NULL text.
                parameters.Add(new SQLiteParameter("@search", "%" + search + "%"));
                if (zoneId > 0 || areaId > 0)
                {
                    GetAllRecordsFlag = true;
                    if (zoneId.HasValue)
                    {
                        parameters.Add(new SQLiteParameter("@zoneId", (int)zoneId));
                    }

                    if (areaId.HasValue)
                    {
                        parameters.Add(new SQLiteParameter("@areaId", (int)areaId));
                    }
                }
                else
                {
                    // The first LIMIT value is an offset: page 3 with 10 rows per page skips 20
                    // rows and shows rows 21 to 30.
                    parameters.Add(new SQLiteParameter("@pageNumber", ((pageNumber - 1) * maxRecords)));
                    parameters.Add(new SQLiteParameter("@maxRecords", maxRecords));
                }

                var query = @"SELECT
                            (SELECT itempic.itemImageBinary 
                             FROM Inspection_Item_Pictures itempic 
                             WHERE itempic.mItemId = item.mItemId 
                             ORDER BY itempic.CreatedOn DESC 
                             LIMIT 1) AS Picture,
                             (SELECT itempic.ThumbnailPath 
                             FROM Inspection_Item_Pictures itempic 
                             WHERE itempic.mItemId = item.mItemId 
                             ORDER BY itempic.CreatedOn DESC 
                             LIMIT 1) AS ThumbnailPath,
                            item.mItemId, item.ItemId, itmtyp.name AS ItemTypeName, 
                            item.ReferenceNo, inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location, 
                            item.Condition, item.Control, 
                            strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
                           -- CASE WHEN inpz.ZoneName GLOB '*[0-9]*' THEN 0 ELSE 1 END AS ordZone,			    
                          --  CASE WHEN item.ReferenceNo GLOB '*[0-9]*' THEN 0 ELSE 1 END AS ordRefno,
                         --   CASE WHEN inpa.AreaName GLOB '*[0-9]*' THEN 0 ELSE 1 END AS ordArea
                         FROM Inspection_Items item
                         INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
                         INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
                         INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
                         INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
                         WHERE
                            (itmtyp.name LIKE @search 
                             OR item.ReferenceNo LIKE @search 
                             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
                             OR item.Condition LIKE @search 
                             OR item.Control LIKE @search 
                             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search
                             OR @search IS NULL OR @search = '') 
                            AND IsDeleted IS NULL";

                if (zoneId.HasValue)
                {
                    query = query + " AND inpz.mZoneID = @zoneId";
                }

                if (areaId.HasValue)
                {
                    query = query + " AND inpa.mAreaId = @areaId";
                }

                // Zone and area sort by length and then by text, so "Zone 2" comes before "Zone
                // 10". A reference with a hyphen sorts by the part before the hyphen and then by
                // the number after it, so "A-9" precedes "A-10". A reference without one sorts by
                // length, and SQLite orders numbers before text, so those references come ahead of
                // hyphenated ones.
                query = query +

                             @" ORDER BY 
                              LENGTH(inpz.ZoneName), inpz.ZoneName, 
                              LENGTH(inpa.AreaName), inpa.AreaName, 
   
                            CASE 
                               WHEN item.ReferenceNo GLOB '*-*' THEN
			                        SUBSTR(item.ReferenceNo, 1, INSTR(item.ReferenceNo, '-') - 1)
                               ELSE 
                                     LENGTH(item.ReferenceNo)
                            END,
	
	                         CASE 
                               WHEN item.ReferenceNo GLOB '*-*' THEN
		                         CAST(SUBSTR(item.ReferenceNo, INSTR(item.ReferenceNo, '-') + 1) AS INTEGER)
                               ELSE 
                                     item.ReferenceNo
                            END,
                               LENGTH(item.Control), item.Control ";

                // The page statement must end here before the count query is appended. The LIMIT
                // variant also closes with a semicolon.
                if (GetAllRecordsFlag)
                {
                    query = query + " ;";
                }
                else
                {
                    query = query + " LIMIT  @pageNumber,@maxRecords;";
                }

                // The count repeats the same joins and filters without the limit. TotalRecords is
                // therefore the size of the whole filtered set and can drive a pager.
                query = query +
                        @" SELECT count(*) as TotalRecords 
                    FROM Inspection_Items item
                    INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
                    INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
                    INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
                    INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
                    WHERE
                        (itmtyp.name LIKE @search 
                         OR item.ReferenceNo LIKE @search 
                         OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
                         OR item.Condition LIKE @search 
                         OR item.Control LIKE @search 
                         OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search
                         OR @search IS NULL OR @search = '') 
                        AND IsDeleted IS NULL";

                if (zoneId.HasValue)
                {
                    query = query + " AND inpz.mZoneID = @zoneId";
                }

                if (areaId.HasValue)
                {
                    query = query + " AND inpa.mAreaId = @areaId";
                }

                // Both SELECTs run in one call and arrive as Tables[0] and Tables[1].
                DataSet dataSet = DALSQLite.GetDataSet(query, parameters.ToArray());
                result.iteminventoryList = dataSet.Tables[0];
                DataTable dt1 = dataSet.Tables[1];

                if (dt1.Rows.Count > 0)
                {
                    result.TotalRecords = Convert.ToInt32(dt1.Rows[0]["TotalRecords"]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Pages with LIMIT and OFFSET in every case. It filters by search text and by positive
        /// zone and area ids, and can be limited to items with no inspection result. The same WHERE
        /// and join text is spliced into both the page query and the count query, so the page and
        /// TotalRecords describe the same set. Errors go to the console and leave an empty table
        /// and a default total.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryForGridSqlite(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null, bool? isMissingResult = null)
        {
            iteminventoryResponsSqlite result = new iteminventoryResponsSqlite
            {
                iteminventoryList = new DataTable()
            };

            try
            {
                bool getAll = !string.IsNullOrWhiteSpace(search) || (zoneId.HasValue && zoneId.Value > 0) || (areaId.HasValue && areaId.Value > 0);

                var parameters = new List<SQLiteParameter>();

                string searchParam = "%" + search + "%";
                parameters.Add(new SQLiteParameter("@search", searchParam));
                // The offset is (pageNumber - 1) * maxRecords: page 1 with 10 rows per page gives
                // 0, and page 4 gives 30.
                parameters.Add(new SQLiteParameter("@offset", (pageNumber - 1) * maxRecords));
                parameters.Add(new SQLiteParameter("@maxRecords", maxRecords));

                // Zone and area parameters are added only for positive ids. The matching WHERE
                // terms below use the same test, so each filter term has its parameter bound.
                if (zoneId.HasValue && zoneId > 0)
                    parameters.Add(new SQLiteParameter("@zoneId", zoneId));
                if (areaId.HasValue && areaId > 0)
                    parameters.Add(new SQLiteParameter("@areaId", areaId));

                // Build WHERE filters
                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL";

                if (zoneId.HasValue && zoneId > 0) whereClause += " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue && areaId > 0) whereClause += " AND inpa.mAreaId = @areaId";


                // With the LEFT JOIN, an item with no row in Inspection_Results gets NULL for
                // results.mItemId, so keeping only those rows lists items never inspected. The
                // join is added only together with this filter, so in the other case no item is
                // repeated once per result row.
                if (isMissingResult.HasValue && isMissingResult.Value)
                    whereClause += " AND results.mItemId IS null";

                string strResultJoin = isMissingResult.HasValue && isMissingResult.Value
                    ? "LEFT JOIN Inspection_Results results ON results.mItemId = item.mItemId"
                    : "";

                // The zone, area, reference and control keys each sort by length before text, so
                // "2" sorts before "10".
                string query = $@"
            SELECT
                (SELECT itempic.itemImageBinary 
                 FROM Inspection_Item_Pictures itempic 
                 WHERE itempic.mItemId = item.mItemId 
                 ORDER BY itempic.CreatedOn DESC 
                 LIMIT 1) AS Picture,
                (SELECT itempic.ThumbnailPath 
                 FROM Inspection_Item_Pictures itempic 
                 WHERE itempic.mItemId = item.mItemId 
                 ORDER BY itempic.CreatedOn DESC 
                 LIMIT 1) AS ThumbnailPath,
                item.mItemId, item.ItemId, itmtyp.name AS ItemTypeName,
                item.ReferenceNo, 
                inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location,
                item.Condition, item.Control,
                strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {strResultJoin}
            {whereClause}
            ORDER BY 
                LENGTH(inpz.ZoneName), inpz.ZoneName,
                LENGTH(inpa.AreaName), inpa.AreaName,
                LENGTH(item.ReferenceNo), item.ReferenceNo,
                LENGTH(item.Control), item.Control
            LIMIT @maxRecords OFFSET @offset ;

            SELECT COUNT(*) AS TotalRecords
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {strResultJoin}
            {whereClause};
        ";

                var dataSet = DALSQLite.GetDataSet(query, parameters.ToArray());
                result.iteminventoryList = dataSet.Tables[0];
                // COUNT(*) returns exactly one row, so Rows[0] exists whenever the query succeeds.
                result.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Runs the same paged grid query as GetItemInventoryForGridSqlite but keeps only items
        /// whose Condition is exactly 'Fail'. SQLite's default comparison is case-sensitive, so a
        /// lower-case "fail" is not listed. There is no missing-result option. Errors go to the
        /// console and leave an empty table.
        /// </summary>
        public iteminventoryResponsSqlite GetFailedItemInventoryForGridSqlite(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            iteminventoryResponsSqlite result = new iteminventoryResponsSqlite { iteminventoryList = new DataTable() };

            try
            {
                bool getAll = !string.IsNullOrWhiteSpace(search) || (zoneId.HasValue && zoneId.Value > 0) || (areaId.HasValue && areaId.Value > 0);

                var parameters = new List<SQLiteParameter>();
                string searchParam = "%" + search + "%";
                parameters.Add(new SQLiteParameter("@search", searchParam));
                parameters.Add(new SQLiteParameter("@offset", (pageNumber - 1) * maxRecords));
                parameters.Add(new SQLiteParameter("@maxRecords", maxRecords));

                if (zoneId.HasValue && zoneId > 0) parameters.Add(new SQLiteParameter("@zoneId", zoneId));
                if (areaId.HasValue && areaId > 0) parameters.Add(new SQLiteParameter("@areaId", areaId));

                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL AND item.Condition = 'Fail' ";

                if (zoneId.HasValue && zoneId > 0) whereClause += " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue && areaId > 0) whereClause += " AND inpa.mAreaId = @areaId";

                string query = $@"
            SELECT
                (SELECT itempic.itemImageBinary 
                 FROM Inspection_Item_Pictures itempic 
                 WHERE itempic.mItemId = item.mItemId 
                 ORDER BY itempic.CreatedOn DESC 
                 LIMIT 1) AS Picture,
                (SELECT itempic.ThumbnailPath 
                 FROM Inspection_Item_Pictures itempic 
                 WHERE itempic.mItemId = item.mItemId 
                 ORDER BY itempic.CreatedOn DESC 
                 LIMIT 1) AS ThumbnailPath,
                item.mItemId, item.ItemId, itmtyp.name AS ItemTypeName,
                item.ReferenceNo, 
                inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location,
                item.Condition, item.Control,
                strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {whereClause}
            ORDER BY 
                LENGTH(inpz.ZoneName), inpz.ZoneName,
                LENGTH(inpa.AreaName), inpa.AreaName,
                LENGTH(item.ReferenceNo), item.ReferenceNo,
                LENGTH(item.Control), item.Control
            LIMIT @maxRecords OFFSET @offset ;

            SELECT COUNT(*) AS TotalRecords
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {whereClause};
        ";

                var dataSet = DALSQLite.GetDataSet(query, parameters.ToArray());
                result.iteminventoryList = dataSet.Tables[0];
                result.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns every matching row without paging, for reports, in the same order as the grid.
        /// Each row has the newest picture's binary but no thumbnail path or ids. ShowFailedOnly
        /// adds the exact 'Fail' condition, and positive zone and area ids add their filters.
        /// TotalRecords comes from the matching count query, and errors go to the console.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryPDFSqlite(string search = "", int? zoneId = null, int? areaId = null, bool ShowFailedOnly = false)
        {
            iteminventoryResponsSqlite result = new iteminventoryResponsSqlite()
            {
                iteminventoryList = new DataTable(),
            };

            try
            {
                var parameters = new List<SQLiteParameter>();

                string searchParam = "%" + search + "%";
                parameters.Add(new SQLiteParameter("@search", searchParam));

                if (zoneId.HasValue && zoneId > 0) parameters.Add(new SQLiteParameter("@zoneId", zoneId));
                if (areaId.HasValue && areaId > 0) parameters.Add(new SQLiteParameter("@areaId", areaId));

                // Build WHERE filters
                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL";

                if(ShowFailedOnly)
                {
                    whereClause += " AND item.Condition = 'Fail'";
                }

                if (zoneId.HasValue && zoneId > 0) whereClause += " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue && areaId > 0) whereClause += " AND inpa.mAreaId = @areaId";


                string query = $@"
            SELECT
                (SELECT itempic.itemImageBinary 
                 FROM Inspection_Item_Pictures itempic 
                 WHERE itempic.mItemId = item.mItemId 
                 ORDER BY itempic.CreatedOn DESC 
                 LIMIT 1) AS Picture,
              
                itmtyp.name AS ItemTypeName,
                item.ReferenceNo, 
                inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location,
                item.Condition, item.Control,
                strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {whereClause}
            ORDER BY 
                LENGTH(inpz.ZoneName), inpz.ZoneName,
                LENGTH(inpa.AreaName), inpa.AreaName,
                LENGTH(item.ReferenceNo), item.ReferenceNo,
                LENGTH(item.Control), item.Control;

            SELECT COUNT(*) AS TotalRecords
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            {whereClause};
        ";

                var dataSet = DALSQLite.GetDataSet(query, parameters.ToArray());
                result.iteminventoryList = dataSet.Tables[0];
                result.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Failed-only variant of GetItemInventoryForGridSqlite_old. A positive zone or area id
        /// returns every matching row; otherwise LIMIT offset,count pages the list. Items sort by
        /// zone and area length then text, and by ReferenceNo as plain text, so "10" sorts before
        /// "9" here. Errors go to the console.
        /// </summary>
        public iteminventoryResponsSqlite GetFailedItemInventoryForGridSqlite_old(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            iteminventoryResponsSqlite result = new iteminventoryResponsSqlite()
            {
                iteminventoryList = new DataTable(),
            };

            try
            {
                var parameters = new List<SQLiteParameter>();
                bool GetAllRecordsFlag = false;
                parameters.Add(new SQLiteParameter("@search", "%" + search + "%"));
                if (zoneId > 0 || areaId > 0)
                {
                    GetAllRecordsFlag = true;
                    if (zoneId.HasValue)
                    {
                        parameters.Add(new SQLiteParameter("@zoneId", (int)zoneId));
                    }

                    if (areaId.HasValue)
                    {
                        parameters.Add(new SQLiteParameter("@areaId", (int)areaId));
                    }
                }
                else
                {
                    parameters.Add(new SQLiteParameter("@pageNumber", ((pageNumber - 1) * maxRecords)));
                    parameters.Add(new SQLiteParameter("@maxRecords", maxRecords));
                }

                var query = @"SELECT
                    (SELECT itempic.itemImageBinary 
                     FROM Inspection_Item_Pictures itempic 
                     WHERE itempic.mItemId = item.mItemId 
                     ORDER BY itempic.CreatedOn DESC 
                     LIMIT 1) AS Picture,
                    (SELECT itempic.ThumbnailPath 
                     FROM Inspection_Item_Pictures itempic 
                     WHERE itempic.mItemId = item.mItemId 
                     ORDER BY itempic.CreatedOn DESC 
                     LIMIT 1) AS ThumbnailPath,
                    item.mItemId, item.ItemId, itmtyp.name AS ItemTypeName, 
                    item.ReferenceNo, inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName AS Location, 
                    item.Condition, item.Control, 
                    strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
                 FROM Inspection_Items item
                 INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
                 INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
                 INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
                 INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
                 WHERE
                    (itmtyp.name LIKE @search 
                     OR item.ReferenceNo LIKE @search 
                     OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
                     OR item.Condition LIKE @search 
                     OR item.Control LIKE @search 
                     OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search
                     OR @search IS NULL OR @search = '') 
                    AND IsDeleted IS NULL
                    AND item.Condition = 'Fail'";

                if (zoneId.HasValue) query = query + " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue) query = query + " AND inpa.mAreaId = @areaId";

                query = query +

                             @" ORDER BY 
                      LENGTH(inpz.ZoneName), inpz.ZoneName, 
                      LENGTH(inpa.AreaName), inpa.AreaName, 
                      item.ReferenceNo ";

                if (GetAllRecordsFlag)
                {
                    query = query + " ;";
                }
                else
                {
                    query = query + " LIMIT  @pageNumber,@maxRecords;";
                }

                query = query +
                        @" SELECT count(*) as TotalRecords 
            FROM Inspection_Items item
            INNER JOIN ItemType itmtyp ON itmtyp.mItemTypeID = item.mItemTypeID
            INNER JOIN Inspection_Levels inpL ON inpL.mLevelId = item.mLevelId
            INNER JOIN Inspection_Areas inpa ON inpa.mAreaId = inpL.mAreaId
            INNER JOIN Inspection_Zones inpz ON inpz.mZoneID = inpa.mZoneID
            WHERE
                (itmtyp.name LIKE @search 
                 OR item.ReferenceNo LIKE @search 
                 OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
                 OR item.Condition LIKE @search 
                 OR item.Control LIKE @search 
                 OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search
                 OR @search IS NULL OR @search = '') 
                AND IsDeleted IS NULL
                AND item.Condition = 'Fail'";

                if (zoneId.HasValue) query = query + " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue) query = query + " AND inpa.mAreaId = @areaId";

                DataSet dataSet = DALSQLite.GetDataSet(query, parameters.ToArray());
                result.iteminventoryList = dataSet.Tables[0];
                DataTable dt1 = dataSet.Tables[1];

                if (dt1.Rows.Count > 0)
                {
                    result.TotalRecords = Convert.ToInt32(dt1.Rows[0]["TotalRecords"]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Fetches one page of items for the given rigId and jobNo from the
        /// GetItemsInBulkForDesktop endpoint, passing all four values in the query string. It
        /// returns whatever DOSApi.Execute deserializes. On failure it logs the error and returns a
        /// new, empty BulkItems instead.
        /// </summary>
        public BulkItems GetItemsInBulk(int rigId, int jobNo, int pageNumber, int maxRecords)
        {
            BulkItems model = new BulkItems();
            try
            {

                LoginDataModel localhost = CommonMethods.GetAppSettings();
                string strURL = "http://" + localhost.Server + ":" + localhost.Port + "/";

                string apiUrl = "api/InspectionItems/GetItemsInBulkForDesktop?RigId=" + rigId + "&JobNo=" + jobNo + "&PageNumber=" + pageNumber + "&MaxRecords=" + maxRecords;

                Dictionary<string, Object> dic = new Dictionary<string, Object>();
                dic.Add("RigId", rigId);
                dic.Add("JobNo", jobNo);
                dic.Add("PageNumber", pageNumber);
                dic.Add("MaxRecords", maxRecords);

                BulkItems deserializedBasket = DOSApi.Execute<BulkItems>(apiUrl, Method.GET, null, null);


                model = deserializedBasket;
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                CommonMethods.LogError(strMessage, "InspectionItems.GetItemsInBulk()");


            }
            return model;


        }

        /// <summary>
        /// Lists the server ItemIds of rows flagged IsDeleted = 1, which is the input DeleteSync
        /// sends to the server. Within this class only DeleteInspectionItemsSyncSqliteForGrid sets
        /// that flag, and only when it is given a server itemId. A row whose ItemId cannot be
        /// converted stops the loop; the error is swallowed and the ids read so far are returned.
        /// </summary>
        public List<Entity> GetUnsyncdeleteInspectionsSqliteItem()
        {

            List<Entity> deleteItemList = new List<Entity>();
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                };

                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable(@"select ItemId from Inspection_Items where IsDeleted = 1", parameter);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Entity deleteItem = new Entity();
                    deleteItem.Id = Convert.ToInt32(dt.Rows[i]["ItemId"].ToString());
                    deleteItemList.Add(deleteItem);
                }

            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;

            }

            return deleteItemList;

        }

        /// <summary>
        /// Lists the local mins_res_ID of every inspection result flagged IsDeleted = 1. A value
        /// that fails to convert stops the loop, and the ids read so far are returned.
        /// </summary>
        public List<Entity> GetUnsyncDeleteInspectionResultSqliteItem()
        {

            List<Entity> deleteItemList = new List<Entity>();
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                };

                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable(@"select mins_res_ID from Inspection_Results where IsDeleted = 1", parameter);

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    Entity deleteItem = new Entity();
                    deleteItem.Id = Convert.ToInt32(dt.Rows[i]["mins_res_ID"].ToString());
                    deleteItemList.Add(deleteItem);
                }

            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;

            }

            return deleteItemList;

        }

        /// <summary>
        /// Reads an integer tolerantly: a null row, NULL, or text that is not a whole number yields
        /// 0. Example: "12" gives 12, while "12.5" and "" give 0. The column must exist, because
        /// indexing an absent name throws.
        /// </summary>
        private static int ReadDbInt(DataRow row, string column)
        {
            if (row == null || row[column] == DBNull.Value || row[column] == null)
            {
                return 0;
            }

            int parsed;
            return int.TryParse(Convert.ToString(row[column]), out parsed) ? parsed : 0;
        }

        /// <summary>
        /// Same pattern for doubles. Text is parsed with the current culture, and unreadable values
        /// give 0.
        /// </summary>
        private static double ReadDbDouble(DataRow row, string column)
        {
            if (row == null || row[column] == DBNull.Value || row[column] == null)
            {
                return 0;
            }

            double parsed;
            return double.TryParse(Convert.ToString(row[column]), out parsed) ? parsed : 0;
        }

        /// <summary>
        /// Accepts both boolean text and integer flags. Example: "True" and "false" parse directly,
        /// "1" or "-3" give true, "0" gives false, and anything else, such as "yes", gives false.
        /// </summary>
        private static bool ReadDbBool(DataRow row, string column)
        {
            if (row == null || row[column] == DBNull.Value || row[column] == null)
            {
                return false;
            }

            bool parsedBool;
            if (bool.TryParse(Convert.ToString(row[column]), out parsedBool))
            {
                return parsedBool;
            }

            int parsedInt;
            return int.TryParse(Convert.ToString(row[column]), out parsedInt) && parsedInt != 0;
        }

        /// <summary>
        /// Falls back to the current time for NULL or unparseable values, so CreatedOn and
        /// ModifiedOn always get a value. The cost is that a bad stored date is replaced by the
        /// current time without notice.
        /// </summary>
        private static DateTime ReadDbDate(DataRow row, string column)
        {
            if (row == null || row[column] == DBNull.Value || row[column] == null)
            {
                return DateTime.Now;
            }

            DateTime parsed;
            return DateTime.TryParse(Convert.ToString(row[column]), out parsed) ? parsed : DateTime.Now;
        }

        /// <summary>
        /// Collects every local item that needs uploading: rows never sent (ItemId NULL) and synced
        /// rows edited since (IsUpdated = 1). For each row, the server-side level, item type and
        /// standard keys are filled from their local keys when missing, and loosely typed columns
        /// are read through the ReadDb helpers. A row that still throws is logged and skipped so
        /// the rest are returned. A failed query gives an empty list.
        /// </summary>
        public List<Inspection_ItemsModel> GetUnSyncInspectionItems()
        {

            List<Inspection_ItemsModel> itemList = new List<Inspection_ItemsModel>();
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                };

                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable(@"SELECT mItemId ,ItemId ,LevelId,mLevelId ,ReferenceNo
                                                                                    ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                                                                    ,CanItemBeRemoved ,InspectionFrequency ,ItemTypeID,mItemTypeID
                                                                                    ,Control ,Condition ,PrimaryRetention
                                                                                    ,SecondaryRetention ,Saftey ,CreatedOn
                                                                                    ,ModifiedOn ,CreatedBy ,ModifiedBy ,StandardId,mStandardId
                                                                                    ,Status ,ItemSerialNumber ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,InspectorId,SyncId
                                                                            FROM Inspection_Items item
                                                                            Where ItemId IS NULL  OR IsUpdated =1", parameter);


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        Inspection_ItemsModel item = new Inspection_ItemsModel();

                        // ItemId is NULL for rows never sent, so it is read only when present.
                        if (dt.Rows[i]["ItemId"] != DBNull.Value)
                        {
                            item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                        }

                        item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);

                        if (dt.Rows[i]["ReferenceNo"] != DBNull.Value)
                        {
                            item.ReferenceNo = dt.Rows[i]["ReferenceNo"].ToString();
                        }


                        if (dt.Rows[i]["ReferenceCode"] != DBNull.Value)
                        {
                            item.ReferenceCode = dt.Rows[i]["ReferenceCode"].ToString();
                        }

                        if (dt.Rows[i]["DrawingRefNo"] != DBNull.Value)
                        {
                            item.DrawingRefNo = dt.Rows[i]["DrawingRefNo"].ToString();
                        }

                        if (dt.Rows[i]["Status"] != DBNull.Value)
                        {
                            item.Status = dt.Rows[i]["Status"].ToString();
                        }

                        if (dt.Rows[i]["SyncId"] != DBNull.Value)
                        {
                            item.SyncId = dt.Rows[i]["SyncId"].ToString();
                        }

                        // The standard is resolved from the local key when mStandardId is positive
                        // and the model has no StandardId yet. Otherwise the stored StandardID
                        // column is used, with 0 stored on the model as null.
                        int nmStandardId = ReadDbInt(dt.Rows[i], "mStandardId");

                        if (nmStandardId > 0 && (item.StandardId == null || item.StandardId == 0))
                        {
                            item.StandardId = CommonDAL.GetStandardIdIDByPK(nmStandardId);
                            item.mStandardId = nmStandardId;
                        }
                        else
                        {
                            if (dt.Rows[i]["StandardID"] != DBNull.Value)
                            {
                                item.StandardId = ReadDbInt(dt.Rows[i], "StandardID");

                                if (item.StandardId == 0)
                                {
                                    item.StandardId = null;
                                }
                            }
                        }

                        int nmItemTypeID = ReadDbInt(dt.Rows[i], "mItemTypeID");
                        int nItemTypeID = ReadDbInt(dt.Rows[i], "ItemTypeID");

                        // Example: a row with mItemTypeID 4 and ItemTypeID 0 gets its server id
                        // from GetItemTypeIdByPK(4). When ItemTypeID is already set, both values
                        // are copied as stored.
                        if (nmItemTypeID > 0 && nItemTypeID == 0)
                        {
                            item.ItemTypeID = CommonDAL.GetItemTypeIdByPK(nmItemTypeID);
                            item.mItemTypeID = nmItemTypeID;
                        }
                        else
                        {
                            item.ItemTypeID = nItemTypeID;
                            item.mItemTypeID = nmItemTypeID;
                        }

                        int nmLevelId = ReadDbInt(dt.Rows[i], "mLevelId");
                        int nLevelId = ReadDbInt(dt.Rows[i], "LevelId");

                        // The level follows the same rule: mLevelId 7 with LevelId 0 asks
                        // GetLevelIdByPK(7), and both keys are kept on the model either way.
                        if (nmLevelId > 0 && nLevelId == 0)
                        {
                            item.LevelId = CommonDAL.GetLevelIdByPK(nmLevelId);
                            item.mLevelId = nmLevelId;
                        }
                        else
                        {
                            item.LevelId = nLevelId;
                            item.mLevelId = nmLevelId;
                        }

                        item.Weight = ReadDbDouble(dt.Rows[i], "Weight");
                        item.Height = ReadDbDouble(dt.Rows[i], "Height");
                        item.RopeAccessRequired = ReadDbBool(dt.Rows[i], "RopeAccessRequired");
                        item.DynamicDropAccess = ReadDbBool(dt.Rows[i], "DynamicDropAccess");
                        item.CanItemBeRemoved = ReadDbBool(dt.Rows[i], "CanItemBeRemoved");

                        if (dt.Rows[i]["InspectionFrequency"] != DBNull.Value)
                        {
                            // Convert.ToDateTime parses the stored value with the current culture.
                            // A value it cannot read throws, and the per-row catch skips this row.
                            item.InspectionFrequency = Convert.ToDateTime(dt.Rows[i]["InspectionFrequency"]);
                        }

                        item.Control = dt.Rows[i]["Control"].ToString();
                        item.Condition = dt.Rows[i]["Condition"].ToString();
                        item.PrimaryRetention = dt.Rows[i]["PrimaryRetention"].ToString();
                        item.SecondaryRetention = dt.Rows[i]["SecondaryRetention"].ToString();
                        item.Saftey = dt.Rows[i]["Saftey"].ToString();
                        item.ItemSerialNumber = dt.Rows[i]["ItemSerialNumber"].ToString();
                        item.Comments = dt.Rows[i]["Comments"].ToString();
                        item.ItemTag = dt.Rows[i]["ItemTag"].ToString();
                        if ((dt.Rows[i]["InspectorId"] != DBNull.Value))
                        {
                            item.InspectorId = Convert.ToInt32(dt.Rows[i]["InspectorId"]);
                            // A stored InspectorId of 0 is sent as null, the same treatment
                            // StandardId gets.
                            if (item.InspectorId == 0)
                            {
                                item.InspectorId = null;
                            }
                        }
                        item.WeightUnit = dt.Rows[i]["WeightUnit"].ToString();
                        item.HeightUnit = dt.Rows[i]["HeightUnit"].ToString();
                        item.CreatedOn = ReadDbDate(dt.Rows[i], "CreatedOn");
                        item.ModifiedOn = ReadDbDate(dt.Rows[i], "ModifiedOn");
                        item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                        item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                        itemList.Add(item);
                    }
                    catch (Exception ex)
                    {
                        CommonMethods.LogError(ex.ToString(), "Inspection_Items.GetUnSyncInspectionItems.Row");
                    }
                }


            }
            catch (Exception ex1)
            {
                CommonMethods.LogError(ex1.ToString(), "Inspection_Items.GetUnSyncInspectionItems");

            }

            return itemList;

        }


        /// <summary>
        /// Applies the same upload mapping to a single item. It reads the row with the given
        /// mItemId only when that item is unsynced or edited, so a fully synced item gives an empty
        /// list. Unlike the list version, an InspectorId of 0 is kept as 0 rather than turned into
        /// null. Row failures and query failures are logged under the same label.
        /// </summary>
        public List<Inspection_ItemsModel> GetUnSyncInspectionItems(int itemid)
        {

            List<Inspection_ItemsModel> itemList = new List<Inspection_ItemsModel>();
            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                    new SQLiteParameter("@itemid", itemid),
                };

                DataTable dt = new DataTable();
                dt = DALSQLite.GetDataTable(@"SELECT mItemId ,ItemId ,LevelId,mLevelId ,ReferenceNo
                                                                                    ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                                                                    ,CanItemBeRemoved ,InspectionFrequency ,ItemTypeID,mItemTypeID
                                                                                    ,Control ,Condition ,PrimaryRetention
                                                                                    ,SecondaryRetention ,Saftey ,CreatedOn
                                                                                    ,ModifiedOn ,CreatedBy ,ModifiedBy ,StandardId,mStandardId
                                                                                    ,Status ,ItemSerialNumber ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,InspectorId,SyncId
                                                                            FROM Inspection_Items item where mitemid = @itemid
                                                                            AND (ItemId is NULL OR IsUpdated =1)", parameter);



                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        Inspection_ItemsModel item = new Inspection_ItemsModel();

                        if (dt.Rows[i]["ItemId"] != DBNull.Value)
                        {
                            item.ItemId = Convert.ToInt32(dt.Rows[i]["ItemId"]);
                        }

                        if (dt.Rows[i]["InspectorId"] != DBNull.Value)
                        {
                            item.InspectorId = Convert.ToInt32(dt.Rows[i]["InspectorId"]);
                        }

                        item.mItemId = Convert.ToInt32(dt.Rows[i]["mItemId"]);

                        if (dt.Rows[i]["ReferenceNo"] != DBNull.Value)
                        {
                            item.ReferenceNo = dt.Rows[i]["ReferenceNo"].ToString();
                        }

                        if (dt.Rows[i]["DrawingRefNo"] != DBNull.Value)
                        {
                            item.DrawingRefNo = dt.Rows[i]["DrawingRefNo"].ToString();
                        }

                        if (dt.Rows[i]["ReferenceCode"] != DBNull.Value)
                        {
                            item.ReferenceCode = dt.Rows[i]["ReferenceCode"].ToString();
                        }

                        if (dt.Rows[i]["Status"] != DBNull.Value)
                        {
                            item.Status = dt.Rows[i]["Status"].ToString();
                        }

                        if (dt.Rows[i]["SyncId"] != DBNull.Value)
                        {
                            item.SyncId = dt.Rows[i]["SyncId"].ToString();
                        }

                        int nmStandardId = ReadDbInt(dt.Rows[i], "mStandardId");

                        if (nmStandardId > 0 && (item.StandardId == null || item.StandardId == 0))
                        {
                            item.StandardId = CommonDAL.GetStandardIdIDByPK(nmStandardId);
                            item.mStandardId = nmStandardId;
                        }
                        else
                        {
                            if (dt.Rows[i]["StandardID"] != DBNull.Value)
                            {
                                item.StandardId = ReadDbInt(dt.Rows[i], "StandardID");

                                if (item.StandardId == 0)
                                {
                                    item.StandardId = null;
                                }
                            }
                        }

                        int nmItemTypeID = ReadDbInt(dt.Rows[i], "mItemTypeID");
                        int nItemTypeID = ReadDbInt(dt.Rows[i], "ItemTypeID");

                        if (nmItemTypeID > 0 && nItemTypeID == 0)
                        {
                            item.ItemTypeID = CommonDAL.GetItemTypeIdByPK(nmItemTypeID);
                            item.mItemTypeID = nmItemTypeID;
                        }
                        else
                        {
                            item.ItemTypeID = nItemTypeID;
                            item.mItemTypeID = nmItemTypeID;
                        }

                        int nmLevelId = ReadDbInt(dt.Rows[i], "mLevelId");
                        int nLevelId = ReadDbInt(dt.Rows[i], "LevelId");

                        if (nmLevelId > 0 && nLevelId == 0)
                        {
                            item.LevelId = CommonDAL.GetLevelIdByPK(nmLevelId);
                            item.mLevelId = nmLevelId;
                        }
                        else
                        {
                            item.LevelId = nLevelId;
                            item.mLevelId = nmLevelId;
                        }

                        item.Weight = ReadDbDouble(dt.Rows[i], "Weight");
                        item.Height = ReadDbDouble(dt.Rows[i], "Height");
                        item.RopeAccessRequired = ReadDbBool(dt.Rows[i], "RopeAccessRequired");
                        item.DynamicDropAccess = ReadDbBool(dt.Rows[i], "DynamicDropAccess");
                        item.CanItemBeRemoved = ReadDbBool(dt.Rows[i], "CanItemBeRemoved");

                        if (dt.Rows[i]["InspectionFrequency"] != DBNull.Value)
                        {
                            item.InspectionFrequency = Convert.ToDateTime(dt.Rows[i]["InspectionFrequency"]);
                        }
                        item.Comments = dt.Rows[i]["Comments"].ToString();
                        item.ItemTag = dt.Rows[i]["ItemTag"].ToString();
                        item.Control = dt.Rows[i]["Control"].ToString();
                        item.Condition = dt.Rows[i]["Condition"].ToString();
                        item.PrimaryRetention = dt.Rows[i]["PrimaryRetention"].ToString();
                        item.SecondaryRetention = dt.Rows[i]["SecondaryRetention"].ToString();
                        item.Saftey = dt.Rows[i]["Saftey"].ToString();
                        item.ItemSerialNumber = dt.Rows[i]["ItemSerialNumber"].ToString();
                        item.WeightUnit = dt.Rows[i]["WeightUnit"].ToString();
                        item.HeightUnit = dt.Rows[i]["HeightUnit"].ToString();
                        item.CreatedOn = ReadDbDate(dt.Rows[i], "CreatedOn");
                        item.ModifiedOn = ReadDbDate(dt.Rows[i], "ModifiedOn");
                        item.CreatedBy = dt.Rows[i]["CreatedBy"].ToString();
                        item.ModifiedBy = dt.Rows[i]["ModifiedBy"].ToString();

                        itemList.Add(item);
                    }
                    catch (Exception ex)
                    {
                        CommonMethods.LogError(ex.ToString(), "Inspection_Items.GetUnSyncInspectionItems.Item");
                    }
                }


            }
            catch (Exception ex1)
            {
                CommonMethods.LogError(ex1.ToString(), "Inspection_Items.GetUnSyncInspectionItems.Item");

            }

            return itemList;

        }


        /// <summary>
        /// Reports whether another item already uses the given reference number, ignoring spaces
        /// and case: "AB 12" and "ab12" match. A positive mItemId excludes that row, so an item
        /// being edited does not clash with itself. Soft-deleted rows are still compared. SQLite's
        /// lower() folds ASCII letters only. Errors give false.
        /// </summary>
        public bool IsduplicateItemInspectionsSqlite(int mItemId, string serailnumber)
        {
            bool duplicate = false;
            string sql = null;
            try
            {
                var parameters = new List<SQLiteParameter>
                {
                    new SQLiteParameter("@RefNo", serailnumber),
                };

                // For a new item every row is a candidate. The edit query selects ItemSerialNumber
                // instead, but only the number of rows returned matters.
                if (mItemId <= 0)
                {
                    sql = @"SELECT ReferenceNo
                                      FROM [Inspection_Items]
                                    WHERE LOWER(REPLACE([ReferenceNo],' ','')) = LOWER(REPLACE(@RefNo,' ',''))";
                }
                else
                {
                    sql = @"SELECT ItemSerialNumber
                                       FROM [Inspection_Items]
                                    WHERE  LOWER(REPLACE([ReferenceNo],' ','')) = LOWER(REPLACE(@RefNo,' ',''))  And mItemId <> @mItemId";
                    parameters.Add(new SQLiteParameter("@mItemId", mItemId));
                }

                DataTable dt = new DataTable();

                if (DALSQLite.GetDataTable(sql, parameters.ToArray()).Rows.Count > 0)
                {
                    duplicate = true;
                }
            }
            catch (Exception ex)
            {
                duplicate = false;
            }
            return duplicate;
        }

        /// <summary>
        /// Only Sync assigns this property, once for each failure it handles. Nothing resets it, so
        /// it holds the most recent failure this instance has seen, or Unknown if there has been
        /// none.
        /// </summary>
        public ConnectionIssueType LastConnectionError { get; private set; } = ConnectionIssueType.Unknown;

        /// <summary>
        /// Sends items one at a time to a SQL Server procedure as a table-valued parameter. The
        /// first row each call returns becomes a SyncResult whose SyncId is the local mItemId. A
        /// call that returns no rows still adds an empty SyncResult for that item. The try wraps
        /// the whole loop, so the first exception stops the remaining items and appends a single
        /// INSPECTION_ITEMS error entry.
        /// </summary>
        public List<SyncResult> SaveInspectionItemsForMobile(List<Inspection_ItemsModel> inspectionitemList)
        {
            List<SyncResult> syncResults = new List<SyncResult>();

            using (SqlConnection con = Connections.GetConnection())
            {
                try
                {
                    string str = "[dbo].[usp_InsertInspection_Items_ForMobile]";
                    foreach (Inspection_ItemsModel item in inspectionitemList)
                    {
                        SyncResult syncResult = new SyncResult();
                        DataTable dt = new DataTable();
                        item.ItemId = item.ItemId == null ? 0 : item.ItemId;
                        item.OwnerId = default(Guid);

                        using (SqlDataAdapter dataadapter = new SqlDataAdapter(str, con))

                        {
                            dataadapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                            dataadapter.SelectCommand.CommandTimeout = 0;
                            // AddWithValue with a DataTable makes this a structured, table-valued
                            // parameter. The table's columns are matched to the procedure's table
                            // type by position.
                            dataadapter.SelectCommand.Parameters.AddWithValue("@SyncDataTable", GetDataTableFromInspectionItemList(item));
                            dataadapter.Fill(dt);
                            // Only the first returned row is read. ErrorOccured is cast straight
                            // to bool, so it has to arrive as a bit value.
                            if (dt.Rows.Count > 0)
                            {

                                syncResult.EntityId = dt.Rows[0]["EntityId"].ToString();
                                syncResult.EntityName = dt.Rows[0]["EntityName"].ToString();
                                syncResult.SyncId = item.mItemId.ToString();
                                syncResult.ErrorMessage = dt.Rows[0]["ErrorMessage"].ToString();
                                syncResult.ErrorOccured = (bool)dt.Rows[0]["ErrorOccured"];

                            }

                            string str11 = JsonConvert.SerializeObject(item);



                        }



                        syncResults.Add(syncResult);



                    }



                }
                catch (Exception ex)
                {



                    SyncResult syncResult = new SyncResult()
                    {
                        EntityName = "INSPECTION_ITEMS",
                        ErrorOccured = true,
                        ErrorMessage = ex.Message
                    };
                    syncResults.Add(syncResult);



                }
                finally
                {



                }

            }



            return syncResults;

        }

        /// <summary>
        /// Writes server keys back after an upload, in one transaction. For each result without an
        /// error, the item row whose mItemId equals SyncId gets the server ItemId; its level, item
        /// type and standard ids from LocalFKId1, LocalFKId and LocalFKId2; and IsUpdated cleared,
        /// which removes it from GetUnSyncInspectionItems. Its pictures, results and corrective
        /// actions get the same ItemId. Returns the last statement's count, or -1 after a rollback
        /// on failure.
        /// </summary>
        public int UpdateInpsectionItemSyncResultSqlite(List<SyncResult> sycnResultlist)
        {
            int result = 0;

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        using (var transaction = con.BeginTransaction())
                        {
                            foreach (SyncResult item in sycnResultlist)
                            {
                                if (!item.ErrorOccured)
                                {
                                    var parameters = new List<SQLiteParameter>();
                                    // EntityId, SyncId and the three LocalFKId values go through
                                    // Convert.ToInt32. A result carrying non-numeric text throws
                                    // and rolls back every update in the batch.
                                    parameters.Add(new SQLiteParameter("@ItemId", Convert.ToInt32(item.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(item.SyncId)));
                                    parameters.Add(new SQLiteParameter("@ItemTypeID", Convert.ToInt32(item.LocalFKId)));
                                    parameters.Add(new SQLiteParameter("@LevelId", Convert.ToInt32(item.LocalFKId1)));
                                    parameters.Add(new SQLiteParameter("@StandardId", Convert.ToInt32(item.LocalFKId2)));
                                    var param = parameters.ToArray();

                                    // The item is found by mItemId = @SyncId because SyncId
                                    // carries the local key, set either by
                                    // UpdateInpsectionItemSyncID or by the fallback in
                                    // ConvertToRequest.
                                    cmd.CommandText = "Update\r\n" +
                                                      "    Inspection_Items\r\n" +
                                                      "       Set\r\n" +
                                                      "    ItemId = @ItemId,IsUpdated = NULL\r\n" +
                                                      "    ,LevelId    = @LevelId\r\n" +
                                                      "    ,ItemTypeID = @ItemTypeID\r\n" +
                                                      "    ,StandardId = @StandardId\r\n" +
                                                      "    ,SyncId = @SyncId\r\n" +
                                                      "    where mItemId = @SyncId;\r\n" +
                                                      "\r\n" +
                                                      "    Update\r\n" +
                                                      "      Inspection_Item_Pictures\r\n" +
                                                      "        Set\r\n" +
                                                      "    ItemId = @ItemId\r\n" +
                                                      "    where mItemId = @SyncId;\r\n" +
                                                      "\r\n" +
                                                      "    Update\r\n" +
                                                      "     Inspection_Results\r\n" +
                                                      "        Set\r\n" +
                                                      "    ItemID = @ItemId\r\n" +
                                                      "    where mItemID = @SyncId;\r\n" +
                                                      "\r\n" +
                                                      "    Update\r\n" +
                                                      "      Corrective_Actions\r\n" +
                                                      "        Set\r\n" +
                                                      "    ItemID = @ItemId\r\n" +
                                                      "    where mItemID = @SyncId";

                                    if (param == null || param.Length == 0)
                                    {
                                        result = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        result = cmd.ExecuteNonQuery();
                                    }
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

            }

            return result;
        }

        /// <summary>
        /// Single-result variant. It writes the server ItemId the same way, but puts the three
        /// LocalFKId values into the local-key columns mLevelId, mItemTypeID and mStandardId,
        /// whereas the list overload writes them into the server-key columns. Nothing is written
        /// when ErrorOccured is set, though the empty transaction is still committed.
        /// </summary>
        public int UpdateInpsectionItemSyncResultSqlite(SyncResult sycnResult)
        {
            int result = 0;

            using (SQLiteConnection con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        using (var transaction = con.BeginTransaction())
                        {
                            if (!sycnResult.ErrorOccured)
                            {
                                var parameters = new List<SQLiteParameter>();
                                parameters.Add(new SQLiteParameter("@ItemId", Convert.ToInt32(sycnResult.EntityId)));
                                parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(sycnResult.SyncId)));
                                parameters.Add(new SQLiteParameter("@mItemTypeID", Convert.ToInt32(sycnResult.LocalFKId)));
                                parameters.Add(new SQLiteParameter("@mLevelId", Convert.ToInt32(sycnResult.LocalFKId1)));
                                parameters.Add(new SQLiteParameter("@mStandardId", Convert.ToInt32(sycnResult.LocalFKId2)));
                                var param = parameters.ToArray();

                                cmd.CommandText = "Update\r\n" +
                                                  "    Inspection_Items\r\n" +
                                                  "        Set\r\n" +
                                                  "    ItemId = @ItemId\r\n" +
                                                  "    ,mLevelId    = @mLevelId\r\n" +
                                                  "    ,mItemTypeID = @mItemTypeID\r\n" +
                                                  "    ,mStandardId = @mStandardId\r\n" +
                                                  "    ,IsUpdated = NULL\r\n" +
                                                  "    where mItemId = @SyncId;\r\n" +
                                                  "\r\n" +
                                                  "    Update\r\n" +
                                                  "        Inspection_Item_Pictures\r\n" +
                                                  "        Set\r\n" +
                                                  "    ItemId = @ItemId\r\n" +
                                                  "    where mItemId = @SyncId;\r\n" +
                                                  "\r\n" +
                                                  "    Update\r\n" +
                                                  "        Inspection_Results\r\n" +
                                                  "        Set\r\n" +
                                                  "    ItemID = @ItemId\r\n" +
                                                  "    where mItemID = @SyncId;\r\n" +
                                                  "\r\n" +
                                                  "    Update\r\n" +
                                                  "        Corrective_Actions\r\n" +
                                                  "        Set\r\n" +
                                                  "    ItemID = @ItemId\r\n" +
                                                  "    where mItemID = @SyncId";

                                if (param == null || param.Length == 0)
                                {
                                    result = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    result = cmd.ExecuteNonQuery();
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

            }

            return result;
        }

        /// <summary>
        /// Copies each item into an InspectionItemRequestModel by matching property names through
        /// reflection. A property with no same-named target is dropped. CreatedBy and ModifiedBy
        /// are wrapped in a UserInfo whose Id is the stored text, so a null value in either throws.
        /// A same-named target of a different type makes SetValue throw as well.
        /// </summary>
        private List<InspectionItemRequestModel> ConvertToRequest(List<Inspection_ItemsModel> list)
        {
            List<InspectionItemRequestModel> requestList = new List<InspectionItemRequestModel>();

            foreach (Inspection_ItemsModel item in list)
            {
                InspectionItemRequestModel request = new InspectionItemRequestModel();
                Type itemType = item.GetType();

                foreach (PropertyInfo property in itemType.GetProperties())
                {
                    if (property.Name == "CreatedBy" || property.Name == "ModifiedBy")
                    {
                        UserInfo user = new UserInfo();
                        user.Id = property.GetValue(item, null).ToString();

                        foreach (PropertyInfo requestProperty in request.GetType().GetProperties())
                        {
                            if (requestProperty.Name == property.Name)
                            {
                                requestProperty.SetValue(request, user);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (PropertyInfo requestProperty in request.GetType().GetProperties())
                        {
                            if (requestProperty.Name == property.Name)
                            {
                                requestProperty.SetValue(request, property.GetValue(item));
                                break;
                            }
                        }
                    }
                }

                // When SyncId is missing, the local key is sent instead, because
                // UpdateInpsectionItemSyncResultSqlite finds the local row by mItemId = SyncId.
                if (item.SyncId == null && item.mItemId > 0)
                    request.SyncId = item.mItemId.ToString();

                requestList.Add(request);
            }

            return requestList;
        }

        /// <summary>
        /// Turns an issue type into the message shown in the error details. Unknown and any other
        /// value fall through to the generic text.
        /// </summary>
        private string GetMessageDetail(ConnectionIssueType issueType)
        {
            switch (issueType)
            {
                case ConnectionIssueType.NoInternet:
                    return "No internet connection is available.";
                case ConnectionIssueType.PoorConnection:
                    return "The network connection is unstable or slow.";
                case ConnectionIssueType.Timeout:
                    return "The operation timed out while communicating with the server.";
                case ConnectionIssueType.ServerSyncError:
                    return "The server returned an error while processing the synchronization request.";
                default:
                    return "An unknown connection error occurred.";
            }
        }

        /// <summary>
        /// Returns null when the condition is acceptable and otherwise the reason it is not. The
        /// value is trimmed, checked for length, then compared case-insensitively with the four
        /// allowed words. Example: " pass " is accepted, "" gets the required message, a
        /// 60-character string gets the length message, and "Good" is rejected as not allowed.
        /// </summary>
        private static string ConditionSyncError(string condition)
        {
            if (string.IsNullOrWhiteSpace(condition))
                return "Condition is required. Use Pass, Fail, Need Attention, or Acceptable.";

            var value = condition.Trim();
            if (value.Length > 50)
                return "Condition \"" + value + "\" is longer than 50 characters.";

            if (string.Equals(value, "Pass", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Fail", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Need Attention", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "Acceptable", StringComparison.OrdinalIgnoreCase))
                return null;

            return "Condition \"" + value + "\" is not allowed. Use Pass, Fail, Need Attention, or Acceptable.";
        }

        /// <summary>
        /// Uploads items to the server and reports counts and errors. Items with a bad Condition
        /// are failed up front. The rest go in batches of five: each batch has missing standards
        /// created, is converted to request models, is posted as InspectionItemsList, and is
        /// answered per item. Successful results get their server-side foreign keys filled before
        /// UpdateInpsectionItemSyncResultSqlite writes them back. A transport or other failure
        /// counts the whole batch as failed and stops, leaving later batches unsent and uncounted.
        /// </summary>
        public IxsaVo.Model.ImageSyncSessionResultModel Sync(List<Inspection_ItemsModel> list)
        {
            int r = 0;
            const int batchSize = 5;
            var result = new IxsaVo.Model.ImageSyncSessionResultModel();
            result.TotalItems = list.Count;
            try
            {
                List<Inspection_ItemsModel> validList = new List<Inspection_ItemsModel>();
                foreach (var item in list)
                {
                    // A null item is treated as having no condition, so it is failed here rather
                    // than reaching the batch code.
                    var conditionError = ConditionSyncError(item == null ? null : item.Condition);
                    if (conditionError != null)
                    {
                        result.FailedCount++;
                        // Each rejected item adds one entry to Errors and one to ErrorDetails, so
                        // in this phase both lists grow in step with FailedCount.
                        result.Errors.Add(ConnectionIssueType.ServerSyncError);
                        result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo
                        {
                            ErrorType = ConnectionIssueType.ServerSyncError,
                            ErrorMessage = "RefrenceNo : " + (item == null ? "" : item.ReferenceNo) + " - : " + conditionError
                        });
                        continue;
                    }
                    validList.Add(item);
                }
                // Batches come from integer division of each index by batchSize. Twelve valid
                // items give indexes 0 to 4, 5 to 9 and 10 to 11, that is, batches of 5, 5 and 2.
                var batches = validList
                    .Select((item, index) => new { item, index })
                    .GroupBy(x => x.index / batchSize)
                    .Select(g => g.Select(x => x.item).ToList())
                    .ToList();
                foreach (var itemSublist in batches)
                {
                    try
                    {
                        if (itemSublist != null && itemSublist.Count > 0)
                        {
                            foreach (var _ispM in itemSublist)
                            {
                                // A standard is created only when either the server or the local
                                // standard id is missing. SaveStandard returns null when there is
                                // no local standard id, and the item then keeps its current
                                // values.
                                if (_ispM.StandardId == null || _ispM.StandardId == 0 || _ispM.mStandardId == null || _ispM.mStandardId == 0)
                                {
                                    var _standardModel = SaveStandard(_ispM);
                                    if (_standardModel != null)
                                    {
                                        _ispM.StandardId = _standardModel.StandardID;
                                        _ispM.mStandardId = _standardModel.mStandardID;
                                    }
                                }
                            }
                        }

                        // Conversion runs after the standard fix-up, so the request carries the
                        // updated standard ids.
                        var requestList = ConvertToRequest(itemSublist);
                        var dic = new Dictionary<string, object>();
                        dic.Add("InspectionItemsList", requestList);
                        // The list is wrapped in an object under the key InspectionItemsList, so
                        // the posted body is a JSON object rather than a bare array.
                        var strJson = JsonConvert.SerializeObject(dic);
                        var itemResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_ITEMS, Method.POST, strJson, null);
                        // Each result is matched back to its item by comparing SyncId strings, so
                        // the model's SyncId has to equal the value the server returns. A success
                        // that matches no item is counted, but its foreign keys stay unset.
                        foreach (var item in itemResult)
                        {
                            if (item.ErrorOccured)
                            {
                                // Failed results are saved through SyncResult.Save. The reference
                                // number is looked up only to make the error message readable.
                                item.Save();
                                string strRefNostr = "";
                                if (itemSublist != null && itemSublist.Count > 0)
                                {
                                    strRefNostr = itemSublist.FirstOrDefault(x => x.SyncId == item.SyncId)?.ReferenceNo;
                                }
                                result.FailedCount++;
                                LastConnectionError = ConnectionIssueType.ServerSyncError;
                                result.Errors.Add(ConnectionIssueType.ServerSyncError);
                                result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo()
                                {
                                    ErrorType = ConnectionIssueType.ServerSyncError,
                                    ErrorMessage = "RefrenceNo : " + strRefNostr + " - : " + GetMessageDetail(ConnectionIssueType.ServerSyncError)
                                });
                                CommonMethods.LogError(ConnectionIssueType.ServerSyncError.ToString() + " - " + item.ErrorMessage, "InspectionItems.Sync() - ServerSyncError");
                                
                            }
                            else
                            {
                                result.SuccessCount++;
                                var _inspectionItem = itemSublist.FirstOrDefault(x => x.SyncId == item.SyncId);
                                if (_inspectionItem != null)
                                {
                                    // Each foreign key prefers the server id already on the model
                                    // and otherwise looks it up from the local key. Example: an
                                    // item with ItemTypeID 0 and mItemTypeID 4 gets
                                    // GetItemTypeIdByPK(4).
                                    item.LocalFKId = _inspectionItem.ItemTypeID > 0 ? _inspectionItem.ItemTypeID : CommonDAL.GetItemTypeIdByPK(_inspectionItem.mItemTypeID);
                                    item.LocalFKId1 = _inspectionItem.LevelId > 0 ? _inspectionItem.LevelId : CommonDAL.GetLevelIdByPK(_inspectionItem.mLevelId);
                                    item.LocalFKId2 = _inspectionItem.StandardId > 0 ? _inspectionItem.StandardId.GetValueOrDefault() : CommonDAL.GetStandardIdIDByPK(_inspectionItem.mStandardId.GetValueOrDefault());
                                }
                            }
                        }
                        // Write-back happens per batch, so earlier batches stay recorded locally
                        // even if a later batch fails.
                        UpdateInpsectionItemSyncResultSqlite(itemResult);
                    }
                    catch (WebException webEx)
                    {
                        string exceptionMessage = webEx.Message;
                        ConnectionIssueType issueType;
                        // The WebException status picks the category: a timeout maps to Timeout,
                        // name or connect failures to NoInternet, and broken sends, receives or
                        // closed connections to PoorConnection. Every other status is Unknown.
                        switch (webEx.Status)
                        {
                            case WebExceptionStatus.Timeout:
                                issueType = ConnectionIssueType.Timeout;
                                break;
                            case WebExceptionStatus.NameResolutionFailure:
                            case WebExceptionStatus.ConnectFailure:
                                issueType = ConnectionIssueType.NoInternet;
                                break;
                            case WebExceptionStatus.ReceiveFailure:
                            case WebExceptionStatus.SendFailure:
                            case WebExceptionStatus.ConnectionClosed:
                                issueType = ConnectionIssueType.PoorConnection;
                                break;
                            default:
                                issueType = ConnectionIssueType.Unknown;
                                break;
                        }
                        string strMessage = issueType.ToString() + " - " + exceptionMessage;
                        LastConnectionError = issueType;
                        result.Errors.Add(issueType);
                        result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo() { 
                            ErrorType = issueType, 
                            ErrorMessage = GetMessageDetail(issueType)
                        });
                        result.FailedCount += itemSublist.Count;
                        CommonMethods.LogError(strMessage, "InspectionItems.Sync() - WebException");
                        // Leaving the loop here means items in later batches are neither sent nor
                        // added to FailedCount.
                        break;
                    }
                    catch (SocketException ex)
                    {
                        // A socket failure is treated as a poor connection. Like the other
                        // handlers, it fails the whole batch and stops the run.
                        LastConnectionError = ConnectionIssueType.PoorConnection;
                        result.Errors.Add(ConnectionIssueType.PoorConnection);
                        result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo()
                        {
                            ErrorType = ConnectionIssueType.PoorConnection,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.PoorConnection)
                        });
                        result.FailedCount += itemSublist.Count;
                        CommonMethods.LogError(ConnectionIssueType.PoorConnection.ToString() + " - " + ex.Message, "InspectionItems.Sync() - SocketException");
                        break;
                    }
                    catch (TaskCanceledException ex)
                    {
                        LastConnectionError = ConnectionIssueType.Timeout;
                        result.Errors.Add(ConnectionIssueType.Timeout);
                        result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo()
                        {
                            ErrorType = ConnectionIssueType.ServerSyncError,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.ServerSyncError)
                        });
                        result.FailedCount += itemSublist.Count;
                        CommonMethods.LogError(ConnectionIssueType.Timeout.ToString() + " - " + ex.Message, "InspectionItems.Sync() - TaskCanceled/Timeout");
                        break;
                    }
                    catch (Exception ex)
                    {
                        LastConnectionError = ConnectionIssueType.Unknown;
                        result.Errors.Add(ConnectionIssueType.Unknown);
                        result.ErrorDetails.Add(new IxsaVo.Model.SyncErrorInfo()
                        {
                            ErrorType = ConnectionIssueType.Unknown,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.ServerSyncError)
                        });
                        result.FailedCount += itemSublist.Count;
                        CommonMethods.LogError(ConnectionIssueType.Unknown.ToString() + " - " + ex.Message, "InspectionItems.Sync() - batch");
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures outside the per-batch handlers are only logged. The returned result
                // holds whatever counts were reached by then.
                string strMessage = ex.Message;
                CommonMethods.LogError(strMessage, "InspectionItems.Sync()");
                r = -1;
            }
            return result;

        }

        /// <summary>
        /// Makes sure an item's standard exists locally, and on the server when online, and returns
        /// the stored StandardModel. It returns null when the item has no positive mStandardId or
        /// on any exception. The standard type is looked up by a fixed name, and the name and
        /// SyncId come from the local standard. The model is saved through
        /// InsertUpdateStandardSqlite, synced if the save succeeds and a connection is found, then
        /// reloaded by name and local id.
        /// </summary>
        private IxsaVo.Model.StandardModel SaveStandard(Inspection_ItemsModel _ispM)
        {
            StandardTypeModel standardTypeModel = new StandardType().Get("Drops Reliable Securing");
            string standardName = "";
            string syncID = "";
            Standard standard = new Standard();
            // A null mStandardId compares as false, so both null and non-positive ids take the
            // null path.
            if (_ispM.mStandardId > 0)
            {
                var _standard = standard.GetStandardModelbymStandardId(_ispM.mStandardId.Value);
                // If the local standard is not found, the name and SyncId stay empty, and the
                // model is still built and saved with them.
                if (_standard != null)
                {
                    standardName = _standard.Name;
                    syncID = _standard.SyncId;
                }

            }
            else
            {
                return null;
            }

            IxsaVo.Model.StandardModel standardModel = new IxsaVo.Model.StandardModel
            {
                ItemtypeID = _ispM.ItemTypeID,
                mItemtypeID = _ispM.mItemTypeID,
                Name = standardName,
                Standardtypeid = standardTypeModel.StandardID,
                StandardTypeName = standardTypeModel.StandardName,
                mStandardID = _ispM.mStandardId.GetValueOrDefault(),
                SyncId = syncID,
            };
            try
            {
                int result = new IxsaVo.DAL.Standard().InsertUpdateStandardSqlite(standardModel);

                // The server sync runs only when the local save reports a positive result and the
                // connection check passes; otherwise only the local save happens.
                if (result > 0 && InternetConnection.CheckForInternetConnection())
                {
                    List<RequestModel.StandardRequestModel> standardList = new List<RequestModel.StandardRequestModel>();
                    standardList.Add(new RequestModel.StandardRequestModel
                    {
                        StandardID = standardModel.StandardID,
                        Standardtypeid = standardModel.Standardtypeid,
                        StandardTypeName = standardModel.StandardTypeName,
                        Name = standardName,
                        ItemtypeID = standardModel.ItemtypeID,
                        ItemTypeName = standardModel.ItemTypeName,
                        CreatedOn = standardModel.CreatedOn,
                        ModifiedOn = standardModel.ModifiedOn,
                        SyncId = Convert.ToInt32(standardModel.SyncId),
                        CreatedBy = new UserInfo { Id = standardModel.CreatedById },
                        ModifiedBy = new UserInfo { Id = standardModel.ModifiedById },
                        CreatedById = standardModel.CreatedById,
                        ModifiedById = standardModel.ModifiedById
                    });

                    new IxsaVo.DAL.Standard().Sync(standardList);
                }

                // The reload returns the record as stored, not the model built above, so the
                // caller sees the saved values.
                standardModel = new IxsaVo.DAL.Standard().GetStandardModel(standardName, standardModel.mStandardID);
                return standardModel;

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the server to delete the given item ids and saves each failed result through
        /// SyncResult.Save. The items deleted without error are then removed locally through
        /// DeleteInspectionItemsAfterSyncSqlite. Returns the number of results the server sent
        /// back, not the number deleted. Any failure is logged and returns 0, and since every
        /// throwing step comes before the local delete, nothing is removed locally.
        /// </summary>
        public int DeleteSync(List<Entity> ids)
        {
            try
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("Ids", ids);
                var strJson = JsonConvert.SerializeObject(dic);
                var result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ITEMS, Method.POST, strJson, null);
                foreach (var item in result)
                {
                    if (item.ErrorOccured)
                        item.Save();
                }

                // Results with errors are skipped by the local delete, so those items keep
                // IsDeleted = 1 and are sent again by the next DeleteSync.
                DeleteInspectionItemsAfterSyncSqlite(result);
                return result.Count;

            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                CommonMethods.LogError(strMessage, "InspectionItems.DeleteSync()");
                return 0;
            }
        }

        /// <summary>
        /// Returns one model per item on the given local level, with only LevelId filled, so the
        /// list tells how many items sit on that level. Errors are logged, and the list is returned
        /// as far as it was built.
        /// </summary>
        public List<Inspection_ItemsModel> GetItemInspectionsByLevelId(int mlevelId)
        {
            List<Inspection_ItemsModel> itemList = new List<Inspection_ItemsModel>();

            try
            {
                SQLiteParameter[] parameter = new SQLiteParameter[]
                {
                     new SQLiteParameter("@mlevelId", mlevelId)
                };

                DataTable dt = DALSQLite.GetDataTable(@"SELECT * FROM Inspection_Items WHERE mLevelId = @mlevelId", parameter);

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // LevelId is the server-side column. Convert.ToInt32 throws on NULL, so an
                        // item with no LevelId ends the loop at that row.
                        Inspection_ItemsModel item = new Inspection_ItemsModel()
                        {
                            LevelId = Convert.ToInt32(dr["LevelId"]),
                        };
                        itemList.Add(item);
                    }
                }

            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                CommonMethods.LogError(strMessage, "ItemInspections.GetItemInspectionsByLevelId()");
            }

            return itemList;
        }
    }
}
