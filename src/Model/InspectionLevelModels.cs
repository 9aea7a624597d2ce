/*
 * List reply of inspection levels with the ids of deleted records. Each level links to an area
 * through AreaID and mAreaID, and keeps IsSynced and SyncId for syncing.
 */
using System;
using System.Collections.Generic;


namespace IxsaVo.Model
{
    public class InspectionLevelsListResponse : BaseListResponse
    {
        public List<int> DeletedRecordsId { get; set; }
        /// <summary>
        /// Starts as an empty list, while DeletedRecordsId stays null until assigned.
        /// </summary>
        public List<InspectionLevelsModel> InspectionLevels = new List<InspectionLevelsModel>();
    }
    public class InspectionLevelsModel
    {
        public int LevelId { get; set; }
        public int mLevelId { get; set; } = 0;
        public string LevelName { get; set; }
        public int AreaID { get; set; }
        public int mAreaID { get; set; } = 0;
        public bool IsSynced { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string SyncId { get; set; }
        /// <summary>
        /// CreatedBy and CreatedById are separate strings, as are the two modifier fields; nothing
        /// here keeps them in step.
        /// </summary>
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}
