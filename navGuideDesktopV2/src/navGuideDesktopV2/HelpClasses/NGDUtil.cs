#region Using Directives

using System;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Security.Principal;
using Microsoft.Win32;
using System.Security;
using System.Diagnostics;
using System.Globalization;

#endregion
namespace navGuideDesktopV2.HelpClasses
{
    public sealed class NGDUtil
    {
        #region Public Methods

        // retuns positive value masking off sign bit
        public static int GetPositiveValue(int value)
        {
            // Clears the sign bit instead of negating: -1 gives 2147483647 and Int32.MinValue
            // gives 0, so the result is not the absolute value.
            return value & Int32.MaxValue;
        }

        public static void SelectFolder(string PathFolder)
        {
            // Opens the folder through the shell; a path that does not exist is ignored silently.
            if (Directory.Exists(PathFolder))
            {
                Process process = Process.Start(PathFolder);
            }
        }

        public static void SelectFile(string PathFile)
        {
            if (File.Exists(PathFile))
            {
                // Explorer's /select switch opens the containing folder with the file highlighted.
                string strArgs = String.Format(CultureInfo.InvariantCulture, "/select,{0}", PathFile);
                Process exp = Process.Start(new ProcessStartInfo()
                {
                    FileName = "explorer",
                    Arguments = strArgs //Do not add space after the comma, this will cause this command to fail.
                });
            }
        }

        public static void RunApplication(string PathFile)
        {
            if (File.Exists(PathFile))
            {
                // Launch failures are swallowed, so the caller gets no feedback.
                try
                {
                    Process process = Process.Start(PathFile);
                }
                catch { }
            }
        }

        #endregion Public Methods

        /// <summary>
        ///     Starts a new instance of the program under administrative privilege
        /// </summary>
        /// <param name="executablePathAndName">program path and name</param>
        /// <param name="sUsername">user's username</param>
        /// <param name="password">use's password</param>
        /// <param name="startArguments">command line arguments</param>
        /// <returns>
        ///     null, if the start fails;
        ///     otherwise the started process
        /// </returns>
        private Process StartNewProcessWithAdminCredentials(string executablePathAndName, string sUsername,
                                                            SecureString password, string startArguments)
        {
            try
            {
                ProcessStartInfo startInfo;
                if (startArguments != null)
                    startInfo = new ProcessStartInfo(executablePathAndName, startArguments);
                else
                    startInfo = new ProcessStartInfo(executablePathAndName);

                // Major version 5 or higher gets the credential start; otherwise the program is
                // started under the current user.
                if (Environment.OSVersion.Version.Major >= 5) // Windows 2000 or higher
                {
                    startInfo.Verb = "runas";
                    // Credentials require UseShellExecute false, and then the runas verb has no
                    // effect.
                    startInfo.UseShellExecute = false;
                    startInfo.Password = password;
                    startInfo.UserName = sUsername;
                    return Process.Start(startInfo);
                }
                else // older Windows
                {
                    return Process.Start(startInfo);
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and reported as null.
                MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
