using System;
using System.ComponentModel;
using System.Linq;
using IWInterfaces = daldaTia.IWInterfaces;
using System.Runtime.InteropServices;
using daldaTia.Utilities;
using System.Collections;

namespace TORVARO
{
	/// <summary>
	/// Third version of the contract; it adds location update and synchronization, again under a
	/// new Guid so that earlier interface versions stay binary compatible.
	/// </summary>
	[Guid("8EE1BC8F-5F79-441A-BB49-18616FA72E1F")]
	[ComVisible(true)]
	public interface ILocationSuggestor3 : ILocationSuggestor2
	{
		/// <summary>
		/// This API updates a suggestion
		/// </summary>
		/// <param name="htParams">Each hastable object must contaion following...
		///    XML tag          | Optional/Required    | Description                                                                  |
		///    MsgID            | Required              Unique Email ID
		///    Sender           | Required              Sender/From of Email
		///    Subject          | Required              Email Subject
		///    WorkServerName   | *APIFind*             WorkSite Server Name
		///    WorkDatabase     | *APIFind*             Workspace Database
		///    WorkWorkspace    | Required              Workspace ID
		///    WorkWorkspaceName| *APIFind*             Workspace Name
		///    WorkFolder       | Required              Folder ID
		///    WorkFolderName   | *APIFind*             Folder Name</param>
		/// <returns>Returns negative error code if any issue/exception encountered...</returns>
		[ComVisible(false)]
		int UpdateLocation(Hashtable htParams);
		/// <summary>
		/// XML-string form of UpdateLocation for COM clients.
		/// </summary>
		int _UpdateLocation(String sXmlParams);

		/// <summary>
		/// This API sysnchronizes Local database with latest updates from Worksites
		/// This API can be called in start-up ie, once every session. This API shouldn't be called
		/// repeatedly...
		/// </summary>
		/// <param name="htParams">Each hastable object must contaion following...
		///    XML tag          | Optional/Required    | Description                                                                       |
		///    ServerName	    | Optional - Required   | WorkSite Server Name, if not specified then all the databases in cache will
		///                                              be updated from worksite...
		///    DatabaseName	    | Optional - Required   | Cache Database (Workspac) Name, if not specified then all the databases in cache
		///                                              will be updated from worksite...
		///    LastSyncDate	    | Optional				| Last Synchronization Date. Database will be updated only for the folders
		///                                             modified after this date specified. If not specified
		///                                              then all the folders in database will be synchronized...
		///</param>
		/// <returns>Returns negative error code if any issue/exception encountered...</returns>
		[ComVisible(false)]
		int SynchDatabaseWithWorkSite(Hashtable htParams);
		/// <summary>
		/// XML-string form of the synchronization call. The same once-per-session rule applies,
		/// because with no server, database or date given, every cached database is refreshed.
		/// </summary>
		int _SynchDatabaseWithWorkSite(String sXmlParams);
	}
}
