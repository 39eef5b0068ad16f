// Makes the co-authoring wrappers of the objects found in a command's context: a document given
// as an IfIWorkDocument is taken as it is, an object model document (IWDocument) is wrapped by
// Com.daldaTia.iwCommandUtilities' IWorkDocument.
using System;
using daldaTia.IWInterfaces;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkObjectFactory
    {
        public static Func<object, IfIWorkDocument> CreateWorkDocument { get; set; } = (item) =>
        {
            if (item is IfIWorkDocument doc)
                return doc;
            if (item is IWDocument wdoc)
                return Com.daldaTia.iwCommandUtilities.IWorkDocument.CreateInstance(wdoc, wdoc.Server);
            return null;
        };

        /// <summary>Classic: the local dictionary; else the library's online lookup.</summary>
        public static Func<IfIWorkLibrary, IfCoAuthorAutoCompleteWorker> CreateAutoCompleteDict { get; set; } = (library) =>
            IWorkConfigure.IsClassic ? CoAuthorAutocompleteDict.CreateInstance() : CoAuthorAutocompleteOnline.CreateInstance(library);
    }
}
