/*
 * Reads a custom2 value nested under a custom1 value by passing field numbers 1 and 2 to
 * WRestChildCustomAttribute, which builds the path and performs the GET.
 */
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /libraries/{library}/custom1/{aliasCustom1}/custom2/{aliasCustom2}</summary>
    [ExcludeFromCodeCoverage]
    public class WRestCustom2Attribute : WRestChildCustomAttribute 
    {
		public WRestCustom2Attribute (string library, string aliasCustom1, string aliasCustom2): 
            base(library, 1, aliasCustom1, 2, aliasCustom2)
        {
        }
    } // WRestCustom2Attribute
}
