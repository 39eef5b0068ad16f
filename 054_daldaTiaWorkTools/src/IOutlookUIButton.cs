/*
 * Describes an Outlook UI button: display data, placement context and type, an enabled check, and
 * Execute, which takes the UI context and returns an action response.
 */
using System.Collections.Generic;
using System.Drawing;


namespace daldaTia.Work.Tools
{
    public interface IOutlookUIButton
    {
        string Name { get; }
        Icon Icon { get; }
        IOutlookActionResponse Execute(IOutlookUIContext context);
        OutlookUIButtonContext ButtonContext { get; }
        OutlookUIButtonType ButtonType { get; }
        /// <summary>
        /// Child buttons, so one button can hold a nested list of the same interface.
        /// </summary>
        List<IOutlookUIButton> Buttons { get; }
        string Tooltip { get; }
        string InsertBeforeOnMessageContextMenu { get; }
        bool GetEnabled(IOutlookUIContext context);
    }

    public interface IOutlookUIButton2 : IOutlookUIButton
    {
        string TopMenuName { get; }
    }
}
