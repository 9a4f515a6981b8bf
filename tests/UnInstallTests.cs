using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace navGuide.Tests
{
    public class UnInstallTests : IDisposable
    {
        private readonly string m_Products = Path.GetTempFileName();
        private readonly string m_Saved = Environment.GetEnvironmentVariable("NG_INSTALLED_PRODUCTS");

        public UnInstallTests()
        {
            Environment.SetEnvironmentVariable("NG_INSTALLED_PRODUCTS", m_Products);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("NG_INSTALLED_PRODUCTS", m_Saved);
            File.Delete(m_Products);
        }

        /// <summary>The uninstaller's own search: Program.GetProductCode(ref code).</summary>
        private static bool GetProductCode(out string code)
        {
            MethodInfo method = Assembly.Load("UnInstall").GetType("UnInstall.Program").GetMethod("GetProductCode", BindingFlags.NonPublic | BindingFlags.Static);
            object[] args = { string.Empty };
            bool found = (bool)method.Invoke(null, args);
            code = (string)args[0];
            return found;
        }

        [Fact]
        public void FirstProductWhoseNameMatchesIgnoringCaseIsFound()
        {
            File.WriteAllLines(m_Products, new[] { "{6F1D2C3B-0A9E-4F8D-B7C6-5E4D3C2B1A09}\tOther Tool", "{0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}\tld agro map", "{1A2B3C4D-5E6F-4071-8293-A4B5C6D7E8F9}\tnavGuideDesktop" });
            string code;
            Assert.True(GetProductCode(out code));
            Assert.Equal("{0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}", code);
        }

        [Fact]
        public void NameWithMoreWordsIsNotMatched()
        {
            File.WriteAllLines(m_Products, new[] { "{6F1D2C3B-0A9E-4F8D-B7C6-5E4D3C2B1A09}\tOther Tool", "{0B2C4D6E-8F10-4A3B-9C5D-7E1F2A3B4C5D}\tLD Agro Map Viewer", "{1A2B3C4D-5E6F-4071-8293-A4B5C6D7E8F9}\tnavGuide Desktop" });
            string code;
            Assert.False(GetProductCode(out code));
        }
    }
}
