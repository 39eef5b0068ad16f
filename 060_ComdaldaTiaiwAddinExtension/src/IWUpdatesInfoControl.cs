/*
 * Describes an updates notice that exposes itself as a UserControl and raises an event when its
 * link is clicked.
 */
using System;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
	public interface IWUpdatesInfoControl
	{
		event EventHandler HyperLinkClick;
		UserControl AsControl();
	}
}
