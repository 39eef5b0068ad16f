using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Stores and reads a text value kept in a named section of a folder's desktop.ini file, under
    /// a fixed key.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CADE7A7E-BFA7-480C-8CCD-CA2802DF6166")]
    [ProgId("Com.daldaTia.iwCommandUtilities.WDesktopIndaldaTiar")]
    [ComVisible(true)]
    public class WDesktopIndaldaTiar
    {
        protected const String DESKTOP_INI = "desktop.ini";
        protected const String KEY_PROFILE = "prf";

        /// <summary>
        /// Writes prfText under section altStreamName and key prf in the folder's desktop.ini,
        /// creating the file if needed.
        /// </summary>
        public static void WriteAlternateStream(String folderPath, String altStreamName, String prfText)
        {
            String desktopIni = Path.Combine(folderPath, DESKTOP_INI);
            if (FileUtil.FileExists(desktopIni) == FileUtil.FileExistResult.fileExisted)
            {
                // set desktop.ini to normal to be writable
                File.SetAttributes(desktopIni, FileAttributes.Normal);
            }
            // Only a missing file is created here, so profile sections already stored
            // in an existing file are kept when the new value is written.
            if (FileUtil.FileExists(desktopIni) != FileUtil.FileExistResult.fileExisted)
            using (BinaryWriter write = new BinaryWriter(File.Open(desktopIni, FileMode.Create)))
            {
                // The bytes 0xFF 0xFE are the UTF-16 little-endian byte order mark, so the profile
                // API writes Unicode text into the new file.
                write.Write((byte)0xFF);
                write.Write((byte) 0xFE);
            }
            IWorkNativeMethods.WritePrivateProfileString(altStreamName, KEY_PROFILE, prfText, desktopIni);

            // re-insert System attribute to hide desktop.ini file
            if (FileUtil.FileExists(desktopIni) == FileUtil.FileExistResult.fileExisted) 
            {
                // This replaces every attribute with System alone, so any other attributes the
                // file had before are not restored.
                File.SetAttributes(desktopIni, FileAttributes.System);
            }
        }
       
        public static StringBuilder ReadAlternateStream(String folderPath, String altStreamName)
        {
            // Values longer than the buffer are cut short by the profile API.
            int SIZE = 4096;
            char[] buffer = new char[SIZE];
            int size = IWorkNativeMethods.GetPrivateProfileString(altStreamName, 
                KEY_PROFILE, "", buffer, SIZE, Path.Combine(folderPath, DESKTOP_INI));
            // A missing key and an empty value both give size 0, so both return null.
            if (size == 0) return null;
            // Trim drops the unused null characters left at the end of the buffer.
            return new StringBuilder(new String(buffer).Trim('\0'));
        }
    }      
}
