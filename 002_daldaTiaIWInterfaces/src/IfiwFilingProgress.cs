/*
 * Progress form initialized at a point, optionally with an extra string. It is updated with text
 * and an icon index and moved through SetLocation, and IsClosed and the size getters report its
 * state.
 */
using System.Drawing;

namespace daldaTia.IWInterfaces
{
    public interface IfiwFilingProgress : IfiwForm
    {
        string Caption { get; set; }
        string ProgressInfo { get; set; }
        bool IsClosed { get;  }
        void Initialize(Point oPoint);
        void Initialize(Point oPoint, string sClose);
        void UpdateProgress(string str);
        void SetLocation(Point pt);
        int FormWidth { get; }
        int FormHeight { get; }
        void SetFormImage(int nIconIndex);        
        void ShowControl();
    }
}
