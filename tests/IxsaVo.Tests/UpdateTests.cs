/*
 * Tests the program's update flow by calling its private static methods through reflection. It
 * covers the startup check, which reads the appcast named by an environment variable, the
 * pending-update flag file that check keeps, and the installer download, which verifies a SHA256
 * checksum. UpdateState brackets each flag test: it saves and restores the user's real flag file
 * and clears Program's static update fields and check handler, so one test's state does not reach
 * the next. A UI timer closes the message boxes Program shows, so the calls return unattended.
 */
using AutoUpdaterDotNET;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace IxsaVo.Tests
{
    /// <summary>
    /// The update check Program.Main starts and the installer download. Mono reads HOME once at
    /// process start, so the pending-update flag is the real ~/SkyDrops/pending_update.txt: each
    /// test puts back what was there before.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void NewerVersionOfferedAtStartIsRecordedAsPending()
        {
            string folder = TestDb.Fresh();
            using (var api = new ApiStub(folder))
            using (new UpdateState())
            {
                // Files placed under the test folder's api/files are fetched by the updater at the
                // stub's BaseUrl plus files/.
                Directory.CreateDirectory(Path.Combine(folder, "api", "files"));
                File.WriteAllText(Path.Combine(folder, "api", "files", "update.xml"),
                    "<item><version>99.0.0.0</version><url>DROPSSetup.msi</url></item>");
                // The check reads its appcast URL from this variable, so it fetches the file
                // written above, which offers version 99.0.0.0.
                Environment.SetEnvironmentVariable(AutoUpdater.AppCastUrlVariable, api.BaseUrl + "files/update.xml");

                using (CloseDialogsSoon()) // the user answers the offer with No
                    Call("SetupAutoUpdater");

                // Both the static property and the flag file must hold the offered version, even
                // though the offer was declined.
                Assert.Equal("99.0.0.0", Program.PendingUpdateVersion);
                Assert.Equal("99.0.0.0", File.ReadAllText(UpdateState.FlagPath));
            }
        }

        [Fact]
        public void PendingFlagIsReadAtStartUntilTheRunningVersionCatchesUp()
        {
            TestDb.Fresh();
            using (new UpdateState())
            {
                // Nothing answers here, so a check made after the flag is cleared finds no update.
                Environment.SetEnvironmentVariable(AutoUpdater.AppCastUrlVariable, "http://127.0.0.1:1/update.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(UpdateState.FlagPath));

                // A flag naming a version above the running one keeps the update pending and
                // leaves the file in place.
                File.WriteAllText(UpdateState.FlagPath, "99.0.0.0");
                Call("SetupAutoUpdater");
                Assert.Equal("99.0.0.0", Program.PendingUpdateVersion);
                Assert.True(File.Exists(UpdateState.FlagPath));

                // Reset clears the static state so the second call starts as a new process would.
                UpdateState.Reset();
                // A flag equal to the running assembly version counts as installed: the property
                // comes back null and the file is deleted.
                File.WriteAllText(UpdateState.FlagPath, typeof(Program).Assembly.GetName().Version.ToString());
                Call("SetupAutoUpdater");
                Assert.Null(Program.PendingUpdateVersion);
                Assert.False(File.Exists(UpdateState.FlagPath));
            }
        }

        [Fact]
        public void DownloadedInstallerIsKeptOnlyWhenItMatchesTheChecksum()
        {
            string folder = TestDb.Fresh();
            using (var api = new ApiStub(folder))
            {
                // A unique name keeps the shared temp DROPSUpdate folder from holding a file left
                // by another run under the same name.
                string name = "DROPSSetup-" + Guid.NewGuid().ToString("N") + ".msi";
                Directory.CreateDirectory(Path.Combine(folder, "api", "files"));
                File.WriteAllBytes(Path.Combine(folder, "api", "files", name), new byte[] { 1, 2, 3 });
                var args = new UpdateInfoEventArgs
                {
                    DownloadURL = api.BaseUrl + "files/" + name,
                    CheckSum = new CheckSum { Value = "0000", HashingAlgorithm = "SHA256" }
                };
                string expected = Path.Combine(Path.GetTempPath(), "DROPSUpdate", name);

                using (CloseDialogsSoon()) // "Download Failed"
                    Assert.Null(Call("DownloadInstaller", args));
                Assert.False(File.Exists(expected));

                args.CheckSum.Value = "039058C6F2C0CB492C533B0A4D14EF77CC0F78ABCCCED5287D84A1A2011CFB81"; // SHA256 of 01 02 03
                // With the matching hash it returns the path and the bytes arrive unchanged. The
                // file is deleted afterwards because it lives outside the test folder.
                Assert.Equal(expected, Call("DownloadInstaller", args));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(expected));
                File.Delete(expected);
            }
        }

        private static object Call(string method, params object[] args)
        {
            // Only non-public static methods are looked up; a renamed method makes GetMethod
            // return null, and the Invoke call then throws.
            return typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>Closes the message boxes Program shows, so they don't wait for a click.</summary>
        private static Timer CloseDialogsSoon()
        {
            // The timer ticks every 300 ms on the UI loop and closes modal forms only. The
            // caller's using disposes the returned timer, which ends the closing.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the matches first, because closing a form changes OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    f.Close();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Saves the flag file and clears Program's update state; puts both back on Dispose, with
        /// the check's handler unhooked, the appcast variable unset and a SkyDrops folder it made
        /// removed.
        /// </summary>
        private sealed class UpdateState : IDisposable
        {
            /// <summary>
            /// The path is read through reflection on each access, so it always follows whatever
            /// Program computes.
            /// </summary>
            public static string FlagPath => (string)typeof(Program).GetProperty("PendingUpdateFlagPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            private readonly string _saved;
            /// <summary>
            /// Field initializers run before the constructor, so this is recorded before any flag
            /// is written, and Dispose removes only a SkyDrops folder the test itself created.
            /// </summary>
            private readonly bool _folderExisted = Directory.Exists(Path.GetDirectoryName(FlagPath));

            public UpdateState()
            {
                // The user's existing flag is kept in memory and removed, so the test starts with
                // no flag.
                if (File.Exists(FlagPath))
                {
                    _saved = File.ReadAllText(FlagPath);
                    File.Delete(FlagPath);
                }
                Reset();
            }

            public static void Reset()
            {
                // Clears the pending version and saved args, then unhooks Program's handler.
                // Removing a handler that is not attached does nothing, so Reset can be called any
                // number of times.
                typeof(Program).GetProperty("PendingUpdateVersion").SetValue(null, null);
                typeof(Program).GetField("_pendingUpdateArgs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                var handler = Delegate.CreateDelegate(typeof(AutoUpdater.CheckForUpdateEventHandler),
                    typeof(Program).GetMethod("AutoUpdater_CheckForUpdateEvent", BindingFlags.NonPublic | BindingFlags.Static));
                typeof(AutoUpdater).GetEvent("CheckForUpdateEvent").RemoveEventHandler(null, handler);
            }

            public void Dispose()
            {
                Reset();
                Environment.SetEnvironmentVariable(AutoUpdater.AppCastUrlVariable, null);
                // The test's flag is removed before the saved content is written back. The folder
                // is deleted only if it did not exist before and is now empty.
                if (File.Exists(FlagPath)) File.Delete(FlagPath);
                if (_saved != null) File.WriteAllText(FlagPath, _saved);
                if (!_folderExisted && Directory.Exists(Path.GetDirectoryName(FlagPath)) && !Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(FlagPath)).Any())
                    Directory.Delete(Path.GetDirectoryName(FlagPath));
            }
        }
    }
}
