/*
 * Reports drive install and run state, its process ID, local REST URL and token.
 */
namespace daldaTia.IWInterfaces
{
	public interface IWDriveConnector
	{
		bool IsDriveInstalled { get; }
		bool IsDriveRunning( out int driveRunningProcId);
		string LocalRestUrl { get; }
		string LocalApiToken { get; }
	}
}
