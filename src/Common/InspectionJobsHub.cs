using IxsaVo.DataModel;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Threading.Tasks;

namespace IxsaVo.Common
{
    /// <summary>
    /// Client of the server's SignalR hub "InspectionJobsHub" at http://{Server}:{Port}/signalr, the
    /// server being the one of the app settings. The hub calls the client method
    /// notificationReceived(fromInspectorId, msg), which is passed on through
    /// <see cref="OnNotificationReceived"/>.
    /// The event is raised on a SignalR background (thread-pool) thread, never the UI thread: a
    /// handler that touches controls must marshal to the UI thread itself (Invoke), as
    /// MainForm.JobsHub_OnNotificationReceived does.
    /// Notifications are optional: <see cref="Start"/> logs and returns false when the hub can't be
    /// reached, and the program goes on without them. Start again after a failure or a lost
    /// connection makes a fresh connection; handlers stay subscribed across Stop and Start.
    /// </summary>
    public class InspectionJobsHub
    {
        public const string HubName = "InspectionJobsHub";
        private const string NotificationMethod = "notificationReceived";
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(8);
        private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(2);

        private readonly object sync = new object();
        private volatile HubConnection connection;

        /// <summary>
        /// (fromInspectorId, msg) of each notification the hub sends. Raised on a background thread.
        /// </summary>
        public event Action<string, string> OnNotificationReceived;

        /// <summary>
        /// Connects to the hub, waiting at most a few seconds. True when connected (or already
        /// connected or reconnecting); false, with the reason logged, when it can't connect.
        /// Never throws.
        /// </summary>
        public bool Start()
        {
            lock (sync)
            {
                if (connection != null && connection.State != ConnectionState.Disconnected)
                    return true;
                CloseConnection();

                HubConnection conn = null;
                Task start = null;
                try
                {
                    LoginDataModel settings = CommonMethods.GetAppSettings();
                    if (settings == null || string.IsNullOrWhiteSpace(settings.Server))
                        throw new InvalidOperationException("No server is set up.");

                    conn = new HubConnection(HubUrl(settings), useDefaultUrl: false);
                    IHubProxy proxy = conn.CreateHubProxy(HubName);
                    proxy.On<string, string>(NotificationMethod, (fromInspectorId, msg) =>
                    {
                        // Only the current connection reports; one given up on stays silent.
                        if (ReferenceEquals(connection, conn))
                            RaiseNotificationReceived(fromInspectorId, msg);
                    });
                    connection = conn;

                    // Started off the caller's thread, so that waiting here on the UI thread
                    // can't block continuations that would come back to it. The wait is longer
                    // than SignalR's own transport connect timeout (5 s by default), so a start
                    // that has to fall back to another transport still fits.
                    start = Task.Run(() => conn.Start());
                    if (!start.Wait(StartTimeout))
                        throw new TimeoutException("no answer within " + StartTimeout.TotalSeconds + " s");
                    return true;
                }
                catch (Exception ex)
                {
                    connection = null;
                    if (conn != null)
                        Discard(conn, start);
                    string where = conn != null ? "Could not connect to " + conn.Url + ": " : string.Empty;
                    CommonMethods.LogError(where + Reason(ex), "InspectionJobsHub.Start", false);
                    return false;
                }
            }
        }

        /// <summary>
        /// Disconnects from the hub, if connected. Never throws.
        /// </summary>
        public void Stop()
        {
            lock (sync)
            {
                CloseConnection();
            }
        }

        private void CloseConnection()
        {
            HubConnection conn = connection;
            connection = null;
            if (conn == null) return;
            try
            {
                conn.Stop(StopTimeout);
                conn.Dispose();
            }
            catch (Exception ex)
            {
                CommonMethods.LogError(Reason(ex), "InspectionJobsHub.Stop", false);
            }
        }

        // Gets rid of a connection whose start failed or timed out. While its start is still
        // pending SignalR can't stop it (Stop waits for the start, then fails), so it is stopped
        // once the start ends.
        private static void Discard(HubConnection conn, Task start)
        {
            if (start == null || start.IsCompleted)
                StopSilently(conn);
            else
                start.ContinueWith(t => StopSilently(conn), TaskScheduler.Default);
        }

        private static void StopSilently(HubConnection conn)
        {
            try
            {
                conn.Stop(StopTimeout);
                conn.Dispose();
            }
            catch
            {
                // Already failed and reported by Start.
            }
        }

        private static string HubUrl(LoginDataModel settings)
        {
            string host = settings.Server.Trim();
            string port = settings.Port?.Trim();
            return string.IsNullOrEmpty(port)
                ? "http://" + host + "/signalr"
                : "http://" + host + ":" + port + "/signalr";
        }

        // The innermost message says most (e.g. "Connection refused" under "An error occurred
        // while sending the request").
        private static string Reason(Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
            return ex.Message;
        }

        private void RaiseNotificationReceived(string fromInspectorId, string msg)
        {
            try
            {
                OnNotificationReceived?.Invoke(fromInspectorId, msg);
            }
            catch (Exception ex)
            {
                // A failing handler must not break the connection's receive loop.
                CommonMethods.LogError(Reason(ex), "InspectionJobsHub.OnNotificationReceived", false);
            }
        }
    }
}
