using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Inspection prompt sent to the server in the "ItemInspectionPromptList" of
    /// SAVE_INSPECTION_PROMPTS. The m-keys are local ids; the unprefixed keys are the server ids.
    /// </summary>
    public class InspectionPromptRequestModel
    {
        public int inspectionpromptID { get; set; }
        public int minspectionpromptID { get; set; }
        public string Prompt { get; set; }
        public string Reference { get; set; }
        public int ItemTypeID { get; set; }
        public int mItemTypeID { get; set; }
        public int PSId { get; set; }
        public int mPSId { get; set; }
        public int SCSId { get; set; }
        public int mSCSId { get; set; }
        public int SSId { get; set; }
        public int mSSId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
