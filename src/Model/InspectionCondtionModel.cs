/*
 * List reply of inspection conditions, each an integer id with a name; the list starts null.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class InspectionConditionListResponse : BaseListResponse
    {
        public List<InspectionConditionModel> InspecConditionsList { get; set; }
    }

    public class InspectionConditionModel
    {
        public int ConditionId { get; set; }
        public string ConditionName { get; set; }
    }
}
