/*
 * Supplies the list of Outlook UI buttons a provider contributes.
 */
using System.Collections.Generic;

namespace daldaTia.Work.Tools
{
    public interface IOutlookUIProvider
    {
        List<IOutlookUIButton> Buttons { get; }
    }
}
