// Stand-in for the VSTO runtime's add-in base (Microsoft.Office.Tools.AddInBase) and the runtime
// interfaces the VSTO loader starts an add-in through. The host (Office, or the example host)
// hands in the application through the service provider, starts the add-in, asks it for its
// ribbon and its automation object, and shuts it down.
using System;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the add-in's startup class (the generated ThisAddIn).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }

    /// <summary>What the VSTO loader calls on the startup object, in this order, then OnShutdown.</summary>
    public interface IStartup
    {
        void Initialize(IServiceProvider serviceProvider);
        void FinishInitialization();
        void OnStartup();
        void OnShutdown();
    }
}

namespace Microsoft.Office.Tools
{
    /// <summary>The host's factory of VSTO objects: here the add-in's task pane collection.</summary>
    public class Factory
    {
        public virtual CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }
    }

    /// <summary>
    /// The base of an add-in's ThisAddIn: raises Startup and Shutdown, and hands the host's ribbon
    /// and automation requests to the add-in's overrides.
    /// </summary>
    public abstract class AddInBase : IStartup
    {
        private IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            Factory = factory;
            _serviceProvider = serviceProvider;
            PrimaryCookie = primaryCookie;
            Identifier = identifier;
        }

        public Factory Factory { get; }
        public string PrimaryCookie { get; }
        public string Identifier { get; }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>The host object of the given type, as the host's service provider gives it.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)_serviceProvider?.GetService(type);
        }

        protected IServiceProvider ServiceProvider => _serviceProvider;

        public virtual void Initialize(IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
                _serviceProvider = serviceProvider;
        }

        public virtual void FinishInitialization()
        {
        }

        public virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        protected virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        /// <summary>The host asks for the add-in's ribbon (before startup, as Office does).</summary>
        public IRibbonExtensibility GetRibbonExtensibility()
        {
            return CreateRibbonExtensibilityObject();
        }

        /// <summary>The object the host's COMAddIn.Object gives to automation clients.</summary>
        public object GetAutomationObject()
        {
            return RequestComAddInAutomationService();
        }
    }
}
