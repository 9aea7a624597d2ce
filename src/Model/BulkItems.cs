/*
 * Shapes for moving inspection data in bulk. BulkItems carries separate flat lists of items, item
 * pictures, results, corrective actions and corrective action pictures. BulkItemsResponse instead
 * carries items whose pictures and results are nested inside each InspectionItemsResponse. In
 * both, TotalRecords is a separate value that nothing here ties to the list lengths. The classes
 * hold no logic: callers fill and read every property, and every list stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class BulkItems
    {
        public int TotalRecords { get; set; }


        public List<Inspection_ItemsModel> InspectionItems {get; set;}
        public List<Inspection_Item_PicturesModel> Inspection_Item_Pictures {get;set;}
        public List<Inspection_Results> InspectionResults { get; set; }
        public List<Corrective_ActionsModel> CorrectiveActions { get; set; }
        public List<Corrective_Actions_PicturesModel> CorrectiveActionPictures { get; set; }

    }


    public class BulkItemsResponse
    {
        public int TotalRecords { get; set; }


        public List<InspectionItemsResponse> InspectionItems { get; set; }

    }

    public class InspectionItemsResponse
    {
        public string SyncId { get; set; }
        /// <summary>
        /// ItemId is nullable, so an item can come without one; mItemId is a plain int and reads 0
        /// when unset.
        /// </summary>
        public int? ItemId { get; set; }
        public int mItemId { get; set; }
        public string ItemName { get; set; } 
        public string ReferenceNo { get; set; } 
        public int LevelId { get; set; }
        public double Weight { get; set; } 
        public double Height { get; set; }
        public string ItemSerialNumber { get; set; } 
        public bool RopeAccessRequired { get; set; }
        public bool DynamicDropAccess { get; set; }
        public bool CanItemBeRemoved { get; set; }
        /// <summary>
        /// Although named as a frequency, this holds a nullable date, not a period.
        /// </summary>
        public DateTime? InspectionFrequency { get; set; }
        public int ItemTypeID { get; set; }
        public string Control { get; set; } 
        public string Condition { get; set; } 
        public string PrimaryRetention { get; set; } 
        public string SecondaryRetention { get; set; } 
        public string Saftey { get; set; } 
        public int? StandardId { get; set; } 
        public string Location { get; set; } 
       public string WeightUnit { get; set; }  
       public string HeightUnit { get; set; }  
        public DateTime CreatedOn { get; set; } 
        public DateTime ModifiedOn { get; set; } 
        public string Status { get; set; } 
        public string CreatedBy { get; set; } 
        public string ModifiedBy { get; set; } 
        public int AreaId { get; set; } 
        /// <summary>
        /// Notes is an integer, not free text; the text field is Comments.
        /// </summary>
        public int Notes { get; set; } 
       public List<Inspection_Item_PicturesModel> Inspection_Item_Pictures { get; set; }
        /// <summary>
        /// Only code in this assembly can assign ZoneID; outside callers can only read it.
        /// </summary>
        public int ZoneID { get; internal set; }
        public string Comments { get; set; }
        public string ItemTag { get; set; }
        /// <summary>
        /// Typed as object, so any value type or reference may be stored here.
        /// </summary>
        public object OwnerId { get; set; }
        public List<Inspection_Results> InspectionResults { get; set; }



    }
}
