using System;
using daldaTia.Utilities;
using O=Microsoft.Office.Interop.Word;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Wraps an inline shape holding a linked OLE object; create it through WWordOleLinkFactory so
    /// IsValid is checked first.
    /// </summary>
    public class WWordInlineShapeOleLink : WWordOleLink
    {
        private O.InlineShape InlineShape { get; set; }
        /// <summary>
        /// Creates instance if the input is valid else throws an exception
        /// </summary>
        /// <param name="oInlineShape">input inline shape</param>
        public WWordInlineShapeOleLink(O.InlineShape oInlineShape)
        {
            InlineShape = oInlineShape ?? throw new ArgumentNullException("oInlineShape");
            // Throws ArgumentNullException when the inline shape has no readable source path.
            UpdateProperties(InlineShape.LinkFormat, InlineShape.OLEFormat);
        }

        /// <summary>
        /// Checks if the specified inline shape appears to contain a linked OLE object else returns false
        /// </summary>
        /// <param name="oInlineShape"></param>
        /// <returns></returns>
        public static bool IsValid(O.InlineShape oInlineShape)
        {
            // The inline shape type, an OLE link type and a readable source path are all required,
            // so the constructor will not throw for a shape that passes.
            bool bIsValid = (oInlineShape.Type == O.WdInlineShapeType.wdInlineShapeLinkedOLEObject ) &&
                oInlineShape.LinkFormat?.Type == O.WdLinkType.wdLinkTypeOLE &&
                !string.IsNullOrEmpty(TryGetSourceFullName(oInlineShape.LinkFormat));
            return bIsValid;
        }

        public override void Update(string oldLinkPath, string newLinkPath)
        {
            var lf = InlineShape.LinkFormat;
            // Replacement ignores case, but everything outside newLinkPath comes out lower case.
            var sNewLinkPathFull = lf.SourceFullName.ToLowerInvariant().Replace(oldLinkPath.ToLowerInvariant(), newLinkPath);
            Log.Debug("New LinkFormat source full name: " + sNewLinkPathFull + ".", 0);
            lf.SourceFullName = sNewLinkPathFull;

            // Refreshes the cached link values after repointing; throws if the new source cannot
            // be read back.
            UpdateProperties(InlineShape.LinkFormat, InlineShape.OLEFormat);
        }

        /// <summary>
        /// Breaks the link
        /// </summary>
        public override void Break()
        {
            // An inline shape backed by a field is unlinked through that field; only inline shapes
            // without a field use LinkFormat.BreakLink.
            var field = InlineShape.Field;
            if (field != null)
            {
                field.Unlink();
                return;
            }
            InlineShape.LinkFormat.BreakLink();
        }

        public override void DisposeNativeObject()
        {
            // Releases the COM reference to the inline shape; the object must not be used
            // afterwards.
            ComUtil.ComRelease(InlineShape);
        }

        public override void Select()
        {
            InlineShape.Select();
        }
    }
}
