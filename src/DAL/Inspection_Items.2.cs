/*
 * Reads and writes inspection items in the local SQLite store, and moves them to and from the
 * server. Each local row has its own key, mItemId, and once uploaded it also holds the server's
 * ItemId. AddUpdateInspectionItemsSqlite creates or edits rows and flags edits with IsUpdated.
 * GetUnSyncInspectionItems selects rows with no ItemId or with IsUpdated set, Sync posts such
 * lists in batches, and UpdateInpsectionItemSyncResultSqlite writes the returned server ids back
 * onto the item and its pictures, results and corrective actions. Deletion of synced items goes in
 * steps: rows are flagged IsDeleted, their server ids go out through DeleteSync, and rows the
 * server accepts are then removed locally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RestSharp;
using Newtonsoft.Json;
using IxsaVo.Model;
using IxsaVo.Common;
using IxsaVo.RequestModel;
using System.Reflection;
using System.Net;
namespace IxsaVo.DAL
{
    /// <summary>
    /// LastConnectionError, which Sync sets, is the only state the class keeps. Each other method
    /// opens its own connection through Connections, goes through DALSQLite, or uses a connection
    /// the caller passes in.
    /// </summary>
    public class Inspection_Items
    {
        /// <summary>
        /// Predicts the next local id without inserting anything: the highest mItemId, plus the
        /// number of rows that have no server ItemId (0 or NULL), plus one. With a highest mItemId
        /// of 10 and 3 such rows it returns 14. Any failure is logged and gives 0.
        /// </summary>
        private int GetNewID()
        {
            try
            {
                //get max id from sqlite db
                int maxId = Convert.ToInt32(DALSQLite.GetSaclar("select IFNULL(MAX(mItemId), 0) AS MaxId from Inspection_Items", null));

                //check if there are any pending rows in sqlite db
                int pendingRowsCount = Convert.ToInt32(DALSQLite.GetSaclar("select count(*) from Inspection_Items where ItemId = 0 OR ItemId IS NULL", null));

                //sum both for new local id
                return maxId + pendingRowsCount + 1;

            }
            catch (Exception ex)
            {

                CommonMethods.LogError(ex.Message, "InspectionAreas.BulkInsert()", false);
                return 0;

            }
        }
        /// <summary>
        /// Copies a row's own mItemId into its SyncId column, which gives a newly saved item the
        /// SyncId that later uploads carry. Returns the number of rows changed: 1 when the row
        /// exists, 0 when no row has that mItemId, and -1 when anything throws.
        /// </summary>
        public int UpdateInpsectionItemSyncID(int mItemId)
        {
            int isSuccess = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {

                            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                            parameters.Add(new SQLiteParameter("@mItemId", mItemId));
                            SQLiteParameter[] param = parameters.ToArray();
                            cmd.CommandText = @"Update
                                                            Inspection_Items
                                                                Set
                                                            SyncId = @mItemId
                                                           
                                                            where mItemId = @mItemId;";
                            if (param == null || param.Length == 0)
                            {
                                isSuccess = cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                cmd.Parameters.AddRange(param);
                                isSuccess = cmd.ExecuteNonQuery();
                            }
                            // The commit runs only after the update succeeds. If the update
                            // throws, the using block disposes the transaction uncommitted and the
                            // change is rolled back.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    isSuccess = -1;
                }
                finally
                {
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// Saves one item locally and returns its mItemId, or -1 on failure. An mItemId of 0 or
        /// less means a new row: the INSERT ends with last_insert_rowid(), so the new key comes
        /// back from the same GetSaclar call. A positive mItemId updates that row and sets
        /// IsUpdated = 1, which makes GetUnSyncInspectionItems pick the row up again for upload.
        /// </summary>
        public int AddUpdateInspectionItemsSqlite(Inspection_ItemsModel item)
        {
            try
            {
                string query = null;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                // The created and modified stamps are both set to the current user and time on
                // every call. The UPDATE binds only the modified pair, so an edit keeps the stored
                // CreatedOn and CreatedBy.
                item.CreatedBy = GetLoginParameter.UserId;
                item.ModifiedBy = GetLoginParameter.UserId;
                item.CreatedOn = DateTime.Now;
                item.ModifiedOn = DateTime.Now;
                //get Level Local ID
                item.LevelId = CommonDAL.GetLevelIdByPK(item.mLevelId);
                item.ItemTypeID = CommonDAL.GetItemTypeIdByPK(item.mItemTypeID);
                int isSuccess = 0;
                // StandardId is resolved only when a local standard is set. A null or zero
                // mStandardId leaves whatever StandardId the model already carries.
                if (item.mStandardId != null && item.mStandardId.Value > 0)
                {
                    item.StandardId = CommonDAL.GetStandardIdIDByPK(item.mStandardId.Value);
                }
                if (item.mItemId <= 0)
                {

                    // ItemId and IsUpdated are not in the column list, so a new row gets their
                    // column defaults rather than a server id. mItemId is also absent because the
                    // database assigns it.
                    query = @"INSERT INTO Inspection_Items
                                    (LevelId,mLevelId,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                    ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition
                                    ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber
                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo,ReferenceCode, Comments,ItemTag)

                                    VALUES(@LevelId,@mLevelId,@ReferenceNo,@Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess
                                    ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition
                                    ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId  ,@Status ,@ItemSerialNumber
                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo,@RefCode,@Comments,@ItemTag);

                                    SELECT last_insert_rowid();";

                    // The creation stamps are bound only for inserts, because the UPDATE text has
                    // no @CreatedOn or @CreatedBy.
                    parameters.Add(new SQLiteParameter("@CreatedOn", item.CreatedOn));
                    parameters.Add(new SQLiteParameter("@CreatedBy", item.CreatedBy));
                    parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                }
                else
                {

                    // IsUpdated = 1 marks the row as edited, so the upload query includes it again
                    // even though it may already have a server ItemId.
                    query = @"UPDATE
                                            [Inspection_Items]
                                            SET
                                                 [LevelId] = @LevelId
                                                ,[mLevelId] = @mLevelId
                                                ,[ReferenceNo] = @ReferenceNo
                                                ,[Weight] = @Weight
                                                ,[Height] = @Height
                                                ,[RopeAccessRequired] = @RopeAccessRequired
                                                ,[DynamicDropAccess] = @DynamicDropAccess
                                                ,[CanItemBeRemoved] = @CanItemBeRemoved
                                                ,[InspectionFrequency] = @InspectionFrequency
                                                ,[ItemTypeID] = @ItemTypeID
                                                ,[mItemTypeID] = @mItemTypeID
                                                ,[Control] = @Control
                                                ,[Condition] = @Condition
                                                ,[PrimaryRetention] = @PrimaryRetention
                                                ,[SecondaryRetention] = @SecondaryRetention
                                                ,[Saftey] = @Saftey
                                                ,[ModifiedOn] = @ModifiedOn
                                                ,[ModifiedBy] = @ModifiedBy
                                                ,[SyncId] = @SyncId
                                                ,[StandardId] = @StandardId
                                                ,[mStandardId] = @mStandardId
                                                ,[Status] = @Status
                                                ,[ItemSerialNumber] = @ItemSerialNumber
                                                ,[WeightUnit] = @WeightUnit
                                                ,[HeightUnit] = @HeightUnit
                                                ,[DrawingRefNo] = @DrawingRefNo
                                                ,[ReferenceCode] = @RefCode
                                                ,[Comments] = @Comments
                                                ,[ItemTag] = @ItemTag
                                                ,[IsUpdated]  = 1

                                            WHERE mItemId = @mItemId;

                                            SELECT @mItemId;";

                    // In the update path, the final SELECT @mItemId echoes the given id back. A
                    // positive result is therefore returned even when no row had that mItemId.
                    parameters.Add(new SQLiteParameter("@mItemId", item.mItemId));
                    parameters.Add(new SQLiteParameter("@ModifiedOn", item.ModifiedOn));
                    parameters.Add(new SQLiteParameter("@ModifiedBy", item.ModifiedBy));
                }
                // These parameters are shared by both statements. SQLite matches parameters by
                // name, so the order in which they are added does not matter.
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
                // The model's ReferenceCode is bound as @RefCode, and both statements write it to
                // the ReferenceCode column.
                parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));


                // GetSaclar returns the first column of the last SELECT. That is the new rowid
                // after an insert, or the echoed mItemId after an update.
                isSuccess = Convert.ToInt32(DALSQLite.GetSaclar(query, parameters.ToArray()));
                // A row with no usable SyncId (null, blank or "0") gets SyncId = mItemId. For
                // example, an insert that receives rowid 42 ends with SyncId "42". An item that
                // already has a SyncId keeps it.
                if (isSuccess > 0 && (string.IsNullOrWhiteSpace(item.SyncId) || item.SyncId == "0"))
                {
                    UpdateInpsectionItemSyncID(isSuccess);
                }
                return isSuccess;
            }
            catch (Exception ex)
            {

                // Any exception is logged and reported as -1, so callers must test for a positive
                // return, not just a nonzero one.
                CommonMethods.LogError(ex.Message, "InspectionItems.BulkInsert()", false);
                return -1;
            }
        }
        /// <summary>
        /// Inserts a list of server items into the local table inside one transaction that this
        /// method owns. Each item's server ItemId is written to both ItemId and mItemId, so the
        /// local key of an item inserted here equals its server key. The local keys of the level,
        /// item type and standard are looked up from the server ids for each item. Returns the
        /// result of the last insert (1 for a non-empty list), 0 for an empty list, or -1 after a
        /// logged failure, in which case nothing is committed.
        /// </summary>
        public int BulkInsertInspectionItemsSqlite(List<Inspection_ItemsModel> inspection_Itemslist)
        {
            int isSuccess = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {

                            // The first VALUES entry is @ItemId, placed in the mItemId slot. The
                            // column list and the VALUES list must stay in the same order, because
                            // they pair up by position.
                            string query = @"INSERT INTO Inspection_Items
                                                    (mItemId,LevelId,mLevelId,ItemId ,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                                    ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition
                                                    ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber
                                                    ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag)

                                                    VALUES(@ItemId,@LevelId,@mLevelId,@ItemId ,@ReferenceNo , @Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess
                                                    ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition
                                                    ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId ,@Status ,@ItemSerialNumber
                                                    ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo, @RefCode, @Comments,@ItemTag)";

                            foreach (var item in inspection_Itemslist)
                            {
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                // Three CommonDAL lookups per item turn the server LevelId,
                                // ItemTypeID and StandardId into local keys. The stored m-columns
                                // therefore depend on what those lookups find in the local store
                                // when this runs.
                                int mlevelId = CommonDAL.GetmLevelIdByLevelId(item.LevelId);
                                int mItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId(item.ItemTypeID);
                                int mstandardId = 0;
                                // A missing or zero StandardId leaves mStandardId at 0, not NULL.
                                if (item.StandardId.HasValue && item.StandardId.Value > 0)
                                {
                                    mstandardId = CommonDAL.GetmStandardIDByStandardID(item.StandardId.Value);
                                }


                                parameters.Add(new SQLiteParameter("@LevelId", item.LevelId));
                                parameters.Add(new SQLiteParameter("@mLevelId", mlevelId));
                                parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                                parameters.Add(new SQLiteParameter("@ReferenceNo", item.ReferenceNo));
                                parameters.Add(new SQLiteParameter("@Weight", item.Weight));
                                parameters.Add(new SQLiteParameter("@Height", item.Height));
                                parameters.Add(new SQLiteParameter("@RopeAccessRequired", item.RopeAccessRequired));
                                parameters.Add(new SQLiteParameter("@DynamicDropAccess", item.DynamicDropAccess));
                                parameters.Add(new SQLiteParameter("@CanItemBeRemoved", item.CanItemBeRemoved));
                                parameters.Add(new SQLiteParameter("@InspectionFrequency", item.InspectionFrequency));
                                parameters.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                                parameters.Add(new SQLiteParameter("@mItemTypeID", mItemTypeID));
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
                                parameters.Add(new SQLiteParameter("@mStandardId", mstandardId));
                                parameters.Add(new SQLiteParameter("@Status", item.Status));
                                parameters.Add(new SQLiteParameter("@ItemSerialNumber", item.ItemSerialNumber));
                                parameters.Add(new SQLiteParameter("@WeightUnit", item.WeightUnit));
                                parameters.Add(new SQLiteParameter("@HeightUnit", item.HeightUnit));
                                parameters.Add(new SQLiteParameter("@DrawingRefNo", item.DrawingRefNo));
                                parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                                parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                                parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));


                                SQLiteParameter[] param = parameters.ToArray();

                                cmd.CommandText = query;
                                if (param == null || param.Length == 0)
                                {
                                    isSuccess = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    isSuccess = cmd.ExecuteNonQuery();
                                }


                            }
                            // One commit covers the whole list. Either every item is stored, or
                            // after an exception the disposed transaction rolls back all of them.
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    isSuccess = -1;
                    CommonMethods.LogError(ex.Message, "Inspection_Items.BulkInsert()", false);
                }
                finally
                {
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// Runs the same insert as the overload above, but on a connection and transaction owned by
        /// the caller, so these rows can be committed together with other writes. The command is
        /// tied to that transaction explicitly, and its parameters are cleared before each item.
        /// Errors are logged and rethrown so the caller can roll back; this method never commits.
        /// Returns the result of the last insert, or 0 for an empty list.
        /// </summary>
        public int BulkInsertInspectionItemsSqlite(List<Inspection_ItemsModel> inspection_Itemslist, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            int isSuccess = 0;

            try
            {
                // Crear una orden de insert
                using (SQLiteCommand cmd = new SQLiteCommand(connection))
                {
                    // Asignar transacción al comando
                    cmd.Transaction = transaction;

                    string query = @"INSERT INTO Inspection_Items
                                (mItemId,LevelId,mLevelId,ItemId ,ReferenceNo ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                ,CanItemBeRemoved,InspectionFrequency ,ItemTypeID,mItemTypeID ,Control ,Condition
                                ,PrimaryRetention, SecondaryRetention ,Saftey ,StandardId,mStandardId,Status ,ItemSerialNumber
                                ,CreatedOn ,ModifiedOn ,CreatedBy  ,ModifiedBy ,SyncId ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag)
                                VALUES(@ItemId,@LevelId,@mLevelId,@ItemId ,@ReferenceNo , @Weight ,@Height ,@RopeAccessRequired ,@DynamicDropAccess
                                ,@CanItemBeRemoved, @InspectionFrequency ,@ItemTypeID,@mItemTypeID ,@Control ,@Condition
                                ,@PrimaryRetention, @SecondaryRetention, @Saftey ,@StandardId,@mStandardId ,@Status ,@ItemSerialNumber
                                ,@CreatedOn ,@ModifiedOn ,@CreatedBy  ,@ModifiedBy  ,@SyncId,@WeightUnit ,@HeightUnit, @DrawingRefNo, @RefCode, @Comments,@ItemTag)";

                    foreach (var item in inspection_Itemslist)
                    {
                        // Clearing first stops the previous item's values from being bound again
                        // on the reused command.
                        cmd.Parameters.Clear();

                        int mlevelId = CommonDAL.GetmLevelIdByLevelId(item.LevelId);
                        int mItemTypeID = CommonDAL.GetmItemTypeIdByItemTypeId(item.ItemTypeID);
                        int mstandardId = 0;

                        if (item.StandardId.HasValue && item.StandardId.Value > 0)
                        {
                            mstandardId = CommonDAL.GetmStandardIDByStandardID(item.StandardId.Value);
                        }

                        cmd.CommandText = query;

                        cmd.Parameters.Add(new SQLiteParameter("@LevelId", item.LevelId));
                        cmd.Parameters.Add(new SQLiteParameter("@mLevelId", mlevelId));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemId", item.ItemId));
                        cmd.Parameters.Add(new SQLiteParameter("@ReferenceNo", item.ReferenceNo));
                        cmd.Parameters.Add(new SQLiteParameter("@Weight", item.Weight));
                        cmd.Parameters.Add(new SQLiteParameter("@Height", item.Height));
                        cmd.Parameters.Add(new SQLiteParameter("@RopeAccessRequired", item.RopeAccessRequired));
                        cmd.Parameters.Add(new SQLiteParameter("@DynamicDropAccess", item.DynamicDropAccess));
                        cmd.Parameters.Add(new SQLiteParameter("@CanItemBeRemoved", item.CanItemBeRemoved));
                        cmd.Parameters.Add(new SQLiteParameter("@InspectionFrequency", item.InspectionFrequency));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemTypeID", item.ItemTypeID));
                        cmd.Parameters.Add(new SQLiteParameter("@mItemTypeID", mItemTypeID));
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
                        cmd.Parameters.Add(new SQLiteParameter("@mStandardId", mstandardId));
                        cmd.Parameters.Add(new SQLiteParameter("@Status", item.Status));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemSerialNumber", item.ItemSerialNumber));
                        cmd.Parameters.Add(new SQLiteParameter("@WeightUnit", item.WeightUnit));
                        cmd.Parameters.Add(new SQLiteParameter("@HeightUnit", item.HeightUnit));
                        cmd.Parameters.Add(new SQLiteParameter("@DrawingRefNo", item.DrawingRefNo));
                        cmd.Parameters.Add(new SQLiteParameter("@RefCode", item.ReferenceCode));
                        cmd.Parameters.Add(new SQLiteParameter("@Comments", item.Comments));
                        cmd.Parameters.Add(new SQLiteParameter("@ItemTag", item.ItemTag));

                        // ExecuteNonQuery reports 1 per inserted row, so the value left after the
                        // loop only says that the last insert succeeded.
                        isSuccess = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = -1;
                CommonMethods.LogError(ex.Message, "Inspection_Items.BulkInsert(Transaction)", false);
                // Because the exception is rethrown, the -1 assigned above never reaches the
                // caller; the exception itself signals the failure.
                throw;
            }
            return isSuccess;
        }
        /// <summary>
        /// Handles server-side deletion and image cleanup one entity at a time, and returns one
        /// SyncResult per input entity. For each item, a SQL Server stored procedure receives the
        /// item id and returns result sets of related record ids, whose images are then removed
        /// together with the item's own. A failure on one item is captured in that item's
        /// SyncResult, and the loop moves on to the next item.
        /// </summary>
        public List<SyncResult> DeleteInspectionItems(List<Entity> deleteInspectionItem)
        {
            List<SyncResult> synResultList = new List<SyncResult>();

            using (SqlConnection connection = Connections.GetConnection())
            {
                foreach (var item in deleteInspectionItem)
                {
                    List<Entity> correctiveActionsList = new List<Entity>();
                    List<Entity> corrective_Action_PicturesList = new List<Entity>();
                    List<Entity> clientCheckList = new List<Entity>();
                    // EntityName and EntityId are set before the try, so a failed item still
                    // reports which id it was.
                    SyncResult sync = new SyncResult() { EntityName = "INSPECTION_ITEMS" };
                    sync.EntityId = item.Id.ToString();
                    try
                    {
                        DataSet dsGetRelatedImageRecord = new DataSet();
                        DataTable correctionActionDataTable = new DataTable();
                        DataTable correctionActionPictureDataTable = new DataTable();
                        DataTable cliendCheckListDataTable = new DataTable();
                        DataTable closeCorrectiveActionImage = new DataTable();

                        using (SqlDataAdapter adp = new SqlDataAdapter("[dbo].[usp_DeleteAndGetRelatedEntityIdsForImageDelete]", connection))
                        {
                            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
                            // A CommandTimeout of 0 lets the procedure run with no time limit.
                            adp.SelectCommand.CommandTimeout = 0;
                            //pass params
                            adp.SelectCommand.Parameters.AddWithValue("@itemId", item.Id);
                            // If the connection is closed, Fill opens it and closes it again
                            // afterwards, so it is not held open between items.
                            adp.Fill(dsGetRelatedImageRecord);

                            // Result set 0 is not read. Sets 1, 2 and 3 each carry an Id column. A
                            // result with fewer than four sets throws on the index and is recorded
                            // as that item's error.
                            if (dsGetRelatedImageRecord.Tables.Count > 0)
                            {
                                // Ids in set 1 become corrective-action image entries.
                                if (dsGetRelatedImageRecord.Tables[1].Rows.Count > 0)
                                {
                                    correctionActionDataTable = dsGetRelatedImageRecord.Tables[1];
                                    for (int i = 0; i < correctionActionDataTable.Rows.Count; i++)
                                    {
                                        Entity entity = new Entity();
                                        entity.Id = Convert.ToInt32(correctionActionDataTable.Rows[i]["Id"]);
                                        correctiveActionsList.Add(entity);
                                    }
                                }

                                // Ids in set 2 become close-corrective-action image entries.
                                if (dsGetRelatedImageRecord.Tables[2].Rows.Count > 0)
                                {
                                    correctionActionPictureDataTable = dsGetRelatedImageRecord.Tables[2];
                                    for (int i = 0; i < correctionActionPictureDataTable.Rows.Count; i++)
                                    {
                                        Entity entity = new Entity();
                                        entity.Id = Convert.ToInt32(correctionActionPictureDataTable.Rows[i]["Id"]);
                                        corrective_Action_PicturesList.Add(entity);
                                    }
                                }
                                // Ids in set 3 are collected in clientCheckList and become
                                // client-checklist image entries.
                                if (dsGetRelatedImageRecord.Tables[3].Rows.Count > 0)
                                {
                                    closeCorrectiveActionImage = dsGetRelatedImageRecord.Tables[3];
                                    for (int i = 0; i < closeCorrectiveActionImage.Rows.Count; i++)
                                    {
                                        Entity entity = new Entity();
                                        entity.Id = Convert.ToInt32(closeCorrectiveActionImage.Rows[i]["Id"]);
                                        clientCheckList.Add(entity);
                                    }
                                }
                            }
                        }

                        //build our list of images to delete
                        List<ImageModel> imagelist = new List<ImageModel>();
                        // The item's own image entry is always added first, so the list is never
                        // empty and the delete call below always runs.
                        ImageModel imageModelITem = new ImageModel() { IsInspectionItemImage = true };
                        imageModelITem.Id = item.Id.ToString();
                        imagelist.Add(imageModelITem);
                        foreach (var item1 in correctiveActionsList)
                        {
                            ImageModel imageModelcorrectiveAction = new ImageModel() { IsCorrectiveActionImage = true };
                            imageModelcorrectiveAction.Id = item1.Id.ToString();
                            imagelist.Add(imageModelcorrectiveAction);
                        }
                        foreach (var item2 in corrective_Action_PicturesList)
                        {
                            ImageModel imageModelcloseCorrectiveAction = new ImageModel() { IsCloseCorrectiveActionImage = true };
                            imageModelcloseCorrectiveAction.Id = item2.Id.ToString();
                            imagelist.Add(imageModelcloseCorrectiveAction);
                        }
                        foreach (var item3 in clientCheckList)
                        {
                            ImageModel imageModelClientCheck = new ImageModel() { IsClientChecklistImage = true };
                            imageModelClientCheck.Id = item3.Id.ToString();
                            imagelist.Add(imageModelClientCheck);
                        }

                        //call the delete method
                        if (imagelist != null && imagelist.Count > 0)
                        {
                            // One call removes the images of the item and of every related record.
                            // If it throws, the item is marked as failed even though the stored
                            // procedure call has already run.
                            ImageApi.DeleteImagesWithFolder(imagelist);
                        }
                    }
                    catch (Exception e)
                    {
                        sync.EntityId = item.Id.ToString();
                        sync.ErrorOccured = true;
                        sync.ErrorMessage = e.Message;
                    }
                    finally
                    {
                    }
                    // Every input entity produces exactly one SyncResult, in input order, whether
                    // it succeeded or not.
                    synResultList.Add(sync);
                }

            }
            return synResultList;

        }
        /// <summary>
        /// Removes items that the server has confirmed deleted from the local store, together with
        /// their child rows. Only results without ErrorOccured are applied, and their EntityId is
        /// matched against the server ItemId column, not mItemId. All deletes share one
        /// transaction. Returns the ExecuteNonQuery result for the last item applied, 0 if none
        /// ran, or -1 after a failure, which rolls everything back.
        /// </summary>
        public int DeleteInspectionItemsAfterSyncSqlite(List<SyncResult> deleteSyncList)
        {
            int isSuccess = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {

                try
                {

                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {

                            // Order matters here. Picture rows are found through
                            // Corrective_Actions, so they must be deleted before those actions
                            // are; otherwise the subquery finds nothing. The item row goes last.
                            string query = @"DELETE FROM Corrective_Actions_Pictures
                                                    where
                                                        mcarID
                                                        in (
                                                              Select mcarID FROM Corrective_Actions where ItemId = @ItemId
                                                            );
                                                DELETE FROM  Corrective_Actions
                                                where ItemId = @ItemId;
                                                DELETE FROM  Inspection_Results
                                                where ItemId = @ItemId;
                                                DELETE FROM  Inspection_Item_Pictures
                                                where ItemId = @ItemId;
                                                DELETE FROM  Inspection_Items
                                                where ItemId = @ItemId";

                            foreach (var item in deleteSyncList)
                            {
                                if (!item.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                                    parameters.Add(new SQLiteParameter("@ItemId", item.EntityId));


                                    SQLiteParameter[] param = parameters.ToArray();

                                    cmd.CommandText = query;
                                    if (param == null || param.Length == 0)
                                    {
                                        isSuccess = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        isSuccess = cmd.ExecuteNonQuery();
                                    }
                                }

                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    isSuccess = -1;
                }
                finally
                {
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// Deletes an item from the grid in one of two ways. With a server itemId above 0, the item
        /// and its children are only flagged IsDeleted = 1 with IsUpdated cleared; those flags are
        /// what GetUnsyncdeleteInspectionsSqliteItem reads. Otherwise the rows are removed outright
        /// by the local mItemId. Returns the ExecNonQuery result or -1 on error. With both
        /// arguments left at 0, the second branch runs for mItemId 0.
        /// </summary>
        public int DeleteInspectionItemsSyncSqliteForGrid(int itemId = 0, int mItemId = 0)
        {
            try
            {
                string query = null;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                if (itemId > 0)
                {
                    // Clearing IsUpdated along with setting IsDeleted keeps these rows out of the
                    // IsUpdated = 1 upload query. Corrective-action pictures are found through the
                    // server carID here, and through mcarID in the other branch.
                    query = @"Update
                                Corrective_Actions_Pictures
                                  Set
                                  IsUpdated = NULL,IsDeleted = 1
                                where
                                carID
                                    in (
                                         Select carID FROM Corrective_Actions where ItemID = @ItemId
                                       );
                                Update
                                  Corrective_Actions
                                Set
                                  IsUpdated = NULL,IsDeleted = 1
                                  where ItemID = @ItemId;

                                Update
                                Inspection_Results
                                  Set
                                  IsUpdated = NULL,IsDeleted = 1
                                where ItemID = @ItemId;

                                Update
                                Inspection_Item_Pictures
                                  Set
                                 IsUpdated = NULL,IsDeleted = 1
                                where ItemId = @ItemId;

                                Update
                                Inspection_Items
                                 Set
                                 IsUpdated = NULL,IsDeleted = 1
                                where ItemId = @ItemId";

                    parameters.Add(new SQLiteParameter("@ItemId", itemId));
                }
                else
                {
                    // Uses the same child-first order as DeleteInspectionItemsAfterSyncSqlite,
                    // keyed on the local ids.
                    query = @"DELETE FROM Corrective_Actions_Pictures where mcarID
                                       in (Select mcarID FROM Corrective_Actions where mItemId = @mItemId);
                                    DELETE FROM  Corrective_Actions where mItemId = @mItemId;
                                    DELETE FROM  Inspection_Results where mItemId = @mItemId;
                                    DELETE FROM  Inspection_Item_Pictures where mItemId = @mItemId;
                                    DELETE FROM  Inspection_Items where mItemId = @mItemId";
                    parameters.Add(new SQLiteParameter("@mItemId", mItemId));
                }


                int isSuccess = DALSQLite.ExecNonQuery(query, parameters.ToArray());
                return isSuccess;
            }
            catch (Exception ex)
            {

                // The message is kept only in a local variable. Nothing is logged or shown, and -1
                // is returned.
                string errorMsg = ex.Message;
                return -1;
            }
        }
        /// <summary>
        /// Empties the whole Inspection_Items table in one statement, leaving pictures, results and
        /// corrective actions as they are. Returns what ExecNonQuery reports.
        /// </summary>
        public int DeleteInspectionItemsToSqlite()
        {
            //Sqlite paremeter array
            SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
            return DALSQLite.ExecNonQuery("DELETE FROM Inspection_Items", sqliteParams);
        }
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
                             m.LevelId,
                             m.ReferenceNo,
                            m.Weight,
                            m.Height,
                             m.RopeAccessRequired,
                             m.DynamicDropAccess,
                             m.CanItemBeRemoved,
                             m.InspectionFrequency,
                             m.ItemTypeID,
                             m.Control,
                             m.Condition,
                             m.PrimaryRetention,
                             m.SecondaryRetention,
                             m.Saftey,
                             m.CreatedOn,
                             m.ModifiedOn,
                             m.CreatedBy,
                             m.ModifiedBy,
                             m.ItemId,
                             m.mItemId.ToString(),
                             m.StandardId,
                             m.Status,
                             m.OwnerId,
                             m.ItemSerialNumber,
                             m.WeightUnit,
                             m.HeightUnit
             }
            );
            return dt;
        }
        /// <summary>
        /// Suggests the next reference number: the largest numeric ReferenceNo plus one. SQLite
        /// casts each value to a float, so "12" counts as 12 and "A-3" counts as 0; with "5", "12"
        /// and "A-3" stored, the result is "13". An empty table gives a MAX of NULL, which arrives
        /// as DBNull with empty text, so "1" is returned. Soft-deleted rows are included, because
        /// the query has no IsDeleted filter.
        /// </summary>
        public string GetNextReferenceNo()
        {
            object _max = DALSQLite.GetSaclar($"SELECT MAX(CAST(REFERENCENO AS FLOAT)) AS REFNO FROM INSPECTION_ITEMS", null);
            if (_max != null)
            {
                if (string.IsNullOrEmpty(_max.ToString())) return "1";
                return (float.Parse(_max.ToString()) + 1).ToString();
            }
            else return "1";

        }
        /// <summary>
        /// Loads one item by its local mItemId for editing, along with its level, area and zone ids
        /// and all its pictures, using two statements read into one DataSet. Because of the inner
        /// joins, an item whose level, area or zone row is missing yields no item row. In that case
        /// the model keeps its defaults, but its pictures are still loaded. Any failure is shown in
        /// a message box, and the model is returned as far as it was filled.
        /// </summary>
        public Inspection_ItemsModel GetEditItemInventory(int mitemId)
        {
            Inspection_ItemsModel inspection_ItemsModel = new Inspection_ItemsModel();
            try
            {

                SQLiteParameter[] sqliteParams = new[] {
                new SQLiteParameter("@mitemId", mitemId)};

                // strftime formats InspectionFrequency as month-day-year, so it can be parsed back
                // below with the matching MM-dd-yyyy pattern.
                DataSet dsGetInspectionItem = DALSQLite.GetDataSet($@"SELECT
                                                                                    item.mItemId,item.ItemId,item.ReferenceNo,item.Condition,item.ItemSerialNumber,inpL.LevelId,inpL.mLevelId,inpa.AreaId,inpa.mAreaId,inpz.ZoneID,inpz.mZoneID
                                                                                    ,item.Control,item.ItemTypeID,item.mItemTypeID,item.Weight,item.Height, item.Comments,item.ItemTag, strftime('%m-%d-%Y', item.InspectionFrequency) AS InspectionFrequency
                                                                                    ,item.RopeAccessRequired, item.DynamicDropAccess , item.CanItemBeRemoved,item.PrimaryRetention, item.DrawingRefNo, item.ReferenceCode
                                                                                    ,item.SecondaryRetention, item.Saftey ,item.StandardID,item.mStandardID,item.Status,item.CreatedBy, item.ModifiedBy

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
                                                                                ", sqliteParams);

                // Tables[0] holds the item row and Tables[1] its pictures. Only the first row of
                // Tables[0] is read.
                DataTable itemDataTable = dsGetInspectionItem.Tables[0];
                DataTable itemPictureDataTable = dsGetInspectionItem.Tables[1];



                if (itemDataTable.Rows.Count > 0)
                {
                    int row = 0;

                    // ItemId is NULL until the item has been uploaded, so it is copied only when
                    // present.
                    if (itemDataTable.Rows[row]["ItemId"] != DBNull.Value)
                    {
                        inspection_ItemsModel.ItemId = Convert.ToInt32(itemDataTable.Rows[row]["ItemId"]);
                    }
                    inspection_ItemsModel.mItemId = Convert.ToInt32(itemDataTable.Rows[row]["mItemId"]);
                    inspection_ItemsModel.ReferenceNo = itemDataTable.Rows[row]["ReferenceNo"].ToString();
                    inspection_ItemsModel.DrawingRefNo = itemDataTable.Rows[row]["DrawingRefNo"].ToString();
                    inspection_ItemsModel.LevelId = Convert.ToInt32(itemDataTable.Rows[row]["LevelId"]);
                    inspection_ItemsModel.mLevelId = Convert.ToInt32(itemDataTable.Rows[row]["mLevelId"]);
                    inspection_ItemsModel.AreaId = Convert.ToInt32(itemDataTable.Rows[row]["AreaId"]);
                    inspection_ItemsModel.mAreaId = Convert.ToInt32(itemDataTable.Rows[row]["mAreaId"]);
                    inspection_ItemsModel.ZoneID = Convert.ToInt32(itemDataTable.Rows[row]["ZoneID"]);
                    inspection_ItemsModel.mZoneID = Convert.ToInt32(itemDataTable.Rows[row]["mZoneID"]);
                    inspection_ItemsModel.ItemTypeID = Convert.ToInt32(itemDataTable.Rows[row]["ItemTypeID"]);
                    inspection_ItemsModel.mItemTypeID = Convert.ToInt32(itemDataTable.Rows[row]["mItemTypeID"]);
                    // The direct casts expect Weight and Height to come back as double and the
                    // three flags as bool. A NULL or differently typed value throws and ends in
                    // the message box.
                    inspection_ItemsModel.Weight = (double)itemDataTable.Rows[row]["Weight"];
                    inspection_ItemsModel.Height = (double)itemDataTable.Rows[row]["Height"];
                    inspection_ItemsModel.RopeAccessRequired = (bool)itemDataTable.Rows[row]["RopeAccessRequired"];
                    inspection_ItemsModel.DynamicDropAccess = (bool)itemDataTable.Rows[row]["DynamicDropAccess"];
                    inspection_ItemsModel.CanItemBeRemoved = (bool)itemDataTable.Rows[row]["CanItemBeRemoved"];
                    inspection_ItemsModel.ReferenceCode = itemDataTable.Rows[row]["ReferenceCode"].ToString();
                    inspection_ItemsModel.Comments = itemDataTable.Rows[row]["Comments"].ToString();
                    inspection_ItemsModel.ItemTag = itemDataTable.Rows[row]["ItemTag"].ToString();
                    if (itemDataTable.Rows[row]["InspectionFrequency"] != DBNull.Value)
                    {
                        string dateString = itemDataTable.Rows[row]["InspectionFrequency"].ToString();
                        // Replacing slashes lets a slash-separated value parse with the same dash
                        // pattern below.
                        dateString = dateString.Replace("/", "-");
                        DateTime _date = DateTime.ParseExact(dateString, "MM-dd-yyyy", CultureInfo.InvariantCulture);
                        inspection_ItemsModel.InspectionFrequency = _date;
                    }

                    inspection_ItemsModel.Control = itemDataTable.Rows[row]["Control"].ToString();
                    inspection_ItemsModel.Condition = itemDataTable.Rows[row]["Condition"].ToString();
                    inspection_ItemsModel.PrimaryRetention = itemDataTable.Rows[row]["PrimaryRetention"].ToString();
                    inspection_ItemsModel.SecondaryRetention = itemDataTable.Rows[row]["SecondaryRetention"].ToString();
                    inspection_ItemsModel.Saftey = itemDataTable.Rows[row]["Saftey"].ToString();
                    if (itemDataTable.Rows[row]["Status"] != DBNull.Value)
                    {
                        inspection_ItemsModel.Status = itemDataTable.Rows[row]["Status"].ToString();

                    }
                    if (itemDataTable.Rows[row]["StandardID"] != DBNull.Value)
                    {
                        inspection_ItemsModel.StandardId = Convert.ToInt32(itemDataTable.Rows[row]["StandardID"]);
                    }
                    if (itemDataTable.Rows[row]["mStandardID"] != DBNull.Value)
                    {
                        inspection_ItemsModel.mStandardId = Convert.ToInt32(itemDataTable.Rows[row]["mStandardID"]);
                    }
                    if (itemDataTable.Rows[row]["ItemSerialNumber"] != DBNull.Value)
                    {
                        inspection_ItemsModel.ItemSerialNumber = itemDataTable.Rows[row]["ItemSerialNumber"].ToString();
                    }
                    if (itemDataTable.Rows[row]["CreatedBy"] != DBNull.Value)
                    {
                        inspection_ItemsModel.CreatedBy = itemDataTable.Rows[row]["CreatedBy"].ToString();
                    }
                    if (itemDataTable.Rows[row]["ModifiedBy"] != DBNull.Value)
                    {
                        inspection_ItemsModel.ModifiedBy = itemDataTable.Rows[row]["ModifiedBy"].ToString();
                    }

                }


                inspection_ItemsModel.Inspection_Item_Pictures = new List<Inspection_Item_PicturesModel>();
                // Pictures are read whether or not the item row was found. Their server ids are
                // copied only when present.
                for (int p = 0; p < itemPictureDataTable.Rows.Count; p++)
                {
                    Inspection_Item_PicturesModel inspection_Item_PicturesModel = new Inspection_Item_PicturesModel();
                    if (itemPictureDataTable.Rows[p]["ItemId"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.ItemId = Convert.ToInt32(itemPictureDataTable.Rows[p]["ItemId"]);
                    }
                    if (itemPictureDataTable.Rows[p]["PictureId"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.PictureId = Convert.ToInt32(itemPictureDataTable.Rows[p]["PictureId"]);

                    }

                    inspection_Item_PicturesModel.mItemId = Convert.ToInt32(itemPictureDataTable.Rows[p]["mItemId"]);
                    inspection_Item_PicturesModel.mPictureId = Convert.ToInt32(itemPictureDataTable.Rows[p]["mPictureId"]);
                    if (itemPictureDataTable.Rows[p]["PicturePath"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.PicturePath = itemPictureDataTable.Rows[p]["PicturePath"].ToString();
                    }
                    if (itemPictureDataTable.Rows[p]["Picture"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.Picture = itemPictureDataTable.Rows[p]["Picture"].ToString();
                    }

                    if (itemPictureDataTable.Rows[p]["ThumbnailPath"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.ThumbnailPath = itemPictureDataTable.Rows[p]["ThumbnailPath"].ToString();
                    }

                    if (itemPictureDataTable.Rows[p]["itemImageBinary"] != DBNull.Value)
                    {
                        inspection_Item_PicturesModel.itemImageBinary = (byte[])itemPictureDataTable.Rows[p]["itemImageBinary"];
                    }

                    // CreatedOn and ModifiedOn are cast directly, so every picture row needs both
                    // set.
                    inspection_Item_PicturesModel.CreatedOn = (DateTime)itemPictureDataTable.Rows[p]["CreatedOn"];
                    inspection_Item_PicturesModel.ModifiedOn = (DateTime)itemPictureDataTable.Rows[p]["ModifiedOn"];
                    inspection_Item_PicturesModel.CreatedBy = itemPictureDataTable.Rows[p]["CreatedBy"].ToString();
                    inspection_Item_PicturesModel.ModifiedBy = itemPictureDataTable.Rows[p]["ModifiedBy"].ToString();

                    inspection_ItemsModel.Inspection_Item_Pictures.Add(inspection_Item_PicturesModel);
                }


            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message;
                // Errors are shown to the user rather than logged, and the returned model may be
                // only partly filled.
                MessageBox.Show(errorMsg);
            }
            return inspection_ItemsModel;
        }
        /// <summary>
        /// Counts items whose IsDeleted is NULL; a row with IsDeleted = 0 is left out as well.
        /// Failures are swallowed and reported as 0, so 0 can mean either no items or an error.
        /// </summary>
        public static int GetInspectionItemsCout()
        {

            int count = 0;
            try
            {
                //Sqlite paremeter array
                SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
                DataTable _tbl = DALSQLite.GetDataTable("Select count(*) as TotalRecords from Inspection_Items Where IsDeleted IS NULL", sqliteParams);

                if (_tbl.Rows.Count > 0)
                {
                    count = Convert.ToInt32(_tbl.Rows[0]["TotalRecords"].ToString());

                }
            }
            catch (Exception)
            {
            }
            return count;
        }
        /// <summary>
        /// Reads every row of VIEW_INSPECTION_SUMMARY and maps its columns onto InspectionSummary
        /// properties through CommonMethods.ToList. On failure, the message is shown and an empty
        /// list is returned.
        /// </summary>
        public List<InspectionSummary> GetInspectionSummary()
        {
            List<InspectionSummary> inspectionSummaries = new List<InspectionSummary>();

            try
            {

                DataTable inspectionsummaryDataTable = DALSQLite.GetDataTable($@"SELECT mItemId, ItemtypeID, Prompts, Results, Overdue FROM VIEW_INSPECTION_SUMMARY", null);

                inspectionSummaries = CommonMethods.ToList<InspectionSummary>(inspectionsummaryDataTable);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }


            return inspectionSummaries;
        }
        /// <summary>
        /// Builds the four dashboard counts from one query over VIEW_INSPECTION_SUMMARY plus a
        /// sub-count on Inspection_Items. The first three counts are separate tests on each view
        /// row and can overlap: a row with Prompts 4, Results 2 and Overdue 3 counts only as In
        /// Progress, but a row with Results 0 and Overdue 0 counts in both Overdue and Completed.
        /// Other counts items whose item type has no row in Item_Inspection_Prompt, including
        /// soft-deleted items.
        /// </summary>
        public Dictionary<string, int> GetInspectionChartSummaryFast()
        {
            // Retornar SIEMPRE las 4 claves, incluso si están en cero
            var result = new Dictionary<string, int>
            {
                { "Overdue", 0 },
                { "In Progress", 0 },
                { "Completed", 0 },
                { "Other", 0 }
            };

            try
            {
                // Single-pass query: Overdue and In Progress + Other ya existente
                DataTable dt = DALSQLite.GetDataTable(@"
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
                                FROM VIEW_INSPECTION_SUMMARY ", null);

                // SUM over an empty view returns NULL, which arrives as DBNull. Each field falls
                // back to 0 in that case.
                if (dt != null && dt.Rows.Count > 0)
                {
                    var row = dt.Rows[0];
                    result["Overdue"] = row["OverdueCount"] != DBNull.Value ? Convert.ToInt32(row["OverdueCount"]) : 0;
                    result["In Progress"] = row["InProgressCount"] != DBNull.Value ? Convert.ToInt32(row["InProgressCount"]) : 0;
                    result["Completed"] = row["CompletedCount"] != DBNull.Value ? Convert.ToInt32(row["CompletedCount"]) : 0;
                    result["Other"] = row["Other"] != DBNull.Value ? Convert.ToInt32(row["Other"]) : 0;
                }
            }
            catch (Exception ex)
            {
                // No romper la UI: devolver ceros.
                CommonMethods.LogError(ex.Message, "Inspection_Items.GetInspectionChartSummaryFast", false);
            }

            return result;
        }

        /// <summary>
        /// Groups items by their Control text and counts the items per value, skipping NULL and
        /// empty Control. Control is returned as Days and the count as Total, to match the
        /// InspectionChecklist properties. Soft-deleted items are included. On error, a message box
        /// is shown and an empty list is returned.
        /// </summary>
        public List<InspectionChecklist> GetInspectionChecklist()
        {
            List<InspectionChecklist> Checklist = new List<InspectionChecklist>();

            try
            {
                string query = @"select distinct control as Days, count(mitemid) as Total  from inspection_items where control is not null and control != '' group by control";

                DataTable inspectionsummaryDataTable = DALSQLite.GetDataTable(query, null);

                Checklist = CommonMethods.ToList<InspectionChecklist>(inspectionsummaryDataTable);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }


            return Checklist;
        }
        /// <summary>
        /// Counts items that have a server ItemId and carry neither IsUpdated nor IsDeleted, that
        /// is, rows already uploaded and not touched since. Errors are swallowed and give 0.
        /// </summary>
        public static int GetInspectionItemsUnSyncCount()
        {

            int count = 0;
            try
            {
                //Sqlite paremeter array
                SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
                DataTable _tbl = DALSQLite.GetDataTable(@"Select count(*) as TotalRecords from Inspection_Items
                                                                                          Where ItemId IS NOT NULL AND (IsUpdated IS NULL AND IsDeleted IS NULL)", sqliteParams);

                if (_tbl.Rows.Count > 0)
                {
                    count = Convert.ToInt32(_tbl.Rows[0]["TotalRecords"].ToString());

                }
            }
            catch (Exception)
            {
            }
            return count;
        }
        /// <summary>
        /// Returns the grid rows and a total count, with paging that depends on the filters. When a
        /// zone or area above 0 is given, every matching row is returned with no paging. Otherwise
        /// one page is taken with LIMIT offset, count. Errors go to the console and leave an empty
        /// table with TotalRecords unset.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryForGridSqlite_old(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            iteminventoryResponsSqlite iteminventoryResponsSqlite = new iteminventoryResponsSqlite();
            iteminventoryResponsSqlite.iteminventoryList = new DataTable();
            try
            {
                List<SQLiteParameter> sqliteParams = new List<SQLiteParameter>();
                bool isSearch = false;
                // A null search becomes "%%", which LIKE matches against any non-NULL value, so
                // having no search text shows every non-deleted row.
                sqliteParams.Add(new SQLiteParameter("@search", "%" + search + "%"));
                if (zoneId > 0 || areaId > 0)
                {
                    isSearch = true;
                    if (zoneId.HasValue)
                    {
                        sqliteParams.Add(new SQLiteParameter("@zoneId", zoneId.Value));
                    }
                    if (areaId.HasValue)
                    {
                        sqliteParams.Add(new SQLiteParameter("@areaId", areaId.Value));
                    }
                }
                else
                {
                    // Example offset: page 3 with 10 per page skips (3 - 1) * 10 = 20 rows and
                    // returns rows 21 to 30.
                    sqliteParams.Add(new SQLiteParameter("@pageNumber", (pageNumber - 1) * maxRecords));
                    sqliteParams.Add(new SQLiteParameter("@maxRecords", maxRecords));
                }

                string query = $@"SELECT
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

                if (zoneId > 0)
                {
                    query += " AND inpz.mZoneID = @zoneId";

                }
                if (areaId > 0)
                {
                    query += " AND inpa.mAreaId = @areaId";
                }
                // Zones and areas sort by name length first and then by text, which puts "Zone 2"
                // before "Zone 10". Reference numbers containing a hyphen sort by the part before
                // it and then by the number after it, so "A-9" comes before "A-10". Other
                // reference numbers sort by length and then by text. Control is the last sort key.
                query += @" ORDER BY 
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
                // With a zone or area filter the page parameters were never added, so this
                // statement ends without LIMIT.
                if (isSearch)
                {
                    query += " ;";
                }
                else
                {
                    query += " LIMIT  @pageNumber,@maxRecords;";
                }

                // The count uses the same joins and filters as the page query but no LIMIT, so
                // TotalRecords is the full number of matches.
                query += @" SELECT count(*) as TotalRecords 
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
                if (zoneId > 0)
                {
                    query += " AND inpz.mZoneID = @zoneId";
                }
                if (areaId > 0)
                {
                    query += " AND inpa.mAreaId = @areaId";
                }


                // Both statements run in one GetDataSet call and come back as Tables[0] and
                // Tables[1].
                DataSet dsGetInspectionItem = DALSQLite.GetDataSet(query, sqliteParams.ToArray());

                iteminventoryResponsSqlite.iteminventoryList = dsGetInspectionItem.Tables[0];
                DataTable _total = dsGetInspectionItem.Tables[1];
                if (_total.Rows.Count > 0)
                {
                    iteminventoryResponsSqlite.TotalRecords = Convert.ToInt32(_total.Rows[0]["TotalRecords"]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return iteminventoryResponsSqlite;
        }
        /// <summary>
        /// Returns one page of inventory rows and the total number of matches. The search text is
        /// matched with LIKE against the type name, reference, location text, condition, control
        /// and the inspection date in day-month-year form. Zone, area and missing-result filters
        /// are added only when requested, and every call is paged, with or without filters. Errors
        /// are written to the console, and an empty table is returned.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryForGridSqlite(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null, bool? isMissingResult = null)
        {
            var responseModel = new iteminventoryResponsSqlite { iteminventoryList = new DataTable() };

            try
            {
                bool isSearchOrFilter = !string.IsNullOrWhiteSpace(search) || (zoneId.HasValue && zoneId.Value > 0) || (areaId.HasValue && areaId.Value > 0);

                // Build parameters based on search type
                var sqliteParams = new List<SQLiteParameter>();
                // A null or empty search gives "%%", which matches every non-NULL value, so the
                // remaining filters alone decide the rows.
                string accurateSearch = "%" + search + "%";
                sqliteParams.Add(new SQLiteParameter("@search", accurateSearch));
                // OFFSET is (pageNumber - 1) * maxRecords, so page 1 starts at row 0 and page 4
                // with 25 rows per page starts at row 75.
                sqliteParams.Add(new SQLiteParameter("@offset", (pageNumber - 1) * maxRecords));
                sqliteParams.Add(new SQLiteParameter("@maxRecords", maxRecords));

                // Zone and area ids are bound only when above 0. The WHERE clauses below use the
                // same test, so no parameter name appears in the SQL without a bound value.
                if (zoneId.HasValue && zoneId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@zoneId", zoneId));

                if (areaId.HasValue && areaId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@areaId", areaId));

                // Common WHERE clause
                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL";

                // One clause string is shared by the page query and the count, so both always
                // apply the same filters.
                if (zoneId.HasValue && zoneId > 0)
                    whereClause += " AND inpz.mZoneID = @zoneId";

                if (areaId.HasValue && areaId > 0)
                    whereClause += " AND inpa.mAreaId = @areaId";

                // The LEFT JOIN turns an item with no Inspection_Results row into a single row of
                // NULLs, and this test keeps only those rows. Each such item appears once; items
                // that have results are dropped.
                if (isMissingResult.HasValue && isMissingResult.Value)
                    whereClause += " AND results.mItemId IS null";

                // The join is added only when the filter is on. A join kept without the IS NULL
                // test would repeat an item once for each of its results.
                string resultJoin = (isMissingResult.HasValue && isMissingResult.Value) ? "LEFT JOIN Inspection_Results results ON results.mItemId = item.mItemId" : "";

                // Final query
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
            {resultJoin}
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
            {resultJoin}
            {whereClause};
        ";

                var dataSet = DALSQLite.GetDataSet(query, sqliteParams.ToArray());

                responseModel.iteminventoryList = dataSet.Tables[0];
                // COUNT(*) always returns one row, even when nothing matches, so Rows[0] always
                // exists here.
                responseModel.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return responseModel;
        }
        /// <summary>
        /// Uses the same paging, search, zone and area handling as GetItemInventoryForGridSqlite,
        /// limited to items whose Condition is exactly "Fail"; there is no missing-result filter.
        /// Errors go to the console and give an empty table.
        /// </summary>
        public iteminventoryResponsSqlite GetFailedItemInventoryForGridSqlite(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            var responseModel = new iteminventoryResponsSqlite { iteminventoryList = new DataTable() };

            try
            {
                bool isSearchOrFilter = !string.IsNullOrWhiteSpace(search) || (zoneId.HasValue && zoneId.Value > 0) || (areaId.HasValue && areaId.Value > 0);


                var sqliteParams = new List<SQLiteParameter>();
                string accurateSearch = "%" + search + "%";
                sqliteParams.Add(new SQLiteParameter("@search", accurateSearch));
                sqliteParams.Add(new SQLiteParameter("@offset", (pageNumber - 1) * maxRecords));
                sqliteParams.Add(new SQLiteParameter("@maxRecords", maxRecords));

                if (zoneId.HasValue && zoneId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@zoneId", zoneId));

                if (areaId.HasValue && areaId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@areaId", areaId));


                // SQLite's = compares case-sensitively by default, so only the exact text "Fail"
                // matches; rows with "FAIL" or "fail" are left out.
                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL AND item.Condition = 'Fail' ";

                if (zoneId.HasValue && zoneId > 0)
                    whereClause += " AND inpz.mZoneID = @zoneId";

                if (areaId.HasValue && areaId > 0)
                    whereClause += " AND inpa.mAreaId = @areaId";



                // This is the same select list and ORDER BY as the unfiltered grid, so the failed
                // list sorts the same way.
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

                var dataSet = DALSQLite.GetDataSet(query, sqliteParams.ToArray());

                responseModel.iteminventoryList = dataSet.Tables[0];
                responseModel.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return responseModel;
        }
        /// <summary>
        /// Returns every matching row for a PDF export, without paging. Zone and area filters are
        /// optional, and ShowFailedOnly keeps only rows whose Condition is "Fail". Only the latest
        /// picture blob and the display columns are selected; mItemId, ItemId and ThumbnailPath are
        /// not. The second statement gives TotalRecords for the same filters, and errors go to the
        /// console.
        /// </summary>
        public iteminventoryResponsSqlite GetItemInventoryPDFSqlite(string search = "", int? zoneId = null, int? areaId = null, bool ShowFailedOnly = false)
        {

            iteminventoryResponsSqlite iteminventoryResponsSqlite = new iteminventoryResponsSqlite();
            iteminventoryResponsSqlite.iteminventoryList = new DataTable();
            try
            {
                List<SQLiteParameter> sqliteParams = new List<SQLiteParameter>();

                // The default search is "", which gives "%%" and so matches every non-NULL value.
                string accurateSearch = "%" + search + "%";

                sqliteParams.Add(new SQLiteParameter("@search", accurateSearch));
                if (zoneId.HasValue && zoneId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@zoneId", zoneId));

                if (areaId.HasValue && areaId.Value > 0)
                    sqliteParams.Add(new SQLiteParameter("@areaId", areaId));

                string whereClause = @" WHERE 
            (itmtyp.name LIKE @search 
             OR item.ReferenceNo LIKE @search 
             OR inpz.ZoneName||' '||inpa.AreaName||' '||inpL.LevelName LIKE @search
             OR item.Condition LIKE @search 
             OR item.Control LIKE @search
             OR strftime('%d-%m-%Y', item.InspectionFrequency) LIKE @search)
            AND item.IsDeleted IS NULL";
                // ShowFailedOnly adds the same exact-text "Fail" test that the failed grid uses.
                if (ShowFailedOnly)
                {
                    whereClause += @" AND item.Condition = 'Fail'";
                }

                if (zoneId.HasValue && zoneId > 0)
                    whereClause += " AND inpz.mZoneID = @zoneId";

                if (areaId.HasValue && areaId > 0)
                    whereClause += " AND inpa.mAreaId = @areaId";

                // Uses the same ORDER BY as GetItemInventoryForGridSqlite.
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

                var dataSet = DALSQLite.GetDataSet(query, sqliteParams.ToArray());

                iteminventoryResponsSqlite.iteminventoryList = dataSet.Tables[0];
                iteminventoryResponsSqlite.TotalRecords = Convert.ToInt32(dataSet.Tables[1].Rows[0]["TotalRecords"]);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return iteminventoryResponsSqlite;
        }
        /// <summary>
        /// Returns failed-only grid rows and a total count, with paging that depends on the
        /// filters. A zone or area above 0 returns all matches without paging; otherwise LIMIT
        /// offset, count applies. Errors go to the console, leaving an empty table with
        /// TotalRecords unset.
        /// </summary>
        public iteminventoryResponsSqlite GetFailedItemInventoryForGridSqlite_old(string search = null, int pageNumber = 1, int maxRecords = 10, int? zoneId = null, int? areaId = null)
        {
            iteminventoryResponsSqlite iteminventoryResponsSqlite = new iteminventoryResponsSqlite();
            iteminventoryResponsSqlite.iteminventoryList = new DataTable();
            try
            {
                List<SQLiteParameter> sqliteParams = new List<SQLiteParameter>();
                bool isSearch = false;
                sqliteParams.Add(new SQLiteParameter("@search", "%" + search + "%"));
                if (zoneId > 0 || areaId > 0)
                {
                    isSearch = true;
                    if (zoneId.HasValue)
                    {
                        sqliteParams.Add(new SQLiteParameter("@zoneId", zoneId.Value));
                    }
                    if (areaId.HasValue)
                    {
                        sqliteParams.Add(new SQLiteParameter("@areaId", areaId.Value));
                    }
                }
                else
                {
                    sqliteParams.Add(new SQLiteParameter("@pageNumber", (pageNumber - 1) * maxRecords));
                    sqliteParams.Add(new SQLiteParameter("@maxRecords", maxRecords));
                }

                string query = $@"SELECT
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

                if (zoneId.HasValue)
                    query += " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue)
                    query += " AND inpa.mAreaId = @areaId";

                // Reference numbers sort here as plain text, so "A-10" comes before "A-9".
                query += @" ORDER BY 
                      LENGTH(inpz.ZoneName), inpz.ZoneName, 
                      LENGTH(inpa.AreaName), inpa.AreaName, 
                      item.ReferenceNo ";

                if (isSearch)
                    query += " ;";
                else
                    query += " LIMIT  @pageNumber,@maxRecords;";

                query += @" SELECT count(*) as TotalRecords 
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

                if (zoneId.HasValue)
                    query += " AND inpz.mZoneID = @zoneId";
                if (areaId.HasValue)
                    query += " AND inpa.mAreaId = @areaId";

                DataSet dsGetInspectionItem = DALSQLite.GetDataSet(query, sqliteParams.ToArray());

                iteminventoryResponsSqlite.iteminventoryList = dsGetInspectionItem.Tables[0];
                DataTable _total = dsGetInspectionItem.Tables[1];
                if (_total.Rows.Count > 0)
                {
                    iteminventoryResponsSqlite.TotalRecords = Convert.ToInt32(_total.Rows[0]["TotalRecords"]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return iteminventoryResponsSqlite;
        }
        /// <summary>
        /// Downloads one page of items for a rig and job from the server with a GET request. RigId,
        /// JobNo, PageNumber and MaxRecords travel in the query string of the relative uri. On
        /// failure, the error is logged and an empty BulkItems is returned.
        /// </summary>
        public BulkItems GetItemsInBulk(int rigId, int jobNo, int pageNumber, int maxRecords)
        {
            BulkItems itemList = new BulkItems();
            try
            {
                var appSettings = CommonMethods.GetAppSettings();
                string host = string.Format("http://{0}:{1}/", appSettings.Server, appSettings.Port);

                string uri = "api/InspectionItems/GetItemsInBulkForDesktop?RigId=" + rigId + "&JobNo=" + jobNo + "&PageNumber=" + pageNumber + "&MaxRecords=" + maxRecords;

                System.Collections.Generic.Dictionary<string, object> requestBody = new System.Collections.Generic.Dictionary<string, object>();
                requestBody.Add("RigId", rigId);
                requestBody.Add("JobNo", jobNo);
                requestBody.Add("PageNumber", pageNumber);
                requestBody.Add("MaxRecords", maxRecords);

                // The relative uri goes to DOSApi.Execute with Method.GET and a null body, and the
                // reply is returned as BulkItems.
                BulkItems response = DOSApi.Execute<BulkItems>(uri, Method.GET, null);
                itemList = response;
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message;
                CommonMethods.LogError(errMsg, "InspectionItems.GetItemsInBulk()", false);
            }
            return itemList;
        }
        /// <summary>
        /// Lists the server ItemId of every item flagged IsDeleted = 1, as Entity objects, which is
        /// the shape DeleteSync takes. A flagged row with a NULL ItemId turns into empty text, and
        /// Convert.ToInt32 throws on it. The exception is swallowed, so only the ids read before
        /// that row are returned.
        /// </summary>
        public List<Entity> GetUnsyncdeleteInspectionsSqliteItem()
        {
            List<Entity> itemList = new List<Entity>();
            try
            {
                SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
                DataTable _tbl = DALSQLite.GetDataTable(@"select ItemId from Inspection_Items where IsDeleted = 1", sqliteParams);

                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    Entity item = new Entity()
                    {
                        Id = Convert.ToInt32(_tbl.Rows[i]["ItemId"].ToString()),
                    };
                    itemList.Add(item);
                }
            }
            catch (Exception)
            {
            }



            return itemList;
        }
        /// <summary>
        /// Follows the same pattern for inspection results: returns the mins_res_ID of each result
        /// flagged IsDeleted = 1. Errors are swallowed, and whatever was read so far is returned.
        /// </summary>
        public List<Entity> GetUnsyncDeleteInspectionResultSqliteItem()
        {
            List<Entity> itemList = new List<Entity>();
            try
            {
                SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
                DataTable _tbl = DALSQLite.GetDataTable(@"select mins_res_ID from Inspection_Results where IsDeleted = 1", sqliteParams);

                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    Entity item = new Entity()
                    {
                        Id = Convert.ToInt32(_tbl.Rows[i]["mins_res_ID"].ToString()),
                    };
                    itemList.Add(item);
                }
            }
            catch (Exception)
            {
            }



            return itemList;
        }
        /// <summary>
        /// Collects every item that still needs uploading: rows never uploaded (ItemId IS NULL) or
        /// edited since (IsUpdated = 1). Each row is mapped inside its own try, so a bad row is
        /// logged and skipped while the other rows are still returned. For the standard, item type
        /// and level, a positive local key is turned into the server id through CommonDAL;
        /// otherwise the stored server id is used.
        /// </summary>
        public List<Inspection_ItemsModel> GetUnSyncInspectionItems()
        {
            List<Inspection_ItemsModel> list = new List<Inspection_ItemsModel>();

            try
            {
                SQLiteParameter[] sqliteParams = new SQLiteParameter[0];
                DataTable _tbl = DALSQLite.GetDataTable($@"SELECT mItemId ,ItemId ,LevelId,mLevelId ,ReferenceNo
                                                                                    ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                                                                    ,CanItemBeRemoved ,InspectionFrequency ,ItemTypeID,mItemTypeID
                                                                                    ,Control ,Condition ,PrimaryRetention
                                                                                    ,SecondaryRetention ,Saftey ,CreatedOn
                                                                                    ,ModifiedOn ,CreatedBy ,ModifiedBy ,StandardId,mStandardId
                                                                                    ,Status ,ItemSerialNumber ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,SyncId
                                                                            FROM Inspection_Items item
                                                                            Where ItemId IS NULL  OR IsUpdated =1", sqliteParams);
                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    Inspection_ItemsModel m = new Inspection_ItemsModel();
                    try
                    {

                    // ItemId stays unset for a row that was never uploaded. A value here means the
                    // row is an edit of an item already on the server.
                    if (_tbl.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        m.ItemId = Convert.ToInt32(_tbl.Rows[i]["ItemId"]);
                    }
                    m.mItemId = Convert.ToInt32(_tbl.Rows[i]["mItemId"]);
                    if (_tbl.Rows[i]["ReferenceNo"] != DBNull.Value)
                    {
                        m.ReferenceNo = _tbl.Rows[i]["ReferenceNo"].ToString();
                    }
                    if (_tbl.Rows[i]["ReferenceCode"] != DBNull.Value)
                    {
                        m.ReferenceCode = _tbl.Rows[i]["ReferenceCode"].ToString();
                    }
                    if (_tbl.Rows[i]["DrawingRefNo"] != DBNull.Value)
                    {
                        m.DrawingRefNo = _tbl.Rows[i]["DrawingRefNo"].ToString();
                    }
                    if (_tbl.Rows[i]["Status"] != DBNull.Value)
                    {
                        m.Status = _tbl.Rows[i]["Status"].ToString();
                    }
                    if (_tbl.Rows[i]["SyncId"] != DBNull.Value)
                    {
                        m.SyncId = _tbl.Rows[i]["SyncId"].ToString();
                    }
                    // mStandardId must not be NULL here. Convert.ToInt32 of DBNull throws, and the
                    // catch below then logs the error and skips only this row.
                    if (Convert.ToInt32(_tbl.Rows[i]["mStandardId"]) > 0 && (m.StandardId == 0 || m.StandardId == null))
                    {
                        m.StandardId = CommonDAL.GetStandardIdIDByPK(Convert.ToInt32(_tbl.Rows[i]["mStandardId"]));
                        m.mStandardId = Convert.ToInt32(_tbl.Rows[i]["mStandardId"]);
                    }
                    else
                    {
                        // When the local branch does not apply, the stored StandardID is used, and
                        // a stored 0 becomes null, so no standard id is sent.
                        if (_tbl.Rows[i]["StandardID"] != DBNull.Value)
                        {
                            m.StandardId = Convert.ToInt32(_tbl.Rows[i]["StandardID"]);
                            if (m.StandardId == 0)
                            {
                                m.StandardId = null;
                            }
                        }
                    }
                    // The test on m.ItemTypeID reads the freshly created model, not the row. When
                    // that value is 0, a positive mItemTypeID is resolved through CommonDAL;
                    // otherwise the stored ItemTypeID is read and must not be NULL.
                    if (Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]) > 0 && m.ItemTypeID == 0)
                    {
                        m.ItemTypeID = CommonDAL.GetItemTypeIdByPK(Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]));
                        m.mItemTypeID = Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]);
                    }
                    else
                    {
                        m.ItemTypeID = Convert.ToInt32(_tbl.Rows[i]["ItemTypeID"]);
                    }
                    // The level follows the same rule as the item type: a positive mLevelId is
                    // resolved when the model's LevelId is 0.
                    if (Convert.ToInt32(_tbl.Rows[i]["mLevelId"]) > 0 && m.LevelId == 0)
                    {
                        m.LevelId = CommonDAL.GetLevelIdByPK(Convert.ToInt32(_tbl.Rows[i]["mLevelId"]));
                        m.mLevelId = Convert.ToInt32(_tbl.Rows[i]["mLevelId"]);
                    }
                    else
                    {
                        m.LevelId = Convert.ToInt32(_tbl.Rows[i]["LevelId"]);
                    }
                    // These conversions need non-NULL values. A NULL Weight, Height or flag
                    // throws, and the catch below skips the row.
                    m.Weight = Convert.ToDouble(_tbl.Rows[i]["Weight"]);
                    m.Height = Convert.ToDouble(_tbl.Rows[i]["Height"]);
                    m.RopeAccessRequired = Convert.ToBoolean(_tbl.Rows[i]["RopeAccessRequired"]);
                    m.DynamicDropAccess = Convert.ToBoolean(_tbl.Rows[i]["DynamicDropAccess"]);
                    m.CanItemBeRemoved = Convert.ToBoolean(_tbl.Rows[i]["CanItemBeRemoved"]);
                    if (_tbl.Rows[i]["InspectionFrequency"] != DBNull.Value)
                    {
                        m.InspectionFrequency = Convert.ToDateTime(_tbl.Rows[i]["InspectionFrequency"]);
                    }
                    m.Control = _tbl.Rows[i]["Control"].ToString();
                    m.Condition = _tbl.Rows[i]["Condition"].ToString();
                    m.PrimaryRetention = _tbl.Rows[i]["PrimaryRetention"].ToString();
                    m.SecondaryRetention = _tbl.Rows[i]["SecondaryRetention"].ToString();
                    m.Saftey = _tbl.Rows[i]["Saftey"].ToString();
                    m.ItemSerialNumber = _tbl.Rows[i]["ItemSerialNumber"].ToString();
                    m.Comments = _tbl.Rows[i]["Comments"].ToString();
                    m.ItemTag = _tbl.Rows[i]["ItemTag"].ToString();
                    m.WeightUnit = _tbl.Rows[i]["WeightUnit"].ToString();
                    m.HeightUnit = _tbl.Rows[i]["HeightUnit"].ToString();
                    // CreatedOn and ModifiedOn must also be non-NULL, or the row is skipped.
                    m.CreatedOn = Convert.ToDateTime(_tbl.Rows[i]["CreatedOn"]);
                    m.ModifiedOn = Convert.ToDateTime(_tbl.Rows[i]["ModifiedOn"]);
                    m.CreatedBy = _tbl.Rows[i]["CreatedBy"].ToString();
                    m.ModifiedBy = _tbl.Rows[i]["ModifiedBy"].ToString();
                    list.Add(m);
                    }
                    catch (Exception rowEx)
                    {
                        // Only this row is lost. The error goes to the log, and the loop continues
                        // with the next row.
                        CommonMethods.LogError(rowEx.Message, "InspectionItems.GetUnSyncInspectionItems()", false);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(ex.Message, "InspectionItems.GetUnSyncInspectionItems()", false);
            }
            return list;
        }
        /// <summary>
        /// Applies the same mapping as the parameterless overload to a single item chosen by its
        /// local mItemId. The item is returned only if it still needs uploading, so an item already
        /// in sync gives an empty list. There is no per-row catch here; any error is swallowed
        /// silently, and the list is returned as it stands.
        /// </summary>
        public List<Inspection_ItemsModel> GetUnSyncInspectionItems(int itemid)
        {
            List<Inspection_ItemsModel> list = new List<Inspection_ItemsModel>();
            try
            {
                SQLiteParameter[] sqliteParams = new SQLiteParameter[1];
                sqliteParams[0] = new SQLiteParameter("@itemid", itemid);
                DataTable _tbl = DALSQLite.GetDataTable($@"SELECT mItemId ,ItemId ,LevelId,mLevelId ,ReferenceNo
                                                                                    ,Weight ,Height ,RopeAccessRequired ,DynamicDropAccess
                                                                                    ,CanItemBeRemoved ,InspectionFrequency ,ItemTypeID,mItemTypeID
                                                                                    ,Control ,Condition ,PrimaryRetention
                                                                                    ,SecondaryRetention ,Saftey ,CreatedOn
                                                                                    ,ModifiedOn ,CreatedBy ,ModifiedBy ,StandardId,mStandardId
                                                                                    ,Status ,ItemSerialNumber ,WeightUnit ,HeightUnit, DrawingRefNo, ReferenceCode,Comments,ItemTag,SyncId
                                                                            FROM Inspection_Items item where mitemid = @itemid
                                                                            AND (ItemId is NULL OR IsUpdated =1)", sqliteParams);
                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    Inspection_ItemsModel m = new Inspection_ItemsModel();

                    if (_tbl.Rows[i]["ItemId"] != DBNull.Value)
                    {
                        m.ItemId = Convert.ToInt32(_tbl.Rows[i]["ItemId"]);
                    }
                    m.mItemId = Convert.ToInt32(_tbl.Rows[i]["mItemId"]);
                    if (_tbl.Rows[i]["ReferenceNo"] != DBNull.Value)
                    {
                        m.ReferenceNo = _tbl.Rows[i]["ReferenceNo"].ToString();
                    }
                    if (_tbl.Rows[i]["DrawingRefNo"] != DBNull.Value)
                    {
                        m.DrawingRefNo = _tbl.Rows[i]["DrawingRefNo"].ToString();
                    }
                    if (_tbl.Rows[i]["ReferenceCode"] != DBNull.Value)
                    {
                        m.ReferenceCode = _tbl.Rows[i]["ReferenceCode"].ToString();
                    }
                    if (_tbl.Rows[i]["Status"] != DBNull.Value)
                    {
                        m.Status = _tbl.Rows[i]["Status"].ToString();
                    }
                    if (_tbl.Rows[i]["SyncId"] != DBNull.Value)
                    {
                        m.SyncId = _tbl.Rows[i]["SyncId"].ToString();
                    }
                    // Here a NULL mStandardId is checked first, so it falls through to the stored
                    // StandardID instead of throwing.
                    if (_tbl.Rows[i]["mStandardId"] != DBNull.Value && Convert.ToInt32(_tbl.Rows[i]["mStandardId"]) > 0 && (m.StandardId == 0 || m.StandardId == null))
                    {
                        m.StandardId = CommonDAL.GetStandardIdIDByPK(Convert.ToInt32(_tbl.Rows[i]["mStandardId"]));
                        m.mStandardId = Convert.ToInt32(_tbl.Rows[i]["mStandardId"]);
                    }
                    else
                    {
                        if (_tbl.Rows[i]["StandardID"] != DBNull.Value)
                        {
                            m.StandardId = Convert.ToInt32(_tbl.Rows[i]["StandardID"]);
                            if (m.StandardId == 0)
                            {
                                m.StandardId = null;
                            }
                        }
                    }
                    if (Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]) > 0 && m.ItemTypeID == 0)
                    {
                        m.ItemTypeID = CommonDAL.GetItemTypeIdByPK(Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]));
                        m.mItemTypeID = Convert.ToInt32(_tbl.Rows[i]["mItemTypeID"]);
                    }
                    else
                    {
                        m.ItemTypeID = Convert.ToInt32(_tbl.Rows[i]["ItemTypeID"]);
                    }

                    if (Convert.ToInt32(_tbl.Rows[i]["mLevelId"]) > 0 && m.LevelId == 0)
                    {
                        m.LevelId = CommonDAL.GetLevelIdByPK(Convert.ToInt32(_tbl.Rows[i]["mLevelId"]));
                        m.mLevelId = Convert.ToInt32(_tbl.Rows[i]["mLevelId"]);
                    }
                    else
                    {
                        m.LevelId = Convert.ToInt32(_tbl.Rows[i]["LevelId"]);
                    }
                    m.Weight = Convert.ToDouble(_tbl.Rows[i]["Weight"]);
                    m.Height = Convert.ToDouble(_tbl.Rows[i]["Height"]);
                    m.RopeAccessRequired = Convert.ToBoolean(_tbl.Rows[i]["RopeAccessRequired"]);
                    m.DynamicDropAccess = Convert.ToBoolean(_tbl.Rows[i]["DynamicDropAccess"]);
                    m.CanItemBeRemoved = Convert.ToBoolean(_tbl.Rows[i]["CanItemBeRemoved"]);
                    if (_tbl.Rows[i]["InspectionFrequency"] != DBNull.Value)
                    {
                        m.InspectionFrequency = Convert.ToDateTime(_tbl.Rows[i]["InspectionFrequency"]);
                    }
                    m.Comments = _tbl.Rows[i]["Comments"].ToString();
                    m.ItemTag = _tbl.Rows[i]["ItemTag"].ToString();
                    m.Control = _tbl.Rows[i]["Control"].ToString();
                    m.Condition = _tbl.Rows[i]["Condition"].ToString();
                    m.PrimaryRetention = _tbl.Rows[i]["PrimaryRetention"].ToString();
                    m.SecondaryRetention = _tbl.Rows[i]["SecondaryRetention"].ToString();
                    m.Saftey = _tbl.Rows[i]["Saftey"].ToString();
                    m.ItemSerialNumber = _tbl.Rows[i]["ItemSerialNumber"].ToString();
                    m.WeightUnit = _tbl.Rows[i]["WeightUnit"].ToString();
                    m.HeightUnit = _tbl.Rows[i]["HeightUnit"].ToString();
                    m.CreatedOn = Convert.ToDateTime(_tbl.Rows[i]["CreatedOn"]);
                    m.ModifiedOn = Convert.ToDateTime(_tbl.Rows[i]["ModifiedOn"]);
                    m.CreatedBy = _tbl.Rows[i]["CreatedBy"].ToString();
                    m.ModifiedBy = _tbl.Rows[i]["ModifiedBy"].ToString();
                    list.Add(m);
                }
            }
            catch (Exception)
            {
            }
            return list;
        }
        /// <summary>
        /// Reports whether an item already uses the given reference number, ignoring spaces and
        /// letter case, so "AB 12" matches a stored "ab12". serailnumber is compared with
        /// ReferenceNo, not with ItemSerialNumber. For an existing item (mItemId &gt; 0), its own
        /// row is excluded, so saving it unchanged is not a duplicate. Soft-deleted rows still
        /// count, and any error returns false.
        /// </summary>
        public bool IsduplicateItemInspectionsSqlite(int mItemId, string serailnumber)
        {
            bool found = false;
            string query = null;
            try
            {
                List<SQLiteParameter> sqliteParams = new List<SQLiteParameter>() {
                new SQLiteParameter("@RefNo", serailnumber)
            };
                if (mItemId <= 0)
                {
                    query = @"SELECT ReferenceNo
                                          FROM [Inspection_Items]
                                        WHERE LOWER(REPLACE([ReferenceNo],' ','')) = LOWER(REPLACE(@RefNo,' ',''))";
                }
                else
                {
                    // The two branches select different columns, but only the number of rows
                    // returned is used.
                    query = @"SELECT ItemSerialNumber
                                           FROM [Inspection_Items]
                                        WHERE  LOWER(REPLACE([ReferenceNo],' ','')) = LOWER(REPLACE(@RefNo,' ',''))  And mItemId <> @mItemId";
                    sqliteParams.Add(new SQLiteParameter("@mItemId", mItemId));
                }

                DataTable _employee = new DataTable();

                _employee = DALSQLite.GetDataTable(query, sqliteParams.ToArray());
                if (_employee.Rows.Count > 0)
                {
                    found = true;
                }
            }
            catch (Exception)
            {
                found = false;
            }
            return found;
        }
        /// <summary>
        /// Writes items straight to SQL Server with one stored procedure call per item, each
        /// sending a one-row table built by GetDataTableFromInspectionItemList. The procedure's
        /// first result row fills that item's SyncResult, and its SyncId is set to the local
        /// mItemId. A failure stops the remaining items and appends a single generic error result,
        /// so the list can hold fewer entries than there were items.
        /// </summary>
        public List<SyncResult> SaveInspectionItemsForMobile(List<Inspection_ItemsModel> inspectionitemList)
        {
            List<SyncResult> syncResultList = new List<SyncResult>();
            using (SqlConnection connection = Connections.GetConnection())
            {
                try
                {
                    //set stored procedure name
                    string query = "[dbo].[usp_InsertInspection_Items_ForMobile]";
                    foreach (var item in inspectionitemList)
                    {
                        //put structure of data row in datatable
                        SyncResult syncResult = new SyncResult();
                        DataTable dtSyncResult = new DataTable();

                        // A null ItemId is sent as 0 and OwnerId is reset to an empty Guid. Both
                        // are set on the caller's own model object.
                        item.ItemId = (item.ItemId == null) ? 0 : item.ItemId;
                        item.OwnerId = default(Guid);
                        using (SqlDataAdapter adp = new SqlDataAdapter(query, connection))
                        {
                            adp.SelectCommand.CommandType = CommandType.StoredProcedure;
                            adp.SelectCommand.CommandTimeout = 0;
                            //pass params
                            adp.SelectCommand.Parameters.AddWithValue("@SyncDataTable", GetDataTableFromInspectionItemList(item));
                            adp.Fill(dtSyncResult);
                            // If the procedure returns no rows, the SyncResult stays empty but is
                            // still added to the list.
                            if (dtSyncResult.Rows.Count > 0)
                            {
                                syncResult.EntityId = dtSyncResult.Rows[0]["EntityId"].ToString();
                                syncResult.EntityName = dtSyncResult.Rows[0]["EntityName"].ToString();
                                syncResult.SyncId = item.mItemId.ToString();
                                syncResult.ErrorMessage = dtSyncResult.Rows[0]["ErrorMessage"].ToString();
                                // ErrorOccured is cast directly to bool, so the procedure must
                                // return it as a bit value.
                                syncResult.ErrorOccured = (bool)dtSyncResult.Rows[0]["ErrorOccured"];
                            }

                            string json1 = JsonConvert.SerializeObject(item);
                        }
                        syncResultList.Add(syncResult);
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
                    syncResultList.Add(syncResult);
                }
                finally
                {
                }
            }
            return syncResultList;

        }
        /// <summary>
        /// Writes the server ids from a Sync response back into the local store in one transaction.
        /// For each successful result, the row whose mItemId equals SyncId gets the server ItemId,
        /// a cleared IsUpdated flag, and the server LevelId, ItemTypeID and StandardId that Sync
        /// placed in LocalFKId1, LocalFKId and LocalFKId2. Its pictures, results and corrective
        /// actions receive the same ItemId. Returns the last ExecuteNonQuery result, 0 if none ran,
        /// or -1 on an error, which rolls back the whole list.
        /// </summary>
        public int UpdateInpsectionItemSyncResultSqlite(List<SyncResult> sycnResultlist)
        {

            int isSuccess = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {

                            foreach (var item in sycnResultlist)
                            {
                                if (!item.ErrorOccured)
                                {
                                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                    // EntityId and SyncId must be numeric text. Convert.ToInt32
                                    // throws on anything else, and that fails the whole list.
                                    parameters.Add(new SQLiteParameter("@ItemId", Convert.ToInt32(item.EntityId)));
                                    parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(item.SyncId)));
                                    parameters.Add(new SQLiteParameter("@ItemTypeID", Convert.ToInt32(item.LocalFKId)));
                                    parameters.Add(new SQLiteParameter("@LevelId", Convert.ToInt32(item.LocalFKId1)));
                                    parameters.Add(new SQLiteParameter("@StandardId", Convert.ToInt32(item.LocalFKId2)));
                                    SQLiteParameter[] param = parameters.ToArray();
                                    // Clearing IsUpdated takes the row out of the next
                                    // GetUnSyncInspectionItems result. The child updates give the
                                    // related rows the server item id as well.
                                    cmd.CommandText = @"Update
                                                                                    Inspection_Items
                                                                                       Set
                                                                                    ItemId = @ItemId,IsUpdated = NULL
                                                                                    ,LevelId    = @LevelId
                                                                                    ,ItemTypeID = @ItemTypeID
                                                                                    ,StandardId = @StandardId
                                                                                    ,SyncId = @SyncId
                                                                                    where mItemId = @SyncId;

                                                                                    Update
                                                                                      Inspection_Item_Pictures
                                                                                        Set
                                                                                    ItemId = @ItemId
                                                                                    where mItemId = @SyncId;

                                                                                    Update
                                                                                     Inspection_Results
                                                                                        Set
                                                                                    ItemID = @ItemId
                                                                                    where mItemID = @SyncId;

                                                                                    Update
                                                                                      Corrective_Actions
                                                                                        Set
                                                                                    ItemID = @ItemId
                                                                                    where mItemID = @SyncId";
                                    if (param == null || param.Length == 0)
                                    {
                                        isSuccess = cmd.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        cmd.Parameters.AddRange(param);
                                        isSuccess = cmd.ExecuteNonQuery();
                                    }
                                }


                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    isSuccess = -1;
                }
                finally
                {
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// Performs the same write-back for a single result, but it sets the local mLevelId,
        /// mItemTypeID and mStandardId columns from LocalFKId1, LocalFKId and LocalFKId2 instead of
        /// the server-id columns, and leaves SyncId unchanged. An errored result commits an empty
        /// transaction and returns 0.
        /// </summary>
        public int UpdateInpsectionItemSyncResultSqlite(SyncResult sycnResult)
        {

            int isSuccess = 0;

            using (SQLiteConnection connection = Connections.GetSqliteConnection())
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        using (SQLiteTransaction transaction = connection.BeginTransaction())
                        {
                            if (!sycnResult.ErrorOccured)
                            {
                                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                                parameters.Add(new SQLiteParameter("@ItemId", Convert.ToInt32(sycnResult.EntityId)));
                                parameters.Add(new SQLiteParameter("@SyncId", Convert.ToInt32(sycnResult.SyncId)));
                                parameters.Add(new SQLiteParameter("@mItemTypeID", Convert.ToInt32(sycnResult.LocalFKId)));
                                parameters.Add(new SQLiteParameter("@mLevelId", Convert.ToInt32(sycnResult.LocalFKId1)));
                                parameters.Add(new SQLiteParameter("@mStandardId", Convert.ToInt32(sycnResult.LocalFKId2)));
                                SQLiteParameter[] param = parameters.ToArray();
                                cmd.CommandText = @"Update
                                                            Inspection_Items
                                                                Set
                                                            ItemId = @ItemId
                                                            ,mLevelId    = @mLevelId
                                                            ,mItemTypeID = @mItemTypeID
                                                            ,mStandardId = @mStandardId
                                                            ,IsUpdated = NULL
                                                            where mItemId = @SyncId;

                                                            Update
                                                                Inspection_Item_Pictures
                                                                Set
                                                            ItemId = @ItemId
                                                            where mItemId = @SyncId;

                                                            Update
                                                                Inspection_Results
                                                                Set
                                                            ItemID = @ItemId
                                                            where mItemID = @SyncId;

                                                            Update
                                                                Corrective_Actions
                                                                Set
                                                            ItemID = @ItemId
                                                            where mItemID = @SyncId";
                                if (param == null || param.Length == 0)
                                {
                                    isSuccess = cmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    cmd.Parameters.AddRange(param);
                                    isSuccess = cmd.ExecuteNonQuery();
                                }
                            }

                            transaction.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    isSuccess = -1;
                }
                finally
                {
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// Copies each item into an InspectionItemRequestModel by reflection, matching public
        /// properties by exact name. Properties the request type lacks are dropped, and its extra
        /// properties keep their defaults. A null SyncId on a saved item (mItemId &gt; 0) is filled
        /// from mItemId, so mItemId 17 is sent as SyncId "17".
        /// </summary>
        private List<InspectionItemRequestModel> ConvertToRequest(List<Inspection_ItemsModel> list)
        {
            var result = new List<InspectionItemRequestModel>();

            foreach (var item in list)
            {
                var dto = new InspectionItemRequestModel();
                Type itemType = item.GetType();
                foreach (var prop in itemType.GetProperties())
                {
                    // CreatedBy and ModifiedBy are wrapped in a UserInfo whose Id is the stored
                    // text. Both must be non-null, or ToString throws and the whole conversion
                    // fails.
                    if (prop.Name == "CreatedBy" || prop.Name == "ModifiedBy")
                    {
                        UserInfo userInfo = new UserInfo()
                        {
                            Id = prop.GetValue(item, null).ToString()
                        };
                        foreach (var _p in dto.GetType().GetProperties())
                        {
                            if (_p.Name == prop.Name)
                            {
                                _p.SetValue(dto, userInfo);
                                break;
                            }

                        }

                    }
                    else
                    {
                        foreach (var _p in dto.GetType().GetProperties())
                        {
                            if (_p.Name == prop.Name)
                            {
                                // SetValue needs compatible types: a same-named property of a
                                // different type throws ArgumentException and aborts the
                                // conversion.
                                _p.SetValue(dto, prop.GetValue(item));
                                break;
                            }

                        }
                    }




                }
                // Only a null SyncId is replaced; an empty string is sent as it is.
                if (item.SyncId == null && item.mItemId > 0) dto.SyncId = item.mItemId.ToString();
                result.Add(dto);
            }

            return result;
        }

        /// <summary>
        /// Maps a connection-issue category to the user-facing text stored in SyncErrorInfo.
        /// Unknown and any other value get the generic message.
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
        /// Gets connection result
        /// </summary>
        public ConnectionIssueType LastConnectionError { get; private set; } = ConnectionIssueType.Unknown;
        /// <summary>
        /// Uploads items to the server in batches of five and tallies the outcome in an
        /// ImageSyncSessionResultModel. Before a batch is sent, each item missing a standard id is
        /// passed to SaveStandard. The batch is then converted, posted as {"InspectionItemsList":
        /// [...]}, and each returned SyncResult is counted as a success or a failure. Successful
        /// results get the item's server foreign keys and are written back by
        /// UpdateInpsectionItemSyncResultSqlite. An exception during a batch marks the whole batch
        /// as failed, records its category in LastConnectionError, and stops the run.
        /// </summary>
        public ImageSyncSessionResultModel Sync(List<Inspection_ItemsModel> list)
        {
            int stauts = 0;
            // Twelve items make batches of 5, 5 and 2, because GroupBy keys each item by index /
            // 5: indexes 0–4 give key 0, 5–9 give 1, and 10–11 give 2.
            int batchSize = 5;
            ImageSyncSessionResultModel syncSessionResult = new ImageSyncSessionResultModel();
            // TotalItems is the full input, but the success and failure counts cover only the
            // batches attempted. If batch two of 12 items hits a network error after batch one was
            // fully accepted, SuccessCount is 5, FailedCount is 5, and the last 2 items are in
            // neither count.
            syncSessionResult.TotalItems = list.Count;

            try
            {

                #region Standard
                // Separate in Batches
                var batches = list
                    .Select((item, index) => new { item, index })
                    .GroupBy(x => x.index / batchSize)
                    .Select(g => g.Select(x => x.item).ToList())
                    .ToList();

                foreach (var batch in batches)
                {
                    try
                    {
                        //Sync inspection items and standards
                        if (batch != null && batch.Count > 0)
                        {
                            foreach (var item in batch)
                            {
                                // SaveStandard returns null when mStandardId is missing or 0, so
                                // in practice only items with a local mStandardId but no server
                                // StandardId are changed here.
                                if (item.StandardId == null || item.StandardId == 0 || item.mStandardId == null || item.mStandardId == 0)
                                {
                                    var stardard = SaveStandard(item);
                                    if (stardard != null)
                                    {
                                        item.StandardId = stardard.StandardID;
                                        item.mStandardId = stardard.mStandardID;
                                    }
                                }
                            }
                        }

                        var sync = ConvertToRequest(batch);

                        Dictionary<string, List<InspectionItemRequestModel>> requestBoday = new Dictionary<string, List<InspectionItemRequestModel>>();
                        requestBoday.Add("InspectionItemsList", sync);
                        var jsonBody = JsonConvert.SerializeObject(requestBoday);

                        // If Execute returns null, the foreach below throws, and the generic catch
                        // marks the batch as failed.
                        var syncResult = DOSApi.Execute<List<SyncResult>>(CommonMethods.SAVE_INSPECTION_ITEMS, Method.POST, jsonBody);
                        foreach (var item in syncResult)
                        {
                            if (item.ErrorOccured)
                            {
                                //save sync error
                                item.Save();
                                string referenceNo = "";
                                if (batch != null && batch.Count > 0)
                                {
                                    // The failing item is found by its SyncId so its ReferenceNo
                                    // can go into the message; with no match, the reference part
                                    // is left empty.
                                    referenceNo = batch.FirstOrDefault(x => x.SyncId == item.SyncId)?.ReferenceNo;
                                }
                                syncSessionResult.FailedCount++;
                                // A server-side rejection also sets LastConnectionError, so a run
                                // can end with ServerSyncError even when every request reached the
                                // server.
                                LastConnectionError = ConnectionIssueType.ServerSyncError;
                                syncSessionResult.Errors.Add(ConnectionIssueType.ServerSyncError);
                                syncSessionResult.ErrorDetails.Add(new SyncErrorInfo
                                {
                                    ErrorType = ConnectionIssueType.ServerSyncError,
                                    ErrorMessage = "RefrenceNo : " + referenceNo + " - : " +  GetMessageDetail(ConnectionIssueType.ServerSyncError)
                                });
                                CommonMethods.LogError(ConnectionIssueType.ServerSyncError.ToString() + " - " + item.ErrorMessage, "InspectionItems.Sync() - ServerSyncError", false);

                            }
                            else
                            {
                                syncSessionResult.SuccessCount++;
                                var localItem = batch.FirstOrDefault(x => x.SyncId == item.SyncId);
                                if (localItem != null)
                                {
                                    // These fallbacks turn local keys into server ids when the
                                    // item lacks them. A null mStandardId is looked up as 0. The
                                    // list overload of UpdateInpsectionItemSyncResultSqlite writes
                                    // LocalFKId to ItemTypeID, LocalFKId1 to LevelId and
                                    // LocalFKId2 to StandardId.
                                    item.LocalFKId = (localItem.ItemTypeID > 0) ? localItem.ItemTypeID : CommonDAL.GetItemTypeIdByPK(localItem.mItemTypeID);
                                    item.LocalFKId1 = (localItem.LevelId > 0) ? localItem.LevelId : CommonDAL.GetLevelIdByPK(localItem.mLevelId);
                                    item.LocalFKId2 = (localItem.StandardId > 0) ? localItem.StandardId.Value : CommonDAL.GetStandardIdIDByPK(localItem.mStandardId.GetValueOrDefault());
                                }

                            }
                        }
                        // The write-back receives the whole result list and skips errored entries
                        // itself. A success with no matching local item keeps its incoming
                        // LocalFKId values.
                        UpdateInpsectionItemSyncResultSqlite(syncResult);

                    }
                    // CATCH HTTP / NETWORK EXCEPTIONS FIRST
                    catch (WebException webEx)
                    {
                        string errorMsg = webEx.Message;

                        // WebExceptionStatus maps to a category: a timeout becomes Timeout, a DNS
                        // or connect failure becomes NoInternet, a send, receive or
                        // closed-connection failure becomes PoorConnection, and anything else
                        // becomes Unknown.
                        ConnectionIssueType issueType;
                        // Determinar el tipo de error de conexión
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

                        // Guardar para uso externo
                        LastConnectionError = issueType;
                        syncSessionResult.Errors.Add(issueType);
                        syncSessionResult.ErrorDetails.Add(new SyncErrorInfo
                        {
                            ErrorType = issueType,
                            ErrorMessage = GetMessageDetail(issueType)
                        });
                        syncSessionResult.FailedCount += batch.Count;
                        // Log
                        CommonMethods.LogError($"{issueType.ToString()} - {errorMsg}", "InspectionItems.Sync() - WebException", false);

                        // break leaves the batch loop, so later batches are not tried and stay out
                        // of both counts.
                        break; // Exit loop on connection error

                    }
                    //SocketException
                    catch (System.Net.Sockets.SocketException sockEx)
                    {
                        // A socket error is recorded as PoorConnection in LastConnectionError and
                        // Errors, while its detail entry carries the server-sync category and
                        // text.
                        LastConnectionError = ConnectionIssueType.PoorConnection;
                        syncSessionResult.Errors.Add(ConnectionIssueType.PoorConnection);
                        syncSessionResult.ErrorDetails.Add(new SyncErrorInfo
                        {
                            ErrorType = ConnectionIssueType.ServerSyncError,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.ServerSyncError)
                        });
                        syncSessionResult.FailedCount += batch.Count;
                        CommonMethods.LogError($"{ConnectionIssueType.PoorConnection.ToString()} - {sockEx.Message}", "InspectionItems.Sync() - SocketException", false);

                        break;
                    }
                    // TimeoutException
                    catch (TaskCanceledException taskEx)
                    {
                        // A TaskCanceledException is treated as a timeout and also stops the run.
                        LastConnectionError = ConnectionIssueType.Timeout;
                        syncSessionResult.Errors.Add(ConnectionIssueType.Timeout);
                        syncSessionResult.ErrorDetails.Add(new SyncErrorInfo
                        {
                            ErrorType = ConnectionIssueType.ServerSyncError,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.ServerSyncError)
                        });
                        syncSessionResult.FailedCount += batch.Count;
                        CommonMethods.LogError($"{ConnectionIssueType.Timeout.ToString()} - {taskEx.Message}", "InspectionItems.Sync() - TaskCanceled/Timeout", false);

                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception inside a batch, such as a local database or
                        // conversion error, is recorded as Unknown and also stops the run.
                        LastConnectionError = ConnectionIssueType.Unknown;
                        syncSessionResult.Errors.Add(ConnectionIssueType.Unknown);
                        syncSessionResult.ErrorDetails.Add(new SyncErrorInfo
                        {
                            ErrorType = ConnectionIssueType.Unknown,
                            ErrorMessage = GetMessageDetail(ConnectionIssueType.ServerSyncError)
                        });
                        syncSessionResult.FailedCount += batch.Count;
                        CommonMethods.LogError($"{ConnectionIssueType.Unknown.ToString()} - {ex.Message}", "InspectionItems.Sync() - batch", false);
                        break;

                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Only errors outside the per-batch handling reach here. They are logged, and the
                // tallies gathered so far are returned.
                string msg = ex.Message;
                CommonMethods.LogError(msg, "InspectionItems.Sync()", false);
                stauts = -1;
            }

            return syncSessionResult;
        }
        /// <summary>
        /// Re-saves an item's local standard under a fixed standard type, pushes it to the server
        /// when possible, and returns the stored model, or null. It returns null at once when
        /// mStandardId is missing or 0. Otherwise it rebuilds a StandardModel from the local
        /// standard's name and SyncId and saves it locally. It pushes the standard to the server
        /// only when the save returned an id above 0 and an internet connection is found. It then
        /// reads the standard again by name and mStandardID, so Sync receives the StandardID now
        /// stored.
        /// </summary>
        private StandardModel SaveStandard(Inspection_ItemsModel _ispM)
        {
            StandardType st = new StandardType();
            // The type lookup runs before the try, so an exception here, or a null type read when
            // the model below is built, reaches Sync's batch handler instead of turning into a
            // null return.
            var standardTypeM = st.Get("Drops Reliable Securing");

            string name = "";
            string _sync = "";
            Standard _std = new Standard();
            StandardModel _sm;
            // Comparing a null nullable int with 0 gives false, so a missing mStandardId takes the
            // else branch and returns null.
            if (_ispM.mStandardId > 0)
            {
                // If the local standard is not found, name and _sync stay empty strings, and the
                // model below is built with them.
                var _s = _std.GetStandardModelbymStandardId(_ispM.mStandardId.Value);
                if (_s != null)
                {
                    name = _s.Name;
                    _sync = _s.SyncId;
                }
            }
            else
            {
                return null;

            }

            _sm = new StandardModel()
            {
                ItemtypeID = _ispM.ItemTypeID,
                mItemtypeID = _ispM.mItemTypeID,
                Name = name,
                mStandardID = _ispM.mStandardId.Value,
                Standardtypeid = standardTypeM.StandardID,
                StandardTypeName = standardTypeM.StandardName,
                SyncId = _sync,

            };

            try
            {
                int stdId = new Standard().InsertUpdateStandardSqlite(_sm);

                //Sync standard to server
                if (stdId > 0 && InternetConnection.CheckForInternetConnection())
                {
                    List<StandardRequestModel> standards = new List<StandardRequestModel>();
                    // Convert.ToInt32 on the model's SyncId throws on non-numeric text, including
                    // an empty string, and the catch below then returns null.
                    standards.Add(new StandardRequestModel()
                    {
                        StandardID = _sm.StandardID,
                        Standardtypeid = _sm.Standardtypeid,
                        StandardTypeName = _sm.StandardTypeName,

                        Name = name,

                        ItemtypeID = _sm.ItemtypeID,
                        ItemTypeName = _sm.ItemTypeName,
                        CreatedOn = _sm.CreatedOn,
                        ModifiedOn = _sm.ModifiedOn,
                        SyncId = Convert.ToInt32(_sm.SyncId),
                        CreatedBy = new UserInfo
                        {
                            Id = _sm.CreatedById
                        },
                        ModifiedBy = new UserInfo
                        {
                            Id = _sm.ModifiedById
                        },
                        CreatedById = _sm.CreatedById,
                        ModifiedById = _sm.ModifiedById
                    });

                    // Whether or not the push succeeds, the re-read below returns the local row.
                    new Standard().Sync(standards);


                }
                // The lookup uses both the name and mStandardID. If it finds nothing, its result
                // is what Sync receives.
                _sm = new Standard().GetStandardModel(name, _sm.mStandardID);

                return _sm;


            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Sends the given server ids to the delete endpoint as {"Ids": [...]}, saves each errored
        /// result through SyncResult.Save, and then removes the accepted items and their child rows
        /// from the local store. Returns how many results came back, successful or not, or 0 after
        /// a logged failure. A -1 from the local delete is not passed on.
        /// </summary>
        public int DeleteSync(List<Entity> ids)
        {

            try
            {

                Dictionary<string, List<Entity>> requestBoday = new Dictionary<string, List<Entity>>();
                requestBoday.Add("Ids", ids);

                var jsonBody = JsonConvert.SerializeObject(requestBoday);

                var result = DOSApi.Execute<List<SyncResult>>(CommonMethods.DELETE_INSPECTION_ITEMS, Method.POST, jsonBody);
                foreach (var item in result)
                {
                    // Errored results are saved here and are also skipped by the local delete that
                    // follows, so those rows stay flagged for a later attempt.
                    if (item.ErrorOccured) item.Save();
                }

                //Delete synced items from local db
                DeleteInspectionItemsAfterSyncSqlite(result);

                // The count includes failed results, so a positive return does not mean every id
                // was deleted.
                return result.Count;
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message;
                CommonMethods.LogError(errorMsg, "InspectionItems.DeleteSync()", false);
                return 0;
            }
        }
        /// <summary>
        /// Returns one model per item stored under the given local level, with only LevelId filled
        /// in. Soft-deleted items are included. Errors are logged, and whatever was collected so
        /// far is returned.
        /// </summary>
        public List<Inspection_ItemsModel> GetItemInspectionsByLevelId(int mlevelId)
        {
            List<Inspection_ItemsModel> list = new List<Inspection_ItemsModel>();
            try
            {
                SQLiteParameter[] sqliteParams = new[] {
                new SQLiteParameter("@mlevelId", mlevelId)};

                //Get data from local db
                DataTable _tbl = DALSQLite.GetDataTable($"SELECT * FROM Inspection_Items WHERE mLevelId = @mlevelId", sqliteParams);
                if (_tbl.Rows.Count > 0)
                {
                    foreach (DataRow row in _tbl.Rows)
                    {
                        // A NULL LevelId makes Convert.ToInt32 throw, which ends the loop in the
                        // logged catch.
                        Inspection_ItemsModel model = new Inspection_ItemsModel()
                        {
                            LevelId = Convert.ToInt32(row["LevelId"]),
                        };
                        list.Add(model);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message;
                CommonMethods.LogError(errorMsg, "ItemInspections.GetItemInspectionsByLevelId()", false);
            }
            return list;
        }
    }

}
