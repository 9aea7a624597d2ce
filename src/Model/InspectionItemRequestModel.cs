/*
 * Request body for one inspection item: its physical details, access flags, retention and safety
 * text, placement, pictures and audit users. Audit users arrive as UserInfo objects, while
 * InspectionItemsResponse uses plain strings, so code copying between the two must convert them.
 * Numeric and boolean fields default to zero or false.
 */
using System;
using System.Collections.Generic;


namespace IxsaVo.Model
{
    public class InspectionItemRequestModel
    {
        public string SyncId { get; set; }

        /// <summary>
        /// ItemId may be null; mItemId defaults to 0, so an unset value reads as 0 rather than
        /// null.
        /// </summary>
        public int? ItemId { get; set; }
        
        public int mItemId { get; set; } = 0;

        public string ItemName { get; set; }

        public string ReferenceNo { get; set; }

        public int LevelId { get; set; }

        public double Weight { get; set; } = 0;

        public double Height { get; set; } = 0;

        public string ItemSerialNumber { get; set; }

        public bool RopeAccessRequired { get; set; } = false;

        public bool DynamicDropAccess { get; set; } = false;

        public bool CanItemBeRemoved { get; set; } = false;

        /// <summary>
        /// Although named as a frequency, this holds a nullable date.
        /// </summary>
        public DateTime? InspectionFrequency { get; set; }

        public int ItemTypeID { get; set; } = 0;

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

        /// <summary>
        /// The null defaults leave both audit users unset until a caller supplies them.
        /// </summary>
        public UserInfo CreatedBy { get; set; } = null;

        public UserInfo ModifiedBy { get; set; } = null;
        public int AreaId { get; set; } = 0;

        public int Notes { get; set; } = 0;

        public List<Inspection_Item_PicturesModel> Inspection_Item_Pictures { get; set; }
        /// <summary>
        /// Only code in this assembly can assign ZoneID, so outside callers cannot set it.
        /// </summary>
        public int ZoneID { get; internal set; }

        /// <summary>
        /// Typed as object, so any value may be stored.
        /// </summary>
        public object OwnerId { get; set; }

        /// <summary>
        /// Drawing reference number
        /// </summary>
        public string DrawingRefNo { get; set; }
        
        /// <summary>
        /// Reference code
        /// </summary>
        public string ReferenceCode { get; set; }

        public string Comments { get; set; }
        public string ItemTag { get; set; }
    }
}
