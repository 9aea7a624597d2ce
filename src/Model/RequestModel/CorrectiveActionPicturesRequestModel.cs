using IxsaVo.Model;
using System;

namespace IxsaVo.RequestModel
{
    /// <summary>
    /// Corrective-action picture sent to the server in "CorrectiveActionPictures", copied by name
    /// from Corrective_Actions_PicturesModel; the image travels as ImageBase64.
    /// </summary>
    public class CorrectiveActionPicturesRequestModel
    {
        public string SyncId { get; set; }
        public int? car_pic_ID { get; set; }
        public int? carID { get; set; }
        public int mcarID { get; set; }
        public string PictureName { get; set; }
        public string PicturePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string ImageBase64 { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public UserInfo CreatedBy { get; set; }
        public UserInfo ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public bool isCUPic { get; set; }
    }
}
