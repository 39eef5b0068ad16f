// Stand-in for DevComponents DotNetBar's BaseItem, ButtonItem and SubItemsCollection: an item
// (a component, not a control) that a ButtonX shows in its drop-down; it holds its name and text
// and raises Click when picked there.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevComponents.DotNetBar
{
    public class BaseItem : Component
    {
        public string Name { get; set; }

        public string Text { get; set; }

        /// <summary>The drop-down shows a separator before this item.</summary>
        public bool BeginGroup { get; set; }

        public event EventHandler Click;

        /// <summary>What picking the item in a drop-down does.</summary>
        internal void RaiseClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }

    public class ButtonItem : BaseItem
    {
        /// <summary>Picking the item toggles Checked.</summary>
        public bool AutoCheckOnClick { get; set; }

        public bool Checked { get; set; }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick)
            {
                Checked = !Checked;
            }
            base.OnClick(e);
        }
    }

    public class SubItemsCollection : Collection<BaseItem>
    {
        public void AddRange(BaseItem[] items)
        {
            foreach (BaseItem item in items)
            {
                Add(item);
            }
        }
    }
}
