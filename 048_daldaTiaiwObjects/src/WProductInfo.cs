using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Product version info read from the productInfo element of the configuration file (WConfigMgr).
    /// </summary>
    public class WProductInfo : IWProductInfo
    {
        public string CompanyName { get; set; }
        public string SuiteName { get; set; }
        public string SuiteVersion { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
    }
}
