/*
 * Reports whether any network interface is up, returning false if the check throws. It contacts no
 * remote host.
 */
using System.Net.NetworkInformation;

namespace IxsaVo.Common
{
    public static class InternetConnection
    {
        public static bool CheckForInternetConnection()
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch
            {
                return false;
            }
        }
    }
}
