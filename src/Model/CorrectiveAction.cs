/*
 * Corrective action records, their pictures and statuses, plus the list replies that carry them.
 * Pictures exist in two list forms: the internal one holds DAL entities, and the public one holds
 * Corrective_ActionsModel-side picture models. A corrective action can hold its own picture list.
 * Each action keeps both a nullable carID and a plain mcarID, and the same pairing applies to its
 * item and inspection result. Every list here is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace IxsaVo.Model
{
    /// <summary>
    /// Internal, so only this assembly can use it; it holds DAL Corrective_Actions_Pictures
    /// entities rather than models.
    /// </summary>
    internal class CorrectiveActionPicturesList : BaseListResponse
    {
        public List<IxsaVo.DAL.Corrective_Actions_Pictures> CorrectiveActionPictures { get; set; }
    }
    public class CorrectiveActionPicturesListResponse : BaseListResponse
    {
        public List<Corrective_Actions_PicturesModel> CorrectiveActionPictures { get; set; }
    }

    public class CorrectiveActionsListResponse:BaseListResponse
    {
        public List<Corrective_ActionsModel> CorrectiveActions { get; set; }
    }

    public class CorrectiveActionStatusListResponse : BaseListResponse
    {
        public List<CorrectiveActionStatusModel> CorrectiveActionStatuses { get; set; }
    }

    public class CorrectiveActionStatusModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
    }

    public class Corrective_ActionsModel
    {
        public string SyncId { get; set; }
        public int JobNo { get; set; }
        public int? carID { get; set; }
        /// <summary>
        /// Only this assembly can set mcarID; outside callers can only read it, and it stays 0
        /// until then.
        /// </summary>
        public int  mcarID { get; internal set; }
        /// <summary>
        /// The explicit null matches the default for int? and changes nothing.
        /// </summary>
        public int? ItemID { get; set; } = null;
        /// <summary>
        /// Internal setter like mcarID, so only this assembly can set it.
        /// </summary>
        public int mItemID { get; internal set; }
        public int? InspectionResultId { get; set; }
        public int mInspectionResultId { get; set; } = 0;

        public string Observation { get; set; }

        public string RecomendedActions { get; set; }


        /// <summary>
        /// Status is a bare integer; nothing here links it to CorrectiveActionStatusModel.Id.
        /// </summary>
        public int Status { get; set; } = 0;

        public int CriticalityId { get; set; } = 0;

        public string Comments { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime ModifiedOn { get; set; }

        public bool IsDeleted { get; set; } = false;

        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Nested pictures for this action; null until a caller assigns a list.
        /// </summary>
        public List<Corrective_Actions_PicturesModel> correctiveActionpiclist { get; set; }
    }
    public class Corrective_Actions_PicturesModel
    {
        /// <summary>
        /// The image can travel as base64 text here or as raw bytes in carImageBinary; nothing
        /// keeps the two in step.
        /// </summary>
        public string ImageBase64 { get; set; }
        public string SyncId { get; set; }
        /// <summary>
        /// The nullable car_pic_ID and carID sit beside the mcar_pic_ID and mcarID ints, which
        /// default to 0.
        /// </summary>
        public int? car_pic_ID { get; set; }
        public int? carID { get; set; }
        public int mcar_pic_ID { get; set; } = 0;
        public int mcarID { get; set; } = 0;
        public string PictureName { get; set; }
        public string PicturePath { get; set; }
        public string LocalImagePath { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public bool IsDeleted { get; set; } = false;
        public string ThumbnailPath { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public byte[] carImageBinary { get; set; }
        public bool isCUPic { get; set; }
    }
}
