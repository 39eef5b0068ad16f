/*
 * Keeps a list of links and a text value in a custom XML part of a Word, Excel or PowerPoint Open
 * XML package. Open, from a path or a stream, sets the package, its main part and the format;
 * Initialize then loads the links and text from the part related to the main part under a fixed
 * relationship id. Callers edit WorkSiteLinks and Stream in between. Close, when read-write mode
 * is set, removes old links parts and writes a new one if there is anything to store, then closes
 * the package.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using System.Xml;

namespace Jaldenex.Worksite.Common.OLELink
{
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("7FAC8A14-A81C-4b76-A8E3-B6EB06CBAE63")]
	[ProgId("Jaldenex.Worksite.Common.OLELink.CompoundDocument.1")]
	[ComVisible(true)]
	// ReSharper disable InconsistentNaming
	public class WSCompoundDocument : IWSCompoundDocument, IWSLinkStream
	// ReSharper restore InconsistentNaming
	{
		/// <summary>
		/// Relationship id linking the main part to the links part; Initialize reads by this id and
		/// Close deletes and re-adds by it.
		/// </summary>
		private const string WORKSITELINKS_REL_ID = "Com.Jaldenex.Worksite.OLELink.WorksiteLinks";
		/// <summary>
		/// Prefix and namespace of the links and linkstream elements that Close writes; reading
		/// also accepts the unqualified forms.
		/// </summary>
		private const string PREFIX = "im";
		private const string NAMESPACE = "http://www.autonomy.com/WorkSite";

		/// <summary>
		/// Stays null until WorkSiteLinks or Initialize creates it.
		/// </summary>
		private WSLinks _links;
		private FileFormat _format;
		private OpenXmlPart _openXmlMainPart;
		private OpenXmlPackage _openXmlPackage;
		/// <summary>
		/// Set only by the path overload of Open; Close rewrites the links part only when it is
		/// true.
		/// </summary>
		private bool _readWriteMode;

		/// <summary>
		/// Created on first access, so callers can add links before any Open; Initialize clears the
		/// list when a package opens.
		/// </summary>
		public IWSLinks WorkSiteLinks => _links ?? (_links = new WSLinks());

		public bool OpenXMLPackage => _format != FileFormat.Unknown;

        public FileFormat FileFormat => _format;

        /// <summary>
        /// Tries Word, then Excel, then PowerPoint; each later try runs only while the format is
        /// still Unknown, so the first kind whose main part matches wins.
        /// </summary>
        public void Open(string path, bool readWriteMode)
		{
			
			_readWriteMode = readWriteMode;
			try
			{
				
				// Open throws for a missing or non-package file; the catch turns that into Unknown
				// so the next kind is tried.
				var document = WordprocessingDocument.Open(path, readWriteMode);
				if (IsMainPartOf(document?.MainDocumentPart, "wordprocessingml", "ms-word", document))
				{
					_format = FileFormat.Word;
					_openXmlMainPart = document.MainDocumentPart;
					_openXmlPackage = document;
					
				}
			}
			catch
			{
				_format = FileFormat.Unknown;
                              
			}
			if (_format == FileFormat.Unknown)
			{
				try
				{
					var document = SpreadsheetDocument.Open(path, readWriteMode);
					if (IsMainPartOf(document?.WorkbookPart, "spreadsheetml", "ms-excel", document))
					{
						_format = FileFormat.Excel;
						_openXmlMainPart = document.WorkbookPart;
						_openXmlPackage = document;
				
					}
				}
				catch
				{
					_format = FileFormat.Unknown;
				}
			}
			if (_format == FileFormat.Unknown)
			{
				try
				{
					var document = PresentationDocument.Open(path, readWriteMode);
					if (IsMainPartOf(document?.PresentationPart, "presentationml", "ms-powerpoint", document))
					{
						_format = FileFormat.PPT;
						_openXmlMainPart = document.PresentationPart;
						_openXmlPackage = document;
					
					}
				}
				catch
				{
					_format = FileFormat.Unknown;
				}
			}

			// On a fresh or closed instance with no matching kind the main part is null, so
			// Initialize loads nothing.
			Initialize();
		}

		/// <summary>
		/// The SDK opens a package of any kind under any document class; the main part's content
		/// type tells the kind. A package of another kind is closed again.
		/// </summary>
		private static bool IsMainPartOf(OpenXmlPart main, string kind, string macroKind, OpenXmlPackage package)
		{
			// Example: a macro-enabled workbook's main part type contains ms-excel rather than
			// spreadsheetml, which is why both strings are checked.
			if (main != null && (main.ContentType.Contains(kind) || main.ContentType.Contains(macroKind)))
				return true;
			package?.Close();
			return false;
		}

		/// <summary>
		/// Takes the given format on trust, with no content type check; for Unknown no package
		/// opens. isEditable only controls how the package opens, while Close writes according to
		/// _readWriteMode, which only the path overload sets.
		/// </summary>
		public void Open(Stream stream, bool isEditable, FileFormat lFileFormat)
		{
			_format = lFileFormat;
			switch(_format)
			{
				case FileFormat.Word:
					OpenWordPackage(stream,isEditable);
					break;
				case FileFormat.Excel:
					OpenExcelPackage(stream, isEditable);
					break;
				case FileFormat.PPT:
					OpenPowerPointPackage(stream, isEditable);
					break;
				default:
					break;
			}

			Initialize();
		}

		/// <summary>
		/// Any exception from the SDK is swallowed, leaving the main part and package fields as
		/// they were.
		/// </summary>
		private void OpenExcelPackage(Stream stream, bool isEditable)
		{
			try
			{
				var document = SpreadsheetDocument.Open(stream, isEditable);
				if (document != null)
				{
					_openXmlMainPart = document.WorkbookPart;
					
					_openXmlPackage = document;
				}
			}
			catch
			{
			}
		}

		private void OpenPowerPointPackage(Stream stream, bool isEditable)
		{
			try
			{
				var document = PresentationDocument.Open(stream, isEditable);
				if (document != null)
				{
					_openXmlMainPart = document.PresentationPart;
				
					_openXmlPackage = document;
				}
			}
			catch
			{
			}
		}

		private void OpenWordPackage(Stream stream, bool isEditable)
		{
			try
			{
				var document = WordprocessingDocument.Open(stream, isEditable);
				if (document != null)
				{
					_openXmlMainPart = document.MainDocumentPart;
					
					_openXmlPackage = document;
				}
			}
			catch
			{
			}
		}

        // ReSharper disable InconsistentNaming
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
        public void Close()
		// ReSharper restore InconsistentNaming
		{
			if (_readWriteMode && _openXmlMainPart != null)
			{
				try
				{
					// Removes every custom XML part of the main part whose root is a links
					// element, namespaced or not, before the fixed-id part is deleted and
					// rewritten.
					CleanUpOrphanedWorkSiteCustomXMLParts(_openXmlMainPart);
					// DeletePart throws ArgumentOutOfRangeException when the id has no part, as
					// when the cleanup already removed it or none was written; that is ignored.
					_openXmlMainPart.DeletePart(WORKSITELINKS_REL_ID);
				}
				catch (ArgumentOutOfRangeException)
				{
				}

				// A new part is written only when there is something to store; with no links and a
				// null or empty Stream the package is left without a links part.
				if ((_links != null && _links.Count > 0) || (Stream != null && Stream.Length > 0))
				{
					// The delete above frees the fixed id, so the new part is reachable under the
					// same id that Initialize looks up.
					using (Stream partStream = _openXmlMainPart.AddNewPart<CustomXmlPart>("application/xml", WORKSITELINKS_REL_ID).GetStream())
					{
						using (var writer = new XmlTextWriter(partStream, null))
						{
							// Construct the XML part that will hold worksite links
							writer.WriteStartElement(PREFIX, "links", NAMESPACE);
							if (!String.IsNullOrEmpty(Stream))
							{
								writer.WriteElementString(PREFIX, "linkstream", NAMESPACE, Stream);
							}
							if (_links.Count > 0)
							{
								// The link elements are written as child elements of the links element.
								writer.WriteRaw(_links.ToString());
							}
							writer.WriteEndElement();
						}
					}
				}

			}


			// Closing and clearing both fields lets the same instance be opened again; _links and
			// Stream are kept.
			if (_openXmlPackage != null)
			{
				_openXmlPackage.Close();
			}
			_openXmlMainPart = null;
			_openXmlPackage = null;
		}

		/// <summary>
		/// Free text stored as the linkstream element; null or empty means no such element is
		/// written.
		/// </summary>
		public string Stream { get; set; }


        // ReSharper disable InconsistentNaming
        private void Initialize()
		// ReSharper restore InconsistentNaming
		{
			// Runs only when a package opened; the list is cleared so links from an earlier Open
			// are dropped, while Stream is replaced only if the part holds a linkstream element.
			if (_openXmlMainPart != null)
			{

				if (_links == null)
				{
					_links = new WSLinks();
				}
				_links.Clear();


				OpenXmlPart worksiteLinksPart = null;
				try
				{
					// GetPartById throws ArgumentOutOfRangeException when no part has the id,
					// which here means the document has no stored links.
					worksiteLinksPart = _openXmlMainPart.GetPartById(WORKSITELINKS_REL_ID);
				}
				catch (ArgumentOutOfRangeException)
				{
				}

				if (worksiteLinksPart != null)
				{
					// Malformed XML makes Load throw XmlException, leaving the list empty and
					// Stream unchanged.
					try
					{
						var doc = new XmlDocument();
						// With no resolver, Load fetches no external DTDs or entities referenced
						// by the part.
						doc.XmlResolver = null;
						doc.Load(worksiteLinksPart.GetStream());
						var nmt = new XmlNamespaceManager(doc.NameTable);
						nmt.AddNamespace(PREFIX, NAMESPACE);
						// Reads the link elements of the namespaced links element written by Close, or
						// of an unqualified one; a missing version, location or id attribute throws
						// NullReferenceException, which the XmlException handler does not catch.
						foreach (XmlNode node in doc.SelectNodes("/im:links/link|/links/link",nmt))
						{
							// Any version value other than exactly N counts as true; for example
							// Y, n or an empty value all give true.
							bool version = true;
							if (node.Attributes["version"].Value.CompareTo("N") == 0)
							{
								version = false;
							}
							_links.Add(node.Attributes["location"].Value, node.Attributes["id"].Value, version);
						}
						// The namespaced linkstream is tried first and the unqualified one is the
						// fallback.
						const string xpath = "/im:links/im:linkstream";
						var linkStreamNode = doc.SelectSingleNode(xpath, nmt);
						if (linkStreamNode != null)
						{
							Stream = linkStreamNode.InnerText;
						}
						else
						{
							linkStreamNode = doc.SelectSingleNode("/links/linkstream");
							if (linkStreamNode != null)
							{
								Stream = linkStreamNode.InnerText;
							}
						}
					}
					catch (XmlException)
					{
					}
					
				}
			}
		}

		private static void CleanUpOrphanedWorkSiteCustomXMLParts(OpenXmlPart openXmlPart)
		{
			if (openXmlPart == null)
			{
				return;
			}
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			var nmt = new XmlNamespaceManager(doc.NameTable);
			nmt.AddNamespace(PREFIX, NAMESPACE);

			var customXmlPartsToRemove = new List<CustomXmlPart>();
			// One XmlDocument is reused for all parts; each Load replaces its content.
			foreach (CustomXmlPart part in openXmlPart.GetPartsOfType<CustomXmlPart>())
			{
				try
				{
					// A part that fails to load is skipped by the outer catch and kept.
					doc.Load(part.GetStream());

					var nodes = doc.SelectNodes("/im:links", nmt);
					if (nodes != null && nodes.Count > 0)
					{
						customXmlPartsToRemove.Add(part);
					}
					else
					{
						//Remove namespace
						try
						{
							nodes = doc.SelectNodes("/links");
						}
						catch
						{
							// If the unqualified query throws, the loop stops and the remaining
							// parts are neither checked nor removed.
							break;
						}

						if (nodes != null && nodes.Count > 0)
						{
							customXmlPartsToRemove.Add(part);
						}
					}
				}
				catch
				{
				}
			}
			// Deletion is deferred until after the loop so the part collection is not changed
			// while it is being walked.
			openXmlPart.DeleteParts<CustomXmlPart>(customXmlPartsToRemove);
		}
	}
}
