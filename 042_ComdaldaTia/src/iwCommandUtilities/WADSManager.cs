/*
 * Stores a text profile in an NTFS alternate data stream of a host file and keeps a plain sidecar
 * file as a backup copy. Writing goes through Win32 handles: any old stream is deleted, an
 * existing backup is refreshed, the text is written as UTF-16, and the host's last write time is
 * put back. If that write throws, the text can go to the sidecar file instead. Reading pulls the
 * stream back in chunks. Stream reads and writes share one static lock, while removal and backup
 * helpers run without it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json.Linq;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using NativeMethods = daldaTia.Utilities.NativeMethods;

namespace Com.daldaTia.iwCommandUtilities
{
    [ComVisible(true)]
    [Guid("47DC28E2-2293-4F77-AC01-6B9A041CE261")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WADSManager")]
    public class WADSManager    
    {
        /// <summary>
        /// Taken only by WriteAlternateStream and ReadAlternateStream, so a read never sees a
        /// stream that a write has deleted but not yet rewritten; the other methods do not lock.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Returns true only when the stream write threw and createBackup sent the text to the
        /// sidecar file instead. A successful stream write, bad input or an empty text all return
        /// false.
        /// </summary>
        public static bool WriteAlternateStream(string currentfile, string altStreamName, string text, bool createBackup = true)
        {
            bool backupCreated = false;
            // A null or empty path, a host file that does not exist, or an empty stream name
            // returns false without touching anything.
            if (string.IsNullOrEmpty(currentfile) || FileUtil.FileExists(currentfile) != FileUtil.FileExistResult.fileExisted || string.IsNullOrEmpty(altStreamName))
                return backupCreated;
            // An empty text is treated as a request to delete: both the stream and its sidecar
            // backup are removed.
            if (string.IsNullOrEmpty(text))
            {
                RemoveAlternateStream(currentfile, altStreamName);
                return backupCreated;
            }

            Log.TraceEnter();
            lock (WADSManager._lock)
            {
                // The "path:name" form is how Win32 file APIs address a named alternate stream of
                // an NTFS file.
                string altFile = currentfile + ":" + altStreamName;
                IntPtr ptrFileBuffer = new IntPtr();
                IntPtr fileHandle = new IntPtr();
                try
                {
                    // The old stream is removed first and the result is not checked, so a stream
                    // that is not there is not an error.
                    NativeMethods.DeleteFile(altFile);
                    // Writing a stream changes the host file's modified time, so the time is read
                    // beforehand and written back through the same handle after the data.
                    DateTime lastWriteTime = System.IO.File.GetLastWriteTimeUtc(currentfile);
                    // ToFileTime gives 100-ns ticks since 1601, the unit
                    // FILE_BASIC_INFO.LastWriteTime expects.
                    long fileTime = lastWriteTime.ToFileTime();
                    // With onlyUpdateExistingProfile set, the sidecar is rewritten only if one
                    // already exists, so a normal write keeps an older backup current without
                    // creating a new one. altFile is passed as the stream name; only its extension
                    // is used for the sidecar path.
                    WriteBackupProfile(currentfile, altFile, text, true);

                    // CREATE_ALWAYS truncates any stream of that name. Share mode 2 is
                    // FILE_SHARE_WRITE.
                    fileHandle = NativeMethods.CreateFile(
                                                                        altFile,                                // file path
                                                                        NativeMethods.GENERIC_WRITE,   // open for write
                                                                        2u,                                     // share for writing
                                                                        IntPtr.Zero,                                // no security
                                                                        NativeMethods.CREATE_ALWAYS,   // overwrite existing
                                                                        0u,                                     // no flags
                                                                        IntPtr.Zero);                               // no attr. template

                    // ownsHandle is false, so this wrapper is used only for its IsInvalid test and
                    // never closes the handle; the raw handle is closed in finally.
                    var handle_invalid = new SafeFileHandle(fileHandle, false).IsInvalid;
                    if (handle_invalid)
                    {
                        // Turns the last Win32 error into a managed exception, which the catch
                        // below handles like any other write failure.
                        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    }
                    else
                    {
                        // The text is copied to unmanaged memory as UTF-16 with a terminating
                        // null. The byte count below is 2 × Length, so the terminator is not
                        // written; for example "{}" writes 4 bytes and no byte-order mark.
                        ptrFileBuffer = Marshal.StringToHGlobalUni(text);
                        uint nBufferSize = (uint)text.Length;
                        uint nNumberOfBytesWritten;
                        bool bErrorFlag = NativeMethods.WriteFile(
                                                                                    fileHandle,                 // open file handle
                                                                                    ptrFileBuffer,              // start of data to write
                                                                                    2 * nBufferSize,                     // number of bytes to write
                                                                                    out nNumberOfBytesWritten, // number of bytes that were written
                                                                                    null);                      // not using overlapped I/O

                        // On a failed write, a short byte count gets the detailed message;
                        // otherwise the generic one is thrown.
                        if (!bErrorFlag)
                        {
                            if (2 * nBufferSize != nNumberOfBytesWritten)
                            {
                                throw new InvalidDataException(
                                    string.Format("Bytes written {0} should be {1} for file {2}.", 
                                        nNumberOfBytesWritten, 2 * nBufferSize, altFile
                                    )
                                );
                            }
                            throw new InvalidDataException("WriteFile() returned false");
                        }

                        // keep the last write time of the current file
                        NativeMethods.FileInformation fInfo = new NativeMethods.FileInformation();
                        // Only LastWriteTime is set. The other FILE_BASIC_INFO fields stay zero,
                        // which SetFileInformationByHandle treats as "leave unchanged".
                        fInfo.FILE_BASIC_INFO.LastWriteTime = fileTime;
                        NativeMethods.SetFileInformationByHandle(fileHandle,
                                                    NativeMethods.FileInformationClass.FileBasicInfo,
                                                    ref fInfo, Marshal.SizeOf(fInfo.FILE_BASIC_INFO));
                    }
                    // Reached only after a successful write, because an invalid handle or a failed
                    // WriteFile throws before this point.
                    System.IO.File.SetLastAccessTime(currentfile, DateTime.Now);
                }
                catch (Exception ex)
                {
                    // Any failure (open, write or time restore) lands here. With createBackup, the
                    // text is written to the sidecar file and true is returned.
                    if (createBackup)
                    {
                        Log.Info(ex.Message + ".  Unable to write profile for '" + currentfile + "'.");
                        // Called without onlyUpdateExistingProfile, so a sidecar file is created
                        // even when none existed.
                        WriteBackupProfile(currentfile, altFile, text);
                        backupCreated = true;
                    }
                    else
                    {
                        // Without a backup the failure is only published as critical, and the
                        // method returns false.
                        WProdCloudLog.PublishException(ExceptionType.Critical, ex, string.Format("Unable to write profile for '{0}'", currentfile));
                    }
                }
                finally
                {
                    // Runs even when creation failed, so CloseHandle may receive zero or an
                    // invalid handle. FreeHGlobal on IntPtr.Zero does nothing.
                    NativeMethods.CloseHandle(fileHandle);
                    fileHandle = IntPtr.Zero;
                    Marshal.FreeHGlobal(ptrFileBuffer);
                }
            }//@lock(_lock)

            Log.TraceExit();
            return backupCreated;
        }// end of public static bool WriteAlternateStream(string currentfile, string altStreamName, string text, bool createBackup)

        /// <summary>
        /// Builds the sidecar path from the host's directory and file name plus the stream name's
        /// extension. For example, "C:\docs\a.docx" with "meta.json" gives "C:\docs\a.docx.json".
        /// </summary>
        public static string GetWritableAltStreamName(string currentfile, string altStreamName)
        {
            string path = Path.GetDirectoryName(currentfile);
            string filename = Path.GetFileName(currentfile);
            string ext = Path.GetExtension(altStreamName);
            return Path.Combine(path, filename + ext);
        }

        /// <summary>
        /// Returns null for bad input or an excluded host extension. Otherwise it returns a builder
        /// that is empty when the stream does not exist, and partial or empty when reading failed.
        /// </summary>
        public static System.Text.StringBuilder ReadAlternateStream(string currentfile, string altStreamName)
        {
            if (string.IsNullOrEmpty(currentfile) || string.IsNullOrEmpty(altStreamName) || FileUtil.FileExists(currentfile) != FileUtil.FileExistResult.fileExisted)
                return null;

            string ext = Path.GetExtension(currentfile);
            // Hosts ending in .prf, .mhc or .ctx (in any letter case) are never read.
            if (string.Compare(ext, ".prf", true) == 0
                || string.Compare(ext, ".mhc", true) == 0
                || string.Compare(ext, ".ctx", true) == 0)
                return null;
            
            lock (WADSManager._lock)
            {
                Log.TraceEnter();
                IntPtr altHandle = IntPtr.Zero;
                System.Text.StringBuilder fileData = new System.Text.StringBuilder();
                string altFile = currentfile + ":" + altStreamName;
                // The buffer holds 8192 bytes but each read asks for 8190, so the last two bytes
                // stay zero and every chunk is null-terminated for the string conversion.
                int bufferSize = 8192;
                IntPtr pBuffer = new IntPtr();

                try
                {
                    SafeFileHandle hnd = null;
                    // A return of -1 (INVALID_FILE_ATTRIBUTES) means the stream does not exist;
                    // hnd stays null and an empty builder is returned.
                    if (-1 != NativeMethods.GetFileAttributes(altFile))  // check file exist
                    {
                        altHandle = NativeMethods.CreateFile(
                                                                            altFile,                            // file path
                                                                            NativeMethods.GENERIC_READ,    // open for read
                                                                            1u,                                 // share for reading
                                                                            IntPtr.Zero,                            // no security
                                                                            NativeMethods.OPEN_EXISTING,   // open existing
                                                                            0u,                                 // no flags
                                                                            IntPtr.Zero);
                        hnd = new SafeFileHandle(altHandle, false);
                    }

                    if (null != hnd && !hnd.IsInvalid)
                    {
                        uint bytesRead = 0;
                        pBuffer = Marshal.AllocHGlobal(bufferSize);

                        do
                        {
                            // Zeroed before every read so that bytes left over from a longer
                            // earlier chunk never follow a shorter one.
                            NativeMethods.ZeroMemory(pBuffer, bufferSize);
                            uint nBytesReadEver;

                            bytesRead = NativeMethods.ReadFile(
                                                                            altHandle,   // file handle 
                                                                            pBuffer,        // data buffer
                                                                            bufferSize - 2,      // number of bytes to read
                                                                            out nBytesReadEver,   // number of bytes read
                                                                            null);
                            // A nonzero return means success. Success with zero bytes read marks
                            // the end of the stream.
                            if (bytesRead > 0)
                            {
                                if (nBytesReadEver > 0)
                                {
                                    // Reads up to the first null in the buffer. The last two bytes
                                    // are never read into, so a chunk always ends with a null.
                                    fileData.Append(Marshal.PtrToStringAuto(pBuffer));
                                }
                                else
                                {
                                    if (0 == fileData.Length) // if no fileData read so far, throw exception; otherwise return fileData read so far.
                                        throw new InvalidDataException("ReadFile() returned true but read zero bytes");
                                    break; // we've reached the end of file; don't have to continue.
                                }
                            }
                            else
                            {
                                // A failed ReadFile always throws; the message only reflects
                                // whether any bytes came back.
                                if (nBytesReadEver <= 0)
                                    throw new InvalidDataException("ReadFile() read zero bytes.");
                                throw new InvalidDataException("ReadFile() returned false");
                            }

                        } while (bytesRead > 0);
                    }
                }
                catch (Exception ex)
                {
                    // Read errors are published at Debug level only, and whatever was appended
                    // before the error is still returned.
                    WProdCloudLog.PublishException(ExceptionType.Debug, ex, string.Format("Unable to read profile for '{0}'", currentfile));
                }
                finally
                {
                    if (IntPtr.Zero != altHandle)
                    {
                        NativeMethods.CloseHandle(altHandle);
                        altHandle = IntPtr.Zero;
                    }
                    if (IntPtr.Zero != pBuffer)
                    {
                        Marshal.FreeHGlobal(pBuffer);
                        pBuffer = IntPtr.Zero;
                    }
                }

                Log.TraceExit();
                return fileData;
            }//lock(_lock)
        }// end of public static StringBuilder ReadAlternateStream(string currentfile, string altStreamName)
        /// <summary>
        /// Reads the sidecar copy written by WriteBackupProfile and applies the same input and
        /// extension checks as ReadAlternateStream. It returns an empty builder when there is no
        /// sidecar file; exceptions from opening the file are not caught here.
        /// </summary>
        public static StringBuilder ReadBackupProfile(string currentfile, string altStreamName)
        {
            if (string.IsNullOrEmpty(currentfile) || string.IsNullOrEmpty(altStreamName) || FileUtil.FileExists(currentfile) != FileUtil.FileExistResult.fileExisted)
                return null;

            string ext = Path.GetExtension(currentfile);
            if (String.Compare(ext, ".prf", StringComparison.OrdinalIgnoreCase) == 0
                || String.Compare(ext, ".mhc", StringComparison.OrdinalIgnoreCase) == 0
                || String.Compare(ext, ".ctx", StringComparison.OrdinalIgnoreCase) == 0)
                return null;

            StringBuilder fileData = new StringBuilder();
            string altFile = GetWritableAltStreamName(currentfile, altStreamName);
            if (FileUtil.FileExists(altFile) == FileUtil.FileExistResult.fileExisted)
            {
                Log.Debug("read profile from backup location: " + altFile);
                // File.OpenText reads as UTF-8, matching File.CreateText in WriteBackupProfile.
                using (StreamReader sr = File.OpenText(altFile))
                {
                    fileData.Append(sr.ReadToEnd());
                }
            }

            return fileData;
        }
        /// <summary>
        /// Deletes both the stream and its sidecar backup. Every exception is swallowed, and no
        /// lock is taken.
        /// </summary>
        public static void RemoveAlternateStream(string currentfile, string altStreamName)
        {
            if (string.IsNullOrEmpty(currentfile) || string.IsNullOrEmpty(altStreamName) || FileUtil.FileExists(currentfile) != FileUtil.FileExistResult.fileExisted)
                return;

            Log.TraceEnter();

            try
            {
                string altFile = currentfile + ":" + altStreamName;
                if (-1 != NativeMethods.GetFileAttributes(altFile))  // check file exist
                {
                    NativeMethods.DeleteFile(altFile);
                }
                string altBackupFile = GetWritableAltStreamName(currentfile, altStreamName);
                if (File.Exists(altBackupFile))
                {
                    File.Delete(altBackupFile);
                }
            }
            catch {
            }
            Log.TraceExit();
        }// end of public static void RemoveAlternateStream(string currentfile, string  altStreamName)
        /// <summary>
        /// Checks only the stream itself; a sidecar backup does not count.
        /// </summary>
        public static bool DefaultAlternateStreamExists(string currentfile, string altStreamName)
        {
            if (string.IsNullOrEmpty(currentfile) || string.IsNullOrEmpty(altStreamName) || FileUtil.FileExists(currentfile) != FileUtil.FileExistResult.fileExisted)
                return false;

            string altFile = currentfile + ":" + altStreamName;
            return (-1 != NativeMethods.GetFileAttributes(altFile));  // check file exist
        }
        /// <summary>
        /// Returns true only when the sidecar was written. An empty text returns false. With
        /// onlyUpdateExistingProfile and no existing sidecar, nothing is written. An existing
        /// non-empty sidecar is replaced only if it parses as a JSON object; otherwise it is left
        /// alone and false is returned. An existing empty sidecar is simply overwritten.
        /// </summary>
        public static bool WriteBackupProfile(string currentfile, string altStreamName, string text, bool onlyUpdateExistingProfile = false)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                    return false;

                string altFile = GetWritableAltStreamName(currentfile, altStreamName);
                if (FileUtil.FileExists(altFile) == FileUtil.FileExistResult.fileExisted || !onlyUpdateExistingProfile)
                {
                    if (FileUtil.FileExists(altFile) == FileUtil.FileExistResult.fileExisted)
                    {
                        var readProject = ReadBackupProfile(currentfile, altStreamName);
                        if (readProject != null && readProject.Length > 0)
                        {
                            try
                            {
                                // Parse succeeds only for a JSON object, so an array or text that
                                // is not JSON also blocks the overwrite.
                                JObject.Parse(readProject.ToString());
                                System.IO.File.Delete(altFile);
                            }
                            catch
                            {
                                // don't overwrite the corrupted file if user is trying restore only.
                                return false;
                            }
                        }
                    }

                    Log.Debug(string.Format("write profile to backup location: {0}", altFile));

                    // File.CreateText creates or truncates the file and writes UTF-8.
                    using (StreamWriter sw = File.CreateText(altFile))
                    {
                        if (sw != null) sw.Write(text);
                    }

                    return true; //successfully saved.
                }
            }
            catch (Exception ex)
            {
                // Errors are published at Debug level, and the method falls through to return
                // false.
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "Unable to write profile to backup location");
            }
            return false;
        }
    }//public class WADSManager
}//namespace
