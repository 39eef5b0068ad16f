/*
 * Numbers the sources a filing location can be selected from, 0 to 7, with -1 meaning none.
 */
namespace dalveMex
{
    public enum LocationsSelectedFrom
    {
        emailFilingNone = -1,
        emailFilingSuggestionPresent = 0,
        emailFilingSuggestionLove = 1,
        emailFilingSuggestionMatch = 2,
        emailFilingLocationRecent = 3,
        emailFilingLocationSearch = 4,
        emailFilingLocationNew = 5,
        emailFilingLocationExistingWorkspace = 6,
        SelectedUsingBrowseFolder = 7
    }
}
