/*
 * Opens the user guide PDF embedded in the application's resources. It writes the PDF to the temp
 * folder, then launches it in the first browser found at a fixed list of install paths, or
 * otherwise hands the file to the shell. Missing resource bytes and any exception are both
 * reported in an error message box.
 */
using System;
using System.Windows.Forms;
using IxsaVo;
using System.Data.SQLite;
using IxsaVo.Common;
using System.IO;
using System.Diagnostics;
using IxsaVo.Properties;

namespace IxsaVo.Common
{
    public class OpenPdfClass
    {
        public void OpenPdfForUserGuide()
        {
            try
            {
                byte[] pdfBytes = Resources.DROPS_Basic_Steps_Guide;

                if (pdfBytes != null && pdfBytes.Length > 0)
                {
                    // The file name is fixed, so each call overwrites the previous copy. Any write
                    // error lands in the catch below.
                    string tempPath = Path.Combine(Path.GetTempPath(), "DROPS_Basic_Steps_Guide.pdf");
                    File.WriteAllBytes(tempPath, pdfBytes);

                    string browserPath = GetBrowserPath();

                    if (!string.IsNullOrEmpty(browserPath) && File.Exists(browserPath))
                    {
                        // The path is quoted so that a temp folder containing spaces reaches the
                        // browser as a single argument. With UseShellExecute false, the executable
                        // is started directly.
                        ProcessStartInfo psi = new ProcessStartInfo(browserPath, "\"" + tempPath + "\"")
                        {
                            UseShellExecute = false
                        };
                        Process.Start(psi);
                    }
                    else
                    {
                        // With shell execute on, Windows opens the PDF in whatever application is
                        // associated with .pdf files.
                        ProcessStartInfo psi = new ProcessStartInfo(tempPath)
                        {
                            UseShellExecute = true
                        };
                        Process.Start(psi);
                    }
                }
                else
                {
                    MessageBox.Show("PDF not found in resources!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open PDF: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the first existing executable in array order (Chrome, Firefox, Edge, Opera, each
        /// under both Program Files folders), or an empty string when none is found.
        /// </summary>
        private string GetBrowserPath()
        {
            string[] browserPaths = new string[]
            {
            @"C:\Program Files\Google\Chrome\Application\chrome.exe",
            @"C:\Program Files (x86)\Google\Chrome\Application\chrome.exe",
            @"C:\Program Files\Mozilla Firefox\firefox.exe",
            @"C:\Program Files (x86)\Mozilla Firefox\firefox.exe",
            @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe",
            @"C:\Program Files\Microsoft\Edge\Application\msedge.exe",
            @"C:\Program Files\Opera\launcher.exe",
            @"C:\Program Files (x86)\Opera\launcher.exe"
            };

            foreach (var path in browserPaths)
            {
                if (File.Exists(path))
                    return path;
            }
            return string.Empty;
        }
    }
}
