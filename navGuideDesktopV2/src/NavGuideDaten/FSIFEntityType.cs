namespace NavGuideDaten
{
    /// <summary>
    /// EntityType im Kopf einer .pnh-Datei; die Werte sind die, die NavGuideV1 schreibt
    /// (etTrace, etShape, etLabeledObject).
    /// </summary>
    public enum FSIFEntityType
    {
        FSIF_ET_NONE = 0,
        FSIF_ET_POLYGON = 1,
        FSIF_ET_LABEL = 2
    }
}
