// Stand-in for the VSTO runtime (Microsoft.Office.Tools): task panes kept in a plain list, as the
// host would show them docked beside a document window.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane
    {
        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }
        public string Title { get; }
        /// <summary>The host's document window the pane is docked in (late bound, as through embedded interop types).</summary>
        public dynamic Window { get; }

        private bool _visible;
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                VisibleChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public event System.EventHandler VisibleChanged;

        public void Dispose()
        {
            Control?.Dispose();
        }
        public int Width { get; set; }
        public int Height { get; set; }
        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public int Count => _panes.Count;
        public CustomTaskPane this[int index] => _panes[index];

        public CustomTaskPane Add(UserControl control, string title) => Add(control, title, null);

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane pane)
        {
            pane?.Control?.Dispose();
            return _panes.Remove(pane);
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => _panes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _panes.GetEnumerator();
    }
}
