/*
 * Extends the document proxy for Word with footer insertion or update and with custom document
 * properties keyed by profile attribute ID, which can be added, updated, removed, listed or
 * inserted in the footer.
 */
namespace daldaTia.Work.Tools
{
	public interface IWordDocumentProxy : IWDocumentProxy, IOfficeDocumentProxy
	{
		bool InsertOrUpdateFooter(bool updateOnly = false);

		IOfficeCustomDocumentProperty AddOrUpdateCustomDocumentProperty(IWInterfaces.WSProfileAttributeID wAttrID);

		bool RemoveCustomDocumentProperty(IWInterfaces.WSProfileAttributeID wAttrID);

		bool UpdateCustomDocumentProperties();

		IOfficeCustomDocumentProperty GetCustomDocumentProperty(IWInterfaces.WSProfileAttributeID wAttrID);

		IOfficeCustomDocumentProperty[] GetCustomDocumentProperties();

		bool CustomDocumentPropertyExists { get; }

		IOfficeCustomDocumentProperty InsertCustomDocumentPropertyInFooter(IWInterfaces.WSProfileAttributeID wAttrID);
	}
}
