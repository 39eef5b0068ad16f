using System;
using System.Threading.Tasks;

namespace daldaTia.IWInterfaces
{
    #region Task pane interface
    /// <summary>
    /// Automation access to an open task pane: it runs JSON actions, polls them and takes
    /// snapshots.
    /// </summary>
    public interface IWTaskPaneInspector : IWAutomationInspector
    {
        /// <summary>
        /// Native window handle of the task pane host.
        /// </summary>
        IntPtr WindowHandle { get; }

        // supported actions
        EnumAutomationTaskPaneAction[] InspectorActions { get; }

        //To run a task pane action
        // jsonActionRequest format:
        //{"action": "open", "document_id": "alpha.docs!100315"}
        //{"action": "compare"}
        //{"action": "edit", "metadata": { "fields": [ { "name": "Subject", "value": "Ice Tea party" } ]}, "finish_silently":true, "document_id": "alpha.docs!30"}
        //{"action": "replace_clauses"}
        //{"action": "new", "metadata": { "fields": [ { "name": "CustomNumber1", "value": "100315" }, { "name": "CustomText1", "value": "My Text" } ]}}
        //{"action":"navigate", "start_object":"home"|""|"recent"|"search"|"shared"|"favorites"|"worktabs"}
        bool RunAction(string jsonActionRequest);

        // jsonActionRequest: current request being executed. This is used to detect if document task pane action is still running.
        bool IsActionRunning(string jsonActionRequest);

        // page1  jpeg snapshot in hm64
        string TakeSnapshot();

        // Check if there is an running task pane action according to user defined json.
        // queryObjectAsString format '{"database":"system_test","id":"1.1"}' or '{"database":"system_test","id":"1.1","version":"5"}'
        // return value:
        //    true: there is a task pane running for query object;
        //    false: the task pane is open, but no action runnning (does not matter if it is Send-To or receiving Send-From)
        // if no task pane is open or indentify queryObjectAsString failed, raise exception
        bool IsBusy(string jsonQueryRequest);

    }
    #endregion Task pane interface
    /// <summary>
    /// Callbacks that run task pane actions; the JSON string arguments come from the pane.
    /// </summary>
    public interface IWTaskPanelActionHandler
    {
        void TaskPanelOpen(string documentID);
        void TaskPanelCompare(string documentID, string profile);
        void TaskPanelEditProfile(string profile, string checkout_info, string workspace_info);
        void TaskPanelReplaceClauses(string clauses);
        void TaskPanelNavigate(string start_object);
    }
}
