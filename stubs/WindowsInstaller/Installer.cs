// Stand-in (replacement) for the Windows Installer automation object "WindowsInstaller.Installer":
// the installed products are read from a text file that the environment variable
// NG_INSTALLED_PRODUCTS names, one product a line: "productCode<TAB>product name".
// Without the variable or the file no product is installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace WindowsInstaller
{
    [ProgId("WindowsInstaller.Installer")]
    public class Installer
    {
        public const string ProductListVariable = "NG_INSTALLED_PRODUCTS";

        /// <summary>Product codes of the installed products.</summary>
        public IEnumerable<string> Products
        {
            get { return ReadProducts().Keys; }
        }

        /// <summary>Only the attribute "InstalledProductName" is kept in the product list.</summary>
        public string get_ProductInfo(string Product, string Attribute)
        {
            string name;
            if (Attribute != "InstalledProductName" || !ReadProducts().TryGetValue(Product, out name))
                throw new ArgumentException("ProductInfo," + Product + "," + Attribute);
            return name;
        }

        internal static Dictionary<string, string> ReadProducts()
        {
            Dictionary<string, string> products = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string file = Environment.GetEnvironmentVariable(ProductListVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return products;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length >= 2)
                    products[parts[0].Trim()] = parts[1].Trim();
            }
            return products;
        }
    }
}
