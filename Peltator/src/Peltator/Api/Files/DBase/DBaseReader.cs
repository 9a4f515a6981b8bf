using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Peltator.Api.Files.DBase
{
    /// <summary>
    /// Liest eine dBase-III-Datei (.dbf) Satz für Satz. Gelöschte Sätze werden nicht übersprungen,
    /// damit Satz i zum Objekt i der zugehörigen .shp-Datei passt.
    /// </summary>
    public class DBaseReader : IDisposable
    {
        private FileStream m_Stream;
        private Encoding m_Encoding = Encoding.Default;
        private DBaseField[] m_Fields = new DBaseField[0];
        private int m_RecordCount;
        private int m_HeaderLength;
        private int m_RecordLength;
        private int m_RecordIndex = -1;
        private byte[] m_Record;

        /// <summary>
        /// Ist eine Datei geöffnet?
        /// </summary>
        public bool IsOpen { get { return m_Stream != null; } }

        /// <summary>
        /// Die Felder der geöffneten Datei.
        /// </summary>
        public DBaseField[] Fields { get { return m_Fields; } }

        /// <summary>
        /// Öffnet eine dBase-Datei und liest ihren Kopf.
        /// </summary>
        /// <param name="fileName">Pfad der .dbf-Datei</param>
        /// <returns>false, wenn die Datei fehlt</returns>
        public bool Open(string fileName)
        {
            Close();
            if (!File.Exists(fileName))
                return false;

            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] header = new byte[32];
            if (stream.Read(header, 0, 32) != 32)
            {
                stream.Close();
                throw new FormatException("dBase-Kopf ist unvollständig.");
            }
            m_RecordCount = BitConverter.ToInt32(header, 4);
            m_HeaderLength = BitConverter.ToUInt16(header, 8);
            m_RecordLength = BitConverter.ToUInt16(header, 10);

            header = new byte[m_HeaderLength];
            stream.Seek(0, SeekOrigin.Begin);
            if (m_HeaderLength < 33 || stream.Read(header, 0, m_HeaderLength) != m_HeaderLength)
            {
                stream.Close();
                throw new FormatException("dBase-Kopf ist unvollständig.");
            }

            // Feldbeschreibungen zu je 32 Byte ab Byte 32 bis zum Endezeichen 0x0D.
            List<DBaseField> fields = new List<DBaseField>();
            int offset = 1; // Byte 0 eines Satzes ist die Löschmarke
            for (int pos = 32; pos + 32 < m_HeaderLength && header[pos] != 0x0D; pos += 32)
            {
                int nameLength = Array.IndexOf<byte>(header, 0, pos, 11) - pos;
                DBaseField field = new DBaseField();
                field.FieldName = Encoding.ASCII.GetString(header, pos, nameLength < 0 ? 11 : nameLength);
                field.DataType = GetDataType((char)header[pos + 11]);
                field.Length = header[pos + 16];
                field.Decimal = header[pos + 17];
                field.Offset = offset;
                offset += field.Length;
                fields.Add(field);
            }
            m_Fields = fields.ToArray();

            m_Stream = stream;
            m_Record = new byte[m_RecordLength];
            m_RecordIndex = -1;
            return true;
        }

        /// <summary>
        /// Schließt die Datei.
        /// </summary>
        public void Close()
        {
            if (m_Stream != null)
            {
                m_Stream.Close();
                m_Stream = null;
            }
            m_RecordIndex = -1;
        }

        void IDisposable.Dispose()
        {
            Close();
        }

        /// <summary>
        /// Geht zum ersten Satz.
        /// </summary>
        /// <returns>false, wenn keine Datei offen ist oder sie keine Sätze hat</returns>
        public bool MoveToFirstRecord()
        {
            return ReadRecord(0);
        }

        /// <summary>
        /// Geht zum nächsten Satz.
        /// </summary>
        /// <returns>false am Dateiende</returns>
        public bool MoveToNextRecord()
        {
            return ReadRecord(m_RecordIndex + 1);
        }

        public string ReadFieldAsString(string fieldName)
        {
            for (int i = 0; i < m_Fields.Length; i++)
            {
                if (string.Compare(m_Fields[i].FieldName, fieldName, true) == 0)
                    return ReadFieldAsString(i);
            }
            throw new ArgumentException("Feld nicht vorhanden: " + fieldName, "fieldName");
        }

        /// <summary>
        /// Liest ein Feld als Text; Füllzeichen am Ende fallen weg, führende Leerzeichen
        /// (rechtsbündige Zahlen) bleiben.
        /// </summary>
        public string ReadFieldAsString(int fieldIndex)
        {
            if (m_RecordIndex < 0)
                throw new InvalidOperationException("Kein Satz gelesen.");
            DBaseField field = m_Fields[fieldIndex];
            return m_Encoding.GetString(m_Record, field.Offset, field.Length).TrimEnd(' ', '\0');
        }

        public int ReadFieldAsInt(int fieldIndex)
        {
            string value = ReadFieldAsString(fieldIndex).Trim();
            return value.Length == 0 ? 0 : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public double ReadFieldAsDouble(int fieldIndex)
        {
            string value = ReadFieldAsString(fieldIndex).Trim();
            return value.Length == 0 ? 0.0 : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Liest ein Datumsfeld (JJJJMMTT); ein leeres Feld ergibt DateTime.MinValue.
        /// </summary>
        public DateTime ReadFieldAsDate(int fieldIndex)
        {
            string value = ReadFieldAsString(fieldIndex).Trim();
            if (value.Length == 0)
                return DateTime.MinValue;
            return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        private bool ReadRecord(int index)
        {
            if (m_Stream == null || index < 0 || index >= m_RecordCount)
                return false;
            m_Stream.Seek(m_HeaderLength + (long)index * m_RecordLength, SeekOrigin.Begin);
            if (m_Stream.Read(m_Record, 0, m_RecordLength) != m_RecordLength)
                return false;
            m_RecordIndex = index;
            return true;
        }

        private static DBaseDataType GetDataType(char typeChar)
        {
            switch (char.ToUpperInvariant(typeChar))
            {
                case 'N': return DBaseDataType.Numerical;
                case 'F': return DBaseDataType.Float;
                case 'D': return DBaseDataType.Date;
                case 'L': return DBaseDataType.Logical;
                case 'M': return DBaseDataType.Memo;
                default: return DBaseDataType.Character;
            }
        }
    }
}
