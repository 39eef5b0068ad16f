/*
 * Produces link forms for a wrapped document. Nrl writes a small file holding the library's server
 * name and the document's object ID into a fresh temporary folder and returns its path. Iwl and
 * CustomIwl build an IWLink from the server name, library name, number and version, optionally
 * adding a command with a suffix and a parameter.
 */
using SolleNix.Extension.CoAuthor;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using System;
using System.IO;
using System.Text;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkDocumentLink : IfIWorkDocumentLink
    {
        IfIWorkDocument _iwDoc;
        public IWorkDocumentLink(IfIWorkDocument doc) => _iwDoc = doc;

        #region IfIWorkDocumentLink implementation
        public string Nrl
        {
            get
            {
                // Returns null for a wrapper without a record, before any file is written.
                if (!_iwDoc.IsOK)
                    return null;

                // The file name reuses the co-author checkout name without its extension, with
                // ".nrl" added.
                string localDocPath = System.IO.Path.GetFileNameWithoutExtension(_iwDoc.CoAuthorCheckoutPath);
                string nrlFileName = string.Format("{0}.nrl", localDocPath);
                // A new GUID folder under Temp\NetRight is created on every access, so each read
                // writes a separate file.
                string localNetRightPath = System.IO.Path.Combine(
                    IWorkPath.GetTempPath(),
                    "NetRight",
                    Guid.NewGuid().ToString(),
                    nrlFileName);

                WriteNrlFile(localNetRightPath);

                return localNetRightPath;
            }
        }

        protected void WriteNrlFile(string nrlFileName)
        {
            const bool bIsFolderPath = false;
            const bool bForceNewFolder = false;
            EnsureFolderExistence(nrlFileName, bIsFolderPath, bForceNewFolder);

            // FileMode.Create overwrites any existing file. Line one holds the server name and
            // line two the object ID.
            using (IfIWorkStreamWriter sw = IWorkStreamWriter.Create(nrlFileName, FileMode.Create, Encoding.UTF8))
            {
                sw.WriteLine(_iwDoc.Library.ServerName);
                sw.WriteLine(_iwDoc.ObjectID);
            }
        }

        /// <summary>
        /// Returns true when the folder exists or was created, and false after a logged exception.
        /// WriteNrlFile ignores this result.
        /// </summary>
        protected bool EnsureFolderExistence(string fullName, bool isFolderPath, bool forceRecreate)
        {
            const bool _b_folder_exists = true;
            try
            {
                string folderPath = isFolderPath ? fullName : Path.GetDirectoryName(fullName);
                bool bFolderExists = IWorkDirectory.Exists(folderPath);
                if (bFolderExists && forceRecreate)
                {
                    IWorkDirectory.RecursiveDelete(folderPath);
                    bFolderExists = !_b_folder_exists;
                }

                if (!bFolderExists)
                {
                    // create folder
                    IWorkDirectory.CreateDirectory(folderPath);
                }

                return _b_folder_exists;
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Rest, e, nameof(EnsureFolderExistence));
            }

            return !_b_folder_exists;
        }

        public string Iwl
        {
            get
            {
                return CustomIwl(null, null, null);
            }
        }

        public string CustomIwl(string command, string suffix, string param)
        {
            if (!_iwDoc.IsOK)
                return null;

            IWLink iwl = new IWLink(_iwDoc.Library.ServerName, _iwDoc.Library.Name, _iwDoc.Number, _iwDoc.Version);
            // The suffix and parameter are appended only when a command is present, and each is
            // skipped when empty.
            if (!string.IsNullOrEmpty(command))
            {
                iwl.AppendCommand(command);

                if (!string.IsNullOrEmpty(suffix))
                {
                    iwl.AppendSuffix(suffix);
                }

                if (!string.IsNullOrEmpty(param))
                {
                    iwl.AppendParam(param);
                }
            }
            return iwl.ToString();
        }

        /// <summary>
        /// A replaceable factory used by IWorkDocument.DocumentLink to create links.
        /// </summary>
        public static Func<IfIWorkDocument, IfIWorkDocumentLink> CreateInstance =
            (doc) => new IWorkDocumentLink(doc);
        #endregion
    }
}
