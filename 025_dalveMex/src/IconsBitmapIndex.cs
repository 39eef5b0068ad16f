/*
 * Names icon slots by index, so inserting or reordering members shifts every later value.
 */
namespace dalveMex
{
    public enum IconsBitmapIndex
    {
        TYPE_INVALID = -1,
        /// <summary>
        /// Implicit numbering restarts at 0 here, after TYPE_INVALID's -1, and runs up to 20 at
        /// MY_IDB_BROWSED_LOCATION.
        /// </summary>
        MY_IDB_GEAR,
        MY_IDB_SORTING_DOWN,
        MY_IDB_SORTING_UP,
        My_IDB_SUGGESTED_LOCATIONS,
        MY_IDB_MATTER_WORKLIST,
        MY_IDB_WORKSPACE,
        MY_IDB_FOLDER,
        MY_IDB_FOLDER_NI,
        MY_IDB_SHORTCUT_FOLDER,
        MY_IDB_SEARCH_FOLDER,
        MY_IDB_SEARCH_FOLDER_NI,
        MY_IDB_SHORTCUT_SEARCH_FOLDER,
        MY_IDB_LINKSITE_FOLDERSHORTCUT,
        MY_IDB_TAB,
        MY_IDB_TAB_NI,
        MY_IDB_ADD_SELECTED_LOCATION,
        MY_IDB_PRIMARY_LOCATION,
        MY_IDB_BLUE_CROSS,
        MY_IDB_BLUE_TRASH,
        MY_IDB_LOCATION,
        MY_IDB_BROWSED_LOCATION
    }
}
