using System;
using daldaTia.Utilities;
using O=Microsoft.Office.Interop.Word;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Wraps a floating shape holding a linked OLE object; create it through WWordOleLinkFactory so
    /// IsValid is checked first.
    /// </summary>
    public class WWordShapeOleLink : WWordOleLink
    {
        private O.Shape Shape { get; set; }

        /// <summary>
        /// Creates instance if the input is valid else throws an exception
        /// </summary>
        /// <param name="oShape">input shape</param>
        public WWordShapeOleLink(O.Shape oShape)
        {
            Shape = oShape ?? throw new ArgumentNullException("oShape");
            // Throws ArgumentNullException when the shape has no readable source path.
            UpdateProperties(Shape.LinkFormat, Shape.OLEFormat);
        }

        /// <summary>
        /// Checks if the specified shape appears to contain a linked OLE object, else returns false
        /// </summary>
        /// <param name="oShape"></param>
        /// <returns></returns>
        public static bool IsValid(O.Shape oShape)
        {
            // All three conditions are needed: the shape type, an OLE link type, and a readable
            // source path, so the constructor will not throw for a shape that passes.
            bool bIsValid = (oShape.Type == Microsoft.Office.Core.MsoShapeType.msoLinkedOLEObject) &&
                oShape.LinkFormat?.Type == O.WdLinkType.wdLinkTypeOLE &&
                !string.IsNullOrEmpty(TryGetSourceFullName(oShape.LinkFormat));
            return bIsValid;
        }

        public override void Update(string oldLinkPath, string newLinkPath)
        {
            var lf = Shape.LinkFormat;
            // Matching is case-insensitive because both sides are lowered, but the whole resulting
            // path is lower case while newLinkPath keeps its own casing, e.g. "C:\Old\A.xlsx" with
            // old "c:\old" and new "D:\New" gives "D:\New\a.xlsx".
            var sNewLinkPathFull = lf.SourceFullName.ToLowerInvariant().Replace(oldLinkPath.ToLowerInvariant(), newLinkPath);
            Log.Debug("New LinkFormat source full name: " + sNewLinkPathFull + ".", 0);
            // Setting SourceFullName repoints the link in the document.
            lf.SourceFullName = sNewLinkPathFull;

            // Refreshes LinkId and SourceFullName from the new source; throws if the new source
            // cannot be read back.
            UpdateProperties(Shape.LinkFormat, Shape.OLEFormat);
        }

        /// <summary>
        /// Breaks the link
        /// </summary>
        public override void Break()
        {
            Shape.LinkFormat.BreakLink();
        }

        public override void DisposeNativeObject()
        {
            // Releases the COM reference to the shape; the object must not be used afterwards.
            ComUtil.ComRelease(Shape);
        }

        public override void Select()
        {
            Shape.Select();
        }
    }
}
