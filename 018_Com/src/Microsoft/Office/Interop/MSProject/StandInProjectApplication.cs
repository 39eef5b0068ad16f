// Stand-in for the Project application (the host can't be had here). `new Application()` makes one
// (CoClass). Its projects are real files on disk in Project's XML format (MSPDI: <Project><Name>,
// <Tasks><Task><Name>, <Start>, <Finish>); binary .mpp files can't be read here. Saving writes the XML
// back. Only the members the add-in code calls do work; the others return nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.MSProject
{
    [ComVisible(false)]
    public class ApplicationClass : Application
    {
        internal readonly List<ProjectClass> projects = new List<ProjectClass>();
        internal ProjectClass active;

        public Projects Projects { get => new ProjectsClass(projects); set { } }
        public Project ActiveProject { get => active ?? throw new COMException("No project is open."); set => active = (ProjectClass)value; }
        public Window ActiveWindow { get => active?.Window; set => active = projects.FirstOrDefault(p => p.Window == value) ?? active; }
        public bool Visible { get; set; } = true;
        public string Name { get => "Microsoft Project"; set { } }
        public string Version { get => "16.0"; set { } }
        public Profiles Profiles { get => null; set { } }
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
        public Microsoft.Office.Core.COMAddIns COMAddIns { get; } = new Microsoft.Office.Core.COMAddIns();
        public string this[string Name, object UserID = null, object DatabasePassWord = null] => "MSProject.MSPDI";

        public bool FileSave()
        {
            if (active == null) return false;
            active.SaveAs(active.FullName);
            return true;
        }

        /// <summary>Opens a project file (MSPDI XML) and makes it the active project.</summary>
        public bool FileOpenEx(object Name = null, object ReadOnly = null, object Merge = null, object TaskInformation = null, object Table = null, object Sheet = null, object NoAuto = null, object UserID = null, object DatabasePassWord = null, object FormatID = null, object Map = null, PjPoolOpen openPool = PjPoolOpen.pjPromptPool, object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object XMLName = null, object DoNotLoadFromEnterprise = null)
        {
            string full = Path.GetFullPath(Convert.ToString(Name));
            active = projects.FirstOrDefault(p => string.Equals(p.FullName, full, StringComparison.OrdinalIgnoreCase));
            if (active == null)
            {
                if (!File.Exists(full))
                    throw new COMException("The file " + full + " was not found.");
                active = new ProjectClass(this, full, ReadOnly is bool r && r);
                projects.Add(active);
            }
            return true;
        }

        public bool FileCloseAllEx(PjSaveType Save = PjSaveType.pjPromptSave, object CheckIn = null)
        {
            foreach (var p in projects.ToList())
            {
                active = p;
                FileCloseEx(Save);
            }
            return true;
        }

        public bool FileCloseEx(PjSaveType Save = PjSaveType.pjPromptSave, object NoAuto = null, object CheckIn = null)
        {
            if (active == null) return false;
            if (Save == PjSaveType.pjSave && !active.Saved)
                FileSave();
            projects.Remove(active);
            active = projects.LastOrDefault();
            return true;
        }
    }

    [ComVisible(false)]
    public class ProjectsClass : Projects
    {
        private readonly List<ProjectClass> projects;
        internal ProjectsClass(List<ProjectClass> projects) { this.projects = projects; }
        public int Count => projects.Count;
        public Project this[object Index] => Index is string name ? projects.First(p => p.Name == name || p.FullName == name) : projects[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => projects.ToList().GetEnumerator();
    }

    [ComVisible(false)]
    public class ProjectClass : Project
    {
        private readonly ApplicationClass app;
        private readonly XDocument xml;
        private string fullName;
        internal readonly WindowClass Window;

        internal ProjectClass(ApplicationClass app, string fullName, bool readOnly)
        {
            this.app = app;
            this.fullName = fullName;
            ReadOnly = readOnly;
            xml = XDocument.Load(fullName);
            Window = new WindowClass(this);
        }

        private XNamespace Ns => xml.Root.Name.Namespace;
        public string Name { get => System.IO.Path.GetFileName(fullName); set { } }
        public object BuiltinDocumentProperties => null;
        public string Path => System.IO.Path.GetDirectoryName(fullName);
        public string FullName => fullName;
        public bool ReadOnly { get; }
        public Application Application => app;
        public bool Saved { get; private set; } = true;
        public dynamic Container => null;
        public Windows Windows => new WindowsClass(Window);
        public void Activate() => app.active = this;

        public void SaveAs(object Name = null, PjFileFormat Format = PjFileFormat.pjMPP, object Backup = null, object ReadOnly = null, object TaskInformation = null, object Filtered = null, object Table = null, object UserID = null, object DatabasePassWord = null, object FormatID = null, object Map = null, object ClearBaseline = null, object ClearActuals = null, object ClearResourceRates = null, object ClearFixedCosts = null)
        {
            if (Name != null && Name != Type.Missing)
                fullName = System.IO.Path.GetFullPath(Convert.ToString(Name));
            xml.Save(fullName);
            Saved = true;
        }

        /// <summary>Writes the project's title and its tasks (those starting within the dates, when given) as a PDF.</summary>
        public void ExportAsFixedFormat(string Filename, PjDocExportType FileType = PjDocExportType.pjPDF, bool IncludeDocumentProperties = true, bool IncludeDocumentMarkup = true, bool ArchiveFormat = false, object FromDate = null, object ToDate = null, object FixedFormatExtClassPtr = null)
        {
            if (FileType != PjDocExportType.pjPDF)
                throw new COMException("The stand-in Project exports PDF only.");
            DateTime from = FromDate is DateTime f ? f : DateTime.MinValue, to = ToDate is DateTime t ? t : DateTime.MaxValue;
            var tasks = xml.Root.Element(Ns + "Tasks")?.Elements(Ns + "Task") ?? Enumerable.Empty<XElement>();
            var lines = tasks.Where(task => !DateTime.TryParse((string)task.Element(Ns + "Start"), out var start) || (start >= from && start <= to))
                .Select(task => ((string)task.Element(Ns + "Name") + "  " + (string)task.Element(Ns + "Start") + " - " + (string)task.Element(Ns + "Finish")).Trim(' ', '-'));
            string title = (string)xml.Root.Element(Ns + "Title") ?? (string)xml.Root.Element(Ns + "Name") ?? Name;
            StandInFixedFormat.WritePdf(Filename, IncludeDocumentProperties ? title : null, new[] { title }.Concat(lines));
        }
    }

    [ComVisible(false)]
    public class WindowClass : Window
    {
        private readonly ProjectClass project;
        internal WindowClass(ProjectClass project) { this.project = project; Caption = project.Name; }
        public int Hwnd => 0;
        public string Caption { get; set; }
        public void Activate() => project.Activate();
    }

    [ComVisible(false)]
    public class WindowsClass : Windows
    {
        private readonly WindowClass window;
        internal WindowsClass(WindowClass window) { this.window = window; }
        public int Count => 1;
        public Window ActiveWindow => window;
        public IEnumerator GetEnumerator() => new[] { window }.GetEnumerator();
    }
}
