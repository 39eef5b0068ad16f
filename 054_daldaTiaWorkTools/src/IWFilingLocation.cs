/*
 * Declares a filing target: its profile, folder name, ID, workspace and database.
 */
namespace daldaTia.Work.Tools
{
	public interface IWFilingLocation
	{
		IWFilingProfile Profile { get; }
		string FolderName { get; }
		string ID { get; }
		string WorkspaceName { get; }
		string Database { get; }
	}
}
