/*
 * Looks up localized UI strings by numeric ID from one embedded resource set, where each key is
 * "_" plus the number. The static constructor builds the shared ResourceManager once.
 * ml_UseCulture sets the calling thread's UI culture, and later lookups on that thread follow it.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace MultiLang
{
    #region MultiLanguageSupport class ml
    internal class ml
    {
        private static string RootNamespace;
        private static ResourceManager ResMgr;

        static ml()
        {
            RootNamespace = "navGuideDesktopV2";
            if( RootNamespace.Length > 0 )
                ResMgr = new ResourceManager(RootNamespace + ".MultiLang", Assembly.GetExecutingAssembly());
            else
                ResMgr = new ResourceManager("MultiLang", Assembly.GetExecutingAssembly());
        }

        public static string[] SupportedCultures = { "de-DE", "en-US", "fr-FR", "ru-RU", "bg-BG", "es-ES", "hu-HU", "it-IT" };

        public static void ml_UseCulture(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentUICulture = ci;
        }
        public static string ml_string(int StringID, string Text)
        {
            return ml_resource(StringID);
        }
        public static string ml_resource(int StringID)
        {
            // With no culture argument, GetString uses the current thread's UI culture, falls back
            // to neutral resources, and returns null for an unknown key; for example, ID 114 reads
            // key "_114".
            return ResMgr.GetString("_" + StringID.ToString());
        }
    }
    #endregion
}
