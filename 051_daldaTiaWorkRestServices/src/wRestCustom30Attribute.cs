/*
 * Same pattern for field numbers 29 and 30: the base class builds
 * libraries/{library}/custom29/{alias}/custom30/{alias} and performs the GET.
 */
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /libraries/{library}/custom29/{aliasCustom29}/custom30/{aliasCustom30}</summary>
    [ExcludeFromCodeCoverage]
    public class WRestCustom30Attribute : WRestChildCustomAttribute 
    {
		public WRestCustom30Attribute (string library, string aliasCustom29, string aliasCustom30): 
            base(library, 29, aliasCustom29, 30, aliasCustom30)
        {
        }
    } // WRestCustom30Attribute
}
