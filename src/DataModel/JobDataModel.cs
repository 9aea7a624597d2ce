/*
 * A plain property bag that pairs rig identity and location with job, inspection-date and client
 * details. It has no behavior of its own.
 */
using System;

namespace IxsaVo.DataModel
{
    public class JobDataModel
    {
        public int RigId { get; set; }
        public string RigName { get; set; }
        public string RigLocation { get; set; }
        public string JobNumber { get; set; }
        public string JobDescription { get; set; }
        public string JobInspectors { get; set; }
        public DateTime InspectionDate { get; set; }
        public DateTime NextInpsection { get; set; }
        public string ClientName { get; set; }
        public string ClientAddress { get; set; }
        public string Location { get; set; }
    }
}
