/*
 * Enums whose numeric values are sent to the host as export intent, fixed format type and
 * print-out range.
 */
namespace Microsoft.Office.Interop.Visio
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    public enum VisDocExIntent
    {
        visDocExIntentScreen,
        visDocExIntentPrint
    }

    public enum VisFixedFormatTypes
    {
        /// <summary>
        /// Numbering starts at 1, so visFixedFormatXPS is 2.
        /// </summary>
        visFixedFormatPDF = 1,
        visFixedFormatXPS
    }

    [Guid("000D0C53-0000-0000-C000-000000000046")]
    public enum VisPrintOutRange
    {
        visPrintAll = 0,
        visPrintFromTo = 1,
        visPrintCurrentPage = 2,
        visPrintSelection = 3,
        visPrintCurrentView = 4
    }
}
