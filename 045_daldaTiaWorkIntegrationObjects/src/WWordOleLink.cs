using System;
using daldaTia.Utilities;
using O=Microsoft.Office.Interop.Word;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Represents a possibly linked OLE objects in WWord documents 
    /// </summary>
    /// <remarks>This is a base definition only, see classes derived from this one below for 
    /// functional definitions. </remarks>
    public abstract class WWordOleLink
    {
        /// <summary>
        /// Encapsulates the link path 
        /// </summary>
        /// <remarks>For a linked OLE object, this will be the path including the object label, i.e. 
        /// like path!label for Excel linked objects or path as in source path!StyleClassID for Visio linked objects</remarks>
        public string LinkId { get; private set; }

        /// <summary>
        /// Encapsulates the link path 
        /// </summary>
        /// <remarks>For a linked OLE object, this will be the path as SourceFullName, 
        /// i.e path without the object label</remarks>
        public string SourceFullName { get; private set; }

        /// <summary>
        /// Rebuilds LinkId and SourceFullName from the live COM objects, so it must run again after
        /// any change to the link source or the cached values go stale.
        /// </summary>
        protected void UpdateProperties(O.LinkFormat lf, O.OLEFormat of)
        {
            string sLink = TryGetSourceFullName(lf);
            if (string.IsNullOrEmpty(sLink))
            {
                // A link with no readable source has no usable identity, so construction fails
                // here rather than producing an object with an empty LinkId.
                throw new ArgumentNullException("lf", "LinkFormat property SourceFullName is not accessible");
            }
            string sLabel = TryGetLabel(of);
            // The label is appended only when present, e.g. source "C:\a.xlsx" and label
            // "Sheet1!R1C1" give "C:\a.xlsx!Sheet1!R1C1"; with no label LinkId equals the source.
            LinkId = (string.IsNullOrEmpty(sLabel) ? sLink : (sLink + "!" + sLabel));
            // SourceFullName is derived from LinkId, not taken straight from the LinkFormat, so
            // both stay consistent after an update.
            SourceFullName = FileUtil.JustFileOfLink(LinkId);

            Log.Debug("link id: " + LinkId + ", source full name: " + SourceFullName, 0);
        }

        /// <summary>
        /// Gets the label for some types of linked OLE objects
        /// </summary>
        /// <param name="of"></param>
        /// <returns>Empty string if not available</returns>
        protected static string TryGetLabel(O.OLEFormat of)
        {
            string sResult = string.Empty;
            try
            {
                // Reading Label can throw through COM for objects that have no label; the
                // exception is swallowed and the caller treats null or empty alike.
                sResult = (of != null) ? of.Label : null;
            }
            catch { }

            return sResult;
        }

        /// <summary>
        /// Gets the source full name, which for OLE linked object will be the object's file path
        /// </summary>
        /// <param name="lf"></param>
        /// <returns>Empty string if not available</returns>
        protected static string TryGetSourceFullName(O.LinkFormat lf)
        {
            string sResult = string.Empty;
            try
            {
                // Reading SourceFullName can throw through COM for unlinked or broken objects;
                // callers test the result with IsNullOrEmpty, so null and empty both mean
                // unavailable.
                sResult = (lf != null) ? lf.SourceFullName : null;
            }
            catch { }

            return sResult;
        }

        /// <summary>
        /// Updates the source full name by replacing all instances of the old link path with the new link path in the linked source full name 
        /// </summary>
        /// <param name="oldLinkPath"></param>
        /// <param name="newLinkPath"></param>
        public abstract void Update(string oldLinkPath, string newLinkPath);
        /// <summary>
        /// Breaks the link
        /// </summary>
        public abstract void Break();
        /// <summary>
        /// Release ref counting if any or hopefully release all resources
        /// </summary>
        public abstract void DisposeNativeObject();
        /// <summary>
        /// Selects the linked content
        /// </summary>
        public abstract void Select();
    }
}
