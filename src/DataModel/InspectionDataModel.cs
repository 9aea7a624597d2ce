/*
 * Bundles the inspection item, result, corrective-action and picture lists into one object. The
 * constructor starts all five lists empty, so a new instance can be filled or enumerated without
 * null checks.
 */
using IxsaVo.Model;
using System.Collections.Generic;

namespace IxsaVo.DataModel
{
    public class InspectionDataModel
    {
        public List<Inspection_ItemsModel> InspectionItems { get; set; }
        public List<Inspection_Results> InspectionResults { get; set; }
        public List<Corrective_ActionsModel> CorrectiveActions { get; set; }
        public List<Inspection_Item_PicturesModel> InspectionItemPictures { get; set; }
        public List<Corrective_Actions_PicturesModel> CorrectiveActionPictures { get; set; }

        public InspectionDataModel()
        {
            InspectionItems = new List<Inspection_ItemsModel>();
            InspectionResults = new List<Inspection_Results>();
            CorrectiveActions = new List<Corrective_ActionsModel>();
            InspectionItemPictures = new List<Inspection_Item_PicturesModel>();
            CorrectiveActionPictures = new List<Corrective_Actions_PicturesModel>();
        }
    }
}
