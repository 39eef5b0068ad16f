using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
    /// Method that handles the Office BeforeSave event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="WOfficeBeforeSaveEventArgs">WOfficeBeforeSaveEventArgs</see> object containing the event data.</param>
    public delegate void WOfficeBeforeSaveEventHandler(Object sender, WOfficeBeforeSaveEventArgs e);
}
