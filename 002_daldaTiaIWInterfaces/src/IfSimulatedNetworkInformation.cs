namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Raises simulated network change events for testing.
    /// </summary>
    public interface IfSimulatedNetworkInformation
    {
        event System.Net.NetworkInformation.NetworkAddressChangedEventHandler NetworkAddressChanged;

        // Using fixed default values:
        // TimerInterval = 1 seconds
        // TimerLoopCount = 8 iterations EnableChangeCount = 5, DisableChangeCount = 3
        // Call after setting the options to create a server prove with default values.
        IWServerProbe CreateServerProbe(string server, int port);

        void Start();
        void Stop();
    }
}
