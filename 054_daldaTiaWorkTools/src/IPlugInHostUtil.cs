/*
 * Declares one generic call that creates a reference-typed T from an add-in name, assembly name
 * and type name.
 */
namespace daldaTia.Work.Tools
{
	public interface IPlugInHostUtil
	{
		T CreateObjectFromAddin<T>(string addinName, string assemblyName, string typeName) where T : class;
	}
}
