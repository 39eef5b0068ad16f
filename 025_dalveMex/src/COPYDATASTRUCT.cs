/*
 * The managed layout of the Win32 COPYDATASTRUCT; sequential layout keeps the native field order.
 */
using System;
using System.Runtime.InteropServices;

namespace dalveMex
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct COPYDATASTRUCT
	{
		public IntPtr dwData;
		public int cbData;
		public IntPtr lpData;
	}
}
