/*
 * Wraps environment, directory, file, clock, GC and Win32 calls in static delegate properties and
 * thin wrapper classes so each can be swapped out. Wrapper classes hold the framework object,
 * forward members to it, and build child wrappers through their own replaceable CreateInstance.
 * IWorkWIN32 declares custom delegate types because Func cannot express ref or out parameters. Its
 * credential delegates pair up: a successful CredRead hands back an unmanaged pointer, and
 * CredFree is the call meant to release it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    [ExcludeFromCodeCoverage]
    public static class IWorkEnvironment
    {
        public static Func<Environment.SpecialFolder, string> GetFolderPath { get; set; } = (folder) => { return Environment.GetFolderPath(folder); };
        public static Func<string> UserName { get; set; } = () => { return Environment.UserName; };
    }

    [ExcludeFromCodeCoverage]
    public static class IWorkDirectory
    {
        public static Func<string, bool> Exists { get; set; } = (path) => { return Directory.Exists(path); };
        /// <summary>
        /// The DirectoryInfo that Directory.CreateDirectory returns is wrapped through
        /// IWorkDirectoryInfo.CreateInstance, so a replaced factory also controls what this call
        /// yields.
        /// </summary>
        public static Func<string, IfIWorkDirectoryInfo> CreateDirectory { get; set; } = (path) => { return IWorkDirectoryInfo.CreateInstance(Directory.CreateDirectory(path)); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkDirectoryInfo : IfIWorkDirectoryInfo
    {
        DirectoryInfo DirectoryInfo { get; set; }
        public IWorkDirectoryInfo(DirectoryInfo o)
        {
            this.DirectoryInfo = o;
        }

        public DirectoryInfo Object { get { return DirectoryInfo; } }

        public bool Exists { get { return DirectoryInfo.Exists; } }

        /// <summary>
        /// searchPattern is passed through unchanged to DirectoryInfo.GetDirectories. Each match is
        /// wrapped in order through CreateInstance, and an empty array comes back when nothing
        /// matches.
        /// </summary>
        public IfIWorkDirectoryInfo[] GetDirectories(string searchPattern)
        {
            List<IfIWorkDirectoryInfo> ret = new List<IfIWorkDirectoryInfo>();
            var children = DirectoryInfo.GetDirectories(searchPattern);
            if (children != null && children.Length > 0)
            {
                foreach (var d in children)
                {
                    ret.Add(IWorkDirectoryInfo.CreateInstance(d));
                }
            }
            return ret.ToArray();
        }

        public void Delete(bool recursive)
        {
            DirectoryInfo.Delete(recursive);
        }

        public static Func<DirectoryInfo, IfIWorkDirectoryInfo> CreateInstance { get; set; } = (DirectoryInfo o) => { return new IWorkDirectoryInfo(o); };
    }

    [ExcludeFromCodeCoverage]
    public static class IWorkFile
    {
        public static Action<string, string> WriteAllText { get; set; } = (path, contents) => { File.WriteAllText(path, contents); };
        public static Func<string, bool> Exists { get; set; } = (path) => { return File.Exists(path); };
        public static Func<string, string> ReadAllText { get; set; } = (path) => { return File.ReadAllText(path); };
        public static Action<string, string> AppendAllText { get; set; } = (path, contents) => { File.AppendAllText(path, contents); };
        public static Action<string, string> Move { get; set; } = (sourceFileName, destFileName) => { File.Move(sourceFileName, destFileName); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkFileInfo : IfIWorkFileInfo
    {
        FileInfo FileInfo { get; set; }
        public IWorkFileInfo(FileInfo o)
        {
            this.FileInfo = o;
        }

        public FileInfo Object { get { return FileInfo; } }

        public bool Exists { get { return FileInfo.Exists; } }

        public long Length { get { return FileInfo.Length; } }

        /// <summary>
        /// This factory takes a path, not a FileInfo, and builds the FileInfo itself. Exists and
        /// Length are then read from that FileInfo. Length throws when the file does not exist.
        /// </summary>
        public static Func<string, IfIWorkFileInfo> CreateInstance { get; set; } = (fileName) => { return new IWorkFileInfo(new FileInfo(fileName)); };
    }

    [ExcludeFromCodeCoverage]
    internal sealed class IWorkWIN32
    {
        /// <summary>
        /// The last argument is an out parameter. CredRead uses it to return the pointer to the
        /// credential read.
        /// </summary>
        public delegate TResult Func_T1_T2_T3_T4out_TResult<in T1, in T2, in T3, T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, out T4 arg4);

        /// <summary>
        /// The second argument is passed by ref. GetWindowThreadProcessId uses it to write back the
        /// owning process id, while the thread id is the return value.
        /// </summary>
        public delegate TResult Func_T1_T2ref_TResult<in T1, T2, out TResult>(T1 arg1, ref T2 arg2);
        /// <summary>
        /// The first argument is passed by ref, so CredWrite gets the CREDENTIAL struct by
        /// reference and no copy is made at the delegate boundary.
        /// </summary>
        public delegate TResult Func_T1ref_T2_TResult<T1, in T2, out TResult>(ref T1 arg1, T2 arg2);
        public delegate TResult Func_T1_T2_T3_TResult<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);
        public static Func_T1ref_T2_TResult<NativeMethods.CREDENTIAL, uint, bool> CredWrite { get; set; } = (ref NativeMethods.CREDENTIAL userCredential, uint flags) => { return NativeMethods.CredWrite(ref userCredential, flags); };
        /// <summary>
        /// credentialPtr is valid only when the call returns true. That memory belongs to the
        /// credential store and is released through CredFree.
        /// </summary>
        public static Func_T1_T2_T3_T4out_TResult<string, NativeMethods.CredentialType, int, IntPtr, bool> CredRead { get; set; } = (string target, NativeMethods.CredentialType type, int reservedFlag, out IntPtr credentialPtr) => { return NativeMethods.CredRead(target, type, reservedFlag, out credentialPtr); };
        public static Action<IntPtr> CredFree { get; set; } = (cred) => { NativeMethods.CredFree(cred); };
        public static Func_T1_T2_T3_TResult<string, NativeMethods.CredentialType, uint, bool> CredDelete { get; set; } = (target, type, flags) => { return NativeMethods.CredDelete(target, type, flags); };
        public static Func<uint, bool> AllowSetForegroundWindow { get; set; } = (procId) => { return NativeMethods.AllowSetForegroundWindow(procId); };
        public static Func<IntPtr, int> SetForegroundWindow { get; set; } = (hwnd) => { return NativeMethods.SetForegroundWindow(hwnd); };
        public static Func<IntPtr, IntPtr, string, string, IntPtr> FindWindowEx { get; set; } = (hwndParent, hwndChildAfter, lpClassName, lpWindowName) => { return NativeMethods.FindWindowEx(hwndParent, hwndChildAfter, lpClassName, lpWindowName); };
        /// <summary>
        /// lpdwProcessId must be a variable the caller owns, because the process id is written into
        /// it.
        /// </summary>
        public static Func_T1_T2ref_TResult<IntPtr, uint, uint> GetWindowThreadProcessId { get; set; } = (IntPtr hwnd, ref uint lpdwProcessId) => { return NativeMethods.GetWindowThreadProcessId(hwnd, ref lpdwProcessId); };
    }

    [ExcludeFromCodeCoverage]
    public static class IWorkDateTimeOffset
    {
        /// <summary>
        /// Swappable clock, so code that reads the current time can be tested with a fixed value.
        /// </summary>
        public static Func<DateTimeOffset> Now { get; set; } = () => { return DateTimeOffset.Now; };
    }

    [ExcludeFromCodeCoverage]
    public static class IWorkDateTime
    {
        public static Func<DateTime> Now { get; set; } = () => { return DateTime.Now; };
    }

    [ExcludeFromCodeCoverage]
    public static class IWorkGC
    {
        public static Action<object> SuppressFinalize { get; set; } = (obj) => { GC.SuppressFinalize(obj); };
    }
}
