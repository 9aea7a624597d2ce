using IxsaVo.DAL;
using IxsaVo.Model;
using Xunit;

namespace IxsaVo.Tests
{
    public class ApiTests
    {
        [Fact]
        public void LoginIsCheckedAgainstTheServer()
        {
            using (new ApiStub(TestDb.Fresh()))
            {
                var login = new Login();
                Assert.False(string.IsNullOrEmpty(login.ValidateUser(new LoginModel { LoginId = "inspector", Password = "inspector1" }).Id));
                Assert.Null(login.ValidateUser(new LoginModel { LoginId = "inspector", Password = "wrong" }).Id);
            }
        }
    }
}
