/*
 * Declares four settable yes/no filing switches: print, delete, private and rename.
 */
namespace daldaTia.Work.Tools
{
	public interface IWFilingOptions
	{
		bool Print { get; set; }
		bool Delete { get; set; }
		bool Private { get; set; }
		bool Rename { get; set; }
	}
}
