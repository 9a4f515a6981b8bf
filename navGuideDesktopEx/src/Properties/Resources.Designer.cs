namespace navGuideDesktopEx.Properties {
    
    
    /// <summary>
    ///   A lokalizáltan szükséges karakterlánc erőforrások, stb. lekérdezését végző, erősen típusfüggő erőforrás osztály.
    /// </summary>
    // Ezt a csak olvasható tulajdonságtár az a ResGen nevű eszköz automatikusan létrehozta
    // a StronglyTypedResourceBuilder osztályból. 
    // Az osztály módosításához szerkessze a .ResX fájlt, és futtassa újra az, hogy a ResGen
    // létrehozza újra ezt az osztályt. 
    //
    // Módosítsa a .ResX fájl projektje meghívására használt Visual Studio projektfájlt 
    // itt eltávolítja a „/str:cs” parancs paraméterét. Ennek hatására fileneve a projekt
    // projektgyökerében az alábbi lesz: Resources.Designer.cs
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Visszaadja az osztály által használt gyorsítótárazott ResourceManager példányt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("navGuideDesktopEx.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Az aktuális szálhoz tartozó CurrentUICulture felülbírálása az összes erőforrás 
        ///   keresési erőforrásához használt erőforrás-hozzárendelésekhez.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap buttonbar {
            get {
                object obj = ResourceManager.GetObject("buttonbar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) CAN_COORDSYS_SELECT lokalizált karakterláncának keresése.
        /// </summary>
        public static string CAN_COORDSYS_SELECT {
            get {
                return ResourceManager.GetString("CAN_COORDSYS_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Icon típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Icon icon_pc {
            get {
                object obj = ResourceManager.GetObject("icon_pc", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Icon típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Icon icon_pocket {
            get {
                object obj = ResourceManager.GetObject("icon_pocket", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap PELTATOR4 {
            get {
                object obj = ResourceManager.GetObject("PELTATOR4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) LOGO lokalizált karakterláncának keresése.
        /// </summary>
        public static string LOGO {
            get {
                return ResourceManager.GetString("LOGO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap logo_firm {
            get {
                object obj = ResourceManager.GetObject("logo_firm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap logo_lowerpart {
            get {
                object obj = ResourceManager.GetObject("logo_lowerpart", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap logo_upperpart {
            get {
                object obj = ResourceManager.GetObject("logo_upperpart", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) MDI_Text lokalizált karakterláncának keresése.
        /// </summary>
        public static string MDI_Text {
            get {
                return ResourceManager.GetString("MDI_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap menubar {
            get {
                object obj = ResourceManager.GetObject("menubar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) NGSTORE_FILE lokalizált karakterláncának keresése.
        /// </summary>
        public static string NGSTORE_FILE {
            get {
                return ResourceManager.GetString("NGSTORE_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pc_down {
            get {
                object obj = ResourceManager.GetObject("pc_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pc_hover {
            get {
                object obj = ResourceManager.GetObject("pc_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pc_normal {
            get {
                object obj = ResourceManager.GetObject("pc_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pocket_down {
            get {
                object obj = ResourceManager.GetObject("pocket_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pocket_hover {
            get {
                object obj = ResourceManager.GetObject("pocket_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap pocket_normal {
            get {
                object obj = ResourceManager.GetObject("pocket_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) PRODUCT_ID lokalizált karakterláncának keresése.
        /// </summary>
        public static string PRODUCT_ID {
            get {
                return ResourceManager.GetString("PRODUCT_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) RGB_BackgroundColor lokalizált karakterláncának keresése.
        /// </summary>
        public static string RGB_BackgroundColor {
            get {
                return ResourceManager.GetString("RGB_BackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) RGB_CalendarColor lokalizált karakterláncának keresése.
        /// </summary>
        public static string RGB_CalendarColor {
            get {
                return ResourceManager.GetString("RGB_CalendarColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) RGB_ExaminationColor lokalizált karakterláncának keresése.
        /// </summary>
        public static string RGB_ExaminationColor {
            get {
                return ResourceManager.GetString("RGB_ExaminationColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) RGB_StatusbarTextColor lokalizált karakterláncának keresése.
        /// </summary>
        public static string RGB_StatusbarTextColor {
            get {
                return ResourceManager.GetString("RGB_StatusbarTextColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) SHOW_ABOUT lokalizált karakterláncának keresése.
        /// </summary>
        public static string SHOW_ABOUT {
            get {
                return ResourceManager.GetString("SHOW_ABOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap statusbar {
            get {
                object obj = ResourceManager.GetObject("statusbar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) System.Drawing.Bitmap típusú lokalizált erőforrás keresése.
        /// </summary>
        public static System.Drawing.Bitmap toolbar {
            get {
                object obj = ResourceManager.GetObject("toolbar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   A(z) USE_TEAM_VIEWER lokalizált karakterláncának keresése.
        /// </summary>
        public static string USE_TEAM_VIEWER {
            get {
                return ResourceManager.GetString("USE_TEAM_VIEWER", resourceCulture);
            }
        }
    }
}
