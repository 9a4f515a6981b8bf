namespace navGuideDesktopV2.HelpClasses
{
    public static class GlobaleVariable
    {
        /// <summary>
        /// Zuletzt gemessene Größe der FSIF-Datendatei (navGuideDesktopFSIFReader)
        /// </summary>
        public static long InternalCacheB = 0;
    }
}
