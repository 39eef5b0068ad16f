using System;
using Microsoft.Win32;
using mibeRex;

namespace jalvoTra
{
    /// <summary>
    /// The registry roots as IWRegistryKey (as daldaTia.Utilities' IWorkRegistry does for
    /// IfIWorkRegistryKey).
    /// </summary>
    public static class WRegistry
    {
        public static Func<IWRegistryKey> LocalMachine { get; set; } = () => WRegistryKey.CreateInstance(Registry.LocalMachine);

        public static Func<IWRegistryKey> ClassesRoot { get; set; } = () => WRegistryKey.CreateInstance(Registry.ClassesRoot);
    }
}
