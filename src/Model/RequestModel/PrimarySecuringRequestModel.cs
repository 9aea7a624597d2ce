using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Primary or secondary securing sent to the server (SAVE_PRIMARY_SECURING,
    /// SAVE_SECONDARY_SECURING), read column by column from its table.
    /// </summary>
    public class PrimarySecuringRequestModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
