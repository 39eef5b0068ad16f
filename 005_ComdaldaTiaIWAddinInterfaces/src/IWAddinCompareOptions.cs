/*
 * Dual COM interface, with no ComVisible attribute, for document-compare settings. It holds the
 * original and revised files and authors, the result destination, the granularity, and the merge
 * formatting source. It also has one switch per kind of content to compare and a flag for ignoring
 * all comparison warnings. Every member is a read-write property.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
	[Guid("604E664D-6816-4efa-9AB4-F74FBD65D8AF")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWAddinCompareOptions
	{
		IWAddinFile OriginalDocument
		{
			get;
			set;
		}

		IWAddinFile RevisedDocument
		{
			get;
			set;
		}

		WordCompareDestination destination
		{
			get;
			set;
		}

		WordGranularity GranularityLevel
		{
			get;
			set;
		}

		bool CompareFormatting
		{
			get;
			set;
		}

		bool CompareCaseChanges
		{
			get;
			set;
		}

		bool CompareWhiteSpace
		{
			get;
			set;
		}

		bool CompareTables
		{
			get;
			set;
		}

		bool CompareHeaders
		{
			get;
			set;
		}

		bool CompareFootnotes
		{
			get;
			set;
		}

		bool CompareTextboxes
		{
			get;
			set;
		}

		bool CompareFields
		{
			get;
			set;
		}

		bool CompareComments
		{
			get;
			set;
		}

		string RevisedAuthor
		{
			get;
			set;
		}

		bool ignoreAllComparisonWarnings
		{
			get;
			set;
		}

		bool CompareMoves
		{
			get;
			set;
		}

		string OriginalAuthor
		{
			get;
			set;
		}

		WordMergeFormatFrom FormatForm { get; set; }
	}
}
