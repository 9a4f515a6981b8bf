/*
 * Picks and applies the program's culture at startup. GetLanguageProperty uses the saved
 * "Language" setting when it names one of eight supported cultures. Otherwise it takes the
 * operating system's current culture if that is supported, or en-US if not, and saves that choice.
 * SetCulturInfo applies the result to the WinForms application and to the current thread's culture
 * and UI culture, and stores it in CurrentCultur. CurrentCultur stays null until
 * GetLanguageProperty has run.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Properties = navGuideDesktopV2.Properties;

namespace LanguageHelpClasses
{
    public static class LanguageUtil
    {
        #region Cultur's

        /// <summary>
        /// Matching is exact and case-sensitive against both the saved setting and
        /// CultureInfo.CurrentCulture.Name, so a culture such as "de-AT" or "en-GB" matches none of
        /// these.
        /// </summary>
        private const string cultureDE = "de-DE";
        private const string cultureEN = "en-US";
        private const string cultureFR = "fr-FR";
        private const string cultureRU = "ru-RU";
        private const string cultureBG = "bg-BG";
        private const string cultureES = "es-ES";
        private const string cultureHU = "hu-HU";
        private const string cultureIT = "it-IT";
        #endregion

        /// <summary>
        /// Set only through SetCulturInfo; GlobalMethods.SetUserdefinedCulture falls back to the
        /// thread's UI culture while this is still null.
        /// </summary>
        public static CultureInfo CurrentCultur { get; private set; }

        public static void GetLanguageProperty()
        {
            // A missing or null setting casts to null, fails every comparison below and falls
            // through to the operating system culture.
            var savedLanguage = (string)Properties.Settings.Default["Language"];

            if ((savedLanguage == cultureDE) ||
                (savedLanguage == cultureEN) ||
                (savedLanguage == cultureFR) ||
                (savedLanguage == cultureRU) ||
                (savedLanguage == cultureBG) ||
                (savedLanguage == cultureES) ||
                (savedLanguage == cultureHU) ||
                (savedLanguage == cultureIT))
            {
                SetCulturInfo(new CultureInfo(savedLanguage));
            }
            else
            {
                // Example: an empty saved value on a "fr-FR" system saves "fr-FR" and applies it;
                // on a "de-CH" system the default branch saves and applies en-US.
                switch (CultureInfo.CurrentCulture.Name)
                {
                    case cultureDE:
                        // The choice is saved before it is applied, so the next start takes the
                        // first branch and no longer depends on the system culture.
                        Properties.Settings.Default["Language"] = cultureDE;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureDE));
                        break;

                    case cultureEN:
                        Properties.Settings.Default["Language"] = cultureEN;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureEN));
                        break;

                    case cultureFR:
                        Properties.Settings.Default["Language"] = cultureFR;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureFR));
                        break;

                    case cultureRU:
                        Properties.Settings.Default["Language"] = cultureRU;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureRU));
                        break;

                    case cultureBG:
                        Properties.Settings.Default["Language"] = cultureBG;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureBG));
                        break;

                    case cultureES:
                        Properties.Settings.Default["Language"] = cultureES;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureES));
                        break;

                    case cultureHU:
                        Properties.Settings.Default["Language"] = cultureHU;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureHU));
                        break;

                    case cultureIT:
                        Properties.Settings.Default["Language"] = cultureIT;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureIT));
                        break;

                    default:
                        Properties.Settings.Default["Language"] = cultureEN;
                        Properties.Settings.Default.Save();
                        SetCulturInfo(new CultureInfo(cultureEN));
                        break;
                }
            }
        }

        private static void SetCulturInfo(CultureInfo cultureInfo)
        {
            Application.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            // The UI culture decides which localized resources are loaded, while the culture above
            // governs number and date formatting.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            CurrentCultur = cultureInfo;
        }
    }
}
