using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Level sent to the server in the "InspectionLevelList" of SAVE_INSPECTION_LEVELS; AreaID is
    /// the server id of its area.
    /// </summary>
    public class InspectionLevelRequestModel
    {
        public int LevelId { get; set; }
        public string LevelName { get; set; }
        public int AreaID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int SyncId { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}
