using System.Collections.Generic;

namespace navGuideDesktopV2.Struct
{
    /// <summary>
    /// Attribute einer Geometrie, nach Namen.
    /// </summary>
    public class Attribute : Dictionary<string, object>
    {
        public Attribute()
        {
        }

        public Attribute(string key, object value)
        {
            Add(key, value);
        }
    }
}
