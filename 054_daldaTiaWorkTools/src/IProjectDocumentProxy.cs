namespace daldaTia.Work.Tools
{
	/// <summary>
	/// A live Project project and its profile, when it has one; dispose it when done.
	/// </summary>
	public interface IProjectDocumentProxy : IWDocumentProxy, IOfficeDocumentProxy
	{
	}
}
