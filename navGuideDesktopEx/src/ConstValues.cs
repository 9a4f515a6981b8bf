/*
 * Collects product and company constants for the application: the description is computed once
 * when the class is first initialized, while every other string is a compile-time constant.
 */
using System.Reflection;
namespace navGuideDesktopEx {
	public static class ConstValues {
		/// <summary>
		/// Must be static readonly rather than const, because its value comes from a method call at
		/// run time.
		/// </summary>
		public  static readonly string AssemblyDescription = MultiLang.ml.ml_string(10, "Zeigt Daten von LD Agro Map an.");
		public  const string AssemblyTitle = "LD Agro Map";
		public  const string AssemblyCompany = "Pritenor-Mitetia Ltd";
		public  const string AssemblyProduct = "LD Agro Map";
		public  const string AssemblyTrademark = "LD Agro Map";

		public const	string	CompanyLink		= "http://www.mitetia.example";
		public const	string	CompanyAddress	="Pritenor-Mitetia Ltd\r\n\r\n" +
											 "1st Sample street\r\nHU-0000 Sampletown\r\n\r\n" +
											 "Tel.: +36 00 000-0000\r\nFax: +36 00 000-000\r\n\r\n" +
											 "Email: info@mitetia.example";
	}
}
