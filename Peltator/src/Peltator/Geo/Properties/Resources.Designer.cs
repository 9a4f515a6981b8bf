using Resources2;

namespace Peltator.Geo.Properties
{
    /// <summary>
    /// Stark typisierte Ressourcenklasse zum Suchen von Bildern.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Peltator.Geo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap CopyHS
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.i4nB8r0NTM(9792), resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }

        internal static global::System.Drawing.Bitmap minus
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.i4nB8r0NTM(9808), resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }

        internal static global::System.Drawing.Bitmap pan
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.i4nB8r0NTM(9822), resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }

        internal static global::System.Drawing.Bitmap plus
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.i4nB8r0NTM(9832), resourceCulture);
                return (global::System.Drawing.Bitmap)obj;
            }
        }
    }
}
