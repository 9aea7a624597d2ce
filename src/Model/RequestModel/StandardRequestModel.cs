using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Standard sent to the server in the "SearchStandardList" of SAVE_STANDARDS. The m-keys are
    /// the local ids of its item type and standard type, resolved to server ids before posting.
    /// </summary>
    public class StandardRequestModel
    {
        public int StandardID { get; set; }
        public int? Standardtypeid { get; set; }
        public int? mStandardtypeid { get; set; }
        public string StandardTypeName { get; set; }
        public string Name { get; set; }
        public int? ItemtypeID { get; set; }
        public int? mItemtypeID { get; set; }
        public string ItemTypeName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int SyncId { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
        public string CreatedById { get; set; }
        public string ModifiedById { get; set; }
    }
}
