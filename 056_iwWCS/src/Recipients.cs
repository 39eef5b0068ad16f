/*
 * Wraps a list of MAPI recipients and picks out the SMTP addresses that match any of a set of
 * subdomain strings. IsEmpty reports only a null list, so for an empty list it returns false while
 * Count is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interop.MIVONOR;

namespace iwWCS
{
    public class Recipients : IRecipients
    {
        private readonly List<MAPIExRecipient> m_oRecipients;

        public Recipients(List<MAPIExRecipient> listRecipients)
        {
            m_oRecipients = listRecipients;
        }

        /// <summary>
        /// Matching is a case-insensitive substring test: a subdomain "abc" matches any address
        /// that contains "ABC". Addresses keep their original casing, and the HashSet collapses
        /// duplicates. A null list of subdomains, or of recipients, gives an empty set.
        /// </summary>
        public HashSet<string> FindFolderAddresses(List<string> listSubDomains)
        {
            HashSet<string> taregtAddressList = new HashSet<string>();

            if ((null != listSubDomains) && (null != m_oRecipients))
            {
                foreach (MAPIExRecipient currentRecipient in m_oRecipients)
                {
                    if ((null != currentRecipient.SmtpAddress) && (currentRecipient.SmtpAddress.Length > 0))
                    {
                        foreach (String subDomain in listSubDomains)
                        {
                            // Convert both strings to all lower case for comparison
                            if (currentRecipient.SmtpAddress.ToLowerInvariant().Contains(subDomain.ToLowerInvariant()))
                            {
                                taregtAddressList.Add(currentRecipient.SmtpAddress);

                                // One match is enough to add the address, so the remaining
                                // subdomains are skipped for this recipient.
                                break;
                            }
                        }
                    }
                }
            }
            
            return taregtAddressList;
        }

        public bool IsEmpty()
        {
            return (null == m_oRecipients);
        }

        public int Count
        {
            get
            {
                return (null == m_oRecipients) ? 0 : m_oRecipients.Count;
            }
        }

    }  // Recipients
}
