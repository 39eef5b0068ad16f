namespace daldaTia.Work.Tools
{
	/// <summary>
	/// A live Visio document and its profile, when it has one; dispose it when done.
	/// </summary>
	public interface IVisioDocumentProxy : IWDocumentProxy, IOfficeDocumentProxy
	{
	}
}
