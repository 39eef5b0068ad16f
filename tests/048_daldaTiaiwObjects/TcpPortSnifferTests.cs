using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using daldaTia.iwObjects;
using Xunit;

namespace Tests.P048
{
    public class TcpPortSnifferTests
    {
        private const uint Loopback = 0x0100007F;

        [Fact]
        public void FindsTheOwnerOfAListeningPortAndOfAConnectionAndSkipsThePortWhenPickingAFreeOne()
        {
            int pid = Process.GetCurrentProcess().Id;
            var sniffer = new TcpPortSniffer();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, port);
                using (listener.AcceptTcpClient())
                {
                    int clientPort = ((IPEndPoint)client.Client.LocalEndPoint).Port;

                    Assert.Equal(pid, sniffer.GetListeningProcOnPort(port, Loopback));
                    Assert.True(sniffer.IsPortInUseByProc(pid, port, Loopback));
                    Assert.Equal(pid, sniffer.GetConnectedProcOnPort(clientPort, port, Loopback));
                    Assert.NotEqual(port, sniffer.GetAvailablePort(port, port + 1, Loopback));
                }
            }
            listener.Stop();

            Assert.Equal(0, sniffer.GetListeningProcOnPort(port, Loopback));
        }
    }
}
