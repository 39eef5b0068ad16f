/*
 * Builds a semicolon-separated list of the people involved in a mail message, from either an
 * Outlook object-model MailItem or a MAPIExMessage wrapper, whichever one the instance was built
 * with. GetActors picks the path. The MailItem path collects the sender and the resolved To/CC
 * recipients itself and sorts them by the store owner's domain. The MAPIExMessage path hands the
 * limit, current user and registered domains to the message's own GetActors. In the MailItem path,
 * external SMTP addresses are kept directly, internal ones are queued per To/CC, and Exchange
 * entries are turned into SMTP addresses through a MAPI session opened only when needed.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace dalveMex
{
	/// <summary>
	/// Exactly one of the two fields is set, by whichever constructor ran; every member checks
	/// mailItem first and falls back to mxMessage.
	/// </summary>
	public class MailData
	{
		private readonly Microsoft.Office.Interop.Outlook.MailItem mailItem;
		private readonly Interop.MIVONOR.MAPIExMessage mxMessage;

		public MailData(Microsoft.Office.Interop.Outlook.MailItem item)
		{
			this.mailItem = item;
		}

		public MailData(Interop.MIVONOR.MAPIExMessage message)
		{
			this.mxMessage = message;
		}

		public string ConversationIndex
		{
			get
			{
				// With a MailItem the Outlook value is returned as is and may be null; null
				// becomes an empty string only on the MAPIExMessage path or when neither object is
				// set.
				if (this.mailItem != null)
					return this.mailItem.ConversationIndex;
				return this.mxMessage?.ConversationIndex ?? "";
			}
		}

		public string Subject
		{
			get
			{
				if (this.mailItem != null)
					return this.mailItem.Subject;
				return this.mxMessage?.Subject ?? "";
			}
		}

		/// <summary>
		/// Returns the wrapped object for callers that need its concrete type; it is null when the
		/// instance was built with a null argument.
		/// </summary>
		public object MessageObject
		{
			get
			{
				if (this.mailItem != null)
					return mailItem;
				return mxMessage;
			}
		}

		/// <summary>
		/// The parameters are split by path: the session, store owner and ignore address feed the
		/// MailItem overload, while RegisteredDomains and m_sCurrentUser feed the MAPIExMessage
		/// one. An instance holding neither object yields an empty string.
		/// </summary>
		public string GetActors(Interop.MIVONOR.IMAPIExSession m_MXSession, string DefaultStoreOwnerSmtpAddress, string ignoreEmailAddress, List<string> RegisteredDomains, string m_sCurrentUser)
		{
			if (this.mailItem != null)
				return MailData.GetRecipientsList(this.mailItem, m_MXSession, DefaultStoreOwnerSmtpAddress, ignoreEmailAddress);
			if (this.mxMessage != null)
				return MailData.GetRecipientsList(this.mxMessage, RegisteredDomains, m_sCurrentUser);
			return string.Empty;
		}

		/// <summary>
		/// Orders the result as external addresses first (the sender, then external recipients in
		/// collection order), then internal To recipients, then internal CC recipients, and stops
		/// once the list reaches maxRecipients. The result is only assigned after the join, so an
		/// exception outside the per-recipient handler leaves it empty.
		/// </summary>
		public static string GetRecipientsList(MailItem oMailItem, Interop.MIVONOR.IMAPIExSession oMXSession, string DefaultStoreOwnerSmtpAddress, string ignoreEmailAddress)
		{
			string recipientsList = string.Empty;
			bool loggedOnHere = false;
			try
			{
				Log.Info("GetRecipientsLists - OOM begin");
				if (oMailItem == null)
				{
					Log.Info("GetRecipientsLists - MailItem is null");
				}
				else
				{
					int maxRecipients = ConfigFileReader.MaxRecipientsForSuggestion;
					List<string> addresses = new List<string>();
					Dictionary<string, string> toAddresses = new Dictionary<string, string>();
					Dictionary<string, string> ccAddresses = new Dictionary<string, string>();
					if (string.IsNullOrEmpty(DefaultStoreOwnerSmtpAddress))
					{
						Log.Info("GetRecipientsLists - DefaultStoreOwnerSmtpAddress is empty");
					}
					else
					{
						string ownerAddress = DefaultStoreOwnerSmtpAddress.ToLowerInvariant();
						string currentUserDomain = string.Empty;
						int atIndex = ownerAddress.IndexOf('@');
						if (atIndex > 0)
							currentUserDomain = ownerAddress.Substring(atIndex + 1);
						if (string.IsNullOrEmpty(currentUserDomain))
						{
							Log.Info("GetRecipientsLists - CurrentUserDomain is Empty");
						}
						else
						{
							string senderAddress = MailData.GetSenderSmtpAddres(oMailItem);
							if (!string.IsNullOrEmpty(senderAddress))
							{
								senderAddress = senderAddress.ToLowerInvariant();
								// A sender outside the owner's domain goes straight into the
								// result. An internal sender other than the owner is queued as a
								// To entry whose value holds the address, so it is later added
								// without an address-book lookup.
								if (!senderAddress.EndsWith(currentUserDomain))
									addresses.Add(senderAddress);
								else if (string.Compare(senderAddress, ownerAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
									toAddresses.Add(senderAddress, senderAddress);
							}
							else
								Log.Info("GetRecipientsLists - SenderSMTPAddress got it");
							if (addresses.Count == maxRecipients)
							{
								Log.Info("GetRecipientsLists - 2");
							}
							else
							{
								Recipients recipients = oMailItem.Recipients;
								if (recipients == null || recipients.Count == 0)
								{
									Log.Info("GetRecipientsLists - Recipients is null or count is 0");
								}
								else
								{
									// Outlook collections are 1-based. Each recipient is handled
									// in its own try, so a failing entry is published and skipped
									// while the rest are still read.
									for (int index = 1; index <= recipients.Count; ++index)
									{
										Recipient recipient = recipients[index];
										if (recipient != null)
										{
											try
											{
												// The loop stops when either the external list or
												// the combined internal To/CC queues reach the
												// limit.
												if (addresses.Count >= maxRecipients || toAddresses.Count + ccAddresses.Count >= maxRecipients)
													break;
												// Only resolved recipients are used, and type 3, the
												// Outlook BCC type, is skipped; 1 and 2 below are
												// the To and CC types.
												if (recipient.Resolved && recipient.Type != 3)
												{
													string address;
													// Exchange entries carry an Exchange address rather
													// than SMTP, so they are queued with an empty value,
													// which marks them for address-book resolution
													// later; for them the owner check happens only after
													// resolution.
													if (string.Compare(recipient.AddressEntry.Type, "ex", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
													{
														if (!string.IsNullOrEmpty(recipient.Address))
														{
															string exchangeAddress = recipient.Address.ToLowerInvariant();
															if (1 == recipient.Type && !Enumerable.Contains<string>(toAddresses.Keys, exchangeAddress))
																toAddresses.Add(exchangeAddress, string.Empty);
															else if (2 == recipient.Type && !Enumerable.Contains<string>(ccAddresses.Keys, exchangeAddress))
																ccAddresses.Add(exchangeAddress, string.Empty);
														}
													}
													else
													{
														address = recipient.Address;
														// SMTP entries are skipped when they match the store
														// owner or the sender (ignoring case) or end with
														// one of the server's email domains.
														if (!string.IsNullOrEmpty(address) && string.Compare(address, DefaultStoreOwnerSmtpAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && (!MailData.IsSubDomainEmailAddress(address) && string.Compare(address, senderAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0))
														{
															// Addresses in the owner's domain, or with no '@',
															// are internal and are queued with the address as
															// their value; all others are external and go
															// straight into the result. An entry with no '@' has
															// a value with no '@', so it is later resolved like
															// an Exchange entry.
															if (address.EndsWith(currentUserDomain) || !address.Contains("@"))
															{
																if (toAddresses.Count + ccAddresses.Count < maxRecipients)
																{
																	if (1 == recipient.Type && !Enumerable.Contains<string>(toAddresses.Keys, address))
																		toAddresses.Add(address, address);
																	else if (2 == recipient.Type && !Enumerable.Contains<string>(ccAddresses.Keys, address))
																		ccAddresses.Add(address, address);
																}
															}
															else if (!addresses.Contains(address))
																addresses.Add(address);
														}
													}
												}
											}
											catch (System.Exception ex)
											{
												WProdCloudLog.PublishException(ExceptionType.FATAL, ex, "GetRecipientsLists2");
											}
										}
									}
									Log.Debug("GetRecipientsLists - Read Internal recipients");
									// To entries are drained before CC entries, so under the limit
									// To recipients take priority. An entry whose value contains
									// '@' is already SMTP and is added by its key; any other key
									// is resolved through the address book.
									foreach (KeyValuePair<string, string> keyValuePair in toAddresses)
									{
										if (addresses.Count >= maxRecipients)
										{
											break;
										}
										if (!string.IsNullOrEmpty(keyValuePair.Value) && keyValuePair.Value.Contains("@"))
											addresses.Add(keyValuePair.Key);
										else
										{
											// A MAPI session is opened only when one is needed and
											// none was passed in; loggedOnHere makes sure only a
											// session opened here is logged off.
											if (oMXSession == null)
											{
												oMXSession = ObjectsCreator2.CreateMAPISession();
												oMXSession?.Logon(null, null, true);
												loggedOnHere = true;
											}
											Interop.MIVONOR.IMAPIExAddressEntry addressEntry = oMXSession.SafeAddressBookResolveName(keyValuePair.Key);
											Log.Debug("GetRecipientsLists - To ResolveName done");
											string resolvedAddress = string.Empty;
											if (addressEntry != null && !string.IsNullOrEmpty(addressEntry.SmtpAddress))
												resolvedAddress = addressEntry.SmtpAddress;
											// A resolved address equal to the owner (ignoring
											// case), or one already in the list, is dropped.
											if (!string.IsNullOrEmpty(resolvedAddress) && string.Compare(resolvedAddress, ownerAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && !addresses.Contains(addressEntry.SmtpAddress))
												addresses.Add(addressEntry.SmtpAddress);
										}
									}
									// Same handling as the To loop, reusing the session if that
									// loop opened one.
									foreach (KeyValuePair<string, string> keyValuePair in ccAddresses)
									{
										if (addresses.Count >= maxRecipients)
											break;
										if (!string.IsNullOrEmpty(keyValuePair.Value) && keyValuePair.Value.Contains("@"))
											addresses.Add(keyValuePair.Key);
										else
										{
											if (oMXSession == null)
											{
												oMXSession = ObjectsCreator2.CreateMAPISession();
												oMXSession?.Logon(null, null, true);
												loggedOnHere = true;
											}
											Interop.MIVONOR.IMAPIExAddressEntry addressEntry = oMXSession.SafeAddressBookResolveName(keyValuePair.Key);
											Log.Debug("GetRecipientsLists - CC ResolveName done");
											string resolvedAddress = string.Empty;
											if (addressEntry != null && !string.IsNullOrEmpty(addressEntry.SmtpAddress))
												resolvedAddress = addressEntry.SmtpAddress;
											if (!string.IsNullOrEmpty(resolvedAddress) && string.Compare(resolvedAddress, ownerAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && !addresses.Contains(addressEntry.SmtpAddress))
												addresses.Add(addressEntry.SmtpAddress);
										}
									}
									StringBuilder stringBuilder = new StringBuilder();
									foreach (string actor in addresses)
									{
										if (stringBuilder.Length > 0)
											stringBuilder.Append(";");
										stringBuilder.Append(actor);
									}
									recipientsList = stringBuilder.ToString();
									if (loggedOnHere)
										oMXSession?.Logoff();
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.FATAL, ex, "GetRecipientsLists");
			}
			// Removal is a plain substring replace on the joined string and also runs after a
			// failure; any separators next to the removed address stay in place.
			if (!string.IsNullOrEmpty(ignoreEmailAddress) && ignoreEmailAddress.Length > 0)
				recipientsList = recipientsList.Replace(ignoreEmailAddress, "");
			Log.Debug("GetRecipientsLists Actors - " + recipientsList);
			return recipientsList;
		}

		/// <summary>
		/// Joins RegisteredDomains with ';' (e.g. "a.com;b.com") and lets the message compute the
		/// actors. A null message or domain list returns an empty string without calling it, and a
		/// failing call is logged as a warning and also returns an empty string.
		/// </summary>
		public static string GetRecipientsList(Interop.MIVONOR.MAPIExMessage oMapiExMsg, List<string> RegisteredDomains, string m_sCurrentUser)
		{
			string actors = "";
			StringBuilder domains = new StringBuilder();
			int maxRecipients = ConfigFileReader.MaxRecipientsForSuggestion;
			Log.Info("GetRecipientsLists begin");
			if (RegisteredDomains == null || oMapiExMsg == null)
				return actors;
			int index = 0;
			foreach (string domain in RegisteredDomains)
			{
				if (index++ > 0)
					domains.Append(";");
				domains.Append(domain);
			}
			try
			{
				actors = oMapiExMsg.GetActors(maxRecipients, m_sCurrentUser, domains.ToString());
			}
			catch (System.Exception ex)
			{
				Log.Warn(string.Format("Error encountered in MAPIExMessage.GetActors({0}, {1}, {2}), reason: {3}", maxRecipients, m_sCurrentUser, domains.ToString(), ex.Message));
			}
			return actors;
		}

		/// <summary>
		/// Tries the sources in order: the sending account for an unsent item, then
		/// SenderEmailAddress when the sender type is not Exchange, then the Sender entry, whose
		/// result replaces the earlier one when present. Exceptions are published and the address
		/// found so far is returned, or empty if none was found.
		/// </summary>
		private static string GetSenderSmtpAddres(MailItem oMailItem)
		{
			string senderAddress = string.Empty;
			string smtpAddressProperty = "http://schemas.microsoft.com/mapi/proptag/0x39FE001F";
			try
			{
				if (!oMailItem.Sent)
				{
					Account sendUsingAccount = oMailItem.SendUsingAccount;
					if (sendUsingAccount != null)
						senderAddress = sendUsingAccount.SmtpAddress;
				}
				if (string.IsNullOrEmpty(senderAddress))
				{
					if (oMailItem.SenderEmailType != null)
					{
						if (oMailItem.SenderEmailType.ToLowerInvariant() != "ex")
							senderAddress = oMailItem.SenderEmailAddress;
					}
					AddressEntry sender = oMailItem.Sender;
					if (sender == null)
					{
						// When Sender is not yet available, the item is saved and Sender is read
						// again; this writes the item to its store as a side effect.
						oMailItem.Save();
						sender = oMailItem.Sender;
					}
					if (sender != null)
					{
						// Exchange users give their primary SMTP address. Other entry types are
						// read through a MAPI property on the entry, and a non-string result
						// becomes null.
						if (sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry || sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
						{
							ExchangeUser exchangeUser = sender.GetExchangeUser();
							if (exchangeUser != null)
								senderAddress = exchangeUser.PrimarySmtpAddress;
						}
						else
						{
							PropertyAccessor propertyAccessor = sender.PropertyAccessor;
							senderAddress = (propertyAccessor != null ? propertyAccessor.GetProperty(smtpAddressProperty) : null) as string;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.FATAL, ex, ex?.ToString());
			}
			return senderAddress;
		}

		/// <summary>
		/// Runs a case-sensitive suffix test, after trimming, against each domain in
		/// ServerSettings.AllEmailDomains. Trim needs a non-null string, and the caller here passes
		/// only non-empty addresses.
		/// </summary>
		public static bool IsSubDomainEmailAddress(string sEmailAddress)
		{
			bool isSubDomain = false;
			sEmailAddress = sEmailAddress.Trim();
			foreach (string emailDomain in ServerSettings.AllEmailDomains)
			{
				if (sEmailAddress.EndsWith(emailDomain))
				{
					isSubDomain = true;
					break;
				}
			}
			return isSubDomain;
		}
	}
}
