using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Area sent to the server in the "InspectionAreas" list of SAVE_INSPECTION_AREAS; ZoneID is the
    /// server id of its zone.
    /// </summary>
    public class InspectionAreaRequestModel
    {
        public int AreaId { get; set; }
        public string AreaName { get; set; }
        public int ZoneID { get; set; }
        public string ZoneName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int SyncId { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}
