/*
 * Captures a visible Windows Forms control tree as serializable snapshot objects and returns it as
 * JSON. CreateInstance checks the window handle, then TakeSnapshot walks the tree recursively and
 * picks a snapshot type by control type. TakeSnapshotCommon fills the fields every control shares.
 * The data-contract classes that follow carry enum values as ints on the wire: an OnSerializing
 * callback copies each enum into its int member, and an OnDeserialized callback parses it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WAutomationControlSpy
    {
        private Control Source { get; set; }

        /// <summary>
        /// Returns null instead of throwing when the handle is zero, does not belong to a Windows
        /// Forms control in this process, or points at a hidden control, so callers must check for
        /// null.
        /// </summary>
        public static WAutomationControlSpy CreateInstance(IntPtr handle)
        {
            if (handle == IntPtr.Zero) //8.8.1
            {
                Log.Debug("abort, reason: empty window handle");
                return null;
            }
            Control source = Control.FromHandle(handle);
            if (source == null)
            {
                Log.Warn("abort, reason: cannot create Control object from handle");
                return null;
            }
            if (source.Visible == false)
            {
                Log.Debug("abort, reason: control is not visible");
                return null;
            }
            return new WAutomationControlSpy { Source = source };
        }

        /// <summary>
        /// Serializes the tree rooted at the control captured by CreateInstance. If that control
        /// has been hidden since, the inner call returns null.
        /// </summary>
        public virtual string TakeSnapshot()
        {
            return WJsonConvert.ToJsonString(TakeSnapshot(Source));
        }

        /// <summary>
        /// Checks the runtime type in a fixed order. PictureBox, CheckBox and ListBox get their own
        /// snapshot types and are treated as leaves, so their child controls are not walked. Any
        /// other visible control gets a base snapshot plus its visible children, taken recursively.
        /// A hidden control returns null and is dropped together with its whole subtree.
        /// </summary>
        private WAutomationControlSnapshot TakeSnapshot(Control ctrl)
        {
            if (ctrl == null || !ctrl.Visible)
            {
                return null;
            }
            PictureBox pic = ctrl as PictureBox;
            if (pic != null)
            {
                return TakeSnapshot(pic);
            }
            CheckBox ckbox = ctrl as CheckBox;
            if (ckbox != null)
            {
                return TakeSnapshot(ckbox);
            }
            ListBox lb = ctrl as ListBox;
            if (lb != null)
            {
                return TakeSnapshot(lb);
            }
            WAutomationControlSnapshot snapshot = new WAutomationControlSnapshot();
            TakeSnapshotCommon(snapshot, ctrl);
            // A failure while walking children keeps the common fields already gathered. Children
            // collected before the failure are lost, because Children is assigned only after the
            // loop.
            try
            {
                if (ctrl.Controls != null && ctrl.Controls.Count > 0)
                {
                    List<WAutomationControlSnapshot> children = new List<WAutomationControlSnapshot>();
                    foreach (Control child in ctrl.Controls)
                    {
                        WAutomationControlSnapshot childSnapshot = TakeSnapshot(child);
                        if (childSnapshot != null)
                        {
                            children.Add(childSnapshot);
                        }
                    }
                    // Children stays null rather than an empty array when no child is visible.
                    if (children.Any())
                    {
                        snapshot.Children = children.ToArray();
                    }
                }
            }
            catch
            {
            }
            return snapshot;
        }

        private WAutomationPictureBoxSnapshot TakeSnapshot(PictureBox pic)
        {
            WAutomationPictureBoxSnapshot snapshot = new WAutomationPictureBoxSnapshot();
            TakeSnapshotCommon(snapshot, pic);
            try
            {
                // The image name comes from Tag, not from the image itself; a null Tag gives null.
                snapshot.ImageName = pic.Tag?.ToString();
            }
            catch
            {
            }
            return snapshot;
        }

        private WAutomationCheckBoxSnapshot TakeSnapshot(CheckBox ckbox)
        {
            WAutomationCheckBoxSnapshot snapshot = new WAutomationCheckBoxSnapshot();
            TakeSnapshotCommon(snapshot, ckbox);
            try
            {
                snapshot.Checked = ckbox.Checked;
            }
            catch
            {
            }
            return snapshot;
        }

        private WAutomationListBoxSnapshot TakeSnapshot(ListBox listbox)
        {
            WAutomationListBoxSnapshot snapshot = new WAutomationListBoxSnapshot();
            TakeSnapshotCommon(snapshot, listbox);
            try
            {
                // Items are stored through ToString, and an empty list leaves Items null. Example:
                // a list holding 1 and "abc" gives ["1", "abc"].
                if (listbox.Items != null && listbox.Items.Count > 0)
                {
                    List<string> list = new List<string>();
                    foreach (var item in listbox.Items)
                    {
                        list.Add(item.ToString());
                    }
                    snapshot.Items = list.ToArray();
                }
            }
            catch
            {
            }
            return snapshot;
        }

        /// <summary>
        /// Each property is read in its own try block, so a getter that throws loses only that
        /// field, which keeps its default of null, 0 or false.
        /// </summary>
        private void TakeSnapshotCommon(WAutomationControlSnapshot snapshot, Control ctrl)
        {
            try
            {
                snapshot.Id = ctrl.Name;
            }
            catch
            {
            }
            try
            {
                snapshot.TypeFullName = ctrl.GetType().FullName;
            }
            catch
            {
            }
            try
            {
                snapshot.Text = ctrl.Text;
            }
            catch
            {
            }
            try
            {
                // Location is relative to the parent's client area, so X and Y are not screen
                // coordinates.
                snapshot.X = ctrl.Location.X;
            }
            catch
            {
            }
            try
            {
                snapshot.Y = ctrl.Location.Y;
            }
            catch
            {
            }
            try
            {
                snapshot.Width = ctrl.Width;
            }
            catch
            {
            }
            try
            {
                snapshot.Height = ctrl.Height;
            }
            catch
            {
            }
            try
            {
                snapshot.Enabled = ctrl.Enabled;
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Wire names are fixed by DataMember, so renaming a property does not change the JSON key.
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationOleLinkSources
    {
        [System.Runtime.Serialization.DataMember(Name = "link_sources")]
        public WAutomationOleLinkSource[] LinkSources { get; set; }
    }

    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationOleLinkSource
    {
        [System.Runtime.Serialization.DataMember(Name = "full_name")]
        public string FullName { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "link_type")]
        public int LinkTypeInt { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public EnumOleLinkType LinkType { get; set; }

        [System.Runtime.Serialization.OnSerializing]
        void OnSerializing(System.Runtime.Serialization.StreamingContext ctx)
        {
            // The enum itself is ignored by the serializer, so only this int copy reaches the
            // output.
            LinkTypeInt = (int)LinkType;
        }

        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            // The string comes from an int, and Enum.TryParse accepts any numeric string, so the
            // parse succeeds here even for a number with no named member, and that number is still
            // stored in LinkType.
            if (Enum.TryParse(LinkTypeInt.ToString(), out EnumOleLinkType val))
            {
                LinkType = val;
            }
        }
    }

    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationOleLinkActionRequest
    {
        [System.Runtime.Serialization.DataMember(Name = "link_source_full_name")]
        public string LinkSourceFullName { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "task_pane_action")]
        public int TaskPaneActionInt { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public EnumAutomationTaskPaneAction TaskPaneAction { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "link_id")]
        public string LinkId { get; set; }

        [System.Runtime.Serialization.OnSerializing]
        void OnSerializing(System.Runtime.Serialization.StreamingContext ctx)
        {
            TaskPaneActionInt = (int)TaskPaneAction;
        }

        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            if (Enum.TryParse(TaskPaneActionInt.ToString(), out EnumAutomationTaskPaneAction val))
            {
                TaskPaneAction = val;
            }
            // After the enum is restored, forward slashes become backslashes, so "C:/docs/a.doc"
            // arrives as "C:\docs\a.doc"; null values stay null.
            LinkSourceFullName = LinkSourceFullName?.Replace('/', '\\');
            LinkId = LinkId?.Replace('/', '\\');
        }
    }

    /// <summary>
    /// The KnownType entries let the data-contract serializer write and read the subclass instances
    /// placed in the base-typed Children array.
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    [System.Runtime.Serialization.KnownType(typeof(WAutomationPictureBoxSnapshot))]
    [System.Runtime.Serialization.KnownType(typeof(WAutomationCheckBoxSnapshot))]
    [System.Runtime.Serialization.KnownType(typeof(WAutomationListBoxSnapshot))]
    public class WAutomationControlSnapshot
    {
        /// <summary>
        /// Filled from SnapshotType only during serialization, so reading it earlier gives 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "snapshot_type")]
        public int SnapshotTypeInt { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public EAutomationSnapshotType SnapshotType { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "id")]
        public string Id { get; set; } // 10.4

        [System.Runtime.Serialization.DataMember(Name = "type_full_name")]
        public string TypeFullName { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "text")]
        public string Text { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "x")]
        public int X { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "y")]
        public int Y { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "width")]
        public int Width { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "height")]
        public int Height { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "enabled")]
        public bool Enabled { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "children")]
        public WAutomationControlSnapshot[] Children { get; set; }

        /// <summary>
        /// Derived constructors run after this one and overwrite SnapshotType with their own kind.
        /// </summary>
        public WAutomationControlSnapshot()
        {
            SnapshotType = EAutomationSnapshotType.Control;
        }

        [System.Runtime.Serialization.OnSerializing]
        void OnSerializing(System.Runtime.Serialization.StreamingContext ctx)
        {
            SnapshotTypeInt = (int)SnapshotType;
        }

        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            if (Enum.TryParse(SnapshotTypeInt.ToString(), out EAutomationSnapshotType val))
            {
                SnapshotType = val;
            }
        }
    }

    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationPictureBoxSnapshot : WAutomationControlSnapshot
    {
        [System.Runtime.Serialization.DataMember(Name = "image_name")]
        public string ImageName { get; set; }

        public WAutomationPictureBoxSnapshot()
        {
            SnapshotType = EAutomationSnapshotType.PictureBox;
        }
    }

    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationCheckBoxSnapshot : WAutomationControlSnapshot
    {
        [System.Runtime.Serialization.DataMember(Name = "checked")]
        public bool Checked { get; set; }

        public WAutomationCheckBoxSnapshot()
        {
            SnapshotType = EAutomationSnapshotType.CheckBox;
        }
    }

    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationListBoxSnapshot : WAutomationControlSnapshot
    {
        [System.Runtime.Serialization.DataMember(Name = "items")]
        public string[] Items { get; set; }

        public WAutomationListBoxSnapshot()
        {
            SnapshotType = EAutomationSnapshotType.ListBox;
        }
    }

    /// <summary>
    /// Uses the same int-on-the-wire pattern as the action request, without path normalization.
    /// </summary>
    [global::System.Runtime.Serialization.DataContract]
    public class WAutomationOleLinkQueryRequest
    {
        [System.Runtime.Serialization.DataMember(Name = "task_pane_query")]
        public int TaskPaneQueryInt { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public EnumAutomationTaskPaneQuery TaskPaneQuery { get; set; }

        [System.Runtime.Serialization.OnSerializing]
        void OnSerializing(System.Runtime.Serialization.StreamingContext ctx)
        {
            TaskPaneQueryInt = (int)TaskPaneQuery;
        }

        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx)
        {
            if (Enum.TryParse(TaskPaneQueryInt.ToString(), out EnumAutomationTaskPaneQuery val))
            {
                TaskPaneQuery = val;
            }
        }
    }
}
