/*
 * A plain data holder for an email filing's settings and status, with no behaviour beyond its
 * defaults. Locale starts as "en" and the constructor sets ClientType to Outlook. Every other
 * property keeps its type's default (null strings, zero numbers, default SubmitDate) until
 * assigned.
 */
using System;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
  public class WEmailFilingProfile : IWEmailFilingProfile
    {
        public WEMClientType ClientType { get; set; }
        public long DocumentNumber { get; set; }
        public string EmailGuid { get; set; }
        public string FolderID { get; set; }
        public string FolderPath { get; set; }
        public string MailboxID { get; set; }
        public string MessageID { get; set; }
        public string Operator { get; set; }
        public int Options { get; set; }
        public string ProjectID { get; set; }
        public int RetryCount { get; set; }
        public int SharedAccess { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }
        public DateTime SubmitDate { get; set; }
        public int Type { get; set; }
        public string User { get; set; }
        public long version { get; set; }
        public string Locale { get; set; } = "en";

        public WEmailFilingProfile(): base()
        {
            ClientType = WEMClientType.Outlook;
        }
    }
}
