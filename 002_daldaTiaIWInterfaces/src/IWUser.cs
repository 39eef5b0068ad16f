/*
 * COM-visible user record with settable identity, contact and domain fields. All of them are
 * strings except is_external, which is a bool, and user_nos, which is an int.
 */
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("A3B437D9-1C12-4C4F-9175-39D92F971057")]
    public interface IWUser
    {
        string distinguished_name { get; set; }
        string email { get; set; }
        string full_name { get; set; }
        /// <summary>
        /// This is separate from user_id; the comment on IWRestUserAgent.GetUser says it matches on
        /// user_id.
        /// </summary>
        string id { get; set; }
        bool is_external { get; set; }
        string location { get; set; }
        string phone { get; set; }
        string preferred_database { get; set; }
        string sync_id { get; set; }
        string user_domain { get; set; }
        string user_id { get; set; }
        int user_nos { get; set; }
        string share_jwt { get; set; }
        string ssid { get; set; }
    }
}
