using System;
using System.IO;
using System.Windows.Forms;

using ApplicationClassHelper;
using LanguageHelpClasses;
using navGuideDesktopV2.FolderClassHelper;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace navGuideDesktopV2
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // nur eine Instanz zulassen
            if (AppUtils.IsOtherInstanceRunning())
                return;

            InitLogger();

            // die Sprache muss vor dem ersten Form feststehen
            LanguageUtil.GetLanguageProperty();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Logger schreibt nach log.txt im lokalen Anwendungsdatenverzeichnis (MainForm öffnet die Datei
        /// mit Strg + Doppelklick auf das obere Logo)
        /// </summary>
        private static void InitLogger()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
            layout.ActivateOptions();
            FileAppender appender = new FileAppender();
            appender.File = Path.Combine(Folder.LocalApplicationDataDirectory, "log.txt");
            appender.AppendToFile = true;
            appender.Layout = layout;
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
        }
    }
}
