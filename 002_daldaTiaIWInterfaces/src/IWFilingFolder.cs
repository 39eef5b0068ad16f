/*
 * Declares a COM-visible filing folder record built on IWObject. It holds an enabled flag, int
 * codes for request type, client type and filing option, a long sid, folder and store entry IDs,
 * the mailbox owner and a read-only IWStrings of further properties.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("D447FE6B-F45C-42C0-AAFB-3D1BB06FCBB8")]
    public interface IWFilingFolder : IWObject
    {
        bool enabled { get; set; }

        int request_type { get; set; }

        int client_type { get; set; }

        int filing_option { get; set; }

        string folder_id { get; set; }

        long sid { get; set; }

        string folder_name { get; set; }

        string folder_entryid { get; set; }

        string store_entryid { get; set; }

        string mailbox_owner { get; set; }

        IWStrings other_properties { get; }
    }
}
