/*
 * Static properties hold one user id and one SystemUser, shared process-wide.
 */
namespace IxsaVo.Model
{
    public class GetLoginParameter
    {
        public static string UserId { get; set; }
        public static SystemUser SystemUser { get; set; }
    }
}
