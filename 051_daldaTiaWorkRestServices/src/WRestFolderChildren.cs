/*
 * Lists the children of a library folder and turns document shortcuts into a richer subclass. Get
 * runs the inherited Get, then rebuilds Items. Entries whose wstype is document_shortcut are
 * serialized back to JSON and read again as FolderDocumentShortcut; all other entries are kept as
 * they are. FolderItem implements IExtensibleDataObject, so JSON members it does not declare are
 * held in ExtensionData instead of being dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestFolderChildren : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/folders/{1}/children";

		public WRestFolderChildren(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
		}

		private string Operation { get; set; }

		/// <summary>
		/// GET /libraries/{library}/folders/{id}/children
		/// </summary>
		/// <returns></returns>
		public GetData Get()
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			GetData retValue = Get<GetData>(Operation, Query);
			// A null response or null Items skips the conversion and is returned unchanged.
			if (retValue?.Items != null)
			{
				List<FolderItem> items = new List<FolderItem>();
				foreach (var item in retValue.Items)
				{
					FolderItem newItem = null;
					// The comparison ignores case, so "Document_Shortcut" is converted too.
					if (string.Compare(item.WsType, "document_shortcut", true) == 0)
					{
						Log.Debug("convert FolderItem to FolderDocumentShortcut, id: " + item.Id);
						// deserialize ito FolderDocumentShortcut
						newItem = WRestJsonConvert.FromJsonString<FolderDocumentShortcut>(WRestJsonConvert.ToJsonString(item));
					}
					else
					{
						newItem = item;
					}
					items.Add(newItem);
				}

				// The new array keeps the original order and length, with only shortcut entries
				// replaced.
				retValue.Items = items.ToArray();
			}

			sw.Stop();

			Log.Debug($@"operation: {Operation}, query: {Query}, performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit($@"{retValue?.Items?.Length}");

			return retValue;
		}

		/// <summary>
		/// returning items
		/// </summary>
		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public FolderItem[] Items { get; set; }
			/// <summary>
			/// Taken from the server's total_count, not computed from Items.
			/// </summary>
			[DataMember(Name = "total_count")]
			public int TotalCount { get; set; }
		}

		/// <summary>
		/// KnownType lets the contract serializer accept FolderDocumentShortcut wherever a
		/// FolderItem is declared, such as in the Items array.
		/// </summary>
		[DataContract]
		[KnownType(typeof(FolderDocumentShortcut))]
		public class FolderItem : IExtensibleDataObject
		{
			/// <summary>
			/// Holds members present in the JSON but not declared on FolderItem, for example
			/// shortcut fields such as document_number.
			/// </summary>
			private ExtensionDataObject _extensionDataObject;
			public ExtensionDataObject ExtensionData
			{
				get => _extensionDataObject;
				set => _extensionDataObject = value;
			}

			[DataMember(Name = "database")]
			public string Database { get; protected set; }
			[DataMember(Name = "id")]
			public string Id { get; protected set; }
			[DataMember(Name = "name")]
			public string Name { get; protected set; }
			/// <summary>
			/// This value decides whether Get converts the entry.
			/// </summary>
			[DataMember(Name = "wstype")]
			public string WsType { get; protected set; }
		}

		/// <summary>
		/// FolderChildren item
		/// </summary>
		[DataContract]
		public class FolderDocumentShortcut : FolderItem
		{
			[DataMember(Name = "document_number")]
			public long DocumentNumber { get; protected set; }
			[DataMember(Name = "shortcut_id")]
			public string ShortcutId { get; protected set; }
			[DataMember(Name = "iwl")]
			public string Iwl { get; protected set; }
			[DataMember(Name = "version")]
			public long Version { get; protected set; }
			[DataMember(Name = "target")]
			public FolderDocumentTarget Target { get; protected set; }
		}

		[DataContract]
		public class FolderDocumentTarget
		{
			[DataMember(Name = "database")]
			public string Database { get; protected set; }
			[DataMember(Name = "doc_type")]
			public string DocType { get; protected set; }
			[DataMember(Name = "document_number")]
			public long DocumentNumber { get; protected set; }
			[DataMember(Name = "id")]
			public string Id { get; protected set; }
			[DataMember(Name = "name")]
			public string Name { get; protected set; }
			[DataMember(Name = "type")]
			public string Type { get; protected set; }
			[DataMember(Name = "wstype")]
			public string WSType { get; protected set; }
		}
	}
}
