// The co-authoring toggle command as its host sees it: the host hands in how to open the document
// again and the UI thread's context to do it on.
using System;
using System.Threading;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    public interface IWAddinNgcToggle
    {
        Func<IWDocument, bool> Open { get; set; }

        SynchronizationContext SyncContext { get; set; }
    }
}
