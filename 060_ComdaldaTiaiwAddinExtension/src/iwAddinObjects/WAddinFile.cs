// A file open in the Office host as the add-in sees it: its name parts, type, Office object and
// the server document it stands for (IWAddinFile), plus the cached Office document (IWAddinFileCache).
using System;
using System.IO;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;

namespace Com.daldaTia.iwAddinObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinFile : IWAddinFile, IWAddinFileCache
    {
        private string _fullName;

        public WAddinFile()
        {
            LastCachedUtcTime = DateTime.UtcNow;
        }

        /// <summary>A copy of another add-in file (same name, type, object and documents).</summary>
        public static WAddinFile CreateInstance(IWAddinFile other)
        {
            if (other == null)
                return null;
            return new WAddinFile
            {
                FullName = other.FullName,
                FileType = other.FileType,
                Object = other.Object,
                ObjectID = other.ObjectID,
                LinkedTarget = other.LinkedTarget,
                ReadOnly = other.ReadOnly,
                DefaultDescription = other.DefaultDescription,
                WDocument = other.WDocument,
                LinkDisplayText = other.LinkDisplayText,
                DriveDocument = other.DriveDocument,
                NgcFile = other.NgcFile,
                CachedOfficeDocument = (other as IWAddinFileCache)?.CachedOfficeDocument
            };
        }

        public string Name { get; set; }

        public string Path { get; set; }

        public string Extension { get; set; }

        /// <summary>Setting the full name also sets Name, Path and Extension from it.</summary>
        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                if (string.IsNullOrEmpty(value))
                    return;
                try
                {
                    Name = System.IO.Path.GetFileName(value);
                    Path = System.IO.Path.GetDirectoryName(value);
                    Extension = System.IO.Path.GetExtension(value);
                }
                catch (ArgumentException)
                {
                    Name = value;
                }
            }
        }

        public EnumFileType FileType { get; set; }

        private object _object;

        /// <summary>The Office object; when not set, that of the cached Office document (the add-in's file cache sets only that).</summary>
        public object Object { get => _object ?? CachedOfficeDocument?.NativeObject; set => _object = value; }

        public string ObjectID { get; set; }

        public string LinkedTarget { get; set; }

        public bool ReadOnly { get; set; }

        public string DefaultDescription { get; set; }

        private IWDocument _wDocument;

        /// <summary>The server document; when not set, the profile kept with the local file is read once.</summary>
        public IWDocument WDocument
        {
            get
            {
                if (_wDocument == null && !string.IsNullOrEmpty(FullName) && File.Exists(FullName))
                    _wDocument = WDocProfileManager.GetWDocumentFromPath(FullName);
                return _wDocument;
            }
            set { _wDocument = value; }
        }

        public string LinkDisplayText { get; set; }

        public DateTime LastCachedUtcTime { get; private set; }

        public IWDriveDocument DriveDocument { get; set; }

        public IWNgcFile NgcFile { get; set; }

        public void WriteDocumentProfile(IWDocument wDocument)
        {
            WDocument = wDocument;
            if (wDocument != null && !string.IsNullOrEmpty(FullName) && File.Exists(FullName))
                WDocProfileManager.WriteDocumentProfile(wDocument, FullName);
        }

        #region IWAddinFileCache
        public IWDocument CachedWDocument => WDocument;

        public IWOfficeDocument CachedOfficeDocument { get; set; }

        public bool CreatedFromCache { get; set; }

        public bool DisposeCachedOfficeDocument()
        {
            if (CachedOfficeDocument == null)
                return false;
            (CachedOfficeDocument as IDisposable)?.Dispose();
            CachedOfficeDocument = null;
            return true;
        }

        public void Dispose()
        {
            DisposeCachedOfficeDocument();
        }
        #endregion
    }
}
