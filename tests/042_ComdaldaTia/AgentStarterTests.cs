using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;
using Microsoft.CSharp;
using Xunit;

namespace Tests.P042
{
    /// <summary>
    /// A work agent that Mono runs ("mono iwagent.exe", a process named after the runtime) is found
    /// by its name, so the agent starter starts no second one.
    /// </summary>
    public class AgentStarterTests
    {
        [Fact]
        public void AnAgentRunByMono_IsFound_AndNoSecondOneStarts()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p042-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "iwagent.exe");
            var built = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "class Agent { static void Main() { System.Threading.Thread.Sleep(-1); } }");
            Assert.False(built.Errors.HasErrors);
            Func<int[]> agents = () => IWorkProcess.GetProcessesByName("iwagent").Select(p => p.Id).ToArray();
            using (var agent = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false }))
            {
                try
                {
                    for (int i = 0; i < 100 && !agents().Contains(agent.Id); i++)
                        Thread.Sleep(100);
                    Assert.Contains(agent.Id, agents());
                    int[] before = agents();
                    Assert.True(WAgentStarter.StartIfNotRunning(false));
                    Thread.Sleep(2000);
                    int[] second = agents().Except(before).ToArray();
                    foreach (int id in second)
                        Process.GetProcessById(id).Kill();
                    Assert.Empty(second);
                }
                finally
                {
                    agent.Kill();
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
