/*
 * COM-visible shortcut that is itself a workspace and names a target by database, ID, subtype and
 * type; Resolve returns an IWWorkspace.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("434DEC05-4BED-492A-8EC1-6529E1B6363B")]
    public interface IWWorkspaceShortcut : IWWorkspace
    {
        IWWorkspace Resolve();

        string TargetDatabase { get; }
        string TargetID { get; }
        string TargetSubType { get; }
        WSTypes TargetWStype { get; }
    }
}
