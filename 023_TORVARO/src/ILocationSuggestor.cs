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
	/// The COM identity of this interface is its Guid, so the Guid and the member order must stay
	/// fixed once published; new members go into a derived interface instead, as
	/// ILocationSuggestor2 to 4 do.
	/// </summary>
	[Guid("F84E051B-37CB-42DC-AF60-F74DAA86491F")]
	[ComVisible(true)]
	public interface ILocationSuggestor
	{
		/// <summary>
		///     This API returns list of suggested location
		///     name and in some cases client/matter as well,
		///     as per email metadata***
		/// </summary>
		/// <param name="htParams">
		///     Hashtable of email metadata. Note:
		///     1.    Optional Entries as blank or empty string(s) if unknown...
		///     2.    This is case sensitive name, string matching...
		///     XML tag          | Optional/Required    |Description                   |
		///     MsgID            | Required              Unique Email ID
		///     Sender           | Required              Sender/From of Email
		///     Subject          | Required              Email Subject
		///     WorkServerName   | *APIFind*             WorkSite Server Name
		///     WorkDatabase     | *APIFind*             Workspace Database
		///     WorkWorkspace    | Required              Workspace ID
		///     WorkWorkspaceName| *APIFind*             Workspace Name
		///     WorkFolder       | Required              Folder ID
		///     WorkFolderName   | *APIFind*             Folder Name
		/// </param>
		/// <returns>
		///     LocationSuggestions => Contains a list of the location suggestons in descending order.
		/// 
		/// </returns>
		[ComVisible(false)]
		Hashtable[] GetHistoricalSuggestions(Hashtable htEmailMetadata);
		/// <summary>
		/// COM-visible twin of the Hashtable overload above: the same metadata is passed as an XML
		/// string, and the suggestions come back serialized as a string because Hashtable arrays
		/// are hidden from COM.
		/// </summary>
		string _GetHistoricalSuggestions(String sXmlEmailMetadata);


		/// <summary>
		///     This API returns list of locations get it into the
		/// </summary>
		/// <param name="iMaxRows"></param>
		/// <returns></returns>
		[ComVisible(false)]
		Hashtable[] GetLastFrequentLocations(Int32 iMaxRows);
		/// <summary>
		/// String form of GetLastFrequentLocations for COM callers; iMaxRows caps the number of
		/// rows returned.
		/// </summary>
		string _GetLastFrequentLocations(Int32 iMaxRows);

		/// <summary>
		/// 		This API gives downstream application functionality to provide 
		///		cache of Email related meta-data
		/// </summary>
		/// <param name="htParams">
		///     Each hastable object must contaion following...
		///     XML tag          | Optional/Required    |Description                   |
		///     MsgID            | Required              Unique Email ID
		///     Sender           | Required              Sender/From of Email
		///     Subject          | Required              Email Subject
		///     WorkServerName   | *APIFind*             WorkSite Server Name
		///     WorkDatabase     | *APIFind*             Workspace Database
		///     WorkWorkspace    | Required              Workspace ID
		///     WorkWorkspaceName| *APIFind*             Workspace Name
		///     WorkFolder       | Required              Folder ID
		///     WorkFolderName   | *APIFind*             Folder Name
		/// </param>
		/// <returns>
		///     Returns negative error code if any issue/exception encountered...
		/// </returns>
		[ComVisible(false)]
		int CacheEmailMetaData(Hashtable[] htParams);
		/// <summary>
		/// XML counterpart of CacheEmailMetaData; a negative return value signals failure, as in
		/// the Hashtable form.
		/// </summary>
		int _CacheEmailMetaData(String sXmlParams);

		/// <summary>
		/// This API Updates UserHits
		/// </summary>
		/// <param name="moniker">
		/// 
		/// </param>
		/// <returns>
		//     Returns negative error code if any issue/exception encountered...
		/// </returns>
		int UpdateUserHits(String moniker);

		/// <summary>
		///	Reset complete histroy based on email metadata
		/// </summary>
		/// <returns>
		///  count of removed entries
		/// </returns>
		int ResetFullHistory();

		/// <summary>
		///	Reset complete histroy, from this DateTime till today
		/// </summary>
		/// <param name="dtDate">
		///	Last received date of those entries
		/// </param>
		/// <returns>
		///     Returns negative error code if any issue/exception encountered...
		/// </returns>
		int ResetHistory(DateTime dtDate);

        /// <summary>
        /// This API deletes a Location (WorkspaceName/FolderName)
        /// </summary>
        /// <param name="folderName">Folder name</param>
        /// <param name="workSpaceName">Workspace ID</param>
        /// <param name="databaseName">Database name</param>
        /// <returns></returns>
        int _DeleteLocation(String folderName, String workSpaceName, String databaseName);
    }
}
