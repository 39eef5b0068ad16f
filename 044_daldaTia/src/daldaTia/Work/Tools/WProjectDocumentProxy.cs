/*
 * Wraps a native Project document for callers. It holds the Office wrapper that
 * WOfficeDocumentFactory builds and, when a profile is given, a WDocumentProxy for it. Attribute
 * lookups are forwarded to that proxy, and Dispose releases both objects.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.Work.Integration.Objects;

    public class WProjectDocumentProxy : MarshalByRefObject,
        IProjectDocumentProxy

    {
        /// <summary>
        /// Replaceable static factory delegate that builds a proxy from a profile and a native
        /// document.
        /// </summary>
        public static Func<IWDocumentProfile, object, IProjectDocumentProxy> CreateInstance = (wDoc, oDoc) =>
        {
            return new WProjectDocumentProxy(wDoc, oDoc);
        };

        protected IWDocumentProxy WDocProxy { get; set; }
        protected IWProjectDocument OfficeDocument { get; set; } // it can be a new document, so we have to carry it

        public WProjectDocumentProxy(IWDocumentProfile wDoc, object oDoc)
        {
            // The profile is optional. Without it WDocProxy is null and IsWorkDocument is false.
            if (wDoc != null)
            {
                this.WDocProxy = WDocumentProxy.CreateInstance(wDoc);
            }

            // The cast yields null for anything other than a Project document, and the constructor
            // then throws ArgumentOutOfRangeException.
            this.OfficeDocument = WOfficeDocumentFactory.CreateOfficeDocument(oDoc) as IWProjectDocument;
            if (this.OfficeDocument == null)
            {
                throw new ArgumentOutOfRangeException("oDoc", "expect Project document object");
            }
        }

        #region IWDocumentProxy members

        /// <summary>
        /// Callers should check IsWorkDocument first, because this dereferences WDocProxy without a
        /// null check.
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
        /// Guarded by disposedValue, so repeated calls do nothing. Both fields are nulled after
        /// their Dispose so later reads see no wrapped object.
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
        /// Calls Dispose(true), which releases the profile proxy and the Office document wrapper.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    } // end of class WProjectDocumentProxy
}
