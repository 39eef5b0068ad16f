/*
 * Fills the placeholders of the co-authoring start email. It overrides the base transformer's
 * per-variable hook so that sender, file name, link, personal message and recipients come from its
 * properties and the document; any other name falls back to the profile-field lookup.
 * CreateInstance is a replaceable factory that by default returns a new instance.
 */
using Com.Jaldenex.WorkSite.daldaTia;

using System;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;

namespace SolleNix.Extension.CoAuthor
{
	public class CoAuthorStartTransformer : IWorkEmailTransformer, IfCoAuthorStartTransformer
	{
		public CoAuthorStartTransformer()
		{
		}

		public static Func<IfCoAuthorStartTransformer> CreateInstance { get; set; } = () =>
		{
			return new CoAuthorStartTransformer();
		};

		public string CoAuthoringLink { get; set; }

		public string PersonalMessage { get; set; }

		protected override bool TransformVariable(string input, ref string output, ref int maxLen)
		{
			IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => input);
			bool bRet = true;

			// Names match case-insensitively. The personal message is HTML-encoded, while the link
			// is inserted as given.
			switch (input.ToLowerInvariant())
			{
				case "improfilesender":
					output = SenderName;
					break;
				case "improfilefilename":
					output = DocumentObject.CoAuthorCheckoutFileName;
					break;
				case "improfileurllink":
					output = CoAuthoringLink;
					break;
				case "improfilemessage":
					output = WebUtility.HtmlEncode(PersonalMessage);
					break;
				case "improfilerecipients":
					// The recipients text is appended to output, and its result is always true.
					bRet = TransformRecepients(ref output);
					break;
				default:
					bRet = TransformDocumentProfile(DocumentObject, input, ref output);
					break;
			}

			IWorkLogger.Debug("output = {0}", output);
			IWorkLogger.CallReturn(bRet);

			return bRet;
		}
	}
}
