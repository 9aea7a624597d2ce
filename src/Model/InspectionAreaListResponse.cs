/*
 * List reply of areas with the ids of deleted records; the areas start as an empty list, the ids
 * as null.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{

    public class InspectionAreaListResponse : BaseListResponse
    {
        public List<int> DeletedRecordsId { get; set; }
        public List<Inspection_AreasModel> InspectionAreas = new List<Inspection_AreasModel>();
    }
}
