/*
 * Holds a running application's name, process id, location and build version. One constructor sets
 * just the name and id; the other copies the id and location from SxSMakeData and sets an empty
 * build version.
 */
using mibeRex;

namespace jalvoTra
{
    public class WRunningApp : IWRunningApp
    {
        #region IWRunningApp Members

        public string Name { get; set; }

        public int ProcessId { get; set; }

        public string RunningLocation { get; set; }

        public string BuildVersion { get; set; }

        #endregion IWRunningApp Members

        public WRunningApp(string name, int id)
        {
            Name = name;
            ProcessId = id;
        }

        public WRunningApp(string name, SxSMakeData makeData)
        {
            Name = name;
            ProcessId = makeData.ProcessId;
            RunningLocation = makeData.WorkLocation;
            BuildVersion = string.Empty;
        }
    }
}
