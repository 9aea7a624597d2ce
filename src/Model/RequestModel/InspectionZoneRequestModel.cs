/*
 * Carries one inspection zone to the server as settable properties. ZoneOrder is the only nullable
 * value, so a zone can be posted without an order.
 */
using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Zone sent to the server in the "InspectionZoneList" of SAVE_INSPECTION_ZONES.
    /// </summary>
    public class InspectionZoneRequestModel
    {
        /// <summary>
        /// Int ids left unset go out as 0.
        /// </summary>
        public int ZoneID { get; set; }
        public int mZoneID { get; set; }
        public string ZoneName { get; set; }
        public int? ZoneOrder { get; set; }
        public int RigID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int SyncId { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
    }
}
