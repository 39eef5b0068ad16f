using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// Writes the profile that the web profile pane reports after an edit (with its check-out and
	/// workspace parts) beside the local copy of the document, and hands the updated document back.
	/// </summary>
    public class WAddinWriteEditedProfile : IWAddinProfileUpdater
    {
        public IWDocument UpdateProfile(string fileName, string profile, string checkout_info, string workspace_info)
        {
            Log.TraceEnter();
            IWDocument doc = WDocProfileManager.CreateEnhancedDocumentObjectFromJSON(profile, null, checkout_info, workspace_info);
            if (doc != null)
            {
                // The local file keeps the profile of its server document, as after open.
                doc.FilePath = fileName;
                WDocProfileManager.WriteDocumentProfile(doc, fileName);
            }
            Log.TraceExit(doc?.ID ?? "");
            return doc;
        }
    }
}
