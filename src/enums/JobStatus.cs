/*
 * Defines three job statuses as Enumeration members keyed "1", "2" and "3", and lets a plain
 * string convert to the matching status.
 */
namespace IxsaVo.enums
{
    public class JobStatus :Enumeration
    {
        public static JobStatus Current = new JobStatus("1", "Current");
        public static JobStatus Previous = new JobStatus("2", "Previous");
        public static JobStatus Archive = new JobStatus("3", "Archive");
        public JobStatus()
        {
                 
        }
        public JobStatus(string value, string name)
           : base(value, name)
        {
        }

        /// <summary>
        /// The conversion goes through FromValue, so assigning "2" yields Previous, while an
        /// unknown string throws ApplicationException at the assignment.
        /// </summary>
        public static implicit operator JobStatus(string value) => FromValue<JobStatus>(value);
    }
}
