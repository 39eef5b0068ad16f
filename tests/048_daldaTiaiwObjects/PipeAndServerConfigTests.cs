using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Xunit;

namespace Tests.P048
{
    public class PipeAndServerConfigTests
    {
        [Fact]
        public void PipeServerReadsTheNextClientsMessageAfterOneLeftItsMessageUnfinished()
        {
            string pipe = "P048-" + Guid.NewGuid().ToString("N");
            var received = new List<WIPCMessageBase>();
            using (var server = new WIPCLocalMachineServer(pipe))
            {
                server.ReceivedMessage += m => { lock (received) received.Add(m); };
                Assert.True(server.Start());
                // A client that promises 100 bytes, sends 10 and goes away.
                using (var client = new NamedPipeClientStream(".", pipe, PipeDirection.Out))
                {
                    client.Connect(10000);
                    client.Write(BitConverter.GetBytes(100), 0, 4);
                    client.Write(new byte[10], 0, 10);
                    client.Flush();
                }
                Assert.True(WIPCLocalMachineClient<WIPCActivityBegin>.Send(pipe, new WIPCActivityBegin { ActivityType = WIPCActivityType.PRINT, Description = "Printing 5 documents" }));
                var until = DateTime.Now.AddSeconds(20);
                Func<bool> arrived = () => { lock (received) return received.Count > 0; };
                while (!arrived() && DateTime.Now < until)
                {
                    Thread.Sleep(100);
                }
                server.Stop();
            }
            Assert.Equal("Printing 5 documents", received.OfType<WIPCActivityBegin>().Single().Description);
        }

        [Fact]
        public void ConfigsAreReadFromTheNewServersFolderAfterTheUrlChanges()
        {
            foreach (string host in new[] { "p048-first.invalid", "p048-second.invalid" })
            {
                string folder = Path.Combine(SysWorkFolder.ConfigureFolder, @"user\" + host);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "imSysConfigs.json"), "{\"data\":{\"server\":\"" + host + "\"}}");
            }
            IWDaldaTiaServer server = WDaldaTiaServer.Create(Guid.Empty.ToString());

            server.Url = "http://p048-first.invalid/";
            Assert.Equal("p048-first.invalid", server.SysConfigurations.ValueByName("server"));
            server.Url = "http://p048-second.invalid/";
            Assert.Equal("p048-second.invalid", server.SysConfigurations.ValueByName("server"));
        }
    }
}
