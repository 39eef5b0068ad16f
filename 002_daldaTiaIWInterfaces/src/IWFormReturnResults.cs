/*
 * Declares the COM-visible results a form hands back: the selected objects both as IWObjects and
 * as JSON, output parameters as JSON, the selected action, filter index, parent object and server
 * name, and a settable saved file name.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("CB7A3201-C291-4C14-88D4-0D1C5DAA8F45")]
    public interface IWFormReturnResults
    {
        // selected results form web browser
        string SavedFileName { get; set; }
        int SelectedActionID { get; }
        int SelectedFilterIndex { get; set; }
        IWObjects SelectedWObjects { get; }
        string SelectedObjectsAsJson { get; }
        string OutputParamsAsJson { get; }
        IWObject ParentObject { get; }
        string SelectedFileParentID { get; }
        string SelectedServerName { get; }
    }
}
