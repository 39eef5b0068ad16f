/*
 * Wraps a Word field of type LINK, INCLUDETEXT or INCLUDEPICTURE whose source path can be read, so
 * the shared WWordOleLink logic can read, retarget, break and select it. The factory calls IsValid
 * first; the constructor then fills LinkId and SourceFullName through UpdateProperties, which
 * throws when the path is unreadable.
 */
using System;
using daldaTia.Utilities;
using O=Microsoft.Office.Interop.Word;

namespace daldaTia.Work.Integration.Objects
{
    public class WWordFieldOleLink : WWordOleLink
    {
        private O.Field Field { get; set; }
        /// <summary>
        /// Creates instance if the input is valid else throws an exception
        /// </summary>
        /// <param name="oField">input field</param>
        public WWordFieldOleLink(O.Field oField)
        {
            Field = oField ?? throw new ArgumentNullException("oField");
            UpdateProperties(Field.LinkFormat, Field.OLEFormat);
        }

        /// <summary>
        /// Checks if the specified field appears to be a linked field else returns false
        /// </summary>
        /// <param name="oField"></param>
        /// <returns></returns>
        public static bool IsValid(O.Field oField)
        {
            // A null LinkFormat makes every ?.Type comparison false.
            bool bIsValid = (oField.Type == O.WdFieldType.wdFieldLink ||
                            oField.Type == O.WdFieldType.wdFieldIncludeText ||
                            oField.Type == O.WdFieldType.wdFieldIncludePicture) 
                            && (oField.LinkFormat?.Type == O.WdLinkType.wdLinkTypeOLE ||
                            oField.LinkFormat?.Type == O.WdLinkType.wdLinkTypeText ||
                            oField.LinkFormat?.Type == O.WdLinkType.wdLinkTypePicture)
                            && !string.IsNullOrEmpty(TryGetSourceFullName(oField.LinkFormat));
            return bIsValid;
        }

        public override void Update(string oldLinkPath, string newLinkPath)
        {
            var lf = Field.LinkFormat;
            // The whole path is lowercased, the old path is matched without regard to case, and
            // the new path is inserted as given; "C:\Docs\A.xlsx" with old "c:\docs" and new
            // "D:\Share" gives "D:\Share\a.xlsx".
            var sNewLinkPathFull = lf.SourceFullName.ToLowerInvariant().Replace(oldLinkPath.ToLowerInvariant(), newLinkPath);
            Log.Debug("New LinkFormat source full name: " + sNewLinkPathFull + ".", 0);
            lf.SourceFullName = sNewLinkPathFull;

            // Reads the link back so that LinkId and SourceFullName reflect the new source.
            UpdateProperties(Field.LinkFormat, Field.OLEFormat);
        }

        /// <summary>
        /// Breaks the link
        /// </summary>
        public override void Break()
        {
            Field.Unlink();
        }

        public override void DisposeNativeObject()
        {
            ComUtil.ComRelease(Field);
        }

        public override void Select()
        {
            Field.Select();
        }
    }
}
