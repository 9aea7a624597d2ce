using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Standard type sent to the server in the "StandardTypeList" of SAVE_STANDARD_TYPES, read
    /// column by column from the StandardType table.
    /// </summary>
    public class StandardTypeRequestModel
    {
        public int StandardID { get; set; }
        public string StandardName { get; set; }
        public bool CurrentInspection { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
