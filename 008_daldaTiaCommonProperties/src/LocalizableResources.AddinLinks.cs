namespace daldaTia.Common.Properties {
    // The strings of the add-in's co-authoring link commands (copy/send link, co-authoring toggle).
    public partial class LocalizableResources {

        public static string COPY_LINK {
            get {
                return ResourceManager.GetString("COPY_LINK", resourceCulture);
            }
        }

        public static string EDIT_LINK_COPIED_TO_CLIPBOARD {
            get {
                return ResourceManager.GetString("EDIT_LINK_COPIED_TO_CLIPBOARD", resourceCulture);
            }
        }

        public static string COPY_LINK_READONLY {
            get {
                return ResourceManager.GetString("COPY_LINK_READONLY", resourceCulture);
            }
        }

        public static string SUPERTIP_COPY_LINK_READONLY {
            get {
                return ResourceManager.GetString("SUPERTIP_COPY_LINK_READONLY", resourceCulture);
            }
        }

        public static string SEND_LINK {
            get {
                return ResourceManager.GetString("SEND_LINK", resourceCulture);
            }
        }

        public static string SUPERTIP_SENDWORKSITELINK_READONLY {
            get {
                return ResourceManager.GetString("SUPERTIP_SENDWORKSITELINK_READONLY", resourceCulture);
            }
        }

        public static string SEND_LINK_EDIT {
            get {
                return ResourceManager.GetString("SEND_LINK_EDIT", resourceCulture);
            }
        }

        public static string NGC_IDS_COAUTHORING_ENABLE {
            get {
                return ResourceManager.GetString("NGC_IDS_COAUTHORING_ENABLE", resourceCulture);
            }
        }

        public static string NGC_IDS_COAUTHORING_DISABLE {
            get {
                return ResourceManager.GetString("NGC_IDS_COAUTHORING_DISABLE", resourceCulture);
            }
        }

        public static string NGC_IDS_COAUTHORING_ENABLE_TOOLTIP {
            get {
                return ResourceManager.GetString("NGC_IDS_COAUTHORING_ENABLE_TOOLTIP", resourceCulture);
            }
        }

        public static string NGC_IDS_COAUTHORING_DISABLE_TOOLTIP {
            get {
                return ResourceManager.GetString("NGC_IDS_COAUTHORING_DISABLE_TOOLTIP", resourceCulture);
            }
        }

        public static string NGC_IDS_PASSWORD_PROTECTED {
            get {
                return ResourceManager.GetString("NGC_IDS_PASSWORD_PROTECTED", resourceCulture);
            }
        }

        public static string NGC_IDS_TYPE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NGC_IDS_TYPE_NOT_SUPPORTED", resourceCulture);
            }
        }

        public static string NGC_IDS_SIZE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NGC_IDS_SIZE_NOT_SUPPORTED", resourceCulture);
            }
        }

        public static string NGC_IDS_DOCUMENT_LOCKED {
            get {
                return ResourceManager.GetString("NGC_IDS_DOCUMENT_LOCKED", resourceCulture);
            }
        }
    }
}
