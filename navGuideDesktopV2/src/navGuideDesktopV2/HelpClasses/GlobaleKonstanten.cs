using System.IO;
using navGuideDesktopV2.FolderClassHelper;

namespace navGuideDesktopV2.HelpClasses
{
    public static class GlobaleKonstanten
    {
        /// <summary>
        /// XML-Datei, in der OverloadForm Größe und Position der Fenster ablegt
        /// </summary>
        public static string xmlFile
        {
            get { return Path.Combine(Folder.LocalApplicationDataDirectory, "FormProperties.xml"); }
        }
    }
}
