/*
 * Looks through the installed Windows Installer products for the first one whose installed name
 * matches a fixed list, ignoring case. If one is found, it starts msiexec from the system folder
 * to uninstall that product. If none match, it does nothing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WindowsInstaller;

namespace UnInstall
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // This stays empty unless GetProductCode finds a match and fills it in.
            string code = string.Empty;
            if (GetProductCode(ref code))
            {
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                Process p = new Process();
                p.StartInfo.FileName = systemFolder + "\\msiexec.exe";
                // The /x switch tells msiexec to remove the product with this code; Main does not
                // wait for it to finish.
                p.StartInfo.Arguments = " /x " + code;
                p.Start();
            }

        }
        private static bool GetProductCode(ref string productCode)
        {
            Type installerType = Type.GetTypeFromProgID("WindowsInstaller.Installer");
            Installer installer = (Installer)Activator.CreateInstance(installerType);

            // The search returns on the first match, so only one listed product is removed per
            // run.
            foreach (string product in installer.Products)
            {
                var displayName = installer.get_ProductInfo(product, "InstalledProductName");
                if (IsNameInArray(displayName, "TRACK-Guide Desktop", "GPSSwitch-Desktop", "navGuideDesktop", "LD Agro Map"))
                {
                    productCode = product;
                    return true;
                }
            }
            return false;
        }
        private static bool IsNameInArray(string testName, params string[] testArray)
        {
            // Case is ignored when comparing; a null name matches nothing.
            foreach (string s in testArray)
                if (string.Compare(testName, s, true) == 0)
                    return true;
            return false;
        }
    }
}
