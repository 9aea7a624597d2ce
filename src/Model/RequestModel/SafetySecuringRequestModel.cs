using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Safety securing sent to the server in the "SafetySecuringlist" of SAVE_SAFETRY_SECURING.
    /// </summary>
    public class SafetySecuringRequestModel
    {
        public int SSId { get; set; }
        public string SSName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
