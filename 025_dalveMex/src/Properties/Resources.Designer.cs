namespace dalveMex.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Drawing;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    [CompilerGenerated]
	internal class Resources
	{
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
		}

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("dalveMex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static Icon Add_suggested_location => (Icon)ResourceManager.GetObject("Add_suggested_location", resourceCulture);

        internal static Icon blue_x => (Icon)ResourceManager.GetObject("blue_x", resourceCulture);

        internal static Icon BrowsedLocation => (Icon)ResourceManager.GetObject("BrowsedLocation", resourceCulture);

        internal static Bitmap FilingProgress_loader_16 => (Bitmap)ResourceManager.GetObject("FilingProgress_loader_16", resourceCulture);

        internal static Bitmap FilingProgress_loader_32x32 => (Bitmap)ResourceManager.GetObject("FilingProgress_loader_32x32", resourceCulture);

        internal static Icon FilingProgressCollecting => (Icon)ResourceManager.GetObject("FilingProgressCollecting", resourceCulture);

        internal static Icon FilingProgressComplete_Grey => (Icon)ResourceManager.GetObject("FilingProgressComplete_Grey", resourceCulture);

        internal static Icon FilingProgressComplete_White => (Icon)ResourceManager.GetObject("FilingProgressComplete_White", resourceCulture);

        internal static Icon FilingProgressCreatingTasks => (Icon)ResourceManager.GetObject("FilingProgressCreatingTasks", resourceCulture);

        internal static Icon FilingProgressFiling => (Icon)ResourceManager.GetObject("FilingProgressFiling", resourceCulture);

        internal static Icon FilingProgressUpload => (Icon)ResourceManager.GetObject("FilingProgressUpload", resourceCulture);

        internal static Icon Folder => (Icon)ResourceManager.GetObject("Folder", resourceCulture);

        internal static Icon Folder_Key => (Icon)ResourceManager.GetObject("Folder_Key", resourceCulture);

        internal static Icon Folder_Link => (Icon)ResourceManager.GetObject("Folder_Link", resourceCulture);

        internal static Icon Folder_Search_Link => (Icon)ResourceManager.GetObject("Folder_Search_Link", resourceCulture);

        internal static Icon Gear => (Icon)ResourceManager.GetObject("Gear", resourceCulture);

        internal static Icon Go_to_daldaTia_Folder => (Icon)ResourceManager.GetObject("Go_to_daldaTia_Folder", resourceCulture);

        internal static Icon Linksite_Folder_Link => (Icon)ResourceManager.GetObject("Linksite_Folder_Link", resourceCulture);

        internal static Icon Primary => (Icon)ResourceManager.GetObject("Primary", resourceCulture);

        internal static Icon Search_Folder => (Icon)ResourceManager.GetObject("Search_Folder", resourceCulture);

        internal static Icon Search_Folder_Key => (Icon)ResourceManager.GetObject("Search_Folder_Key", resourceCulture);

        internal static Icon Sorting_down => (Icon)ResourceManager.GetObject("Sorting_down", resourceCulture);

        internal static Icon Sorting_up => (Icon)ResourceManager.GetObject("Sorting_up", resourceCulture);

        internal static Icon Suggestion => (Icon)ResourceManager.GetObject("Suggestion", resourceCulture);

        internal static Icon Tab_Folder => (Icon)ResourceManager.GetObject("Tab_Folder", resourceCulture);

        internal static Icon Tab_NI => (Icon)ResourceManager.GetObject("Tab_NI", resourceCulture);

        internal static  Icon Trash => (Icon)ResourceManager.GetObject("Trash", resourceCulture);

        internal static Icon Workspace => (Icon)ResourceManager.GetObject("Workspace", resourceCulture);

        internal static Icon Workspace_Recent => (Icon)ResourceManager.GetObject("Workspace_Recent", resourceCulture);
	}
}
