using System;
using System.IO;
using System.Linq;
using daldaTia.Work.Integration.Objects;
using Xunit;
using MSP = Microsoft.Office.Interop.MSProject;

namespace Tests.P045
{
    /// <summary>The Project application wrapper on the stand-in Project.</summary>
    public class ProjectApplicationTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "P045p-" + Guid.NewGuid().ToString("N"));

        public ProjectApplicationTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private string Plan(string name)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, "<Project xmlns='http://schemas.microsoft.com/project'><Title>" + name + "</Title></Project>");
            return file;
        }

        [Fact]
        public void CloseFile_ClosesTheNamedProject_WhileAnotherIsActive()
        {
            var project = new MSP.Application();
            string first = Plan("first.xml"), second = Plan("second.xml");
            project.FileOpenEx(first);
            project.FileOpenEx(second);

            Assert.True(WProjectApplication.CreateInstance(project).CloseFile(first));

            Assert.Equal(new[] { second }, project.Projects.Cast<MSP.Project>().Select(p => p.FullName));
        }
    }
}
