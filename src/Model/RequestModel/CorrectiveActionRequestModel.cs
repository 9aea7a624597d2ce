/*
 * Carries one corrective action to the server as settable properties with no logic. carID, ItemID
 * and InspectionResultId are nullable, so they can be posted without a value, while
 * mInspectionResultId is always an int.
 */
using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Corrective action sent to the server in the "CorrectiveActionsList" of
    /// SAVE_CORRECTIVE_ACTIONS, copied by name from Corrective_ActionsModel.
    /// </summary>
    public class CorrectiveActionRequestModel
    {
        public string SyncId { get; set; }
        public int JobNo { get; set; }
        public int? carID { get; set; }
        public int? ItemID { get; set; }
        public int? InspectionResultId { get; set; }
        public int mInspectionResultId { get; set; }
        public string Observation { get; set; }
        public string RecomendedActions { get; set; }
        /// <summary>
        /// Status and CriticalityId are plain ints and go out as 0 when not set.
        /// </summary>
        public int Status { get; set; }
        public int CriticalityId { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Dates left unset go out as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public bool IsDeleted { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
    }
}
