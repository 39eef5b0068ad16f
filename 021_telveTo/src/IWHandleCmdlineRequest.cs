using mibeRex;
using jalvoTra;
using telveTo.Properties;
using Microsoft.Win32;

namespace telveTo
{
    /// <summary>
    /// Contract for a command-line request that can run one action silently, without any window.
    /// </summary>
    public interface IWHandleCmdlineRequest
    {
        IWAppInfoManager AppInfoManager { get; set; }

        //Does this command request ask me to run in "No UIs" mode.
        bool IsCommandNoUI { get; }

        //Operate silently
        int PerformSilentAction();

        EStatus Status { get; }
    }
}
