/*
 * List reply of inspection results; the list is null until assigned.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class InspectionResultsListResponse : BaseListResponse
    {
        public List<Inspection_Results> InspectionResults { get; set; }
    }
}
