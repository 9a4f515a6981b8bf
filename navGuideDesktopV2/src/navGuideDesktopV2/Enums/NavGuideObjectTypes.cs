using System;
using System.Collections.Generic;
using InternalThread;

namespace navGuideDesktopV2.Enums
{
    /// <summary>
    /// Abschnitte eines Schlages. StringValue ist die Dateiendung hinter dem Schlagnamen im
    /// NavGuide-V1-Speicher (z.B. "Acker.bound.pnh"); Abschnitte mit BooleanValue(true) werden
    /// aus dieser Datei gelesen, die Kontur dagegen aus dem Kopf der Fahrspuren.
    /// </summary>
    [Flags]
    public enum NavGuideObjectTypes
    {
        /// <summary>
        /// Kein Abschnitt.
        /// </summary>
        None = 0,
        /// <summary>
        /// Fahrspuren.
        /// </summary>
        [StringValue("pnh")]
        [BooleanValue(true)]
        Lanes = 1,
        /// <summary>
        /// Feldgrenze.
        /// </summary>
        [StringValue("bound.pnh")]
        [BooleanValue(true)]
        Boundary = 2,
        /// <summary>
        /// Zweite Feldgrenze.
        /// </summary>
        [StringValue("bound2.pnh")]
        [BooleanValue(true)]
        Boundary2 = 4,
        /// <summary>
        /// Vorgewende.
        /// </summary>
        [StringValue("headland.pnh")]
        [BooleanValue(true)]
        Headland = 8,
        /// <summary>
        /// Hindernisse.
        /// </summary>
        [StringValue("obstacles.pnh")]
        [BooleanValue(true)]
        Obstacle = 16,
        /// <summary>
        /// Kontur bzw. Leitlinie.
        /// </summary>
        [StringValue("contour.dat")]
        [BooleanValue(false)]
        Contour = 32,
        /// <summary>
        /// Applikationskarte.
        /// </summary>
        [StringValue("gdb")]
        [BooleanValue(true)]
        ApplicationMap = 64
    }

    static class NavGuideObjectTypesExtensions
    {
        /// <summary>
        /// Die einzelnen gesetzten Abschnitte, in der Reihenfolge der Werte; None zählt nicht.
        /// </summary>
        internal static List<NavGuideObjectTypes> GetSelectedFlags(this NavGuideObjectTypes value)
        {
            List<NavGuideObjectTypes> flags = new List<NavGuideObjectTypes>();
            foreach (NavGuideObjectTypes item in Enum.GetValues(typeof(NavGuideObjectTypes)))
            {
                if (item != NavGuideObjectTypes.None && (value & item) == item)
                {
                    flags.Add(item);
                }
            }
            return flags;
        }
    }
}
