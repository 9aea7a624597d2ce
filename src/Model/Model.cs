/*
 * Defines the record shapes used across the app: areas, zones, items and their pictures, results,
 * item types, prompts, standards, jobs, inspectors, rigs, securing lookups and users, along with
 * the list-response wrappers that carry them. It also holds process-wide static flags and report
 * state, and SyncResult, which keeps a log of sync outcomes in a local SQLite table. Many entities
 * carry two ids, a plain one and one prefixed with "m". SyncResult.GetAll uses the "m" column as
 * SyncId and the plain column as EntityId. It lists a row as pending when the plain id is null or
 * IsUpdated = 1. Save creates the log table on first use and then inserts a row, GetAll reads that
 * table beside the pending rows, and ClearAll empties it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using IxsaVo.Common;
using Newtonsoft.Json;

namespace IxsaVo.Model
{
    /// <summary>
    /// An area row that points to its zone by both id forms and by name, with audit fields and an
    /// IsSynced flag.
    /// </summary>
    public class Inspection_AreasModel
    {
        public int AreaId { get; set; }
        public int mAreaId { get; set; }
        public string AreaName { get; set; }
        public int ZoneID { get; set; }
        public int mZoneID { get; set; }
        public bool IsSynced { get; set; }
        public string ZoneName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// An inspected item holding its level, area and zone keys, its type and standard references,
    /// retention and safety text, and units for Weight and Height. It also carries its pictures.
    /// </summary>
    public class Inspection_ItemsModel : BaseResponse
    {
        public string SyncId { get; set; }
        /// <summary>
        /// In the Inspection_Items table, a null ItemId is one of the two conditions under which
        /// SyncResult.GetAll lists the item as pending. The other is IsUpdated = 1.
        /// </summary>
        public int? ItemId { get; set; }
        public int mItemId { get; set; }
        public int? InspectorId { get; set; }
        public string ItemName { get; set; }

        public string ReferenceNo { get; set; }
        public int LevelId { get; set; }
        public int mLevelId { get; set; }
        public double Weight { get; set; }
        public double Height { get; set; }
        public string ItemSerialNumber { get; set; }
        public bool RopeAccessRequired { get; set; }
        public bool DynamicDropAccess { get; set; }
        public bool CanItemBeRemoved { get; set; }
        /// <summary>
        /// Held as a nullable date, not as a count or interval.
        /// </summary>
        public DateTime? InspectionFrequency { get; set; }
        public int ItemTypeID { get; set; }
        public int mItemTypeID { get; set; }
        public string Control { get; set; }
        public string Condition { get; set; }
        public string PrimaryRetention { get; set; }
        public string SecondaryRetention { get; set; }
        public string Saftey { get; set; }
        public int? StandardId { get; set; }
        public int? mStandardId { get; set; }
        public string Location { get; set; }
        public string WeightUnit { get; set; }
        public string HeightUnit { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string Status { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int AreaId { get; set; }
        public int mAreaId { get; set; }
        public int Notes { get; set; }
        /// <summary>
        /// Stays null until a caller assigns a list, so iterate only after a null check.
        /// </summary>
        public List<Inspection_Item_PicturesModel> Inspection_Item_Pictures { get; set; }
        /// <summary>
        /// Only code in this assembly can assign ZoneID and mZoneID.
        /// </summary>
        public int ZoneID { get; internal set; }
        public int mZoneID { get; internal set; }

        /// <summary>
        /// Typed as object, so callers must check or cast the runtime value before using it.
        /// </summary>
        public object OwnerId { get; set; }

        public string DrawingRefNo { get; set; }

        public string ReferenceCode { get; set; }

        public string Comments { get; set; }

        public string ItemTag { get; set; }

    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// One picture of an item, linked by ItemId/mItemId. It can carry the image as a server path, a
    /// local path, a base64 string or raw bytes, plus a thumbnail path and a sort order.
    /// </summary>
    public class Inspection_Item_PicturesModel
    {
        public string SyncId { get; set; }
        /// <summary>
        /// A null PictureId in Inspection_Item_Pictures makes GetAll list that picture as pending.
        /// </summary>
        public int? PictureId { get; set; }
        public int mPictureId { get; set; }
        public string PicturePath { get; set; }
        public string LocalImagePath { get; set; }
        public string Picture { get; set; }
        public int? ItemId { get; set; }
        public int mItemId { get; set; }
        public int JobNo { get; set; }
        public string ImageBase64 { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ThumbnailPath { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Only code in this assembly can set the byte form.
        /// </summary>
        public byte[] itemImageBinary { get; internal set; }
        public bool isCUPic { get; set; }
        public int PicSortOrder { get; set; }
        public string Comments { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// The answer to one inspection prompt for one item within a job. Each of the three references
    /// is held in both id forms.
    /// </summary>
    public class Inspection_Results
    {
        public string SyncId { get; set; }
        public int mIns_res_ID { get; set; }
        public int? ins_res_ID { get; set; }
        public int mItemID { get; set; }
        public int? ItemID { get; set; }
        public int InspectionpromptID { get; set; }
        public int mInspectionpromptID { get; set; }
        public string Results { get; set; }
        public string Comments { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int JobNo { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// A zone within a rig. ZoneOrder is nullable, so code that sorts by it must handle zones that
    /// have no order.
    /// </summary>
    public class Inspection_ZonesModel
    {
        public int ZoneID { get; set; }
        public int mZoneID { get; set; }
        public string ZoneName { get; set; }
        public int RigID { get; set; }
        public int? ZoneOrder { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        public bool IsSynced { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Wraps the inspectors returned by a list call.
    /// </summary>
    public class InspectorList : BaseListResponse
    {
        public List<InspectorModel> inspectorList { get; set; }
    }

    /// <summary>
    /// An inspector with contact details and a signature, which can be held as a URL, a thumbnail
    /// URL or base64 text.
    /// </summary>
    public class InspectorModel
    {
        public int InspectorId { get; set; }
        public string InspectorName { get; set; }
        public string EmailAddress { get; set; }
        public string Qualification { get; set; }
        public string SignatureUrl { get; set; }
        public string SignatureBase64 { get; set; }
        public string SignatureThumbnailUrl { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Carries a raw DataTable instead of a typed list, so its columns are whatever the producing
    /// query selected.
    /// </summary>
    public class iteminventoryResponsSqlite : BaseListResponse
    {
        public DataTable iteminventoryList { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// CHECKLIST and IsUpdated are ints here rather than bools. The prompts can arrive either as
    /// the single InspectionPrompt string or as a typed list from the request-model namespace.
    /// </summary>
    public class ItemTypeModel
    {
        public int ItemTypeID { get; set; }
        public int mItemTypeID { get; set; }
        public string Name { get; set; }
        public int CHECKLIST { get; set; }
        public int IsUpdated { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string SyncId { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
        public string InspectionPrompt { get; set; }
        public List<IxsaVo.RequestModel.InspectionPromptRequestModel> InspectionPromptList { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Adds DeletedRecordsId next to the returned item types, so a receiver can drop local rows
    /// whose ids appear in that list.
    /// </summary>
    public class ItemTypesListResponse: BaseListResponse
    {
        public List<ItemTypeModel> ItemTypes { get; set; }
        public List<int> DeletedRecordsId { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// A prompt tied to an item type. It holds nullable references, in both id forms, to primary,
    /// secondary and safety securing entries.
    /// </summary>
    public class Item_Inspection_PromptModel
    {
        public int minspectionpromptID { get; set; }
        public int inspectionpromptID { get; set; }
        public string SyncId { get; set; }
        public string Prompt { get; set; }
        public string Reference { get; set; }
        public int? ItemTypeID { get; set; }
        public int? mItemTypeID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
        public int? PSId { get; set; }
        public int? mPSId { get; set; }
        public int? SCSId { get; set; }
        public int? mSCSId { get; set; }
        public int? SSId { get; set; }
        public int? mSSId { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// JobNo is the integer key, while JobNumber is a separate text value. NextInpsection may be
    /// null when no next date is set.
    /// </summary>
    public class JobInfoModel
    {
        public int JobNo { get; set; }
        public int RigID { get; set; }
        public string JobNumber { get; set; }
        public string JobDescription { get; set; }
        public DateTime InspectionDate { get; set; }
        public DateTime? NextInpsection { get; set; }
        public int JobStauts { get; set; }
        public int CurrentStage { get; set; }
        public string CurrentStageName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Links one inspector to one job, with audit fields.
    /// </summary>
    public class JobInspector
    {
        public int JobInspectorId { get; set; }
        public int InspectorId { get; set; }
        public int JobNo { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Derives from BaseResponse, unlike JobInspectorsList below, which derives from
    /// BaseListResponse and holds the slimmer JobInspectorModel.
    /// </summary>
    public class JobInspectorList : BaseResponse
    {
        public List<JobInspector> JobInspList { get; set; }
    }

    public class JobInspectorModel
    {
        public int JobInspectorId { get; set; }
        public int InspectorId { get; set; }
        public int JobNo { get; set; }

    }
    public class JobInspectorsList : BaseListResponse
    {
        public List<JobInspectorModel> JobInspectorList { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class JobsListResponse : BaseListResponse
    {
        public List<JobInfoModel> Jobs { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Login credentials as two plain strings.
    /// </summary>
    public class LoginModel
    {
        public string LoginId { get; set; }
        public string Password { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class OrganizationSetting
    {
        public int OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public string OrganiztionLogo1URL { get; set; }
        public string ClientName { get; set; }

    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Unlike the other list responses here, it has no base class and declares its own record
    /// count, id, success flag and error list.
    /// </summary>
    public class OrganizationSettingsResponse
    {

        public List<OrganizationSetting> OrganizationSettings { get; set; }
        public int TotalRecords { get; set; }

        public int Id { get; set; }
        public bool Success { get; set; }

        public List<string> Errors { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class PrimarySecuringlistResponse : BaseListResponse
    {
        public List<PrimarySecuringModel> primarySecuringlist { get; set; }
    }
    /// <summary>
    /// Each securing entry itself derives from BaseListResponse, so every row also carries whatever
    /// members that base type declares.
    /// </summary>
    public class PrimarySecuringModel : BaseListResponse
    {
        public int Id { get; set; }
        public int mPSId { get; set; }
        public string Name { get; set; }
        public string SyncId { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Every member is static, so one set of flags is shared across the whole process rather than
    /// per window or per operation. IsRefreshData can only be set from within this assembly.
    /// </summary>
    public class ProgressBar
    {
        public static bool IsSync { get; set; }
        public static bool IsExportExcell { get; set; }
        public static bool IsImportExcell { get; set; }
        public static bool IsFetchData { get; set; }
        public static bool IsDefaultData { get; set; }
        public static bool IsRefreshData { get; internal set; }
    }
}

namespace IxsaVo.Model
{
    public class RefCodeListResponse : BaseListResponse
    {
        public List<RefCodeModel> RefCodeList { get; set; }
    }

    /// <summary>
    /// SyncId is an int here, while the other models in this file hold it as a string.
    /// </summary>
    public class RefCodeModel
    {
        public int RefCodeId { get; set; }
        public string RefCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
        public int SyncId { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Static values shared process-wide; a value set for one report stays in place until something
    /// overwrites it.
    /// </summary>
    public class ReportView
    {
        public static int pipedetailId { get; set; }
        public static string SearchTxt { get; set; }
        public static string ReportName { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// RigID is nullable, while ClientID and RigType are not.
    /// </summary>
    public class Rig
    {
        public int? RigID { get; set; }
        public int ClientID { get; set; }
        public string ClientName { get; set; }
        public string RigName { get; set; }
        public string RigLocation { get; set; }
        public int RigType { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }

    }
}

namespace IxsaVo.Model
{
    public class RigsListResponse:BaseListResponse
    {
        public List<Rig> Rigs { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class SafetySecuringListResponse : BaseListResponse
    {
        public List<SafetySecuringModel> SafetySecuringlist { get; set; }
    }
    /// <summary>
    /// The JsonIgnore attribute keeps Id out of Newtonsoft serialization and out of
    /// deserialization. SSId is the id that travels in JSON.
    /// </summary>
    public class SafetySecuringModel
    {
        [JsonIgnore]
        public int Id { get; set; }
        public int SSId { get; set; }
        public string SSName { get; set; }
        public string SyncId { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }

    }
}

namespace IxsaVo.Model
{
    public class SecondarySecuringlistResponse : BaseListResponse
    {
        public List<SecondarySecuringModel> secondarySecuringlist { get; set; }
    }
    /// <summary>
    /// CreatedOn and ModifiedOn can only be assigned inside this assembly.
    /// </summary>
    public class SecondarySecuringModel : BaseListResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string SyncId { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime CreatedOn { get; internal set; }
        public DateTime ModifiedOn { get; internal set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// A standard with nullable links to its standard type and item type. Both links are held in
    /// both id forms, alongside their display names.
    /// </summary>
    public class StandardModel
    {
        public int StandardID { get; set; }
        public int mStandardID { get; set; }
        public int? Standardtypeid { get; set; }
        public int? mStandardtypeid { get; set; }
        public string StandardTypeName { get; set; }
        public string Name { get; set; }
        public int? ItemtypeID { get; set; }
        public int? mItemtypeID { get; set; }
        public string ItemTypeName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
        public string CreatedByName { get; set; }
        public string ModifiedByName { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Like the item type response, it returns DeletedRecordsId so receivers can remove standards
    /// deleted elsewhere.
    /// </summary>
    public class StandardsListResponse: BaseListResponse
    {
        public List<StandardModel> Standards { get; set; }
        public List<int> DeletedRecordsId { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class StandardTypeModel
    {
        public int StandardID { get; set; }
        public int mStandardID { get; set; }
        public string StandardName { get; set; }
        public bool CurrentInspection { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class StandardTypesListResponse : BaseListResponse
    {
        public List<StandardTypeModel> StandardTypes { get; set; }
        public List<int> DeletedRecordsId { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// Both a carrier for one sync outcome and the gateway to the SyncResult log table. Save writes
    /// only SyncId, EntityName, EntityId and ErrorMessage. The picture, image and LocalFKId members
    /// are not stored by these methods.
    /// </summary>
    public class SyncResult
    {
        public string SyncId { get; set; }
        public string EntityId { get; set; }
        public bool ErrorOccured { get; set; }
        public string ErrorMessage { get; set; }
        public string SyncDate { get; set; }
        public string PictureId { get; set; }
        public string ImagePath { get; set; }
        public string ImageThumbnailPath { get; set; }
        public string EntityName { get; set; }
        public int LocalFKId { get; set; }
        public int LocalFKId1 { get; set; }
        public int LocalFKId2 { get; set; }
        public int LocalFKId3 { get; set; }
        /// <summary>
        /// Opens its own connection and creates the SyncResult table if sqlite_master does not list
        /// it. It then inserts this object as one row inside a transaction and returns the
        /// affected-row count, which is 1 on success. Any exception is logged rather than thrown
        /// and leaves the return value at 0.
        /// </summary>
        public int Save()
        {
            string sql = "Insert into SyncResult(SyncDate, SyncId, EntityName, EntityId, ErrorMessage)";
            sql += " Values(@SyncDate, @SyncId, @EntityName, @EntityId, @ErrorMessage)";
            int recordsAffected = 0;
            using (var con = Connections.GetSqliteConnection())
            {
                try
                {
                    using (var cmd = new SQLiteCommand(con))
                    {
                        // The count is 0 or 1. When it is 0, the table is built before the insert
                        // so the first Save on a fresh database still succeeds.
                        cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='SyncResult'";
                        var tblCount = Convert.ToInt32(cmd.ExecuteScalar());
                        if (tblCount <= 0)
                        {
                            // ID autoincrements. SyncDate is the only NOT NULL data column, and
                            // the insert always supplies it.
                            cmd.CommandText = "CREATE TABLE [SyncResult] (";
                            cmd.CommandText += "[ID] integer COLLATE BINARY NOT NULL PRIMARY KEY AUTOINCREMENT,";
                            cmd.CommandText += "[SyncDate] datetime COLLATE BINARY NOT NULL, ";
                            cmd.CommandText += "[SyncId] nvarchar COLLATE BINARY, ";
                            cmd.CommandText += "[EntityName] nvarchar COLLATE BINARY, ";
                            cmd.CommandText += "[EntityId] nvarchar COLLATE BINARY, ";
                            cmd.CommandText += "[ErrorMessage] nvarchar COLLATE BINARY)";
                            cmd.ExecuteNonQuery();
                        }
                        using (var txn = con.BeginTransaction())
                        {
                            var parameters = new List<SQLiteParameter>();
                            // The timestamp comes from the local clock at save time. The object's
                            // SyncDate property is ignored.
                            parameters.Add(new SQLiteParameter("@SyncDate", DateTime.Now));
                            parameters.Add(new SQLiteParameter("@SyncId", SyncId));
                            parameters.Add(new SQLiteParameter("@EntityName", EntityName));
                            parameters.Add(new SQLiteParameter("@EntityId", EntityId));
                            parameters.Add(new SQLiteParameter("@ErrorMessage", ErrorMessage));
                            var para = parameters.ToArray();
                            cmd.CommandText = sql;
                            cmd.Parameters.AddRange(para);
                            // If this throws, Commit is skipped, and disposing the uncommitted
                            // transaction rolls it back. The catch then logs the error and 0 is
                            // returned.
                            recordsAffected = cmd.ExecuteNonQuery();
                            txn.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonMethods.LogError(ex.Message, "SyncResult.Save()", false);
                }
            }
            return recordsAffected;
        }

        /// <summary>
        /// Builds one list from five queries, in order: pending items, log rows about syncing,
        /// pending item pictures, pending corrective actions, and pending corrective action
        /// pictures. No query selects EntityName. Each block's loop sweeps the whole list but fills
        /// only blank names, so each label lands only on the rows just added. Reordering the blocks
        /// changes which label each row gets.
        /// </summary>
        public List<SyncResult> GetAll()
        {
            var syncList = new List<SyncResult>();
            try
            {
                // No parameters are bound; every query is a fixed string.
                var parameters = new List<SQLiteParameter>();
                var sparams = parameters.ToArray();
                // The LEFT JOIN keeps items that have no log row; for those rows SyncDate and
                // ErrorMessage come back null. An item that matches several log rows appears once
                // per match. SyncDate is cast to TEXT because the property is a string. Example:
                // an item with mItemId 7, ItemId NULL and no log row yields SyncId 7, an empty
                // EntityId and a null SyncDate.
                var sql = "SELECT i.mItemId AS SyncId ,i.ItemId as EntityId,  CAST(s.SyncDate AS TEXT) AS SyncDate, s.ErrorMessage FROM Inspection_Items i LEFT JOIN ";
                sql += "SyncResult s ON s.SyncId = i.mItemId where i.ItemId is NULL OR i.IsUpdated = 1";
                var dt = DALSQLite.GetDataTable(sql, sparams);
                syncList.AddRange(dt.ToList<SyncResult>());
                foreach (var syncItem in syncList)
                {
                    if (string.IsNullOrEmpty(syncItem.EntityName)) syncItem.EntityName = "Inspection_Items";
                }

                // Takes only log rows whose EntityName contains "Sync"; SQLite LIKE ignores ASCII
                // case. The name and the message are merged into ErrorMessage, with COALESCE
                // turning a null part into an empty one. For example, name "SyncAll" and a null
                // message give "SyncAll - ". These rows have no SyncId or EntityId.
                sql = "SELECT   CAST(SyncDate AS TEXT) AS SyncDate,    (COALESCE(EntityName, '') || ' - ' || COALESCE(ErrorMessage, '')) AS ErrorMessage FROM SyncResult";
                sql += " Where EntityName like '%Sync%'";
                dt = DALSQLite.GetDataTable(sql, sparams);
                syncList.AddRange(dt.ToList<SyncResult>());
                foreach (var syncItem in syncList)
                {
                    if (string.IsNullOrEmpty(syncItem.EntityName)) syncItem.EntityName = "Sync Records.";
                }

                // Same pattern for pictures. A null PictureId or IsUpdated = 1 marks the picture
                // pending, and the log is joined on mPictureId.
                sql = "SELECT i.mPictureId AS SyncId ,i.PictureId as EntityId, CAST(s.SyncDate AS TEXT) AS SyncDate, s.ErrorMessage FROM Inspection_Item_Pictures i LEFT JOIN ";
                sql += "SyncResult s ON s.SyncId = i.mPictureId Where i.PictureId IS NULL OR i.IsUpdated = 1";
                dt = DALSQLite.GetDataTable(sql, sparams);
                syncList.AddRange(dt.ToList<SyncResult>());
                foreach (var syncItem in syncList)
                {
                    if (string.IsNullOrEmpty(syncItem.EntityName)) syncItem.EntityName = "Inspection_Item_Pictures";
                }

                // Same pattern for corrective actions, keyed by mcarid and carid.
                sql = "SELECT i.mcarid AS SyncId ,i.carid as EntityId, CAST(s.SyncDate AS TEXT) AS SyncDate, s.ErrorMessage FROM Corrective_Actions i LEFT JOIN ";
                sql += "SyncResult s ON s.SyncId = i.mcarid Where i.carID IS NULL  OR i.IsUpdated =1";
                dt = DALSQLite.GetDataTable(sql, sparams);
                syncList.AddRange(dt.ToList<SyncResult>());
                foreach (var syncItem in syncList)
                {
                    if (string.IsNullOrEmpty(syncItem.EntityName)) syncItem.EntityName = "Corrective_Actions";
                }

                // Same pattern for corrective action pictures. Their label,
                // "Corrective_Action_Pictures", differs from the table name.
                sql = "SELECT i.mcar_pic_id AS SyncId ,i.car_pic_id as EntityId, CAST(s.SyncDate AS TEXT) AS SyncDate, s.ErrorMessage FROM Corrective_Actions_Pictures i LEFT JOIN ";
                sql += "SyncResult s ON s.SyncId = i.mcar_pic_id Where i.car_pic_ID IS NULL  OR i.IsUpdated =1";
                dt = DALSQLite.GetDataTable(sql, sparams);
                syncList.AddRange(dt.ToList<SyncResult>());
                foreach (var syncItem in syncList)
                {
                    if (string.IsNullOrEmpty(syncItem.EntityName)) syncItem.EntityName = "Corrective_Action_Pictures";
                }
            }
            catch (Exception ex)
            {
                // Rows gathered before the failing query are still returned, so a caller may
                // receive a partial list with no exception.
                CommonMethods.LogError(ex.Message, "SyncResult.GetAll()", false);
            }
            return syncList;

        }

        /// <summary>
        /// Deletes every row in the log and returns the count that DALSQLite.ExecNonQuery reports.
        /// Unlike Save and GetAll, it has no try/catch, so a failure reaches the caller. SQLite
        /// matches the upper-case table name to SyncResult regardless of case.
        /// </summary>
        public int ClearAll()
        {
            var parameters = new List<SQLiteParameter>();
            var sparams = parameters.ToArray();
            var rt = DALSQLite.ExecNonQuery("DELETE FROM SYNCRESULT", sparams);
            return rt;
        }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// CreatedOn and ModifiedOn are strings here rather than DateTime values, so callers must parse
    /// them before comparing dates.
    /// </summary>
    public class SystemUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string CreatedOn { get; set; }
        public string ModifiedOn { get; set; }
        public int? ClientID { get; set; }
        /// <summary>
        /// Roles come as a list of UserRole entries, and it may be null if none were supplied.
        /// </summary>
        public List<UserRole> UserRoles { get; set; }
        public bool IsActiveForMobile { get; set; }
        public bool IsActiveForPortal { get; set; }
        public int InspectorId { get; set; }
    }
}

namespace IxsaVo.Model
{
    public class UserInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

namespace IxsaVo.Model
{
    /// <summary>
    /// A role with its id, its name and a description.
    /// </summary>
    public class UserRole
    {
        public string ID { get; set; }
        public string Role { get; set; }
        public string Description { get; set; }
    }
}
