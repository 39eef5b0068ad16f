/*
 * Handles custom document properties for an open document. It adds, updates, removes and reads
 * properties keyed by profile attribute, taking values from an IWDocument. It also inserts a
 * property in the footer and updates the footer fields from one string.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWWordDocument
    {
        IWCustomDocumentProperty AddOrUpdateCustomDocumentProperty(WSProfileAttributeID wAttrID, IWDocument wDoc);
        Boolean RemoveCustomDocumentProperty(WSProfileAttributeID wAttrID);
        /// <summary>
        /// Takes the whole IWDocument, unlike the per-attribute calls above.
        /// </summary>
        Boolean UpdateCustomDocumentProperties(IWDocument wDoc);

        IWCustomDocumentProperty GetExistingCustomDocumentProperty(WSProfileAttributeID wAttrID);
        IWCustomDocumentProperty[] GetExistingCustomDocumentProperties();
        Boolean CustomDocumentPropertyExists { get; }
        IWCustomDocumentProperty InsertCustomDocumentPropertyInFooter(WSProfileAttributeID wAttrID, IWDocument wDoc);
        Boolean IsProtected();
        string Path { get; }
        int SaveFormat { get; }

        void UpdatedaldaTiaFooterFields(string sFooterValue);

    }
}
