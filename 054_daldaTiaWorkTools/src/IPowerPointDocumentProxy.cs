namespace daldaTia.Work.Tools
{
	/// <summary>
	/// A live PowerPoint presentation and its profile, when it has one; dispose it when done.
	/// </summary>
	public interface IPowerPointDocumentProxy : IWDocumentProxy, IOfficeDocumentProxy
	{
	}
}
