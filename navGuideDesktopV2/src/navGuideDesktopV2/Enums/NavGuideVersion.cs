using System;

namespace navGuideDesktopV2.Enums
{
    /// <summary>
    /// NavGuide's version.
    /// </summary>
    public enum NavGuideVersion
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Version 1.
        /// </summary>
        Version1,
        /// <summary>
        /// Version 2.
        /// </summary>
        Version2
    }
}
