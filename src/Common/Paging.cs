/*
 * Reads the RecordPerPage app setting as an int. Convert.ToInt32 gives 0 when the setting is
 * missing and throws when it is not numeric.
 */
using System;
using System.Web;
using System.Web.Configuration;

namespace IxsaVo.Common
{
    public class Paging
    {
        public static int RecordsPerPage()
        {
            return Convert.ToInt32(WebConfigurationManager.AppSettings["RecordPerPage"]);
        }
    }
}
