// Stand-in for AutoUpdater.NET (AutoUpdaterDotNET.AutoUpdater): reads the update XML, compares versions, raises CheckForUpdateEvent.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    /// <summary>
    /// Checks an update XML ("appcast") of the form
    /// <c>&lt;item&gt;&lt;version&gt;1.2.3.4&lt;/version&gt;&lt;url&gt;...&lt;/url&gt;&lt;checksum algorithm="MD5"&gt;HEX&lt;/checksum&gt;&lt;/item&gt;</c>
    /// against the running application's version and reports the result through
    /// <see cref="CheckForUpdateEvent"/>. The download is synchronous, so the event is raised on the
    /// thread that called <see cref="Start"/>.
    /// Setting of its own: the environment variable AUTOUPDATER_APPCAST_URL, when set, replaces the
    /// appcast URL passed to Start (to point it at a local server for runs and tests).
    /// </summary>
    public static class AutoUpdater
    {
        public const string AppCastUrlVariable = "AUTOUPDATER_APPCAST_URL";
        private const int TimeoutMilliseconds = 10000;

        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        /// <summary>Raised once per Start: with the update info, or with null when the XML can't be had or read.</summary>
        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start(string appCast, Assembly myAssembly = null)
        {
            Assembly app = myAssembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();

            string overrideUrl = Environment.GetEnvironmentVariable(AppCastUrlVariable);
            if (!string.IsNullOrWhiteSpace(overrideUrl))
                appCast = overrideUrl.Trim();

            UpdateInfoEventArgs args = null;
            try
            {
                args = ReadAppCast(appCast);
                if (args != null)
                {
                    args.InstalledVersion = app.GetName().Version;
                    args.IsUpdateAvailable = Normalize(ParseVersion(args.CurrentVersion)) > Normalize(args.InstalledVersion);
                }
            }
            catch (Exception)
            {
                args = null;
            }

            // Raised outside the try, so an exception in a handler is not mistaken for a failed check.
            CheckForUpdateEvent?.Invoke(args);
        }

        private static UpdateInfoEventArgs ReadAppCast(string appCast)
        {
            var baseUri = new Uri(appCast);
            XDocument doc;
            WebRequest request = WebRequest.Create(baseUri);
            request.Timeout = TimeoutMilliseconds;
            if (request is HttpWebRequest http)
            {
                http.ReadWriteTimeout = TimeoutMilliseconds;
                http.UserAgent = "AutoUpdater.NET";
            }
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                doc = XDocument.Load(stream);
            }

            XElement item = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "item");
            if (item == null) return null;

            string version = ChildValue(item, "version");
            string url = ChildValue(item, "url");
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(url)) return null;
            ParseVersion(version); // throws on a malformed version: the XML then counts as unreadable

            var args = new UpdateInfoEventArgs
            {
                CurrentVersion = version,
                // A relative url is taken relative to the appcast's own address.
                DownloadURL = new Uri(baseUri, url).ToString()
            };

            XElement checksum = item.Elements().FirstOrDefault(e => e.Name.LocalName == "checksum");
            if (checksum != null && !string.IsNullOrWhiteSpace(checksum.Value))
            {
                args.CheckSum = new CheckSum
                {
                    Value = checksum.Value.Trim(),
                    HashingAlgorithm = (string)checksum.Attribute("algorithm")
                };
            }
            return args;
        }

        private static string ChildValue(XElement parent, string name)
        {
            XElement child = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return child?.Value.Trim();
        }

        private static Version ParseVersion(string text)
        {
            return Version.Parse(text.Trim());
        }

        // 1.2.3 and 1.2.3.0 must compare equal, so missing parts count as 0.
        private static Version Normalize(Version v)
        {
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }
    }

    /// <summary>The result of an update check.</summary>
    public class UpdateInfoEventArgs : EventArgs
    {
        /// <summary>True when the XML's version is newer than the installed one.</summary>
        public bool IsUpdateAvailable { get; set; }

        /// <summary>The version the XML offers, as written there.</summary>
        public string CurrentVersion { get; set; }

        /// <summary>The running application's version.</summary>
        public Version InstalledVersion { get; set; }

        /// <summary>Where the installer is downloaded from.</summary>
        public string DownloadURL { get; set; }

        /// <summary>The installer's checksum, or null when the XML gives none.</summary>
        public CheckSum CheckSum { get; set; }
    }

    /// <summary>Expected checksum of the downloaded installer.</summary>
    public class CheckSum
    {
        /// <summary>The hash as hex text.</summary>
        public string Value { get; set; }

        /// <summary>Name of the algorithm (e.g. MD5, SHA256), or null when the XML names none.</summary>
        public string HashingAlgorithm { get; set; }
    }
}
