/*
 * Data contracts for a JSON column layout: "columns" holds entries that each pair a "field" name
 * with an integer "width", set only through deserialization or subclasses.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;



namespace daldaTia.Work.RestServices
{
	[DataContract]
	[ExcludeFromCodeCoverage]
	public class WRestViewColumns
	{
		[DataMember(Name = "columns")]
		public WRestViewColumn[] Columns
		{ get; protected set; }
	}

	[DataContract]
	[ExcludeFromCodeCoverage]
	public class WRestViewColumn
	{
		[DataMember(Name = "field")]
		public string Field
		{ get; protected set; }

		[DataMember(Name = "width")]
		public int Width
		{ get; protected set; }
	}
}
