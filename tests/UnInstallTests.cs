/*
 * Runs the UnInstall assembly under mono in a child process and checks which msiexec call it
 * makes. NG_INSTALLED_PRODUCTS points it at a temp file of products, one per line as code, tab,
 * name, and a script at /msiexec.exe records its arguments. Dispose restores the variable and
 * deletes the list, the script and the record, so each test starts without a record.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace navGuide.Tests
{
    public class UnInstallTests : IDisposable
    {
        private readonly string m_Products = Path.GetTempFileName();
        private readonly string m_Saved = Environment.GetEnvironmentVariable("NG_INSTALLED_PRODUCTS");
        // Under Mono the system folder is empty: the uninstaller starts \msiexec.exe
        private readonly string m_Ran = TestStore.Script("/msiexec.exe");

        public UnInstallTests()
        {
            Environment.SetEnvironmentVariable("NG_INSTALLED_PRODUCTS", m_Products);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("NG_INSTALLED_PRODUCTS", m_Saved);
            File.Delete(m_Products);
            File.Delete("/msiexec.exe");
            File.Delete(m_Ran);
        }

        /// <summary>
        /// Runs UnInstall.exe on the installed products; returns the arguments that msiexec got, null if it was not started.
        /// </summary>
        private string UnInstall(params string[] products)
        {
            File.WriteAllLines(m_Products, products);
            TestStore.BeforeStart();
            // The child inherits this process's environment, including the changed
            // NG_INSTALLED_PRODUCTS.
            Process.Start(new ProcessStartInfo("mono", "\"" + Assembly.Load("UnInstall").Location + "\"") { UseShellExecute = false }).WaitForExit();
            return TestStore.Ran(m_Ran);
        }

        [Fact]
        public void MsiexecRemovesTheFirstProductWhoseNameMatchesIgnoringCase()
        {
            // Only the lower-case "ld agro map" entry matches, and it is removed by its product
            // code with /x.
            Assert.Equal("/x {0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}", UnInstall("{6F1D2C3B-0A9E-4F8D-B7C6-5E4D3C2B1A09}\tOther Tool", "{0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}\tld agro map", "{1A2B3C4D-5E6F-4071-8293-A4B5C6D7E8F9}\tnavGuideDesktop"));
        }

        [Fact]
        public void NameWithMoreWordsIsNotMatched()
        {
            // No entry matches, so msiexec never runs and Ran returns null after its ten-second
            // wait.
            Assert.Null(UnInstall("{6F1D2C3B-0A9E-4F8D-B7C6-5E4D3C2B1A09}\tOther Tool", "{0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}\tLD Agro Map Viewer", "{1A2B3C4D-5E6F-4071-8293-A4B5C6D7E8F9}\tnavGuide Desktop"));
        }
    }
}
