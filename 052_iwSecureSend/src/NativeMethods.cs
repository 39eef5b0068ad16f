using System;
using System.Runtime.InteropServices;
using System.Text;

namespace iwSecureSend
{
    /// <summary>
    /// Contains native Windows API declarations.
    /// </summary>
    internal sealed class NativeMethods
    {
        /// <summary>
        /// Gets the name and handle of the executable file associated with a specific document file.
        /// </summary>
        /// <param name="lpFile">A pointer to a null-terminated string that specifies the name of a file.</param>
        /// <param name="lpDirectory">
        ///     A pointer to a null-terminated string that specifies the default directory.
        ///     This parameter can be an empty string.
        /// </param>
        /// <param name="lpResult">
        ///     A pointer to a buffer that receives a null-terminated string containing the file name of the 
        ///     executable file then this parameter. If an error occurs, this parameter will contain a 
        ///     string with an appropriate error code. 
        /// </param>
        /// <returns>
        ///     If the function succeeds, it returns <see cref="IntPtr"/> with a value greater than 32.
        ///     If the function fails, it returns <see cref="IntPtr"/> with one of the error codes.
        /// </returns>
        [DllImport("shell32.dll")]
        public static extern IntPtr FindExecutable(string lpFile, string lpDirectory, [Out] StringBuilder lpResult);
    }
}
