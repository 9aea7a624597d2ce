/*
 * Pairs a Days text label with an integer Total.
 */
namespace IxsaVo.Model
{
    public class InspectionChecklist
    {
        public string Days { get; set; }
        public int Total { get; set; }
    }
}
