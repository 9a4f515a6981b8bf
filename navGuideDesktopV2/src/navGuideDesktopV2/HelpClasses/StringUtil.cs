namespace navGuideDesktopV2.HelpClasses
{
    public static class StringUtil
    {
        /// <summary>
        /// Die letzten length Zeichen; ist der Text kürzer, der ganze Text
        /// </summary>
        public static string Right(string text, int length)
        {
            return text.Length <= length ? text : text.Substring(text.Length - length);
        }

        /// <summary>
        /// Ein Leerzeichen
        /// </summary>
        public static string Space()
        {
            return " ";
        }
    }
}
