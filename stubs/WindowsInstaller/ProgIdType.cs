// Stand-in (replacement) for COM activation by ProgID, which Mono lacks: there
// System.Type.GetTypeFromProgID throws NotImplementedException ("Unmanaged activation is not supported").
// In namespace UnInstall this Type is the one that UnInstall's Program.cs binds "Type" to; it is a
// System.Type (a TypeDelegator) of the class registered under the ProgID by its [ProgId] attribute,
// as regasm would register it, so Activator.CreateInstance creates that class.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnInstall
{
    public class Type : TypeDelegator
    {
        private Type(System.Type delegatingType) : base(delegatingType)
        {
        }

        /// <summary>The class registered under the ProgID, null when none is (as Windows answers).</summary>
        public static new Type GetTypeFromProgID(string progID)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                System.Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (System.Type t in types)
                {
                    ProgIdAttribute progId = t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().FirstOrDefault();
                    if (progId != null && string.Equals(progId.Value, progID, StringComparison.OrdinalIgnoreCase))
                        return new Type(t);
                }
            }
            return null;
        }
    }
}
