/*
 * List reply of item pictures; the public field starts as an empty list.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class InspectionItemPicturesListResponse : BaseListResponse
    {
        public List<Inspection_Item_PicturesModel> InspectionItemPictures = new List<Inspection_Item_PicturesModel>();
    }
}
