// Stand-in (replacement) for msiexec.exe, the Windows Installer's command line: "/x productCode"
// uninstalls the product, i.e. removes its line from the installed-product list that the
// environment variable NG_INSTALLED_PRODUCTS names (see ../Installer.cs). Other options are not offered.
using System;
using System.IO;
using System.Linq;
using WindowsInstaller;

namespace msiexec
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2 || !string.Equals(args[0], "/x", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("Usage: msiexec /x <productCode>");
                return 1639; // ERROR_INVALID_COMMAND_LINE
            }
            string code = args[1];
            Installer installer = new Installer();
            if (!installer.Products.Contains(code, StringComparer.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("This action is only valid for products that are currently installed.");
                return 1605; // ERROR_UNKNOWN_PRODUCT
            }
            string name = installer.get_ProductInfo(code, "InstalledProductName");
            string file = Environment.GetEnvironmentVariable(Installer.ProductListVariable);
            File.WriteAllLines(file, File.ReadAllLines(file).Where(l => !string.Equals(l.Split('\t')[0].Trim(), code, StringComparison.OrdinalIgnoreCase)).ToArray());
            Console.WriteLine("Removed " + name + " " + code);
            return 0;
        }
    }
}
