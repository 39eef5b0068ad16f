namespace daldaTia.iwAgent.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the agent's icons (Resources/Resources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("daldaTia.iwAgent.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Icon attention {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("attention", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon beamer {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("beamer", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon can_update {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("can_update", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon checkin {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("checkin", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon checkout {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("checkout", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon close {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("close", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon configure {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("configure", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon daldaTia {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("daldaTia", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon daldaTiaWork {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("daldaTiaWork", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon delete {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("delete", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon download {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("download", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon edit {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("edit", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon emptylist {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("emptylist", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon error {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("error", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon goback {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("goback", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon install {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("install", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon kebab {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("kebab", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon less {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("less", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon more {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("more", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon notification {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("notification", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon offline {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("offline", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon print {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("print", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon retry {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("retry", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon succeeded {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("succeeded", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon systray {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("systray", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon systray_warning {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("systray_warning", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon updated {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("updated", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon upload {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("upload", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon webdownload {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("webdownload", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon checkmark {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("checkmark", resourceCulture))); }
        }

        internal static global::System.Drawing.Icon checkmark_highlight {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("checkmark_highlight", resourceCulture))); }
        }
    }
}
