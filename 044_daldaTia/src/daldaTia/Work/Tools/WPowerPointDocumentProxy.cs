/*
 * Pairs an optional profile-backed document proxy with the PowerPoint document wrapper that
 * WOfficeDocumentFactory builds from a native object. Attribute reads go to the profile proxy,
 * IsWorkDocument reports whether a profile was supplied, and Dispose releases both wrapped objects
 * once.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.Work.Integration.Objects;
    using Microsoft.Office.Interop.PowerPoint;
    using Presentation = Microsoft.Office.Interop.PowerPoint.Presentation;

    public class WPowerPointDocumentProxy : MarshalByRefObject,
        IPowerPointDocumentProxy

    {
        /// <summary>
        /// Writable static factory; PowerPointPlugInHost.GetDocumentProxy creates its proxies
        /// through it.
        /// </summary>
        public static Func<IWDocumentProfile, object, IPowerPointDocumentProxy> CreateInstance = (wDoc, oDoc) =>
        {
            return new WPowerPointDocumentProxy(wDoc, oDoc);
        };

        protected IWDocumentProxy WDocProxy { get; set; }
        protected IWPowerPointDocument OfficeDocument { get; set; } // it can be a new document, so we have to carry it

        public WPowerPointDocumentProxy(IWDocumentProfile wDoc, object oDoc)
        {
            // A null profile is accepted. WDocProxy then stays null and IsWorkDocument returns
            // false.
            if (wDoc != null)
            {
                this.WDocProxy = WDocumentProxy.CreateInstance(wDoc);
            }

            // Any object the factory cannot turn into an IWPowerPointDocument gives null after the
            // cast, which triggers the exception below.
            this.OfficeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc) as IWPowerPointDocument;
            if (this.OfficeDocument == null)
            {
                throw new ArgumentOutOfRangeException("oDoc", "expect PowerPoint document object");
            }
        }

        #region IWDocumentProxy members

        /// <summary>
        /// Only valid when IsWorkDocument is true, because the call goes straight to WDocProxy.
        /// </summary>
        public object GetAttributeValueByID(WSProfileAttributeID attrID)
        {
            return WDocProxy.GetAttributeValueByID(attrID);
        }

        public bool IsWorkDocument { get => WDocProxy != null; }
        #endregion // IWDocumentProxy members

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// disposedValue makes later calls no-ops. Each wrapped object is disposed and then set to
        /// null, so nothing is released twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (this.WDocProxy != null)
                    {
                        this.WDocProxy.Dispose();
                        this.WDocProxy = null;
                    }
                    if (this.OfficeDocument != null)
                    {
                        this.OfficeDocument.Dispose();
                        this.OfficeDocument = null;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the managed cleanup path; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

    } // end of class WPowerPointDocumentProxy
}
