/*
 * Defines Outlook UI item kinds and, as combinable flags, where an item appears; for example,
 * InspectorToolbarItem | ExplorerToolbarItem is 3.
 */
using System;
using System.Windows.Forms;

namespace daldaTia.Work.Tools
{
	public enum OutlookUIButtonType
	{
		Menu,
		Button
	}

	[Flags]
	public enum OutlookUIButtonContext
	{
		InspectorToolbarItem = 0x1,
		ExplorerToolbarItem = 0x2,
		MessageContextMenuItem = 0x4,
		MessageContextMenuMultiselectItem = 0x8
	}
}
