/*
 * Extends IWAddinFileHandler with a write-only ZeroByteCondition flag that callers cannot read
 * back.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("20B5BF9F-2B29-4005-9A24-FEB4ACD8B895")]
	public interface IWAddinDeleteDocHandler : IWAddinFileHandler
	{
		bool ZeroByteCondition
		{
			set;
		}
	}
}
