/*
 * Declares the read-only details of a chosen folder: its ID, library, owner, parent, name and
 * workspace, plus attributes looked up by ID.
 */
namespace daldaTia.Work.Tools
{
	using IWS = daldaTia.IWInterfaces;

	public interface IWLocationProfile
	{
		string FolderID { get; }

		// Login database (aka 'compound database')
		string FolderLibrary { get; }

		string OwnerID { get; }
		string ParentID { get; }
		string FolderName { get; }
		string WorkspaceID { get; }

		object GetAttributeValueByID(IWS.WSProfileAttributeID attrID);
	}
}
