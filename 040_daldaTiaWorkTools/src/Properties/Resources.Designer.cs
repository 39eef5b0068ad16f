// Work Tools' own strings (usage, report labels); its .resx is Resources/Resources.resx.
namespace daldaTia.Work.Tools.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("daldaTia.Work.Tools.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string IDS_LABEL_EXAMPLES {
            get {
                return ResourceManager.GetString("IDS_LABEL_EXAMPLES", resourceCulture);
            }
        }
        
        internal static string IDS_LABEL_LOCATION {
            get {
                return ResourceManager.GetString("IDS_LABEL_LOCATION", resourceCulture);
            }
        }
        
        internal static string IDS_LABEL_PLUGINS {
            get {
                return ResourceManager.GetString("IDS_LABEL_PLUGINS", resourceCulture);
            }
        }
        
        internal static string IDS_PERFORMANCE {
            get {
                return ResourceManager.GetString("IDS_PERFORMANCE", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_ARGUMENT_1 {
            get {
                return ResourceManager.GetString("IDS_TOOL_ARGUMENT_1", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_ARGUMENT_2 {
            get {
                return ResourceManager.GetString("IDS_TOOL_ARGUMENT_2", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_TOOL_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_EXAMPLE_1 {
            get {
                return ResourceManager.GetString("IDS_TOOL_EXAMPLE_1", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_EXAMPLE_2 {
            get {
                return ResourceManager.GetString("IDS_TOOL_EXAMPLE_2", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_NOTES {
            get {
                return ResourceManager.GetString("IDS_TOOL_NOTES", resourceCulture);
            }
        }
        
        internal static string IDS_TOOL_SYNTAX {
            get {
                return ResourceManager.GetString("IDS_TOOL_SYNTAX", resourceCulture);
            }
        }
        
    }
}
