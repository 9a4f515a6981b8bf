using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using navGuideDesktopEx;

// Titel, Firma, Produkt und Marke kommen aus den Branding-Konstanten (navGuideDesktopEx); der Produktname
// benennt auch den Mutex gegen den Mehrfachstart (AppUtils).
[assembly: AssemblyTitle(ConstValues.AssemblyTitle)]
[assembly: AssemblyCompany(ConstValues.AssemblyCompany)]
[assembly: AssemblyProduct(ConstValues.AssemblyProduct)]
[assembly: AssemblyTrademark(ConstValues.AssemblyTrademark)]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("navGuide.Tests")]

// NavGuideV2 schreibt Haupt-, Neben- und Buildnummer von Application.ProductVersion in neue Schläge.
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]
