using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Microsoft.Office.Core;

using daldaTia.Utilities;

namespace daldaTia.Work.Integration.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using daldaTia.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.iwObjects;

    /// <summary>
    /// Represents an Integrated document, which supports Microsoft Office documents
    /// </summary>
    public abstract class WOfficeDocument : WIntegratedDocument, IWOfficeDocument
    {
        #region Private Static Fields

        /// <summary>
        /// Counter behind ComInstanceId. It only increases.
        /// </summary>
        private static int _comInstance;

        #endregion Private Static Fields

        #region Public Properties

        /// <summary>
        /// Gets the Office application object associated with this document.
        /// </summary>
        public abstract IWOfficeApplication OfficeApplication { get; }

        /// <summary>
        /// Gets the full name of the file.
        /// </summary>
        /// <param name="nativeName">Whether the native name of the file is requested.</param>
        /// <returns>The full name of the file.</returns>
        public abstract string GetFullName(bool nativeName);

        /// <summary>
        /// Gets the mail filing properties of the document that match the given e-mail address.
        /// </summary>
        /// <param name="matchingEmail">E-mail address to match.</param>
        /// <returns>The matching mail filing properties as XML.</returns>
        public abstract string GetWMailFileProperties(string matchingEmail);

        /// <summary>
        /// Removes the mail filing properties of the document that match the given e-mail address.
        /// </summary>
        /// <param name="matchingEmail">E-mail address to match.</param>
        /// <returns>The removed mail filing properties as XML.</returns>
        public abstract string RemoveWMailFileProperties(string matchingEmail);

        /// <summary>
        /// Gets the full name of the file, including the path, name, extension, and file repository name.
        /// </summary>
        public override string FullName => GetFullName(true);

        /// <summary>
        /// Window handle associated with the document's active Window object.
        /// </summary>
        public abstract int ActiveWindowHwnd { get; }
        /// <summary>
        /// Gets the native Window Object associated with this document's Active Window object.
        /// </summary>
        public abstract object ActiveWindow { get; }

        /// <summary>
        /// Closes the file. optionally displays a hidden file
        /// </summary>
        /// <param name="closeHiddenFile">If false, displays the hidden file after closing</param>
        /// <returns>True on success</returns>
        public abstract bool Close(bool closeHiddenFile);

        /// <summary>
        /// Gets the native document object associated with this document.
        /// </summary>
        public abstract object NativeObject { get; }

        /// <summary>
        /// Gets whether document is in compatibility mode
        /// </summary>
        public abstract bool IsCompatibilityMode { get; }
        #endregion Public Properties

        #region Private Static Methods

        /// <summary>
        /// The counter is shared by all instances and incremented without synchronization. Ids
        /// start at 1.
        /// </summary>
        private static int IncComInstance()
        {
            return ++_comInstance;
        }

        #endregion Private Static Methods

        #region Protected Properties

        protected int ComInstanceId { get; set; }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// to be called by derived classes to
        /// </summary>
        protected void OnCreateComInstance()
        {
            // Gives this instance a new id that is used only to pair the create and dispose log
            // lines.
            ComInstanceId = IncComInstance();
            Log.Debug($"created com releasible instance, id: {ComInstanceId}");
        }

        protected void DisposeComInstance(object o)
        {
            Log.Debug($"dispose com instance, id: {ComInstanceId}");
            // Releases the given COM object. The id logged above belongs to this document, not to
            // the object passed in.
            o.ComRelease();
        }

        #endregion Protected Methods



        #region Protected Fields And Properties

        /// <summary>
        /// a flag that indicates whether the underlying COM object should be freed on dispose
        /// </summary>
        protected bool ReleaseComObjectOnDispose { get; set; }

        #endregion Protected Fields And Properties

        #region Public Methods



        /// <summary>
        /// Applies footer content to the document and ends all other edit sessions. The Active Window association
        /// of this document is retained upon return.
        /// </summary>
        /// <param name="sFooter">Text to be inserted in the document footer. If blank the footer will be removed from the document.</param>
        /// <returns>true if successful; false otherwise.</returns>
        /// <remarks>The application may show an error to user if the operation does not succeed.</remarks>
        public virtual bool AutoFooter(string sFooter)
        {
            // The base class applies no footer and returns false. Derived types override this to
            // support footers.
            return false;
        }

        /// <summary>
        /// Updates footer content on the document without changing other edit sessions. The Active Window association
        /// of this document is retained upon return.
        /// </summary>
        /// <param name="sFooter">Text to be inserted in the document footer. If blank the footer will be removed from the document.</param>
        /// <returns>true if successful; false otherwise.</returns>
        /// <remarks>The application may show an error to user if the operation does not succeed.</remarks>
        public virtual bool UpdateFooter(string sFooter)
        {
            return false;
        }

        /// <summary>
        /// Inserts or updates footer content on the document without changing other edit sessions. The Active Window association
        /// of this document is retained upon return.
        /// </summary>
        /// <param name="sFooter">Text to be inserted in the document footer. If blank the footer will be removed from the document.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not insert the footer,
        /// if it does not already exist in the document.</param>
        /// <param name="byUser">true if user initiated; false otherwise.</param>
        /// <returns>true if successful; false otherwise.</returns>
        /// <remarks>The application may show an error to user if the operation does not succeed.</remarks>
        public virtual bool InsertOrUpdateFooter(string sFooter, bool updateOnly, bool byUser = false)
        {
            return false;
        }

        /// <summary>
        /// Shows a modal footer edit window
        /// </summary>
        public virtual void EditFooter()
        {
        }

        /// <summary>
        /// checks if the current operation is performing inside other container (email for example)
        /// and should not be committed or closed
        /// </summary>
        /// <returns></returns>
        public virtual bool IsOperatingInsideOtherContainer()
        {
            // The base class reports that the document is never inside another container.
            return false;
        }

        /// <summary>
        /// Determines whether the integration should handle the afterclose event sent by WDE.
        /// POS: takes action on documents in mail
        /// WORD: always false as the document will automatically close
        /// </summary>
        /// <returns>true to handle afterclose; alse to ignore it</returns>
        public virtual bool ShouldHandleAfterClose()
        {
            // By default the afterclose event is ignored.
            return false;
        }

        #endregion Public Methods

        #region Helper Methods

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected virtual ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            string propertyValue, bool updateOnly = false)
        {
            // String values must not be null or empty. An empty string throws here instead of
            // being stored.
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw new ArgumentNullException(nameof(propertyValue));
            }

            return this.CreateOrUpdateDocumentProperty(documentProperties, propertyName, propertyValue,
                MsoDocProperties.msoPropertyTypeString, updateOnly);
        }

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            int propertyValue, bool updateOnly = false)
        {
            return this.CreateOrUpdateDocumentProperty(documentProperties, propertyName, propertyValue,
                MsoDocProperties.msoPropertyTypeNumber, updateOnly);
        }

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            double propertyValue, bool updateOnly = false)
        {
            return this.CreateOrUpdateDocumentProperty(documentProperties, propertyName, propertyValue,
                MsoDocProperties.msoPropertyTypeNumber, updateOnly);
        }

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            DateTime propertyValue, bool updateOnly = false)
        {
            return this.CreateOrUpdateDocumentProperty(documentProperties, propertyName, propertyValue,
                MsoDocProperties.msoPropertyTypeDate, updateOnly);
        }

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            bool propertyValue, bool updateOnly = false)
        {
            return this.CreateOrUpdateDocumentProperty(documentProperties, propertyName, propertyValue,
                MsoDocProperties.msoPropertyTypeBoolean, updateOnly);
        }

        /// <summary>
        /// Creates or updates a document property to the given value. If the document property already exists,
        /// its value gets updated. If it does not exist, the document property gets created and the specified value
        /// set as its value.
        /// </summary>
        /// <param name="documentProperties">Document properties object.</param>
        /// <param name="propertyName">Document property name.</param>
        /// <param name="propertyValue">Document property value.</param>
        /// <param name="propertyType">Type of the document property value.</param>
        /// <param name="updateOnly">If set to true, indicates tha the operation should not create the document
        /// property, if it does not already exist.</param>
        /// <returns>Indicates the status of the operation.</returns>
        protected ECreateOrUpdateStatus CreateOrUpdateDocumentProperty(dynamic documentProperties, string propertyName,
            dynamic propertyValue, MsoDocProperties propertyType, bool updateOnly = false)
        {
            if (documentProperties == null)
            {
                Log.Error("CreateOrUpdateDocumentProperty failed because of null documentProperties object");
                return ECreateOrUpdateStatus.Failed;
            }

            bool bExisting = false;

            // The lookup matches names case-insensitively and returns the property's Value. A
            // property whose stored value is null therefore counts as missing.
            dynamic p = this.ReadDocumentProperty(documentProperties, propertyName);
            if (p != null)
            {
                // The comparison is dynamic, so it uses the runtime types of the stored value and
                // the new value. Equal values return NoChange without touching the document.
                if (p == propertyValue)
                {
                    // Value hasn't changed; no need to take any action.
                    return ECreateOrUpdateStatus.NoChange;
                }
                bExisting = true;

                // An existing property is deleted and then added again rather than assigned. Add
                // below recreates it with the requested type, so a change of type is also applied.
                documentProperties[propertyName].Delete();
            }
            else if (updateOnly)
            {
                return ECreateOrUpdateStatus.Failed;
            }

            // Add is called with named arguments through the dynamic binder. LinkToContent is
            // false, so the value is stored directly rather than linked to document content.
            if (documentProperties.Add(Name: propertyName, LinkToContent: false, Type: propertyType, Value: propertyValue) == null)
            {
                return ECreateOrUpdateStatus.Failed;
            }
            return bExisting ? ECreateOrUpdateStatus.Updated : ECreateOrUpdateStatus.Added;
        }

        protected object ReadDocumentProperty(dynamic documentProperties, string propertyName)
        {
            object p = null;

            if (documentProperties == null || String.IsNullOrEmpty(propertyName))
            {
                //There is no value to read
                return null;
            }
            else
            {
                foreach (dynamic dp in documentProperties)
                {
                    // Names are compared case-insensitively, and the first match wins.
                    if (dp != null && (string.Compare(dp.Name, propertyName, true) == 0))
                    {
                        p = dp.Value;
                        break;
                    }
                }
            }

            return p;
        }

        protected Tuple<string, object>[] ReadDocumentProperties(object documentProperties)
        {
            if (documentProperties == null)
            {
                return Array.Empty<Tuple<string, object>>();
            }

            List<Tuple<string, object>> values = new List<Tuple<string, object>>();

            // The collection is enumerated through the dynamic binder, so any enumerable property
            // collection is accepted. Null entries are skipped.
            foreach (dynamic dp in (dynamic)documentProperties)
            {
                if (dp != null)
                {
                    values.Add(new Tuple<string, object>(dp.Name, dp.Value));
                }
            }

            return values.ToArray();
        }

        protected bool RemoveDocumentProperty(DocumentProperties documentProperties, string propertyName)
        {
            bool bValExisted = false;
            if (ReadDocumentProperty(documentProperties, propertyName) != null)
            {
                // The property is indexed by the exact name given. ReadDocumentProperty matched it
                // case-insensitively, so the two lookups can differ only in letter case.
                documentProperties[propertyName].Delete();
                bValExisted = true;
            }
            return bValExisted;
        }

        protected string GetWMailFileProperties(CustomXMLParts customXMLParts, string matchingEmail)
        {
            // A null or empty parts collection, or a blank address, returns an empty string
            // without searching.
            if (customXMLParts == null || customXMLParts.Count == 0 || string.IsNullOrWhiteSpace(matchingEmail))
            {
                return string.Empty;
            }

            string strMailFilePropXml = null;
            try
            {
                // Returns the XML of the first part in the namespace whose mail filing properties
                // match the address's domain. If none match, or an exception is published, the
                // result is null, whereas invalid input returns an empty string.
                foreach (CustomXMLPart part in customXMLParts.SelectByNamespace("http://www.daldatia.com/work/xmlschema"))
                {
                    var mailfileProp = WMailFileProperties.FromXml(part.XML);
                    if (mailfileProp != null && mailfileProp.IsEmailDomainMatched(matchingEmail))
                    {
                        strMailFilePropXml = part.XML;
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, exp);
            }
            return strMailFilePropXml;
        }

        protected string RemoveWMailFileProperties(CustomXMLParts customXMLParts, string matchingEmail)
        {
            if (customXMLParts == null || customXMLParts.Count == 0 || string.IsNullOrWhiteSpace(matchingEmail))
            {
                return string.Empty;
            }

            string strMailFilePropXml = null;
            try
            {
                CustomXMLParts mailFileParts = customXMLParts.SelectByNamespace("http://www.daldatia.com/work/xmlschema");
                Queue<CustomXMLPart> markForDelete = new Queue<CustomXMLPart>();
                // Matching parts are collected first and deleted only after the loop finishes, so
                // the collection is not changed while it is being enumerated.
                foreach (CustomXMLPart part in mailFileParts)
                {
                    var mailfileProp = WMailFileProperties.FromXml(part.XML);
                    if (mailfileProp != null && mailfileProp.IsEmailDomainMatched(matchingEmail))
                    {
                        // Every matching part is deleted, but only the XML of the last match is
                        // returned.
                        strMailFilePropXml = part.XML;
                        markForDelete.Enqueue(part);
                    }
                }

                while (markForDelete.Count > 0)
                {
                    markForDelete.Dequeue().Delete();
                }
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, exp);
            }

            return strMailFilePropXml;
        }

        protected void WriteMultiPartDocumentProperty(dynamic customDocumentProperties, string name, string value)
        {
            try
            {
                // Old parts are removed first, because a shorter new value would otherwise leave
                // stale higher-numbered parts behind. Since ReadMultiPartDocumentProperty trusts
                // ".Count", those parts would not be read back, but they would stay in the
                // document. Any failure while removing is swallowed inside
                // RemoveMultiPartDocumentProperty, so the write still goes ahead.
                this.RemoveMultiPartDocumentProperty(customDocumentProperties, name);
                // Splits the value into 255-character chunks, rounding up. For example, 600
                // characters gives 600/255 = 2 plus 1 for the remainder of 90, so 3 parts: ".0"
                // and ".1" hold 255 characters each and ".2" holds 90. An empty value gives 0
                // parts, so only ".Count" is written, with the value 0.
                int partsRequired = value.Length / 255 + (value.Length % 255 == 0 ? 0 : 1);
                for (int i = 0; i < partsRequired; i++)
                {
                    // The last chunk's length is whatever remains. For example, with 600
                    // characters and i = 2, that is Math.Min(255, 600 - 510) = 90, so Substring
                    // never reads past the end of the value.
                    var chunk = value.Substring(i * 255, Math.Min(255, value.Length - i * 255));
                    customDocumentProperties.Add(Name: name + "." + i.ToString(), LinkToContent: false, Type: MsoDocProperties.msoPropertyTypeString, Value: chunk);
                }
                // ".Count" is added only after every chunk. If adding a chunk throws, the catch
                // below skips this line, which leaves the chunk parts without a count. A reader
                // then fails on the missing ".Count" and returns an empty string.
                customDocumentProperties.Add(Name: name + ".Count", LinkToContent: false, Type: MsoDocProperties.msoPropertyTypeNumber, Value: partsRequired);
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, exp);
            }
        }
        protected string ReadMultiPartDocumentProperty(dynamic customDocumentProperties, string name)
        {
            try
            {
                // The number of parts comes only from ".Count". Any missing part or missing count
                // throws into the empty catch, and the method returns an empty string instead of a
                // partial value.
                int partsRequired = Convert.ToInt32(customDocumentProperties[name + ".Count"].Value);
                StringBuilder val = new StringBuilder();
                for (int i = 0; i < partsRequired; i++)
                {
                    val.Append(customDocumentProperties[name + "." + i.ToString()].Value);
                }
                return val.ToString();

            }
            catch { }
            return string.Empty;
        }
        protected void RemoveMultiPartDocumentProperty(dynamic customDocumentProperties, string name)
        {
            try
            {
                // Deletion is driven by ".Count", so parts written without a count (see
                // WriteMultiPartDocumentProperty) are never removed here. If no ".Count" exists,
                // the lookup throws, the empty catch swallows it, and nothing is deleted.
                int partsRequired = Convert.ToInt32(customDocumentProperties[name + ".Count"].Value);
                for (int i = 0; i < partsRequired; i++)
                {
                    customDocumentProperties[name + "." + i.ToString()].Delete();
                }
                customDocumentProperties[name + ".Count"].Delete();
            }
            catch { }
        }
        #endregion Helper Methods

        #region IDisposable Support

        /// <summary>
        /// Is document visible
        /// </summary>
        public virtual bool IsVisible { get; } = true;


        /// <summary>
        /// Only sets the disposed flag. No COM object is released here, even when
        /// ReleaseComObjectOnDispose is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Disposes the resources associated with this object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool disposedValue;
        #endregion IDisposable Support
        /// <summary>
        /// Specifies the result of a create or update operation on a document property.
        /// </summary>
        protected enum ECreateOrUpdateStatus
        {
            /// <summary>
            /// Indicates that the document property could not be created or updated, and no action resulted
            /// from the create or update operation.
            /// </summary>
            Failed = 0,

            /// <summary>
            /// Indicates that the specified document property did not previously exist in the document, and
            /// the operation resulted in the creation of a new document property with the specified value.
            /// </summary>
            Added = 1,

            /// <summary>
            /// Indicates that the specified document property previously existed in the document, and the
            /// operation resulted in the change of the document property's value.
            /// </summary>
            Updated = 2,

            /// <summary>
            /// Indicates that the specified document property previously existed in the document, and the
            /// value set during the operation was the same as the existing value; no change in the document
            /// property's value resulted.
            /// </summary>
            NoChange = 3
        }
    }
}
