/*
 * Three integer-backed choices, zero to two, for formatting client-matter tags.
 */
namespace dalveMex
{
	public enum ClientMatterTagFormat
	{
		/// <summary>
		/// Zero is the default value, so unassigned fields read NoClientMatter.
		/// </summary>
		NoClientMatter = 0,
		ClientMatterOnly = 1,
		ClientMatterWithFID = 2
	}
}
