/*
 * COM-visible contract for a backstage view, built on IWAddinBaseInterface3. Its getters return
 * each control's label, tips, visibility, image, enabled and pressed state, keyed by control id
 * and the current filter. OnControlAction hands results back through an out
 * WAddinBackstageViewActionParams. InitializeView, the two invalidate methods and OnShutDown cover
 * the view's set-up, refresh and teardown.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("03CA6B74-D283-464A-BF36-CC2603BA6914")]
    public interface IWAddinBackstageView : IWAddinBaseInterface3
    {
        string GetControlLabel(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        string GetControlSupertip(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        string GetControlScreentip(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        bool GetControlVisible(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        object GetControlImage(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        bool GetControlEnabled(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        bool GetControlPressed(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);
        string GetControlHelperText(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx);

        void OnControlAction(string ribbonControlId, IWEnumBackStageViewFilter filterSelectionIdx, out WAddinBackstageViewActionParams actionParams);
        void OnControlPressed(string ribbonControlId, bool pressed);

        /// <summary>
        /// refreshCache defaults to false; C# compiles optional values into callers, so changing
        /// the default needs callers rebuilt.
        /// </summary>
        void InvalidateView(bool refreshCache = false);

        IWDaldaTiaServer PreferredServer { get; }

        void InitializeView(IWEnumBrowseObjectType browseObjectType);

        void InvalidateCurrentView();

        void OnShutDown();
    }
}
