/*
 * Declares the event handler type used by IWPicker.PickerAuthRequired.
 */
using System;

namespace daldaTia.Work.Tools
{
	public delegate void WAuthRequiredEventHandler(Object sender, WAuthRequiredEventArgs e);
}
