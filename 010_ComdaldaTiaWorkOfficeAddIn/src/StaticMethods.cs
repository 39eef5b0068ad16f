using System;
using System.Windows.Forms;
using Microsoft.Win32;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// StaticMethods is declared as sealed since this class only contains static method and CLR’s callvirt IL instruction 
    /// checks for null object if we invoke any static method through instance of the object reference. 
    /// Sealing the class won’t check for null object since no object is required for invoking these methods.
    /// </summary>
    sealed class StaticMethods
    {
        /// <summary>
        /// Declare an Action delegate with 2 types (no return) for returning DocOpenTypes. Should be usable for most Word/PPT versions.
        /// </summary>
        /// <param name="arg1">oApp</param>
        /// <param name="arg2">extensions</param>
        public delegate void Action_T1_outT2<T1, T2>(T1 arg1, out T2 arg2);

        /// <summary>
        /// Define delegate and static method to replace code in BaseOfficeAddInTemplate, to get valid extensions for open types.
        /// Buy here we're calling the static version which won't access OfficeApp!, instead the object is passed as an argument.
        /// </summary>
        public static Action_T1_outT2<Object, string[]> GetDocumentOpenTypes { get; set; } = (object oApp, out string[] extensions) => BaseOfficeAppPatcher.GetDocumentOpenTypes(oApp, out extensions);
    }
}
