using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Item type sent to the server in the "ItemTypes" list of SAVE_ITEM_TYPES, read column by
    /// column from the ItemType table.
    /// </summary>
    public class ItemTypeRequestModel
    {
        public int ItemTypeID { get; set; }
        public int mItemTypeID { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public int SyncId { get; set; }
    }
}
