/*
 * Holds a name and a description for a shape part. The name is a property, the description has a
 * get/set method pair, and SetNameAndDescription assigns both in one call.
 */
namespace NamedLabels
{
    class ShapePart
    {
        private string sName;
        private string sBeschreibung;

        #region Getter/Setter
        internal string Name { get { return sName; } set { sName = value; } }
        internal string GetDescription() { return sBeschreibung; }
        internal void SetDescription(string value) { sBeschreibung = value; }
        #endregion

        #region Konstruktor
        /// <summary>
        /// Leaves both fields null until a setter or SetNameAndDescription is called.
        /// </summary>
        public ShapePart()
        {

        }
        #endregion
        #region Methoden
        /// <summary>
        /// Setzen der Eigenschaften
        /// </summary>
        /// <param name="name">Name der Datei</param>
        /// <param name="desc">Beschreibend der Datei </param>
        internal void SetNameAndDescription(string name, string desc)
        {
            Name = name;
            SetDescription(desc);
        }
        #endregion
    }
}
