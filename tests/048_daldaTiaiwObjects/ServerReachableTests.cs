using System.Linq;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Xunit;

namespace Tests.P048
{
    /// <summary>
    /// One server's reachability check, asked for by more than one caller while it runs.
    /// </summary>
    public class ServerReachableTests
    {
        /// <summary>Answers reachable once released.</summary>
        private class HeldProbe : IWServerProbe
        {
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim(), Release = new ManualResetEventSlim();
            public IWOptions WOptions { set { } }
            public bool Execute() { Started.Set(); Release.Wait(); return true; }
        }

        [Fact]
        public void TwoCallersWaitingOnARunningCheck_BothGetItsResult()
        {
            var probe = new HeldProbe();
            using (var connectivity = new WServerConnectivity("http://127.0.0.1", 0) { ProbeMethod = EServerProbeMethod.External, ExternalProbe = probe })
            {
                connectivity.CheckNowAsync();
                Assert.True(probe.Started.Wait(5000));

                var results = new EServerConnectivity[2];
                var callers = Enumerable.Range(0, 2).Select(i => new Thread(() => results[i] = connectivity.IsServerReachable(5000))).ToArray();
                foreach (var caller in callers) caller.Start();
                Thread.Sleep(300);
                probe.Release.Set();
                foreach (var caller in callers) caller.Join();

                Assert.All(results, r => Assert.Equal(EServerConnectivity.Reachable, r));
            }
        }
    }
}
