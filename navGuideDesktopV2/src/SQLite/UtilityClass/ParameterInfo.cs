/*
 * Bundles a parameter name, its DbType and the value to bind into one mutable holder that does no
 * validation.
 */
using System.Data;

namespace SQLite.UtilityClass
{
    /// <summary>
    ///   Eine Struktur für die Parameterinformationen
    /// </summary>
    public sealed class ParameterInfo
    {
        private string m_ParameterName;

        public string ParameterName
        {
            get => m_ParameterName;
            set => m_ParameterName = value;
        }

        private DbType m_ParameterDbType;

        public DbType ParameterDbType
        {
            get => m_ParameterDbType;
            set => m_ParameterDbType = value;
        }

        /// <summary>
        /// Typed as object, so any value, null included, can be stored; nothing here checks it
        /// against ParameterDbType.
        /// </summary>
        private object m_ParameterValue;

        public object ParameterValue
        {
            get => m_ParameterValue;
            set => m_ParameterValue = value;
        }

        /// <summary>
        /// The parameters share the property names, so the this prefix is needed to assign through
        /// the properties.
        /// </summary>
        public ParameterInfo(string ParameterName, DbType ParameterDbType, object ParameterValue)
        {
            this.ParameterName = ParameterName;
            this.ParameterDbType = ParameterDbType;
            this.ParameterValue = ParameterValue;
        }
    }
}
