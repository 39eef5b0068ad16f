/*
 * Holds fixed text labels that name how a filing was started (quick file, right click, ribbon bar,
 * browse and file, send and file, send only) and where its location came from.
 */
namespace dalveMex
{
    public static class FilingDataDetails
    {
        // Quick File Types...
        public const string QUICK_FILE_TRIGGERED = "Quick File Triggered";
        /// <summary>
        /// The quick-file labels below add the custom-action case and the case where the quick file
        /// ended in the Browse and File dialog.
        /// </summary>
        public const string QUICK_FILE_TRIGGERED_CUSTOM_ACTION = "Quick File Triggered - Custom Action";
        public const string QUICK_FILE_TRIGGERED_BROWSE_AND_FILE_SHOWN = "Quick File Triggered - Browse and File Dialog displayed";
        public const string RIGHT_CLICK_QUICKFILE = "Right Click Quick File Triggered";

        //Right Click Types...
        public const string RIGHT_CLICK_FILE_OPTIONS = "Right Click File Options Triggered";
        /// <summary>
        /// The right-click label is split by whether the location was picked from suggested or from
        /// recent locations.
        /// </summary>
        public const string RIGHT_CLICK_SUGGESTED_LOCATIONS = "Right Click and Suggested Locations Triggered";
        public const string RIGHT_CLICK_RECENT_LOCATIONS = "Right Click and Recent Locations Triggered";

        // File Options... RibbonButton Clicks
        public const string RIBBONBAR_FILE_OPTIONS = "Ribbon Bar File Options Triggered";
        public const string RIBBONBAR_BROWSE_AND_FILE = "Ribbon Bar Browse And File Triggered";

        // File Options... From Context Menu
        public const string BROWSE_AND_FILE = "Browse and File Triggered";
        /// <summary>
        /// Same trigger as the label above, reached through a custom action instead.
        /// </summary>
        public const string BROWSE_AND_FILE_CUSTOM_ACTION = "Browse and File Triggered - Custom Action";
        public const string RIGHT_CLICK_BROWSE_AND_FILE = "Right Click Browse And File";

        // Email Send and File Types...
        public const string SEND_AND_FILE = "Email Send and File Triggered";
        /// <summary>
        /// The send-and-file label is split by whether a folder address was added, the FileTo box
        /// was checked, or both.
        /// </summary>
        public const string SEND_AND_FILE_FOLDER_ADDRESS_ADDED = "Email Send and File Triggered - Folder Address added";
        public const string SEND_AND_FILE_FILE_TO_CHECKED = "Email Send and File Triggered - FileTo Checked";
        /// <summary>
        /// Both of the previous variants at once: FileTo checked and a folder address added.
        /// </summary>
        public const string SEND_AND_FILE_FILE_TO_CHECKED_FOLDER_ADDRESS_ADDED = "Email Send and File Triggered - FileTo Checked and Folder Address added";

        // Email Send Types... Thru Custom Action for Send Only
        public const string SEND_ONLY = "Email Send Only Triggered";

        //Location Data
        public const string emailFilingSuggestionPresent = "emailFilingSuggestionPresent";
        /// <summary>
        /// From here each location label's text equals its own constant name, and most match
        /// LocationsSelectedFrom member names exactly.
        /// </summary>
        public const string emailFilingSuggestionLove = "emailFilingSuggestionLove";
        public const string emailFilingSuggestionMatch = "emailFilingSuggestionMatch";
        public const string emailFilingLocationRecent = "emailFilingLocationRecent";
        public const string emailFilingLocationSearch = "emailFilingLocationSearch";
        /// <summary>
        /// Unlike its neighbours, this label has no LocationsSelectedFrom member with the same
        /// name.
        /// </summary>
        public const string emailFilingLocationAbsent = "emailFilingLocationAbsent";
        public const string emailFilingLocationNew = "emailFilingLocationNew";
        public const string emailFilingLocationExistingWorkspace = "emailFilingLocationExistingWorkspace";
        /// <summary>
        /// The matching-looking enum member is SelectedUsingBrowseFolder, so the two names differ.
        /// </summary>
        public const string emailFilingLocationUsingBrowse = "emailFilingLocationUsingBrowse";
    }
}
