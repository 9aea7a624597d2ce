/*
 * Holds process-wide static state: a shared InspectionJobsHub instance and the current user's id
 * and name, settable from any caller.
 */
using Microsoft.AspNet.SignalR.Client.Transports;

namespace IxsaVo.Common
{
    public static class CommonAppServices
    {
        public static InspectionJobsHub InspJobsHub { get; set; }




        #region User Data
        public static string UserId { get; set; } 
        public static string UserName { get; set; }


        #endregion

    }
}
