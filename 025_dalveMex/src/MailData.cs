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
	/// Wraps either an Outlook object-model mail item or an Extended MAPI message; whichever
	/// constructor ran decides which path every member takes.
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
				if (this.mailItem != null)
					return this.mailItem.ConversationIndex;
				// Only the MAPI message is set here, or neither; an empty string stands in when
				// both are null.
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
		/// Returns a semicolon-separated list of recipient addresses, or an empty string when
		/// neither message is set.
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
		/// Collects external addresses first, then resolves internal To and Cc entries, capping the
		/// result at MaxRecipientsForSuggestion. Any failure is logged and whatever was built so
		/// far is returned.
		/// </summary>
		public static string GetRecipientsList(MailItem oMailItem, Interop.MIVONOR.IMAPIExSession oMXSession, string DefaultStoreOwnerSmtpAddress, string ignoreEmailAddress)
		{
			string str1 = string.Empty;
			bool flag = false;
			try
			{
				Log.Info("GetRecipientsLists - OOM begin");
				if (oMailItem == null)
				{
					Log.Info("GetRecipientsLists - MailItem is null");
				}
				else
				{
					int num1 = ConfigFileReader.MaxRecipientsForSuggestion;
					List<string> stringList = new List<string>();
					Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
					Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
					if (string.IsNullOrEmpty(DefaultStoreOwnerSmtpAddress))
					{
						Log.Info("GetRecipientsLists - DefaultStoreOwnerSmtpAddress is empty");
					}
					else
					{
						string lowerInvariant = DefaultStoreOwnerSmtpAddress.ToLowerInvariant();
						string str2 = string.Empty;
						int num2 = lowerInvariant.IndexOf('@');
						if (num2 > 0)
							str2 = lowerInvariant.Substring(num2 + 1);
						if (string.IsNullOrEmpty(str2))
						{
							Log.Info("GetRecipientsLists - CurrentUserDomain is Empty");
						}
						else
						{
							string str3 = MailData.GetSenderSmtpAddres(oMailItem);
							if (!string.IsNullOrEmpty(str3))
							{
								str3 = str3.ToLowerInvariant();
								// A sender outside the user's domain counts as external; an
								// internal sender other than the user is queued with its SMTP
								// address as value so it skips name resolution later.
								if (!str3.EndsWith(str2))
									stringList.Add(str3);
								else if (string.Compare(str3, lowerInvariant, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
									dictionary1.Add(str3, str3);
							}
							else
								Log.Info("GetRecipientsLists - SenderSMTPAddress got it");
							// If the cap is one and the sender already filled it, recipients are
							// not read at all.
							if (stringList.Count == num1)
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
									// Outlook collections are 1-based, so the loop runs from 1 to
									// Count inclusive.
									for (int index = 1; index <= recipients.Count; ++index)
									{
										Recipient recipient = recipients[index];
										if (recipient != null)
										{
											try
											{
												// Stops once either the external list or the
												// combined internal maps reach the cap.
												if (stringList.Count >= num1 || dictionary1.Count + dictionary2.Count >= num1)
													break;
												// Type 3 is skipped; only types 1 and 2 are stored,
												// into the To and Cc maps respectively.
												if (recipient.Resolved && recipient.Type != 3)
												{
													string address;
													// Exchange entries are stored with an empty value,
													// which later marks them as needing address-book
													// resolution to an SMTP address.
													if (string.Compare(recipient.AddressEntry.Type, "ex", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
													{
														if (!string.IsNullOrEmpty(recipient.Address))
														{
															string lowerInvariant2 = recipient.Address.ToLowerInvariant();
															if (1 == recipient.Type && !Enumerable.Contains<string>(dictionary1.Keys, lowerInvariant2))
																dictionary1.Add(lowerInvariant2, string.Empty);
															else if (2 == recipient.Type && !Enumerable.Contains<string>(dictionary2.Keys, lowerInvariant2))
																dictionary2.Add(lowerInvariant2, string.Empty);
														}
													}
													else
													{
														address = recipient.Address;
														if (!string.IsNullOrEmpty(address) && string.Compare(address, DefaultStoreOwnerSmtpAddress, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && (!MailData.IsSubDomainEmailAddress(address) && string.Compare(address, str3, true, System.Globalization.CultureInfo.InvariantCulture) != 0))
														{
															// Addresses in the user's domain, or without '@',
															// are treated as internal; anything else is
															// external.
															if (address.EndsWith(str2) || !address.Contains("@"))
															{
																if (dictionary1.Count + dictionary2.Count < num1)
																{
																	if (1 == recipient.Type && !Enumerable.Contains<string>(dictionary1.Keys, address))
																		dictionary1.Add(address, address);
																	else if (2 == recipient.Type && !Enumerable.Contains<string>(dictionary2.Keys, address))
																		dictionary2.Add(address, address);
																}
															}
															else if (!stringList.Contains(address))
																stringList.Add(address);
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
									foreach (KeyValuePair<string, string> keyValuePair in dictionary1)
									{
										if (stringList.Count >= num1)
										{
											break;
										}
										// Entries whose value already holds an SMTP address are
										// taken as is; only empty-valued entries go through MAPI
										// resolution.
										if (!string.IsNullOrEmpty(keyValuePair.Value) && keyValuePair.Value.Contains("@"))
											stringList.Add(keyValuePair.Key);
										else
										{
											// A MAPI session is opened only when one is needed and
											// none was passed in; the flag makes sure only a
											// session opened here is logged off.
											if (oMXSession == null)
											{
												oMXSession = ObjectsCreator2.CreateMAPISession();
												oMXSession?.Logon(null, null, true);
												flag = true;
											}
											Interop.MIVONOR.IMAPIExAddressEntry imapiExAddressEntry = oMXSession.SafeAddressBookResolveName(keyValuePair.Key);
											Log.Debug("GetRecipientsLists - To ResolveName done");
											string str4 = string.Empty;
											if (imapiExAddressEntry != null && !string.IsNullOrEmpty(imapiExAddressEntry.SmtpAddress))
												str4 = imapiExAddressEntry.SmtpAddress;
											// The resolved address is dropped when it is the
											// user's own address or already listed.
											if (!string.IsNullOrEmpty(str4) && string.Compare(str4, lowerInvariant, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && !stringList.Contains(imapiExAddressEntry.SmtpAddress))
												stringList.Add(imapiExAddressEntry.SmtpAddress);
										}
									}
									foreach (KeyValuePair<string, string> keyValuePair in dictionary2)
									{
										if (stringList.Count >= num1)
											break;
										if (!string.IsNullOrEmpty(keyValuePair.Value) && keyValuePair.Value.Contains("@"))
											stringList.Add(keyValuePair.Key);
										else
										{
											if (oMXSession == null)
											{
												oMXSession = ObjectsCreator2.CreateMAPISession();
												oMXSession?.Logon(null, null, true);
												flag = true;
											}
											Interop.MIVONOR.IMAPIExAddressEntry imapiExAddressEntry = oMXSession.SafeAddressBookResolveName(keyValuePair.Key);
											Log.Debug("GetRecipientsLists - CC ResolveName done");
											string str4 = string.Empty;
											if (imapiExAddressEntry != null && !string.IsNullOrEmpty(imapiExAddressEntry.SmtpAddress))
												str4 = imapiExAddressEntry.SmtpAddress;
											if (!string.IsNullOrEmpty(str4) && string.Compare(str4, lowerInvariant, true, System.Globalization.CultureInfo.InvariantCulture) != 0 && !stringList.Contains(imapiExAddressEntry.SmtpAddress))
												stringList.Add(imapiExAddressEntry.SmtpAddress);
										}
									}
									StringBuilder stringBuilder = new StringBuilder();
									foreach (string str5 in stringList)
									{
										if (stringBuilder.Length > 0)
											stringBuilder.Append(";");
										stringBuilder.Append(str5);
									}
									str1 = stringBuilder.ToString();
									// Logoff runs only on the success path; an exception before
									// this point leaves a session opened here logged on.
									if (flag)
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
			// Removes every occurrence of the ignored address from the joined text but leaves its
			// separators behind.
			if (!string.IsNullOrEmpty(ignoreEmailAddress) && ignoreEmailAddress.Length > 0)
				str1 = str1.Replace(ignoreEmailAddress, "");
			Log.Debug("GetRecipientsLists Actors - " + str1);
			return str1;
		}

		/// <summary>
		/// Delegates to the MAPI message's GetActors with the cap, the current user and the
		/// registered domains joined by ";"; returns empty when domains or message are null, or
		/// when the call throws.
		/// </summary>
		public static string GetRecipientsList(Interop.MIVONOR.MAPIExMessage oMapiExMsg, List<string> RegisteredDomains, string m_sCurrentUser)
		{
			string str1 = "";
			string str2 = "";
			StringBuilder stringBuilder = new StringBuilder();
			int num = ConfigFileReader.MaxRecipientsForSuggestion;
			Log.Info("GetRecipientsLists begin");
			if (RegisteredDomains == null || oMapiExMsg == null)
				return str1;
			str2 = m_sCurrentUser;
			int index = 0;
			foreach (string str3 in RegisteredDomains)
			{
				if (index++ > 0)
					stringBuilder.Append(";");
				stringBuilder.Append(str3);
			}
			try
			{
				str1 = oMapiExMsg.GetActors(num, str2, stringBuilder.ToString());
			}
			catch (System.Exception ex)
			{
				Log.Warn(string.Format("Error encountered in MAPIExMessage.GetActors({0}, {1}, {2}), reason: {3}", num, str2, stringBuilder.ToString(), ex.Message));
			}
			return str1;
		}

		/// <summary>
		/// Finds the sender's SMTP address: the sending account for unsent mail, otherwise the
		/// sender entry, Exchange users through their primary SMTP address and others through a
		/// MAPI property read.
		/// </summary>
		private static string GetSenderSmtpAddres(MailItem oMailItem)
		{
			string str1 = string.Empty;
			string str2 = "http://schemas.microsoft.com/mapi/proptag/0x39FE001F";
			try
			{
				if (!oMailItem.Sent)
				{
					Account sendUsingAccount = oMailItem.SendUsingAccount;
					if (sendUsingAccount != null)
						str1 = sendUsingAccount.SmtpAddress;
				}
				if (string.IsNullOrEmpty(str1))
				{
					if (oMailItem.SenderEmailType != null)
					{
						if (oMailItem.SenderEmailType.ToLowerInvariant() != "ex")
							str1 = oMailItem.SenderEmailAddress;
					}
					AddressEntry sender = oMailItem.Sender;
					if (sender == null)
					{
						// The Sender entry can be null until the item is saved, so the item is
						// saved once and read again.
						oMailItem.Save();
						sender = oMailItem.Sender;
					}
					if (sender != null)
					{
						if (sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry || sender.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
						{
							ExchangeUser exchangeUser = sender.GetExchangeUser();
							if (exchangeUser != null)
								str1 = exchangeUser.PrimarySmtpAddress;
						}
						else
						{
							PropertyAccessor propertyAccessor = sender.PropertyAccessor;
							str1 = (propertyAccessor != null ? propertyAccessor.GetProperty(str2) : null) as string;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.FATAL, ex, ex?.ToString());
			}
			return str1;
		}

		/// <summary>
		/// True when the trimmed address ends with any configured email domain; the comparison is
		/// case-sensitive.
		/// </summary>
		public static bool IsSubDomainEmailAddress(string sEmailAddress)
		{
			bool flag = false;
			sEmailAddress = sEmailAddress.Trim();
			foreach (string allEmailDomain in ServerSettings.AllEmailDomains)
			{
				if (sEmailAddress.EndsWith(allEmailDomain))
				{
					flag = true;
					break;
				}
			}
			return flag;
		}
	}
}
