using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMex;
using System;

namespace seldeRel
{
	public class SearchFolderHandler
	{
		#region Private data members

		//SEARCH_FOLDER used in GetSearchFolder to specify the type of folder to return to the called,
		//GetSearchFolder() returns only search folders 
		private const int SEARCH_FOLDER = 2;
		//SEARCH_FOLDER_NAME used in GetSearchFolder to open or create a search folder maintained by the application
		private const string SEARCH_FOLDER_NAME = "iManQueuedSearchFolder";
		#endregion

		#region Constructor

		protected SearchFolderHandler() { }

		#endregion

		#region Public Methods

		/// <summary>
		/// This method retrieves the QueueSearchFolder from a root folder
		/// </summary>
		/// <param name="oStore"></param>
		/// <returns></returns>
		public static Interop.MIVONOR.IMAPIExFolder GetQueuedSearchFolder(Interop.MIVONOR.IMAPIExStore oStore)
		{
			Interop.MIVONOR.IMAPIExFolder oQueuedFolder = null;

			try
			{
				var oRootFolder = oStore?.GetRootFolder();
				if (oRootFolder != null)
				{
					// CreateFolder is used to open the folder if it already exists or create it
					// otherwise. Criteria are set only when empty, so existing criteria stay
					// unchanged.
					oQueuedFolder = oRootFolder?.CreateFolder(SEARCH_FOLDER_NAME, SEARCH_FOLDER);
					if (oQueuedFolder != null && oQueuedFolder.IsSearchCriteriaEmpty)
					{
						oQueuedFolder.SetQueuedMessageSearchCriteria(oRootFolder.EntryId);
					}
					// The root folder is not detached when an exception is thrown after it was
					// opened.
					oRootFolder?.Detach();
				}
				else
				{
					Log.Error($"{nameof(SearchFolderHandler)}.{nameof(GetQueuedSearchFolder)} - Unable to retrieve mailbox root folder");
				}
			}
			catch (UnauthorizedAccessException e)
			{
				Log.PublishException(ExceptionType.exception_failure, e, e.Message, 0);
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, e.Message);
			}
			return oQueuedFolder;
		}

		/// <summary>
		/// This method returns the queued search folder.
		/// Its name incorporates the database GUID
		/// of the database to which the document belongs.
		/// </summary>
		/// <param name="oStore"></param>
		/// <param name="sDatabaseGUID"></param>
		/// <returns></returns>
		public static Interop.MIVONOR.IMAPIExFolder GetQueuedSearchFolderWithDatabaseGUID(Interop.MIVONOR.IMAPIExStore oStore, string sDatabaseGUID)
		{
			Interop.MIVONOR.IMAPIExFolder oQueuedFolder = null;

			// An empty GUID returns null without touching the store.
			if (!string.IsNullOrEmpty(sDatabaseGUID))
			{
				try
				{
					var oRootFolder = oStore?.GetRootFolder();
					if (oRootFolder != null)
					{
						// One search folder per database, named with a suffix. For example, a GUID
						// "X" gives "iManQueuedSearchFolder_X".
						oQueuedFolder = oRootFolder.CreateFolder($"{SEARCH_FOLDER_NAME}_{sDatabaseGUID}", SEARCH_FOLDER);
						if (oQueuedFolder != null)
						{
							if (oQueuedFolder.IsSearchCriteriaEmpty)
								oQueuedFolder.SetQueuedMessageSearchCriteriaWithDbGuid(oRootFolder.EntryId, sDatabaseGUID);
							// Runs after the new folder exists, so the queue view is never left
							// without a folder.
							DeleteOldSearchFolderIfExists(oRootFolder, oStore.EntryId, sDatabaseGUID);
						}
						oRootFolder.Detach();
					}
				}
				catch (Exception e)
				{
					WProdCloudLog.PublishException(ExceptionType.exception_failure, e, e.Message);
				}
			}
			return oQueuedFolder;
		}
		#endregion

		#region Protected Methods

		protected static void DeleteOldSearchFolderIfExists(Interop.MIVONOR.IMAPIExFolder oRootFolder, string sStoreEntryId, string sNewDatabaseGUID)
		{
			try
			{
				if (oRootFolder != null && !string.IsNullOrEmpty(sStoreEntryId) && !string.IsNullOrEmpty(sNewDatabaseGUID) && !string.IsNullOrEmpty(sStoreEntryId))
				{
					// The last known GUID is stored per store entry ID, so each mailbox tracks its
					// own database.
					string sLastKnowDatabaseGuid = RegistryOptions.GetLastKnownDatabaseGuid(sStoreEntryId);
					if (!string.IsNullOrEmpty(sLastKnowDatabaseGuid) && sNewDatabaseGUID != sLastKnowDatabaseGuid)
					{
						// CreateFolder opens the old folder by name so it can be deleted; if it is
						// already gone, this may create it briefly before deleting it.
						var oldSearchFolder = oRootFolder.CreateFolder($"{SEARCH_FOLDER_NAME}_{sLastKnowDatabaseGuid}", SEARCH_FOLDER);
						if (oldSearchFolder != null)
						{
							//Setting the back to default as we are deleting a folder that is named in accordance with the DB GUID because we are using a new DB
							oldSearchFolder.DeleteFolder();
							oldSearchFolder.Detach();
						}
					}
					// Recorded even when nothing was deleted, so the first call only seeds the
					// value.
					RegistryOptions.SetLastKnownDatabaseGuid(sStoreEntryId, sNewDatabaseGUID);
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, e.Message);
			}
		}
		#endregion
	}
}
