/*
 * Request body for one inspection result: it ties a prompt to an optional item within a job and
 * carries result text, comments and UserInfo audit users.
 */
namespace IxsaVo.Model
{
    public class InspectionResultRequest
    {
        public string SyncId { get; set; }

        public int? ins_res_ID { get; set; }

        public int? ItemID { get; set; }

        public int InspectionpromptID { get; set; }

        public string Results { get; set; }

        public string Comments { get; set; }

        public int JobNo { get; set; }

        public UserInfo CreatedBy { get; set; } = null;

        public UserInfo ModifiedBy { get; set; } = null;
    }
}
