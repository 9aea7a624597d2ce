/*
 * Counts of prompts, results and overdue entries for one item, keyed by mItemId and item type.
 */
namespace IxsaVo.Model
{
   public class InspectionSummary
    {
        public int mItemId { get; set; }
        public int itemTypeId { get; set; }
        public int Prompts { get; set; }
        public int Results { get; set; }
        public int Overdue { get; set; }
    }
}
