/*
 * Declares a fluent query builder in which each Add returns the builder for chaining.
 */
namespace daldaTia.Work.Tools
{
	public interface IWHttpRequesterQuery
	{
		IWHttpRequesterQuery Add(string name, string value);
		IWHttpRequesterQuery Add(string name, bool value);
		IWHttpRequesterQuery Add(string name, int value);
		void Clear();
	}
}
