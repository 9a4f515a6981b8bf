namespace Peltator.Api.Files.DBase
{
    /// <summary>
    /// Feldtypen einer dBase-III-Datei, nach dem Typzeichen im Feldkopf.
    /// </summary>
    public enum DBaseDataType
    {
        /// <summary>C: Text</summary>
        Character,
        /// <summary>N: Zahl als Text, mit Nachkommastellen laut Feldkopf</summary>
        Numerical,
        /// <summary>F: Gleitkommazahl als Text</summary>
        Float,
        /// <summary>D: Datum JJJJMMTT</summary>
        Date,
        /// <summary>L: Wahrheitswert T/F/Y/N/?</summary>
        Logical,
        /// <summary>M: Verweis in eine Memo-Datei</summary>
        Memo
    }

    /// <summary>
    /// Beschreibung eines Feldes aus dem Dateikopf.
    /// </summary>
    public class DBaseField
    {
        public string FieldName { get; internal set; }
        public DBaseDataType DataType { get; internal set; }
        public int Length { get; internal set; }
        public int Decimal { get; internal set; }
        internal int Offset { get; set; }
    }
}
