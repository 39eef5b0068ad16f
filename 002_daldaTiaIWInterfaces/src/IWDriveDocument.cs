/*
 * Dual COM interface giving a read-only view of a drive file alongside its document profile:
 * paths, server URL, name, size, hash, dates and status flags, plus three bool-returning actions.
 * Being dual, it can be called both through IDispatch and through the vtable.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
	[ComVisible(true)]
	[Guid("99105684-CB5D-451A-86C6-E4CB4413E289")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWDriveDocument
    {
        IWDocument DocumentProfile { get; }

		string[] Paths { get; }
		string ServerUrl { get;}
		string Name { get; }
		long Size { get; }
		string Hash { get;}

		DateTime CreatedDate { get; }
		DateTime ModifiedDate { get; }
		bool Updated { get; }
		bool ServerUpdated { get; }

		bool InUse { get; }
		bool CheckedOutLocally { get; }
		bool Downloaded { get; }
		
		bool TakeOffline();

		bool SetAsWorkOleLinkDocument();

		bool SetAsNormalDocument();
    }
}
