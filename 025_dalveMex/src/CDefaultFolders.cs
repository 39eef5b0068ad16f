/*
 * A fixed list of Outlook default folder kinds, shared as one static array in the order listed.
 * The readonly field always holds the same array, but its elements can still be reassigned. Any
 * code that walks this list sees every change made to it, for the life of the process.
 */
using Microsoft.Office.Interop.Outlook;

namespace dalveMex
{
    public static class CDefaultFolders
    {
	    public static readonly OlDefaultFolders[] DefaultFolders = {
		    OlDefaultFolders.olFolderDeletedItems,
		    OlDefaultFolders.olFolderInbox,
		    OlDefaultFolders.olFolderDrafts,
		    OlDefaultFolders.olFolderJournal,
		    OlDefaultFolders.olFolderJunk,
		    OlDefaultFolders.olFolderOutbox,
		    OlDefaultFolders.olFolderCalendar,
		    OlDefaultFolders.olFolderSentMail,
		    OlDefaultFolders.olFolderConflicts,
		    OlDefaultFolders.olFolderContacts,
		    OlDefaultFolders.olFolderLocalFailures,
		    OlDefaultFolders.olFolderNotes,
		    OlDefaultFolders.olFolderServerFailures,
		    OlDefaultFolders.olFolderSyncIssues,
		    OlDefaultFolders.olFolderTasks,
		    OlDefaultFolders.olFolderRssFeeds,
		    OlDefaultFolders.olFolderToDo,
		    OlDefaultFolders.olFolderManagedEmail,
		    OlDefaultFolders.olFolderSuggestedContacts };
    }
}
