/*
 * COM-visible pane numbers with Unknown as 0; each pane also has a k-prefixed alias of equal
 * value, so ToString on such a value may return either name.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true)]
	public enum EOfficeTaskPane
	{
		Unknown = 0,
		Offline = 1,
		Timeline = 2,
		Properties = 3,
		Versions = 4,
		LinksToFiles = 5,
		LinksToFilesBanner = 6,
		// Names other parts use for the panes above.
		ksyncOfflinePane = Offline, ktimelinePane = Timeline, kpropertiesPane = Properties, kversionsPane = Versions,
		klinksToFilesPane = LinksToFiles, klinksBannerPane = LinksToFilesBanner,
	};
}
