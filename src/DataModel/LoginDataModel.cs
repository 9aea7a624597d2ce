/*
 * Carries login credentials with server and port, all as strings.
 */
namespace IxsaVo.DataModel
{
    public class LoginDataModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        public string Port { get; set; }
    }
}
