namespace System.Data.SpatiaLite
{
    /// <summary>
    /// Aufbau der Metadaten einer Datenbank, wie SpatiaLites CheckSpatialMetaData() ihn meldet
    /// </summary>
    public enum SpatialDatabaseLayout
    {
        NonSpatial = 0,         // keine Geometrie-Metadaten
        SpatiaLiteLegacy = 1,   // Aufbau von SpatiaLite bis 3.x (z.B. init_spatialite-2.4)
        FdoOgr = 2,             // Aufbau von FDO/OGR
        SpatiaLite = 3          // aktueller Aufbau von SpatiaLite ab 4.0
    }
}
