// Stand-in for office.dll (Microsoft.Office.Core): the ribbon and task pane types the add-ins call.
namespace Microsoft.Office.Core
{
    /// <summary>The ribbon the host hands to the add-in's onLoad callback.</summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
        void ActivateTab(string ControlID);
    }

    /// <summary>The control a ribbon callback is fired for.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }

    public enum MsoCTPDockPositionRestrict
    {
        msoCTPDockPositionRestrictNone = 0,
        msoCTPDockPositionRestrictNoChange = 1,
        msoCTPDockPositionRestrictNoHorizontal = 2,
        msoCTPDockPositionRestrictNoVertical = 3
    }
}

namespace Microsoft.Office.Core
{
    /// <summary>Implemented by a ribbon: the host asks it for its ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}

namespace Microsoft.Office.Core
{
    /// <summary>
    /// The host's command bars: ExecuteMso runs a built-in control, which the stand-in host
    /// application handles (and hands to the add-in's repurposed command) through MsoExecuted.
    /// </summary>
    public class CommandBars
    {
        public event System.Action<string> MsoExecuted;

        public void ExecuteMso(string idMso)
        {
            MsoExecuted?.Invoke(idMso);
        }
    }

    /// <summary>An add-in the host has loaded, and the object it exposes to automation.</summary>
    public class COMAddIn
    {
        public string ProgId { get; set; }
        public object Object { get; set; }
        public bool Connect { get; set; }
    }

    public class COMAddIns : System.Collections.Generic.List<COMAddIn>
    {
    }
}
