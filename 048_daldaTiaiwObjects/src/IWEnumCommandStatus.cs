using System;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// The state bits WBaseCommand reads from its Status: not ready or locked by the selection
    /// disables it, ready while in add mode alone disables it, force-hidden hides it.
    /// </summary>
    [Flags]
    public enum IWEnumCommandStatus : ulong
    {
        iwCmdStatus_Ready = 0x1,
        iwCmdStatus_NotReady = 0x2,
        iwCmdStatus_InAddMode = 0x4,
        iwCmdStatus_SelectionObjectLock = 0x8,
        iwCmdStatus_ForceHidden = 0x10
    }
}
