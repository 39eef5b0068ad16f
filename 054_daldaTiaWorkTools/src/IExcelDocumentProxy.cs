namespace daldaTia.Work.Tools
{
	/// <summary>
	/// A live Excel workbook and its profile, when it has one; dispose it when done.
	/// </summary>
	public interface IExcelDocumentProxy : IWDocumentProxy, IOfficeDocumentProxy
	{
	}
}
