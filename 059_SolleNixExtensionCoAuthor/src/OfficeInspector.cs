// The Office application of a co-authored document: which formats can be co-authored, and
// opening or comparing a document with the program associated with its type.
using System;
using System.IO;
using daldaTia.Utilities;
using Microsoft.Win32;

namespace SolleNix.Extension.CoAuthor
{
    public class OfficeInspector
    {
        public enum FileFormat { Other = 0, Word, WordOpenXml, Excel, ExcelOpenXml, Powerpoint, PowerpointOpenXml, OneNote }

        /// <summary>Releases a host's COM object (nothing for a plain .NET object).</summary>
        protected static void ComReleaseStatic(object comObject)
        {
            if (comObject != null && System.Runtime.InteropServices.Marshal.IsComObject(comObject))
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(comObject);
        }

        /// <summary>Brings the host's main window to the front.</summary>
        protected static void SetWindowForeground(IfIWorkProcess process)
        {
            if (process == null)
                return;
            IWorkNativeMethods.AllowSetForegroundWindow((uint)process.Id);
            IWorkNativeMethods.SetForegroundWindow(process.MainWindowHandle);
        }

        /// <summary>The format by file extension (with or without the dot, any case).</summary>
        public static FileFormat GetFileFormat(string fileExt)
        {
            switch ((fileExt ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "doc": case "dot": case "rtf": return FileFormat.Word;
                case "docx": case "docm": case "dotx": case "dotm": return FileFormat.WordOpenXml;
                case "xls": case "xlt": return FileFormat.Excel;
                case "xlsx": case "xlsm": case "xltx": case "xltm": case "xlsb": return FileFormat.ExcelOpenXml;
                case "ppt": case "pot": case "pps": return FileFormat.Powerpoint;
                case "pptx": case "pptm": case "potx": case "ppsx": return FileFormat.PowerpointOpenXml;
                case "one": case "onepkg": return FileFormat.OneNote;
                default: return FileFormat.Other;
            }
        }

        /// <summary>Only the Open XML formats are co-authored online.</summary>
        public static bool IsCoAuthoringSupported(string fileExt)
        {
            FileFormat f = GetFileFormat(fileExt);
            return f == FileFormat.WordOpenXml || f == FileFormat.ExcelOpenXml || f == FileFormat.PowerpointOpenXml;
        }

        private readonly string _ext;

        protected OfficeInspector() { }

        public OfficeInspector(string fileExt) { _ext = fileExt; }

        public virtual string ApplicationName { get { return GetFileFormat(_ext).ToString(); } }

        public virtual string ApplicationExePath { get { return OfficeInspectorFactory.GetExecFileAssociatedToExtension(_ext, "open"); } }

        /// <summary>Opens a file or web address with the associated program (else the system's choice).</summary>
        public virtual void Open(string filePathOrUrl)
        {
            string exe = ApplicationExePath;
            if (string.IsNullOrEmpty(exe))
                IWorkProcess.StartWithFileName(filePathOrUrl);
            else
                IWorkProcess.StartWithArguments(exe, "\"" + filePathOrUrl + "\"");
        }

        /// <summary>Opens the revised file beside the original.</summary>
        public virtual void Compare(string filePathOrUrlOriginal, string filePathOrUrlRevised)
        {
            Open(filePathOrUrlOriginal);
            Open(filePathOrUrlRevised);
        }
    }

    public static class OfficeInspectorFactory
    {
        /// <summary>The inspector of an Office type, null for any other type.</summary>
        public static OfficeInspector GetAssociatedInspectorByFileExt(string fileExt)
        {
            OfficeInspector.FileFormat f = OfficeInspector.GetFileFormat(fileExt);
            if (f == OfficeInspector.FileFormat.Other)
                return null;
            return new OfficeInspector(fileExt);
        }

        /// <summary>The program registered for a verb of a file type (HKEY_CLASSES_ROOT), else null.</summary>
        public static string GetExecFileAssociatedToExtension(string fileExt, string verb)
        {
            if (string.IsNullOrEmpty(fileExt))
                return null;
            if (!fileExt.StartsWith("."))
                fileExt = "." + fileExt;
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(fileExt))
            {
                string progId = k?.GetValue(null) as string;
                if (string.IsNullOrEmpty(progId))
                    return null;
                using (RegistryKey c = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\" + verb + @"\command"))
                {
                    string command = (c?.GetValue(null) as string)?.Trim();
                    if (string.IsNullOrEmpty(command))
                        return null;
                    if (command.StartsWith("\""))
                        return command.Substring(1, command.IndexOf('"', 1) - 1);
                    int space = command.IndexOf(' ');
                    return space < 0 ? command : command.Substring(0, space);
                }
            }
        }
    }
}
