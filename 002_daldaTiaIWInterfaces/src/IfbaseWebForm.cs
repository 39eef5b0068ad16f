/*
 * Web-page form settings: title text, route, size, location, loading behavior and UI mode. URL
 * parameters are added one name/value pair at a time.
 */
using System.Drawing;

namespace daldaTia.IWInterfaces
{
    public interface IfbaseWebForm
    {
        string FormText { get; set; }
        bool ShowFormWhilePageLoading { get; set; }
        bool UIMode { get; set; }
        string Route { get; set; }
        Size FormClientSize { get; set; }
        Size FormSize { get; set; }
        Point FormLocation { get; set; }
        void AddURLParameter(string name, string value);
    }
}
