/*
 * Holds a user's Id, user name and email as plain strings, with no behaviour of its own.
 */
using IxsaVo.DAL;
using System.Data.SqlTypes;
using System.Web.UI;
using IxsaVo;

namespace IxsaVo.Model
{
    public class AspNetUsers
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
    }
}
