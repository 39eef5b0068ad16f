/*
 * Replaces placeholders in email templates. Transform splits the text on three placeholder forms
 * (plain double braces, URL-encoded braces, and braces around a single span element) and passes
 * each name to the virtual TransformVariable, keeping the original text when that returns false.
 * The base TransformVariable always returns false, so subclasses supply the names they handle.
 * Subclasses can use TransformDocumentProfile for profile-attribute names and TransformRecepients
 * for HTML editor and viewer lists. Attachments adds the document link value when attachments are
 * allowed and configuration permits.
 */
using daldaTia.Utilities;
using imProfileAttributeID = daldaTia.IWInterfaces.WSProfileAttributeID;
using Com.Jaldenex.WorkSite.daldaTia;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace SolleNix.Extension.CoAuthor
{
	/// <summary>
	/// Object supporting ObjectWword replacement fields
	/// </summary>
	public class IWorkEmailTransformer : IfIWorkEmailTransformer, IfIWorkEmailTransformerWithRecipients
	{
		public IWorkEmailTransformer()
		{
			// Attachments are allowed unless a caller turns them off.
			AllowAttachment = true;
		}

		public string SenderName { get; set; }
		public IfIWorkDocument DocumentObject { get; set; }
		public string IWLLink { get; set; }
		public string NewDocIwl { get; set; }

		public RecepientInfo[] Editors { get; set; }
		public RecepientInfo[] ExternalEditors { get; set; }
		public RecepientInfo[] Viewers { get; set; }
		public RecepientInfo[] ExternalViewers { get; set; }

		public virtual string Transform(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}

			Regex reg = new Regex(
				@"(\{\{ ?\w+ ?\}\})|" + 
				@"(%7b%7b(?:%20)?\w+(?:%20)?%7d%7d)|" + 
				@"(\{\{ ?<span \w+\=\w+>\w+(?:\.\w+)?</span> ?\}\})",
				RegexOptions.IgnoreCase);

			// The regex groups capture, so Split keeps each matched placeholder as its own
			// element; for example "Hi {{ x }}!" yields "Hi ", "{{ x }}" and "!".
			string[] strs = reg.Split(input);

			StringBuilder sb = new StringBuilder();

			foreach (string s in strs)
			{
				bool replaced = false;
				string strValue = string.Empty;

				try
				{
					if (s.StartsWith("{{") && s.EndsWith("}}"))
					{
						// Braces and surrounding spaces are removed, so "{{ name }}" becomes
						// "name".
						string str = s.Replace("{{", "").Replace("}}", "").Trim();

						// Deal with <span v-pre>OBJECT</span> problem
						if (str.StartsWith("<") && str.EndsWith(">"))
						{
							int openEnd = str.IndexOf('>');
							int closeStart = str.IndexOf('<', openEnd + 1);

							// Keeps the text between the end of the opening tag and the start of
							// the closing tag, so "<span a=b>x</span>" becomes "x".
							str = str.Substring(openEnd + 1, closeStart - openEnd - 1);
						}

						// Zero means no limit. A positive value set by the override truncates the
						// value; for example a limit of 10 cuts a 14-character value to its first
						// 10.
						int ml = 0;
						replaced = TransformVariable(str, ref strValue, ref ml);

						if (replaced && ml > 0 && strValue.Length > ml)
						{
							strValue = strValue.Substring(0, ml);
						}
					}
					else if (s.StartsWith("%7b%7b") && s.EndsWith("%7d%7d"))
					{
						int mlUrl = 0;

						// Encoded braces and encoded spaces are stripped before lookup; no length
						// limit is applied in this form.
						replaced = TransformVariable(s.Replace("%7b%7b", "").Replace("%7d%7d", "").Replace("%20", ""), ref strValue, ref mlUrl);
					}
				}
				catch (Exception e)
				{
					// If the lookup throws, replaced stays false, so the segment is written
					// unchanged.
					IWorkLogger.Error(e);
				}

				if (replaced)
				{
					sb.Append(strValue);
				}
				else
				{
					sb.Append(s);
				}
			}

			return sb.ToString();
		}

		protected virtual bool TransformVariable(string input, ref string output, ref int maxLen)
		{
			// The base class resolves nothing, so every placeholder is left as written.
			return false;
		}

		/// <summary>
		/// Attachments to be sent with the email
		/// </summary>
		public string[] Attachments
		{
			get
			{
				// A new array is built on each read, holding at most the document link's Nrl
				// value.
				List<string> lstAllowd = new List<string>();
				
				// NRL link
				if (AllowAttachment && CoAuthorConfigure.SendNrl())
				{
					lstAllowd.Add(DocumentObject.DocumentLink.Nrl);
				}

				return lstAllowd.ToArray();
			}
		}

		public bool AllowAttachment { get; set; }

		// Deal with imProfileXXX keywords
		protected virtual bool TransformDocumentProfile(IfIWorkDocument doc, string input, ref string output)
		{
			// Finds the attribute enum field whose name equals the input exactly, including case.
			// When found, output becomes the profile value's text, or null if the value is null,
			// and the result is true. An unknown name returns false and leaves output untouched.
			bool bRet = false;

			// Deal with DocProfile fields
			bool bFound = false;
			imProfileAttributeID _id = imProfileAttributeID.imProfileDatabase;
			foreach (System.Reflection.FieldInfo fi in typeof(imProfileAttributeID).GetFields())
			{
				if (string.Compare(fi.Name, input, StringComparison.InvariantCulture) == 0)
				{
					bFound = true;
					_id = (imProfileAttributeID)fi.GetRawConstantValue();
					break;
				}
			}

			if (bFound)
			{
				output = null;
				object objVal = doc.GetProfileValueByID((int)_id);
				if (objVal != null)
				{
					output = objVal.ToString();
				}

				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// Editors and external editors are merged with Union, which drops duplicates, then sorted
		/// by the recipients' default ordering and written as mailto links joined by "; ". The list
		/// goes into the ONE or MANY resource depending on the count, for example two editors use
		/// MANY, and a line break is appended. Viewers are then handled the same way. Text is
		/// appended to output, and the result is always true.
		/// </summary>
		protected virtual bool TransformRecepients(ref string output)
		{
			IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod());

			bool bRet = true;

			IEnumerable<RecepientInfo> recs = new List<RecepientInfo>();

			if (Editors != null && Editors.Any())
			{
				recs = recs.Union(Editors);
			}

			if (ExternalEditors != null && ExternalEditors.Any())
			{
				recs = recs.Union(ExternalEditors);
			}

			if (recs.Any())
			{
				StringBuilder sb = new StringBuilder();
				foreach (RecepientInfo rec in recs.OrderBy(r => r))
				{
					sb.AppendFormat("<a href = 'mailto:{0}'>{1}</a>; ", WebUtility.HtmlEncode(rec.Email), WebUtility.HtmlEncode(rec.Name));
				}

				if (sb.Length > 0)
				{
					// Trims the trailing separator left by the last entry.
					string str = sb.ToString().TrimEnd(';', ' ');

					if (recs.Count() == 1)
					{
						str = LocalizableResources.IDS_EDITORS_MESSAGE_ONE.Replace("%1", str);
					}
					else
					{
						str = LocalizableResources.IDS_EDITORS_MESSAGE_MANY.Replace("%1", str);
					}

					// Resolved
					output += str;

					// Different lines
					output += "<br/>";
				}
			}

			// Starts a new sequence so the viewer lines do not include editors.
			recs = new List<RecepientInfo>();

			if (Viewers != null && Viewers.Any())
			{
				recs = recs.Union(Viewers);
			}

			if (ExternalViewers != null && ExternalViewers.Any())
			{
				recs = recs.Union(ExternalViewers);
			}

			if (recs.Any())
			{
				StringBuilder sb = new StringBuilder();
				foreach (RecepientInfo rec in recs.OrderBy(r => r))
				{
					sb.AppendFormat("<a href = 'mailto:{0}'>{1}</a>; ", WebUtility.HtmlEncode(rec.Email), WebUtility.HtmlEncode(rec.Name));
				}

				if (sb.Length > 0)
				{
					string str = sb.ToString().TrimEnd(';', ' ');

					if (recs.Count() == 1)
					{
						str = LocalizableResources.IDS_VIEWERS_MESSAGE_ONE.Replace("%1", str);
					}
					else
					{
						str = LocalizableResources.IDS_VIEWERS_MESSAGE_MANY.Replace("%1", str);
					}

					// Resolved
					output += str;

					// Different lines
					output += "<br/>";
				}
			}

			IWorkLogger.Debug("output = {0}", output);
			IWorkLogger.CallReturn(bRet);

			return bRet;
		}
	}
}
