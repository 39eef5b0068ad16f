namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
	using System.Diagnostics.CodeAnalysis;
    using System;
    using Microsoft.Office.Interop.PowerPoint;
    using Microsoft.Office.Interop.Word;
	
    /// <summary>
    /// Provides reference to BCL static methods in a way that can be mocked out for testing.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class StaticMethods
    {
        /// <summary>
        /// Function delegate whose last argument is passed by reference.
        /// </summary>
        public delegate TResult Func_T1_T2_T3_T4_T5_refT6<T1, T2, T3, T4, T5, T6, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, ref T6 arg6);

        /// <summary>
        /// Wrapper for P/Invoke Shell.dll
        /// </summary>        
        public static Func_T1_T2_T3_T4_T5_refT6<NativeMethods.AssocF, NativeMethods.AssocStr, string, string, System.Text.StringBuilder, uint, uint> AssocQueryString =
            (NativeMethods.AssocF flags, NativeMethods.AssocStr str, string pszAssoc, string pszExtra, System.Text.StringBuilder pszOut, ref uint pcchOut) =>
                NativeMethods.AssocQueryString(flags, str, pszAssoc, pszExtra, pszOut, ref pcchOut);
        
        /// <summary>
        /// Instantiate a new Word Application object.
        /// </summary>
        public static Func<object> Word_Application =
            () => new Microsoft.Office.Interop.Word.Application();

        /// <summary>
        /// Instantiate a new PowerPoint Application object.
        /// </summary>
        public static Func<object> PowerPoint_Application =
            () => new Microsoft.Office.Interop.PowerPoint.Application();
    }
}
