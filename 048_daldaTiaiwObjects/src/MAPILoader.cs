/*
 * Builds COM objects straight from a native DLL without relying on registry registration, after
 * first copying that DLL into a per-user folder. The static constructor sets DllLocation32Bit and
 * runs CopyMAPIDll before any member is used, so the copy is attempted before any load. Each New_
 * method passes a fixed class ID to NewMAPIObject. On its first call, NewMAPIObject loads the DLL
 * and caches its module handle and the DllGetClassObject address in static fields. Every later
 * call reuses them to get a class factory and create the instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security;
using System.IO;

namespace daldaTia.iwObjects
{
    public static partial class MAPILoader
    {
        /// <summary>
        /// Full path the native DLL is loaded from, under a fixed subfolder of the local
        /// application-data folder. It is read only when the DLL is first loaded. Because it is a
        /// public field, assigning it before that load changes which file is used; after the load
        /// the cached handle is used instead.
        /// </summary>
        public static string DllLocation32Bit;

        /// <summary>
        /// Interface ID passed to DllGetClassObject. It matches the Guid on the IClassFactory
        /// declaration below, so the returned object can be cast to that interface. It is a static
        /// variable rather than a literal because the delegate takes it by ref.
        /// </summary>
        private static Guid IID_IClassFactory = new Guid("00000001-0000-0000-C000-000000000046");
        /// <summary>
        /// Interface ID requested from IClassFactory.CreateInstance; the result is cast to IUnknown
        /// on return.
        /// </summary>
        private static Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        /// <summary>
        /// Managed view of the COM class factory. Only CreateInstance is called, with a null outer
        /// object, so no aggregation is requested.
        /// </summary>
        [ComImport]
        [ComVisible(false)]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("00000001-0000-0000-C000-000000000046")]
        private interface IClassFactory
        {
            void CreateInstance([MarshalAs(UnmanagedType.Interface)] object pUnkOuter, ref Guid refiid, [MarshalAs(UnmanagedType.Interface)] out object ppunk);

            void LockServer(bool fLock);
        }

        /// <summary>
        /// Both stay zero until the first NewMAPIObject call fills them, and every later call
        /// reuses them.
        /// </summary>
        private static IntPtr _WSMAPIDllHandle = IntPtr.Zero;
        private static IntPtr _DllGetClassObject = IntPtr.Zero;

        //defined according to the MSDN documentation that can be found here
        //http://msdn.microsoft.com/en-us/library/windows/desktop/ms680760(v=vs.85).aspx
        private delegate Int32 DllGetClassObject(
        [In] ref Guid ClassId,
        [In] ref Guid InterfaceId,
        [Out, MarshalAs(UnmanagedType.Interface)] out object ppunk);

        //defined according to the MSDN documentation that can be found here
        //http://msdn.microsoft.com/en-us/library/windows/desktop/ms682499(v=vs.85).aspx
        private delegate Int32 DllCanUnloadNow();

        //defined with the help of http://www.pinvoke.net
        private class Win32NativeMethods
        {
            /// <summary>
            /// GetProcAddress takes an ANSI export name, hence CharSet.Ansi, while LoadLibraryW
            /// below takes a Unicode path.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
            public static extern IntPtr GetProcAddress(IntPtr hModule, String lpProcName);

            [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
            public static extern bool FreeLibrary(IntPtr hModule);

            [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode)]
            public static extern IntPtr LoadLibraryW([In] [MarshalAs(UnmanagedType.LPWStr)] String lpFileName);

        }
        public static void LoadMAPIDll()
        {

        }

        /// <summary>
        /// The path is set even when CopyMAPIDll finds nothing to copy; in that case the later
        /// LoadLibraryW fails and NewMAPIObject throws.
        /// </summary>
        static MAPILoader()
        {
            DllLocation32Bit = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia", "Work", "DLL") + @"\IMANMAPI.dll";
            CopyMAPIDll();

        }

        /// <summary>
        /// Copies the DLL that sits beside this assembly into the per-user folder that
        /// DllLocation32Bit points at, and seeds an icons folder next to it. Nothing happens when
        /// no DLL sits beside the assembly. Any exception ends the method without reaching the
        /// caller.
        /// </summary>
        public static void CopyMAPIDll()
        {
            try
            {
                // CodeBase is a file URI, so its path is percent-escaped; unescaping turns
                // sequences such as %20 back into spaces before the directory name is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                path = Path.GetDirectoryName(path);
                string iconDir = Path.Combine(path, "icons");
                path += @"\IMANMAPI.dll";
                if (File.Exists(path))
                {
                    string localpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    localpath = Path.Combine(localpath, "daldaTia", "Work", "DLL");
                    string localiconDir = Path.Combine(localpath, "icons");
                    Directory.CreateDirectory(localpath);
                    localpath += @"\IMANMAPI.dll";
                    try
                    {
                        // Overwrite is on, so a newer DLL replaces the older copy. If the copy
                        // fails, for example because the target is in use, the error is ignored
                        // and the method moves on to the icons.
                        File.Copy(path, localpath, true);
                    }
                    catch (Exception)
                    {
                    }
                    // Icons are copied only while the local icons folder is missing. Because that
                    // folder is created first, a later run finds it and skips the copy even if
                    // DirectoryCopy threw. Only top-level files are copied, and a missing source
                    // folder raises DirectoryNotFoundException, which the outer catch absorbs.
                    if (!Directory.Exists(localiconDir))
                    {
                        Directory.CreateDirectory(localiconDir);
                        DirectoryCopy(iconDir, localiconDir, false);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the DLL once, asks its DllGetClassObject export for the class factory of the given
        /// class ID, then has that factory create the instance. Throws when the library cannot be
        /// loaded, when the export is missing, or when DllGetClassObject returns a nonzero HRESULT.
        /// </summary>
        private static IUnknown NewMAPIObject(Guid guid)
        {
            object obj = null;
            object classFactoryObject = null;
            // If LoadLibraryW fails, the handle stays zero and the next call tries the load again.
            if (_WSMAPIDllHandle.Equals(IntPtr.Zero))
            {
                string dllLocation = DllLocation32Bit;
                _WSMAPIDllHandle = Win32NativeMethods.LoadLibraryW(dllLocation);
                if (_WSMAPIDllHandle.Equals(IntPtr.Zero))
                {
                    throw new Exception(
                        String.Format("Could not load '{0}'\nMake sure the dll exists.", dllLocation));
                }

                _DllGetClassObject = Win32NativeMethods.GetProcAddress(
                    _WSMAPIDllHandle,
                    "DllGetClassObject");
                if (_DllGetClassObject.Equals(IntPtr.Zero))
                {
                    throw new Exception(
                        "Could not retrieve a pointer to the 'DllGetClassObject' function exported by the dll");
                }

            }

            // Only the function pointer is cached; the delegate wrapping it is rebuilt on every
            // call.
            DllGetClassObject dllGetClassObject =
                (DllGetClassObject)Marshal.GetDelegateForFunctionPointer(_DllGetClassObject, typeof(DllGetClassObject));
            // Any HRESULT other than 0 (S_OK) counts as failure, including success codes such as
            // S_FALSE (1).
            if (dllGetClassObject(ref guid, ref IID_IClassFactory, out classFactoryObject) != 0)
            {
                throw new Exception("DllGetClassObject failed");
            }

            (classFactoryObject as IClassFactory).CreateInstance(null, ref IID_IUnknown, out obj);
            // The 'as' cast gives null instead of throwing when the created object does not
            // convert to IUnknown.
            return obj as IUnknown;
        }

        /// <summary>
        /// Each New_ method passes its own fixed class ID. Whichever one is called first triggers
        /// the DLL load.
        /// </summary>
        public static object New_MAPIExSession()
        {
            return NewMAPIObject(new Guid("C7A89A73-8A07-401D-B259-5E6DB494A108"));
        }

        public static object New_MAPIExMessage()
        {
            return NewMAPIObject(new Guid("39E86CAB-4949-4239-83F0-D02AE50ECFA9"));
        }

        public static object New_MAPIExStore()
        {
            return NewMAPIObject(new Guid("A1F4CAF8-1346-442B-A8E8-CB01435C5D90"));
        }

        public static object New_MAPIExFolder()
        {
            return NewMAPIObject(new Guid("BC75576F-D0E5-41CE-AF46-958689C55309"));
        }

        public static object New_MAPIExAttachment()
        {
            return NewMAPIObject(new Guid("682DBD31-2D76-4E66-81B9-E443540D8954"));
        }

        public static object New_MAPIExRecipient()
        {
            return NewMAPIObject(new Guid("B012CDB9-D215-4CEE-9803-AE19D37D02D0"));
        }

        public static object New_MAPIExCustomProps()
        {
            return NewMAPIObject(new Guid("7A184118-768F-40B5-804A-A9E5009B8D80"));
        }

        public static object New_MAPIExCustomProp()
        {
            return NewMAPIObject(new Guid("EE59F6CC-3EF8-40C4-B966-FB589C023DA0"));
        }

        public static object New_MAPIExAddressBook()
        {
            return NewMAPIObject(new Guid("0C2A21FB-5554-4778-85E0-DE72CA9B4D93"));
        }

        public static object New_MAPIExAddressEntry()
        {
            return NewMAPIObject(new Guid("C6E8FA52-F39C-48CE-A8F4-AB6DBC8C6B7D"));
        }

        public static object New_MAPIExUtilities()
        {
            return NewMAPIObject(new Guid("A6470896-0EFD-4D48-B205-2856BF7677D5"));
        }

        public static object New_MAPIExCursor()
        {
            return NewMAPIObject(new Guid("814053D7-6672-4748-A4E4-0D53CBB5D500"));
        }

        /// <summary>
        /// Copies every file in the source folder into the destination, creating the destination if
        /// needed, and recurses into subfolders only when copySubDirs is true. Existing destination
        /// files are not overwritten: CopyTo with false throws IOException on a name clash, which
        /// stops the copy partway through.
        /// </summary>
        internal static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // Subfolders are listed before the destination is created, so a destination created
            // inside the source is not picked up in this pass.
            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs && dirs != null)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Example: copying A to B when A holds subfolder x calls DirectoryCopy(A\x,
                    // B\x, true), which creates B\x on entry.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
    }

    /// <summary>
    /// Adds nothing to Exception; the loader above throws plain Exception, not this type.
    /// </summary>
    public class WSMAPIException : Exception
    {
        public WSMAPIException()
            : base()
        {
        }
    }
}
