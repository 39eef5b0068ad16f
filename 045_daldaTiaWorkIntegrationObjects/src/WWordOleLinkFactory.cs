using O=Microsoft.Office.Interop.Word;

namespace daldaTia.Work.Integration.Objects
{
    /// <summary>
    /// Factory pattern class to create instances of WWordOleLink derived objects
    /// </summary>
    public static class WWordOleLinkFactory
    {
        /// <summary>
        /// Creates instance if the input shape has a linked OLE object, else returns null
        /// </summary>
        /// <param name="oShape"></param>
        /// <returns></returns>
        public static WWordOleLink CreateInstance(O.Shape oShape)
        {
            // A null shape reaches IsValid and throws there instead of returning null.
            if (!WWordShapeOleLink.IsValid(oShape))
            {
                return null;
            }
            // Only reached for a valid shape, so the constructor's throw for an unreadable source
            // is not expected here.
            return new WWordShapeOleLink(oShape);
        }

        /// <summary>
        /// Creates instance if the input inline shape has a linked OLE object, else returns null
        /// </summary>
        /// <param name="oInlineShape"></param>
        /// <returns></returns>
        public static WWordOleLink CreateInstance(O.InlineShape oInlineShape)
        {
            // A null inline shape throws inside IsValid instead of returning null.
            if (!WWordInlineShapeOleLink.IsValid(oInlineShape))
            {
                return null;
            }
            return new WWordInlineShapeOleLink(oInlineShape);
        }

        /// <summary>
        /// Creates instance if the input field is a linked field, else returns null
        /// </summary>
        /// <param name="oField"></param>
        /// <returns></returns>
        public static WWordOleLink CreateInstance(O.Field oField)
        {
            // A null field throws inside IsValid instead of returning null.
            if (!WWordFieldOleLink.IsValid(oField))
            {
                return null;
            }
            return new WWordFieldOleLink(oField);
        }
    }
}
