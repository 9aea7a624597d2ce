/*
 * List reply of inspection zones with deleted record ids; both lists start null.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class InspectionZonesListResponse : BaseListResponse
    {
        public List<Inspection_ZonesModel> InspectionZones { get; set; }
        public List<int> DeletedRecordsId { get; set; }
    }
}
