/*
 * Probe that Execute runs and that returns a bool, configured through a write-only options setter;
 * IWServerConnectivity.ExternalProbe accepts this type.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWServerProbe
    {
        bool Execute();
        IWOptions WOptions { set; }
    }
}
