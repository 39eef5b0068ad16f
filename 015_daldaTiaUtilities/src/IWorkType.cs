/*
 * Resolves types from a COM ProgID, a CLSID or a type name through settable delegates; the ProgID
 * and type-name lookups return null when nothing matches.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkType
    {
        public static System.Func<string, Type> GetTypeFromProgID { get; set; } = ( progID ) => Type.GetTypeFromProgID( progID );

        public static System.Func<Guid, Type> GetTypeFromCLSID { get; set; } = ( clsid ) => Type.GetTypeFromCLSID( clsid );

        public static System.Func<string, Type> GetTypeFromTypeName { get; set; } = typeName => Type.GetType( typeName );
    }
}
