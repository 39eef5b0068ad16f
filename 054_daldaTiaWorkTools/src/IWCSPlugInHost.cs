namespace daldaTia.Work.Tools
{
	/// <summary>
	/// The background email filer as a plug-in host; it adds no members to IPlugInHost, only its
	/// notifications (IWCSPlugInHostNotifications).
	/// </summary>
	public interface IWCSPlugInHost
	{
	}
}
