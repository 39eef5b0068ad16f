// Example host: the part of Office (and of the VSTO loader) that starts an add-in. It creates the
// stand-in host application, finds the add-in's startup class as Office finds it from the add-in's
// registration, starts it in VSTO's order (Initialize, ribbon, automation object, startup), asks it
// for its ribbon XML, and calls the ribbon's callbacks by control id as Office does on a click.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

namespace OfficeHostExample
{
    public sealed class OfficeHost : IServiceProvider
    {
        /// <summary>Per host: its application class, the add-in's startup class, ProgId and ribbon id.</summary>
        public static readonly Dictionary<string, string[]> Hosts = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "excel", new[] { "Microsoft.Office.Interop.Excel.ApplicationClass", "daldaTia.ExcelVstoAddIn.ThisAddIn", "daldaTia.ExcelVstoAddIn.15", "Microsoft.Excel.Workbook" } },
            { "powerpoint", new[] { "Microsoft.Office.Interop.PowerPoint.ApplicationClass", "daldaTia.PowerPointVstoAddIn.ThisAddIn", "daldaTia.PowerPointVstoAddIn.15", "Microsoft.PowerPoint.Presentation" } },
            { "project", new[] { "Microsoft.Office.Interop.MSProject.ApplicationClass", "daldaTia.ProjectVstoAddIn.ThisAddIn", "daldaTia.ProjectVstoAddIn.15", "Microsoft.Project.Project" } },
            { "visio", new[] { "Microsoft.Office.Interop.Visio.ApplicationClass", "daldaTia.VisioVstoAddIn.ThisAddIn", "daldaTia.VisioVstoAddIn.15", "Microsoft.Visio.Drawing" } },
        };

        private static readonly XNamespace CustomUI = "http://schemas.microsoft.com/office/2009/07/customui";

        public string Kind { get; }
        public object Application { get; }
        public AddInBase AddIn { get; private set; }
        public object Ribbon { get; private set; }
        public XDocument RibbonXml { get; private set; }
        public int Invalidations { get; private set; }

        public OfficeHost(string kind)
        {
            Kind = kind;
            Application = Activator.CreateInstance(LibraryType(Hosts[kind][0]));
            // Office started by the user shows its window before it loads the add-ins.
            dynamic app = Application;
            if (app.Visible is bool)
                app.Visible = true;
            else
                app.Visible = MsoTriState.msoTrue;
        }

        private static Type LibraryType(string name)
        {
            return Type.GetType(name + ", daldaTia.Library", true);
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(Application) ? Application : null;
        }

        /// <summary>Loads the add-in as the VSTO loader does and returns its ribbon XML.</summary>
        public string Start()
        {
            string[] host = Hosts[Kind];
            AddIn = (AddInBase)Activator.CreateInstance(LibraryType(host[1]), new Factory(), this);
            AddIn.Initialize(this);

            var extensibility = AddIn.GetRibbonExtensibility();
            Ribbon = extensibility;
            string xml = extensibility?.GetCustomUI(host[3]) ?? string.Empty;
            RibbonXml = xml.Length > 0 ? XDocument.Parse(xml) : null;
            string onLoad = (string)RibbonXml?.Root.Attribute("onLoad");
            if (onLoad != null)
                Callback(onLoad, new RibbonUI(this));

            object automation = AddIn.GetAutomationObject();
            dynamic app = Application;
            ((COMAddIns)app.COMAddIns).Add(new COMAddIn { ProgId = host[2], Object = automation, Connect = true });

            AddIn.FinishInitialization();
            AddIn.OnStartup();
            return xml;
        }

        public void Shutdown()
        {
            AddIn?.OnShutdown();
        }

        private XElement Element(string id)
        {
            return RibbonXml?.Descendants().FirstOrDefault(e => (string)e.Attribute("id") == id || (string)e.Attribute("idMso") == id)
                ?? DynamicMenuContent().FirstOrDefault(e => (string)e.Attribute("id") == id);
        }

        /// <summary>The controls of the dynamic menus, as Office asks their getContent callbacks when a menu opens.</summary>
        private IEnumerable<XElement> DynamicMenuContent()
        {
            foreach (XElement menu in RibbonXml?.Descendants(CustomUI + "dynamicMenu") ?? Enumerable.Empty<XElement>())
                if (Get((string)menu.Attribute("id"), "getContent") is string xml && xml.Length > 0)
                    foreach (XElement control in XElement.Parse(xml).Descendants())
                        yield return control;
        }

        /// <summary>The ids of the add-in's own controls (buttons) in its ribbon, with those its dynamic menus list.</summary>
        public IEnumerable<string> ControlIds()
        {
            return RibbonXml == null ? Enumerable.Empty<string>() :
                RibbonXml.Descendants(CustomUI + "button").Concat(DynamicMenuContent().Where(e => e.Name.LocalName == "button")).Select(e => (string)e.Attribute("id"));
        }

        /// <summary>Asks the ribbon a control's attribute through its callback (getLabel, getEnabled, ...).</summary>
        public object Get(string id, string callbackAttribute)
        {
            string name = (string)Element(id)?.Attribute(callbackAttribute);
            return name == null ? null : Callback(name, new RibbonControl(id));
        }

        /// <summary>A click on the control: its onAction callback; a repurposed command may cancel Office's own action.</summary>
        public bool Click(string id)
        {
            XElement control = Element(id);
            string name = (string)control?.Attribute("onAction");
            if (name == null)
                throw new ArgumentException("no control with an onAction callback: " + id);

            if (control.Name.LocalName == "command")
            {
                object[] args = { new RibbonControl(id), false };
                Ribbon.GetType().GetMethod(name).Invoke(Ribbon, args);
                return (bool)args[1];
            }
            Callback(name, new RibbonControl(id));
            return false;
        }

        private object Callback(string name, object argument)
        {
            MethodInfo method = Ribbon.GetType().GetMethod(name, new[] { argument is IRibbonUI ? typeof(IRibbonUI) : typeof(IRibbonControl) });
            return method.Invoke(Ribbon, new[] { argument });
        }

        /// <summary>Office's message loop between user actions: runs the UI thread's pending messages (the add-in's timers) for a while.</summary>
        public void Idle(int milliseconds = 1500)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until)
            {
                System.Windows.Forms.Application.DoEvents();
                RunDispatcherQueue();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs the work other threads queued on this thread's WPF dispatcher (the add-in's task panes
        /// use it): on Windows the same message loop serves it, under Mono it has a queue of its own.
        /// </summary>
        private static void RunDispatcherQueue()
        {
            var frame = new System.Windows.Threading.DispatcherFrame();
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => frame.Continue = false));
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }

        /// <summary>Opens a file in the host application, which raises its document events.</summary>
        public object Open(string file)
        {
            dynamic app = Application;
            switch (Kind.ToLowerInvariant())
            {
                case "excel": return app.Workbooks.Open(file);
                case "powerpoint": return app.Presentations.Open(file);
                case "project": return app.FileOpenEx(file);
                default: return app.Documents.OpenEx(file, (short)0);
            }
        }

        private sealed class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id)
            {
                Id = id;
            }

            public string Id { get; }
            public object Context => null;
            public string Tag => null;
        }

        /// <summary>The ribbon as the host shows it: an invalidation makes the host ask the callbacks again.</summary>
        private sealed class RibbonUI : IRibbonUI
        {
            private readonly OfficeHost _host;

            public RibbonUI(OfficeHost host)
            {
                _host = host;
            }

            public void Invalidate()
            {
                _host.Invalidations++;
            }

            public void InvalidateControl(string ControlID)
            {
                _host.Invalidations++;
            }

            public void ActivateTab(string ControlID)
            {
            }
        }
    }
}
