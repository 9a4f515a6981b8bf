namespace NavGuideDaten
{
    /// <summary>
    /// ObjectType im Kopf einer .pnh-Datei; die Werte sind die, die NavGuideV1 schreibt
    /// (OBJ_POLYGON_ZERO, OBJ_POINT_WITH_LABEL, OBJ_POLYGON, OBJ_SPLITTED_POLYGON). Bei
    /// FSIF_OT_INVALID bilden alle Index-Records zusammen ein Polygon.
    /// </summary>
    public enum FSIFObjectType
    {
        FSIF_OT_VOLATILE = 0,
        FSIF_OT_SESSION = 1,
        FSIF_OT_OTHER = 5,
        FSIF_OT_INVALID = 31
    }
}
