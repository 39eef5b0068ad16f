/*
 * Exposes a list box to accessibility clients as an outline. The control supplies
 * AccessibleCustomListBox, which reports one child per item and wraps each item in an
 * AccessibleCustomListItem. Each child's name comes from CustomListItem.AccessibleName: the item's
 * text followed by its position in the list. Items must derive from CustomListItem, because
 * GetChild casts with "as" and the wrapper constructor throws ArgumentNullException when it
 * receives null.
 */
using System;
using System.Text;
using System.Windows.Forms;
using daldaTia.Common.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    public class CustomListBox : ListBox
    {
        #region ListBox Events

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new AccessibleCustomListBox(this);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Runs after the base focus handling and passes SelectedIndex, unchanged, as the child
            // id of the Focus event.
            this.AccessibilityNotifyClients(AccessibleEvents.Focus, this.SelectedIndex);
        }

        #endregion
    }

    public class AccessibleCustomListBox : Control.ControlAccessibleObject
    {
        #region Constructor

        public AccessibleCustomListBox(CustomListBox owner)
            : base(owner)
        {
            CustomOwner = owner ?? throw new ArgumentNullException("owner");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kept typed so Items can be read for child count and lookup.
        /// </summary>
        private CustomListBox CustomOwner { get; set; }

        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.Outline;
            }
        }

        public override string DefaultAction
        {
            get
            {
                return "use arrow key to navigate";
            }
        }

        #endregion

        #region Control Methods

        public override int GetChildCount()
        {
            return CustomOwner.Items.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            // Builds a new wrapper on every call, and an index outside Items throws there.
            return new AccessibleCustomListItem(CustomOwner.Items[index] as CustomListItem);
        }

        #endregion
    }

    public abstract class CustomListItem
    {
        #region Constructor

        protected CustomListItem(CustomListBox owner)
        {
            Owner = owner ?? throw new ArgumentNullException("owner");
        }

        #endregion

        #region Properties

        protected CustomListBox Owner { get; set; }

        public string AccessibleName
        {
            get
            {
                // The {0} slot uses the item's ToString. For an item third of five, this is that
                // text, a space, and the resource format filled with 3 and 5.
                return string.Format("{0}{1}", this, GetItemPosition());
            }
        }

        #endregion

        #region Common Methods

        protected string GetItemPosition()
        {
            // An empty list gives an empty suffix, leaving the name as the item's text alone.
            if (Owner.Items.Count <= 0)
                return string.Empty;
            return new StringBuilder().Append(' ').AppendFormat(LocalizableResources.IDS_ITEM_POSITION, Owner.Items.IndexOf(this) + 1, Owner.Items.Count).ToString();
        }
        #endregion
    }

    public class AccessibleCustomListItem : AccessibleObject
    {
        #region Constructors

        public AccessibleCustomListItem(CustomListItem owner)
        {
            CustomOwner = owner ?? throw new ArgumentNullException("owner");
        }

        #endregion

        #region Properties

        private CustomListItem CustomOwner { get; set; }

        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.OutlineItem;
            }
        }

        public override string Name
        {
            get
            {
                return CustomOwner.AccessibleName;
            }
        }
        #endregion
    }
}
