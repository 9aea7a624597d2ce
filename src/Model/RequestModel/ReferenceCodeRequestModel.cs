using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Reference code sent to the server in the "RefCodeList" of SAVE_REF_CODE.
    /// </summary>
    public class ReferenceCodeRequestModel
    {
        public int RefCodeId { get; set; }
        public string RefCode { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
