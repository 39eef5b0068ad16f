using System;

namespace daldaTia.Work.Tools
{
	/// <summary>
    /// Method that handles the Excel Workbook After Save event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="WWorkbookAfterSaveEventArgs">WWorkbookAfterSaveEventArgs</see> object containing the event data.</param>
    public delegate void WWorkbookAfterSaveEventHandler(Object sender, WWorkbookAfterSaveEventArgs e);
}
