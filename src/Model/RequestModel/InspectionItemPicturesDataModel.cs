using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Item picture sent to the server in "Inspection_Item_PicturesList", copied by name from
    /// Inspection_Item_PicturesModel; the image travels as ImageBase64, paths only as URLs.
    /// </summary>
    public class InspectionItemPicturesDataModel
    {
        public string SyncId { get; set; }
        public int? PictureId { get; set; }
        public int mPictureId { get; set; }
        public int? ItemId { get; set; }
        public int mItemId { get; set; }
        public string Picture { get; set; }
        public string PicturePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string ImageBase64 { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
        public string Comments { get; set; }
        public int PicSortOrder { get; set; }
        public int JobNo { get; set; }
        public bool isCUPic { get; set; }
    }
}
