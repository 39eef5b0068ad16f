/*
 * Declares two serializable exceptions for integrated applications that are unsupported or
 * unknown; both take their message from the same localized resource string.
 */
using System;
using daldaTia.Common.Properties;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    [Serializable]
    public class UnsupportedApplicationIntegratedException : Exception
    {
        public UnsupportedApplicationIntegratedException()
            : base(LocalizableResources.IDS_INTEGRATED_APPLICATION_NOT_SUPPORTED) { }
    }

    [Serializable]
    public class UnknownApplicationIntegratedException : Exception
    {
        public UnknownApplicationIntegratedException()
            : base(LocalizableResources.IDS_INTEGRATED_APPLICATION_NOT_SUPPORTED) { }
    }
}
