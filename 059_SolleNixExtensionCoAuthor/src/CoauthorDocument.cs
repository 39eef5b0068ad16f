/*
 * Base for co-author document wrappers: it holds the wrapped work document, reports validity from
 * it, and maps a file extension to a storage schema through a replaceable delegate.
 */
using daldaTia.Utilities;
using System;

namespace SolleNix.Extension.CoAuthor
{
    public abstract class CoauthorDocument
    {
        protected IfIWorkDocument _iwDoc = null;

        protected CoauthorDocument(IfIWorkDocument iwDoc)
        {
            _iwDoc = iwDoc;
        }

        /// <summary>
        /// True when this instance is valid.
        /// </summary>
        public virtual bool IsOK
        {
            // The null check comes first, so a missing document yields false instead of throwing.
            get { return _iwDoc != null && _iwDoc.IsOK; }
        }


        /// <summary>
        /// Gets the schema by the file extension.
        /// </summary>
        public static Func<string, Schema> GetSchema { get; set; } = new Func<string, Schema>((fileExt) => {
            // Word, Excel and PowerPoint Open XML formats map to OneDrive, and every other format
            // stays NotSupported. The default delegate never returns FileShare or SharePoint.
            Schema schema = Schema.NotSupported;
            OfficeInspector.FileFormat format = OfficeInspector.GetFileFormat(fileExt);
            switch (format)
            {
                case OfficeInspector.FileFormat.PowerpointOpenXml:
                case OfficeInspector.FileFormat.WordOpenXml:
                case OfficeInspector.FileFormat.ExcelOpenXml:
                    schema = Schema.OneDrive;
                    break;
            }
            return schema;
        });


        /// <summary>
        /// The schema implemented.
        /// </summary>
        public enum Schema
        {
            NotSupported = 0,
            OneDrive = 1,
            FileShare = 2,
            SharePoint = 3
        }

    }

}
