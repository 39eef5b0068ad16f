/*
 * Hands out the current-user, local-machine and classes-root registry hives, each in a new
 * IWorkRegistryKey on every call; the delegates are settable so other sources can stand in for the
 * registry.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkRegistry
    {
        public static System.Func<IfIWorkRegistryKey> CurrentUser { get; set; } = ( ) => IWorkRegistryKey.CreateInstance( Microsoft.Win32.Registry.CurrentUser );

        public static System.Func<IfIWorkRegistryKey> LocalMachine { get; set; } = ( ) => IWorkRegistryKey.CreateInstance( Microsoft.Win32.Registry.LocalMachine );

        public static System.Func<IfIWorkRegistryKey> ClassesRoot { get; set; } = ( ) => IWorkRegistryKey.CreateInstance( Microsoft.Win32.Registry.ClassesRoot );
    }
}
