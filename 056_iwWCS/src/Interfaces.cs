using System;
using System.Collections.Generic;
using dalveMex;
using Interop.MIVONOR;

namespace iwWCS
{
    /// <summary>A filer job FilerMonitor runs when the scheduler hands it out.</summary>
    public interface IServiceBroker
    {
        bool DoWork();
    }

    /// <summary>A timer that queues its filer job.</summary>
    public interface IWorkTimer
    {
        void Start();
        void Stop();
    }

    public interface IWThreadWrapper
    {
        void Start();
    }

    /// <summary>The recipients of a message the inbox filer reads folder addresses from.</summary>
    public interface IRecipients
    {
        HashSet<string> FindFolderAddresses(List<string> listSubDomains);
        bool IsEmpty();
        int Count { get; }
    }

    /// <summary>One message of the inbox filer's search folder, with the marks the filer sets on it.</summary>
    public interface IMapiMessageWrapper : IDisposable
    {
        MAPIExMessage MXMessage { get; set; }
        string Subject { get; }
        string StoreId { get; }
        IRecipients Recipients { get; }
        bool FileAsPrivate { get; }
        bool ShouldProcessBasedOnSentTime();
        ItemFilingInfo GetItemFilingInfo();
        void MarkAsError(string sError);
        void MarkAsErrorInsufficientPrivilege();
        void MarkAsLocationNotFound();
        void MarkAsDoNotProcess();
        void Upload(List<string> listSubdomains, out bool bNetWorkError);
        MAPIExMessage OpenMessageUsingOnline();
    }
}
