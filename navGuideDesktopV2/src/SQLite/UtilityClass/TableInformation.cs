using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace SQLite.UtilityClass
{
    /// <summary>
    ///   Klasse für die Tabelleninformationen
    /// </summary>
    public sealed class TableInformation
    {
        /// <summary>
        ///   Eine Struktur für die Feldinformationem
        /// </summary>
        public class FieldInformation
        {
            /// <summary>
            ///   Der Feldname
            /// </summary>
            public string FieldName;
            /// <summary>
            ///   Der Feldtype
            /// </summary>
            public DbType FieldTyp;
            /// <summary>
            ///   Die Feldgröße
            /// </summary>
            public int FieldSize;
            /// <summary>
            ///   Der Feldwert, der bei leeren Feld in die Feld eingetragen wird
            /// </summary>
            public object FieldValue;
            /// <summary>
            ///   Gibt an ob das Feld Primär ist.
            /// </summary>
            public bool FieldPrimary;
            /// <summary>
            ///   Gibt an ob das Feld NOT NULL sein soll.
            /// </summary>
            public bool NotNull;

            /// <summary>
            ///   Standard Konstruktor für die Klasse TableInformation.FieldInformation
            /// </summary>
            /// <param name="FieldName">Der Feldname</param>
            /// <param name="FieldTyp">Der Feldtype</param>
            /// <param name="FieldSize">Die Feldgröße</param>
            /// <param name="FieldValue">Der Feldwert, der bei leeren Feld in die Feld eingetragen wird</param>
            /// <param name="FieldPrimary">Gibt an ob das Feld Primär ist.</param>
            /// <param name="NotNull">Gibt an ob das Feld NOT NULL sein soll.</param>
            public FieldInformation(string FieldName, DbType FieldTyp, int FieldSize, object FieldValue, bool FieldPrimary, bool NotNull)
            {
                // All values are stored unchecked; a primary field may still have NotNull false.
                this.FieldName = FieldName;
                this.FieldTyp = FieldTyp;
                this.FieldSize = FieldSize;
                this.FieldValue = FieldValue;
                this.FieldPrimary = FieldPrimary;
                this.NotNull = NotNull;
            }

            /// <summary>
            ///   Kopiert der Inhalt der Instanz in einer neue Instanz 
            /// </summary>
            /// <returns></returns>
            public FieldInformation Copy()
            {
                // Shallow copy: FieldValue keeps the same object reference as the source.
                return new FieldInformation(this);
            }

            /// <summary>
            ///   Versteckter Konstruktor für die Klasse TableInformation.FieldInformation
            /// </summary>
            /// <param name="fieldInformation">Die Instanz von TableInformation.FieldInformation, die kopiert werden soll</param>
            private FieldInformation(FieldInformation fieldInformation)
            {
                FieldName = fieldInformation.FieldName;
                FieldTyp = fieldInformation.FieldTyp;
                FieldSize = fieldInformation.FieldSize;
                FieldValue = fieldInformation.FieldValue;
                FieldPrimary = fieldInformation.FieldPrimary;
                NotNull = fieldInformation.NotNull;
            }
        }

        /// <summary>
        ///   Die Felder Liste von der zu erstellenden Tabelle
        /// </summary>
        public Dictionary<string, FieldInformation> FieldList
        {
            get
            {
                // Reading the list before it was set throws, so a fresh instance must get a
                // FieldList first.
                if (m_FieldList == null)
                    throw new ArgumentNullException("No field information.");
                return m_FieldList;
            }
            set
            {
                m_FieldList = value;
            }
        }
        private Dictionary<string, FieldInformation> m_FieldList = null;

        /// <summary>
        ///   Der Tabellenname von der zu erstellenden Tabelle
        /// </summary>
        public string TableName
        {
            get
            {
                return m_TableName;
            }
            set
            {
                // Only the untrimmed length is checked, so a name of spaces passes and becomes
                // empty after trimming; null throws a NullReferenceException.
                if (value.Length == 0)
                    throw new ArgumentException("The table name does'n correspond to the regular expression.");
                m_TableName = value.Trim();
            }
        }
        private string m_TableName = string.Empty;

        /// <summary>
        ///   Wird ein Autoincrement Feld gesucht ?
        /// </summary>
        public bool AutoIncrementField
        {
            get
            {
                return m_AutoIncrementField;
            }
            set
            {
                m_AutoIncrementField = value;
            }
        }
        private bool m_AutoIncrementField = false;

        /// <summary>
        ///   Der Feldindexname mit der Inhalt Liste der Fielder noch vor den Indexname
        /// </summary>
        public Dictionary<string, List<string>> ListOfFieldIndex
        {
            get
            {
                return m_ListOfFieldIndex;
            }
            set
            {
                m_ListOfFieldIndex = value;
            }
        }
        private Dictionary<string, List<string>> m_ListOfFieldIndex = null;

        /// <summary>
        ///   Standard Konstruktor
        /// </summary>
        public TableInformation()
        {
        }

        /// <summary>
        ///   Kopiert der Inhalt der Instanz in einer neue Instanz 
        /// </summary>
        /// <returns></returns>
        public TableInformation Copy()
        {
            // Deep copy of the field list, but the index lists themselves are shared with the
            // source.
            return new TableInformation(this);
        }

        /// <summary>
        ///   Private Konstruktor
        /// </summary>
        /// <param name="tableInformation">Die Instanz TableInformation die Kopiert werden soll</param>
        private TableInformation(TableInformation tableInformation)
        {
            AutoIncrementField = tableInformation.AutoIncrementField;
            // Goes through the setter, so an empty source name makes the copy throw.
            TableName = tableInformation.TableName;

            FieldList = new Dictionary<string, FieldInformation>();
            // Reading the source FieldList throws if it was never set, so copying requires a field
            // list.
            foreach (KeyValuePair<string, FieldInformation> kvp in tableInformation.FieldList)
            {
                FieldList.Add(kvp.Key, kvp.Value.Copy());
            }

            // A null index dictionary stays null in the copy instead of becoming empty.
            if (tableInformation.ListOfFieldIndex != null)
            {
                m_ListOfFieldIndex = new Dictionary<string, List<string>>();
                foreach (KeyValuePair<string, List<string>> kvp in tableInformation.ListOfFieldIndex)
                {
                    // The same List instances are added, so changing an index list of the copy
                    // also changes the source.
                    ListOfFieldIndex.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
