using System.Runtime.InteropServices;

namespace daldaTia.iwObjects
{
    public static partial class MAPILoader
    {
        /// <summary>
        /// The COM IUnknown that NewMAPIObject hands back the created object as.
        /// </summary>
        [ComImport]
        [ComVisible(false)]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("00000000-0000-0000-C000-000000000046")]
        private interface IUnknown
        {
        }
    }
}
