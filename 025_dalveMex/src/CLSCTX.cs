/*
 * Declares the COM class-context flags that tell activation calls where a server may run. The enum
 * uses a uint base and the Flags attribute, so values combine with | and fit the native unsigned
 * 32-bit field.
 */
using System;

namespace dalveMex
{
    #region NativeStructs


	[Flags]
    public enum CLSCTX : uint
    {
        CLSCTX_INPROC_SERVER = 0x1,
        CLSCTX_INPROC_HANDLER = 0x2,
        CLSCTX_LOCAL_SERVER = 0x4,
        CLSCTX_INPROC_SERVER16 = 0x8,
        CLSCTX_REMOTE_SERVER = 0x10,
        CLSCTX_INPROC_HANDLER16 = 0x20,
        CLSCTX_RESERVED1 = 0x40,
        CLSCTX_RESERVED2 = 0x80,
        CLSCTX_RESERVED3 = 0x100,
        CLSCTX_RESERVED4 = 0x200,
        CLSCTX_NO_CODE_DOWNLOAD = 0x400,
        CLSCTX_RESERVED5 = 0x800,
        CLSCTX_NO_CUSTOM_MARSHAL = 0x1000,
        CLSCTX_ENABLE_CODE_DOWNLOAD = 0x2000,
        CLSCTX_NO_FAILURE_LOG = 0x4000,
        CLSCTX_DISABLE_AAA = 0x8000,
        CLSCTX_ENABLE_AAA = 0x10000,
        CLSCTX_FROM_DEFAULT_CONTEXT = 0x20000,
        /// <summary>
        /// These three combine the bits above: INPROC is 0x1|0x2, SERVER is 0x1|0x4|0x10 = 0x15,
        /// and ALL is SERVER plus 0x2 = 0x17.
        /// </summary>
        CLSCTX_INPROC = 0x3,
        CLSCTX_SERVER = 0x15,
        CLSCTX_ALL = 0x17
    }

    #endregion
}
