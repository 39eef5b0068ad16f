// The folder wrapper of the co-authoring extension (IfIWorkFolder) over a server folder
// (IWFolder, what the commands find as "DestinationObject"); it joins
// Com.daldaTia.iwCommandUtilities' IWorkObject, like its IWorkDocument does for documents.
using daldaTia.IWInterfaces;

namespace SolleNix.Extension.CoAuthor
{
    public class IWorkFolder : Com.daldaTia.iwCommandUtilities.IWorkObject, IfIWorkFolder
    {
        readonly IWFolder _wfolder;

        public IWorkFolder(IWFolder folder) => _wfolder = folder;

        /// <summary>Wraps o; anything that is no folder gives a wrapper whose IsOK is false.</summary>
        public static IfIWorkFolder CreateInstance(object o) => new IWorkFolder(o as IWFolder);

        public override bool IsOK => _wfolder != null;

        public override string ObjectID => _wfolder?.ID;

        public object FolderObject => _wfolder;

        /// <summary>Every folder may hold documents.</summary>
        public bool IsDocumentFolder => IsOK;

        public bool IsDocumentSearchFolder => IsOK && _wfolder.Is_Content_Saved_Search;

        /// <summary>Creating content takes at least the right to write in the folder.</summary>
        public bool CanImportDocument => IsOK && _wfolder.EffectiveRights >= WSAccessRights.WS_RIGHT_CREATE;
    }
}
