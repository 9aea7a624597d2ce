// Stand-in for the real DROPS notification hub (SignalR 2), hosted by the DropsApi stand-in on the API's own port at /signalr.
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace DropsApi
{
    /// <summary>
    /// Relays a notification from one inspector's client to the others. Clients receive
    /// notificationReceived(fromInspectorId, msg); POST api/Notifications/Send reaches every client.
    /// </summary>
    [HubName("InspectionJobsHub")]
    public class InspectionJobsHub : Hub
    {
        public void SendNotification(string fromInspectorId, string msg)
        {
            System.Console.WriteLine($"Hub: SendNotification from {fromInspectorId}: {msg}");
            Clients.Others.notificationReceived(fromInspectorId, msg);
        }
    }
}
