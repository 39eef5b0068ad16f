namespace daldaTia.iwObjects.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("daldaTia.iwObjects.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string E_TYPE_IS_REQUIRED {
            get { return ResourceManager.GetString("E_TYPE_IS_REQUIRED", resourceCulture); }
        }
        
        internal static System.Drawing.Bitmap Loader_32 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Loader_32", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap Loader_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Loader_40", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap Loader_48 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Loader_48", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap Loader_56 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Loader_56", resourceCulture))); }
        }
        
        internal static System.Drawing.Bitmap Loader_64 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Loader_64", resourceCulture))); }
        }
        
        internal static System.Drawing.Icon daldaTia {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("daldaTia", resourceCulture))); }
        }
        
        internal static System.Drawing.Icon error {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("error", resourceCulture))); }
        }
        
        internal static System.Drawing.Icon information {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("information", resourceCulture))); }
        }
        
        internal static System.Drawing.Icon warning_triangle {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("warning_triangle", resourceCulture))); }
        }
    }
}
