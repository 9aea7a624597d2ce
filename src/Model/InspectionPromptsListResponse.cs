/*
 * List reply of inspection prompts plus deleted record ids; both lists start null.
 */
using System.Collections.Generic;

namespace IxsaVo.Model
{
    public class InspectionPromptsListResponse : BaseListResponse
    {
        public List<Item_Inspection_PromptModel> InspectionPrompt { get; set; }
        public List<int> DeletedRecordsId { get; set; }
    }
}
