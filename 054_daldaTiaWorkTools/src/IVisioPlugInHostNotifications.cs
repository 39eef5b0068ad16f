namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Notifications the Visio host raises to plug-ins; it has none of its own yet.
	/// </summary>
	public interface IVisioPlugInHostNotifications
	{
	}
}
