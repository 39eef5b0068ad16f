using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;

namespace daldaTia.Ulilities.Extension
{
    /// <summary>
    /// Extension forms of WDocumentManager's name helpers, as the add-in commands call them.
    /// </summary>
    public static class WDocumentExtensions
    {
        /// <summary>The document's name in the file caption format (number, version, description).</summary>
        public static string GetFormattedFileName(this IWDocument doc, IWOptions options)
        {
            return WDocumentManager.GetFormattedFileName(doc, options, IWEnumCaptionFormatType.iwFileCaptionFormat);
        }

        /// <summary>The description a new document takes from its local file name.</summary>
        public static string GetDescriptionFromFileName(this string fileName, IWOptions options)
        {
            return WDocumentManager.GetDescriptionFromFileName(fileName, options);
        }
    }
}
