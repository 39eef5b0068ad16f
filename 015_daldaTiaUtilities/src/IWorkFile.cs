/*
 * Routes System.IO.File operations through delegate members: existence test, move, copy, delete,
 * attribute change, whole-file text read, append and write, last write time, and opening streams.
 * The settable properties can be reassigned, while Move and OpenWrite are readonly fields.
 * OpenWrite and Create wrap their FileStream with IWorkFileStream.CreateInstance, and the caller
 * owns the returned wrapper and must dispose it to release the file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    // https://docs.microsoft.com/en-us/dotnet/api/system.io.file?view=netframework-4.7.2

    public static class IWorkFile
    {
        public static Func<string, bool> Exists { get; set; } = (string filePath) =>
        {
            // A null or empty path short-circuits to false, so File.Exists is never reached for
            // it.
            return !String.IsNullOrEmpty(filePath) && File.Exists(filePath);
        };

        public static readonly Action<string, string> Move = (string sourceFileName, string destFileName) =>
        {
            File.Move(sourceFileName, destFileName);
        };

        public static Action<string, string, bool> Copy { get; set; } = (string sourceFileName, string destFileName, bool overwrite) =>
        {
            // With overwrite false, an existing destination makes File.Copy throw.
            File.Copy(sourceFileName, destFileName, overwrite);
        };

        public static Action<string> Delete { get; set; } = (path) =>
        {
            File.Delete(path);
        };

        public static readonly Func<string, IfIWorkFileStream> OpenWrite = (path) =>
        {
            // File.OpenWrite opens or creates the file without truncating it, so writing shorter
            // content leaves the old bytes beyond it.
            return IWorkFileStream.CreateInstance(File.OpenWrite(path));
        };

        public static Action<string, FileAttributes> SetAttributes { get; set; } = (path, fileAttributes) =>
        {
            File.SetAttributes(path, fileAttributes);
        };

        public static Func<string, string> ReadAllText { get; set; } = (path) =>
        {
            return File.ReadAllText(path);
        };

        public static Func<string, DateTime> GetLastWriteTimeUtc { get; set; } = (path) =>
        {
            // The time is UTC; a missing file yields a fixed placeholder time rather than an
            // exception.
            return File.GetLastWriteTimeUtc(path);
        };

        public static Action<string, string> AppendAllText { get; set; } = (path, contents) =>
        {
            // Creates the file if it is missing and writes the text after any existing content.
            File.AppendAllText(path, contents);
        };
        public static Func<string, IfIWorkFileStream> Create { get; set; } = (path) =>
        {
            // File.Create truncates an existing file to zero length.
            return IWorkFileStream.CreateInstance(File.Create(path));
        };

        public static Action<string, string> WriteAllText { get; set; } = (path, contents) =>
        {
            File.WriteAllText(path, contents);
        };
    }

}
