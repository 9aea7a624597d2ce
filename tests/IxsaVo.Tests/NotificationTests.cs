using IxsaVo.Common;
using System.Net;
using System.Threading;
using Xunit;

namespace IxsaVo.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void MessageSentToTheHubReachesTheProgramWithItsSender()
        {
            using (var api = new ApiStub(TestDb.Fresh()))
            {
                var hub = new InspectionJobsHub();
                string received = null;
                var arrived = new ManualResetEventSlim();
                hub.OnNotificationReceived += (from, msg) => { received = from + ": " + msg; arrived.Set(); };
                Assert.True(hub.Start());
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        client.UploadString(api.BaseUrl + "api/Notifications/Send", "{\"FromInspectorId\":\"2\",\"Message\":\"Zone 3 re-opened\"}");
                    }
                    Assert.True(arrived.Wait(10000));
                    Assert.Equal("2: Zone 3 re-opened", received);
                }
                finally
                {
                    hub.Stop();
                }
            }
        }
    }
}
