/*
 * Thin wrappers around .NET file, directory, stream, web, registry, process, assembly, graphics,
 * icon, image and list-box types, most pairing an interface with a class that forwards each call
 * to the wrapped object. Code written against the interfaces can be given substitutes, while
 * Object exposes the underlying instance where a real one is needed. Wrappers that hand out other
 * wrapped objects, such as GetFiles, OpenRead, OpenSubKey and MainModule, build a new wrapper on
 * each call. The wrappers add no checks of their own, so nulls and exceptions come straight from
 * the wrapped types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Drawing;
using System.Net;
using System.Reflection;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.UserProfiles;

using System.Linq.Expressions;
using Microsoft.SharePoint.Client.Search.Query;
using System.Windows;
using Microsoft.SharePoint.Client.Utilities;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Disposable through the interface, so a using block works on a substitute as well.
    /// </summary>
    public interface IfIWorkStreamWriter : IDisposable
    {
        StreamWriter Object { get; }
        void WriteLine(string value);
        void Close();
    }

    public class IfIWorkStreamWriter_ : IfIWorkStreamWriter
    {
        /// <summary>
        /// Set once by the constructor; Close and Dispose both act on this same writer.
        /// </summary>
        protected StreamWriter m_stream;

        public IfIWorkStreamWriter_(StreamWriter stream)
        {
            m_stream = stream;
        }

        public StreamWriter Object { get { return m_stream; } }

        public void Close() { m_stream.Close(); }

        public void WriteLine(string value) { m_stream.WriteLine(value); }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }

    /// <summary>
    /// File metadata; Refresh re-reads the file state, since FileInfo caches values such as Exists
    /// and Length.
    /// </summary>
    public interface IfIWorkFileInfo
    {
        FileInfo Object { get; }
        void Refresh();

        Boolean Exists { get; }
        Int64 Length { get; }

        String DirectoryName { get; }

        String FullName { get; }

        IfIWorkFileStream OpenRead();

        Boolean IsReadOnly { get; set; }

        void Delete();

    }

    public class IfIWorkFileInfo_ : IfIWorkFileInfo
    {
        protected FileInfo m_fileInfo;

        public IfIWorkFileInfo_(FileInfo fileInfo)
        {
            m_fileInfo = fileInfo;
        }

        public FileInfo Object { get { return m_fileInfo; } }

        public void Refresh() { m_fileInfo.Refresh(); }

        public Boolean Exists { get { return m_fileInfo.Exists; } }

        public Int64 Length { get { return m_fileInfo.Length; } }

        public String DirectoryName { get { return m_fileInfo.DirectoryName; } }

        public String FullName { get { return m_fileInfo.FullName; } }

        /// <summary>
        /// The returned wrapper owns the FileStream, so disposing it closes the file.
        /// </summary>
        public IfIWorkFileStream OpenRead() { return new IfIWorkFileStream_(m_fileInfo.OpenRead()); }

        /// <summary>
        /// Setting this changes the read-only attribute of the file on disk.
        /// </summary>
        public Boolean IsReadOnly { get { return m_fileInfo.IsReadOnly; } set { m_fileInfo.IsReadOnly = value; } }

        /// <summary>
        /// FileInfo.Delete does not throw when the file is already missing.
        /// </summary>
        public void Delete() { m_fileInfo.Delete(); }
    }

    public interface IfIWorkDirectoryInfo
    {
        DirectoryInfo Object { get; }
        Boolean Exists { get; }
        void Refresh();
        IfIWorkFileInfo[] GetFiles();
        IfIWorkFileInfo[] GetFiles(String searchPattern, SearchOption searchOption);
    }

    public class IfIWorkDirectoryInfo_ : IfIWorkDirectoryInfo
    {
        protected DirectoryInfo m_dirInfo;

        public IfIWorkDirectoryInfo_(DirectoryInfo dirInfo)
        {
            m_dirInfo = dirInfo;
        }

        public DirectoryInfo Object { get { return m_dirInfo; } }

        public Boolean Exists { get { return m_dirInfo.Exists; } }

        public void Refresh() { m_dirInfo.Refresh(); }

        /// <summary>
        /// Wraps each file of this directory only, not of its subdirectories; an empty directory
        /// yields an empty array.
        /// </summary>
        public IfIWorkFileInfo[] GetFiles()
        {
            FileInfo[] files = m_dirInfo.GetFiles();

            List<IfIWorkFileInfo> list = new List<IfIWorkFileInfo>();
            foreach (var file in files)
            {
                list.Add(new IfIWorkFileInfo_(file));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Like GetFiles, but filtered by the pattern and, with AllDirectories, recursive; the
        /// wrappers keep the order DirectoryInfo.GetFiles returns.
        /// </summary>
        public IfIWorkFileInfo[] GetFiles(String searchPattern, SearchOption searchOption)
        {
            FileInfo[] files = m_dirInfo.GetFiles(searchPattern, searchOption);

            List<IfIWorkFileInfo> list = new List<IfIWorkFileInfo>();
            foreach (var file in files)
            {
                list.Add(new IfIWorkFileInfo_(file));
            }

            return list.ToArray();
        }
    }

    public interface IfIWorkWebClient : IDisposable
    {
        WebClient Object { get; }
        ICredentials Credentials { get; set; }
        void DownloadFile(string address, string fileName);
    }

    public class IfIWorkWebClient_ : IfIWorkWebClient
    {
        protected WebClient m_webClient;

        public IfIWorkWebClient_(WebClient webClient)
        {
            m_webClient = webClient;
        }

        public WebClient Object { get { return m_webClient; } }

        public ICredentials Credentials { get { return m_webClient.Credentials; } set { m_webClient.Credentials = value; } }

        /// <summary>
        /// Blocks until the whole resource has been written to fileName, using any Credentials set
        /// beforehand.
        /// </summary>
        public void DownloadFile(string address, string fileName)
        {
            m_webClient.DownloadFile(address, fileName);
        }

        public void Dispose()
        {
            m_webClient.Dispose();
        }
    }

    public interface IfIWorkImage
    {
        Image Object { get; }

    }

    public class IfIWorkImage_ : IfIWorkImage
    {
        protected Image m_image;

        public IfIWorkImage_(Image image)
        {
            m_image = image;
        }

        public Image Object { get { return m_image; } }
    }

    public interface IfIWorkIcon
    {
        Icon Object { get; }
        System.IntPtr Handle { get; }

    }

    public class IfIWorkIcon_ : IfIWorkIcon
    {
        protected Icon m_icon;

        public IfIWorkIcon_(Icon icon)
        {
            m_icon = icon;
        }

        public Icon Object { get { return m_icon; } }

        /// <summary>
        /// The native icon handle of the wrapped Icon.
        /// </summary>
        public System.IntPtr Handle { get { return m_icon.Handle; } }

    }

    public interface IfIWorkRegistryKey : IDisposable
    {
        RegistryKey Key { get; set; }
        IfIWorkRegistryKey OpenSubKey(string name);
        IfIWorkRegistryKey OpenSubKey(string name, bool writable);
        string[] GetValueNames();
        object GetValue(string name);
        object GetValue(string name, object defaultValue);
        IfIWorkRegistryKey CreateSubKey(string subkey);
        void SetValue(string name, object value);
        void DeleteSubKey(string subkey);
        void DeleteSubKey(string subkey, bool throwOnMissingSubKey);
        void DeleteSubKeyTree(string subkey);
        void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);
        void DeleteValue(string name);
        void DeleteValue(string name, bool throwOnMissingValue);
        string[] GetSubKeyNames();
        void Close();
    }

    public class IfIWorkRegistryKey_ : IfIWorkRegistryKey
    {
        /// <summary>
        /// Null until set by the constructor or by Key; every method dereferences it.
        /// </summary>
        protected RegistryKey _key = null;

        /// <summary>
        /// Lets the wrapper be created before a key is assigned through Key.
        /// </summary>
        public IfIWorkRegistryKey_() { }

        public IfIWorkRegistryKey_(RegistryKey key)
        {
            _key = key;
        }

        public RegistryKey Key { get { return _key; } set { _key = value; } }

        public IfIWorkRegistryKey OpenSubKey(string name)
        {
            // RegistryKey.OpenSubKey returns null for a missing subkey; a wrapper is still
            // returned, with a null Key, so check Key before calling through it.
            return new IfIWorkRegistryKey_(_key.OpenSubKey(name));
        }

        public IfIWorkRegistryKey OpenSubKey(string name, bool writable)
        {
            // writable must be true for SetValue or delete calls on the returned key to succeed.
            return new IfIWorkRegistryKey_(_key.OpenSubKey(name, writable));
        }

        public string[] GetValueNames()
        {
            return _key.GetValueNames();
        }

        public object GetValue(string name)
        {
            return _key.GetValue(name);
        }

        public object GetValue(string name, object defaultValue)
        {
            // defaultValue is returned when no value with that name exists.
            return _key.GetValue(name, defaultValue);
        }

        public IfIWorkRegistryKey CreateSubKey(string subkey)
        {
            // Creates the subkey or opens an existing one for writing; each call yields a new
            // wrapper over its own handle.
            return new IfIWorkRegistryKey_(_key.CreateSubKey(subkey));
        }

        public void SetValue(string name, object value)
        {
            _key.SetValue(name, value);
        }

        public void DeleteSubKey(string subkey)
        {
            // This form throws when the subkey is missing; the overload below can ignore that.
            _key.DeleteSubKey(subkey);
        }

        public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
        {
            _key.DeleteSubKey(subkey, throwOnMissingSubKey);
        }

        public void DeleteSubKeyTree(string subkey)
        {
            // Removes the subkey together with all of its children.
            _key.DeleteSubKeyTree(subkey);
        }

        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey)
        {
            _key.DeleteSubKeyTree(subkey, throwOnMissingSubKey);
        }

        public void DeleteValue(string name)
        {
            _key.DeleteValue(name);
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            _key.DeleteValue(name, throwOnMissingValue);
        }

        public string[] GetSubKeyNames()
        {
            return _key.GetSubKeyNames();
        }


        public void Close()
        {
            _key.Close();
        }

        public void Dispose()
        {
            _key.Dispose();
        }

    }

    public interface IfIWorkAppDomain
    {
        Assembly[] GetAssemblies();
        event ResolveEventHandler AssemblyResolve;
    }

    public class IfIWorkAppDomain_ : IfIWorkAppDomain
    {
        protected AppDomain m_appDomain;

        public IfIWorkAppDomain_(AppDomain appDomain)
        {
            m_appDomain = appDomain;
        }

        /// <summary>
        /// Object is not part of IfIWorkAppDomain, so reaching it needs the concrete class.
        /// </summary>
        public AppDomain Object { get { return m_appDomain; } }

        public Assembly[] GetAssemblies() { return m_appDomain.GetAssemblies(); }

        /// <summary>
        /// Handlers go straight onto the wrapped AppDomain, so they stay active after this wrapper
        /// is dropped and must be removed from the same domain.
        /// </summary>
        public event ResolveEventHandler AssemblyResolve
        {
            add { m_appDomain.AssemblyResolve += value; }
            remove { m_appDomain.AssemblyResolve -= value; }
        }

    }

    public interface IfIWorkAssembly
    {
        Assembly Object { get; }
        Type[] GetTypes();
    }

    public class IfIWorkAssembly_ : IfIWorkAssembly
    {
        protected Assembly m_assembly;

        public IfIWorkAssembly_(Assembly assembly) { m_assembly = assembly; }

        public Assembly Object { get { return m_assembly; } }

        /// <summary>
        /// Assembly.GetTypes throws ReflectionTypeLoadException when some types cannot be loaded.
        /// </summary>
        public Type[] GetTypes() { return m_assembly.GetTypes(); }
    }

    public interface IfIWorkListBox
    {
        ListBox Object { get; }
        void ClearItems();
        int AddItem(object item);
    }

    public class IfIWorkListBox_ : IfIWorkListBox
    {
        protected ListBox m_listBox;
        public ListBox Object { get { return m_listBox; } }

        public IfIWorkListBox_(ListBox listBox)
        {
            m_listBox = listBox;
        }


        public void ClearItems()
        {
            m_listBox.Items.Clear();
        }

        public int AddItem(object item)
        {
            // Returns the index at which the item was added.
            return m_listBox.Items.Add(item);
        }
    }

    public interface IfIWorkGraphics : IDisposable
    {
        System.Drawing.Graphics Object { get; }
        System.IntPtr GetHdc();
        void ReleaseHdc(IntPtr hdc);
    }

    public class IfIWorkGraphics_ : IfIWorkGraphics
    {
        protected Graphics m_graphics;

        public IfIWorkGraphics_(Graphics graphics)
        {
            m_graphics = graphics;
        }

        public System.Drawing.Graphics Object { get { return m_graphics; } }

        /// <summary>
        /// Each handle from GetHdc must be given back through ReleaseHdc before other drawing on
        /// this Graphics.
        /// </summary>
        public System.IntPtr GetHdc() { return m_graphics.GetHdc(); }

        public void ReleaseHdc(IntPtr hdc) { m_graphics.ReleaseHdc(hdc); }

        public void Dispose()
        {
            m_graphics.Dispose();
        }
    }

    public interface IfIWorkProcess
    {
        IfIWorkProcessModule MainModule { get; }

        int Id { get; }

        IntPtr MainWindowHandle { get; }

        string MainWindowTitle { get; }

        void Refresh();
        string ProcessName { get; }
    }

    public class IfIWorkProcess_ : IfIWorkProcess
    {
        /// <summary>
        /// Null after the parameterless constructor, in which case each member throws when used.
        /// </summary>
        protected Process m_process = null;

        public IfIWorkProcess_()
        {

        }

        public IfIWorkProcess_(Process process)
        {
            m_process = process;
        }

        /// <summary>
        /// Builds a new module wrapper on each access; Process.MainModule can throw for a process
        /// it cannot inspect.
        /// </summary>
        public IfIWorkProcessModule MainModule { get { return new IfIWorkProcessModule_(m_process.MainModule); } }

        public int Id { get { return m_process.Id; } }

        public IntPtr MainWindowHandle { get { return m_process.MainWindowHandle; } }

        /// <summary>
        /// Process caches the main window title; call Refresh to see a changed title.
        /// </summary>
        public string MainWindowTitle { get { return m_process.MainWindowTitle; } }

        public void Refresh()
        {
            m_process.Refresh();
        }
        public string ProcessName { get { return m_process.ProcessName; } }

    }


    public interface IfIWorkProcessModule
    {
        string FileName { get; }
    }

    public class IfIWorkProcessModule_ : IfIWorkProcessModule
    {
        protected ProcessModule m_processModule = null;

        public IfIWorkProcessModule_(ProcessModule processModule)
        {
            m_processModule = processModule;
        }

        public string FileName { get { return m_processModule.FileName; } }
    }

    public interface IfIWorkProcessStartInfo
    {
        string Arguments { get; set; }
        bool UseShellExecute { get; set; }
        string FileName { get; set; }
        string Verb { get; set; }
        /// <summary>
        /// Gives the underlying ProcessStartInfo for starting the process.
        /// </summary>
        ProcessStartInfo Object { get; }

    }

    public interface IfIWorkStream : IDisposable
    {
        Stream Object { get; }
        void Close();

        int Read(byte[] buffer, int offset, int count);
    }

    public class IfIWorkStream_ : IfIWorkStream
    {
        protected Stream m_stream;

        public IfIWorkStream_(Stream stream)
        {
            m_stream = stream;
        }

        public Stream Object { get { return m_stream; } }

        public void Close() { m_stream.Close(); }

        /// <summary>
        /// Returns the number of bytes actually read, which can be fewer than count; 0 means the
        /// end of the stream.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) { return m_stream.Read(buffer, offset, count); }

        /// <summary>
        /// Write is on the class but not on IfIWorkStream, so callers holding only the interface
        /// cannot write.
        /// </summary>
        public void Write(byte[] array, int offset, int count)
        {
            m_stream.Write(array, offset, count);
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }


    public interface IfIWorkFileStream : IDisposable
    {
        FileStream Object { get; }
        void Close();

        void Write(byte[] array, int offset, int count);

        Int64 Length { get; }

        int Read(byte[] array, int offset, int count);
    }

    public class IfIWorkFileStream_ : IfIWorkFileStream
    {
        protected FileStream m_fileStream;

        public IfIWorkFileStream_(FileStream fileStream)
        {
            m_fileStream = fileStream;
        }

        public FileStream Object { get { return m_fileStream; } }

        public void Close() { m_fileStream.Close(); }

        public void Write(byte[] array, int offset, int count)
        {
            m_fileStream.Write(array, offset, count);
        }

        /// <summary>
        /// Length of the file behind the stream, read at the time of the call.
        /// </summary>
        public Int64 Length { get { return m_fileStream.Length; } }

        public int Read(byte[] array, int offset, int count)
        {
            return m_fileStream.Read(array, offset, count);
        }

        public void Dispose()
        {
            m_fileStream.Dispose();
        }
    }
}
