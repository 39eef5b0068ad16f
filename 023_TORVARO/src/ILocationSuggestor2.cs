using System;
using System.ComponentModel;
using IWInterfaces = daldaTia.IWInterfaces;
using System.Runtime.InteropServices;
using daldaTia.Utilities;
using System.Collections;

namespace TORVARO
{
	/// <summary>
	/// Extends ILocationSuggestor under its own Guid so that existing COM clients bound to the base
	/// interface keep working.
	/// </summary>
	[Guid("40806845-B809-404D-8A13-C892E2572F99")]
	[ComVisible(true)]
	public interface ILocationSuggestor2 : ILocationSuggestor
	{
		/// <summary>
		/// This API removes a suggestion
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
		int RemoveSuggestion(Hashtable htParams);
		/// <summary>
		/// XML-string form of RemoveSuggestion for COM callers, taking the same keys; a negative
		/// result means failure.
		/// </summary>
		int _RemoveSuggestion(String sXmlParams);
	}
}
