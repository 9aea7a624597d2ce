
/*
 * Adds a TotalRecords count to the base response, so list replies also carry errors and a Success
 * flag.
 */
namespace IxsaVo.Model
{
    public class BaseListResponse : BaseResponse
    {
        public int TotalRecords { get; set; }
    }
}
