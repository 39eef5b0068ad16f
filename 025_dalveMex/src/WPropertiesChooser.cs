/*
 * Builds a WinForms context menu in which the user picks which profile attributes are shown and,
 * with enhanced accessibility on, a sort column and direction. CreateInstance hands out one shared
 * chooser. That chooser is either a plugin from WUIPluginLoader or this built-in class, both
 * seeded from ConfigFileReader, with WK_AUTHOR forced into the defaults. Show rebuilds the menu on
 * each call from the default, selected and allowed lists. Toggling an item replaces
 * SelectedProperties and raises PropertyAdded or PropertyRemoved. Sort items only raise Sorting;
 * SortBy and SortOrder stay unchanged unless a subscriber sets them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using daldaTia.Common;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using iwForms;

namespace dalveMex
{
    public class WPropertiesChooser : IWPropertiesChooser
    {
        /// <summary>
        /// The cached chooser; once set, every later CreateInstance call returns it without reading
        /// the configuration again.
        /// </summary>
        private static IWPropertiesChooser Instance { get; set; } = null;

        /// <summary>
        /// The settable factory; the first call decides between the plugin and this class, and
        /// later calls return the cached Instance.
        /// </summary>
        public static Func<IWPropertiesChooser> CreateInstance { get; set; } = () =>
        {
            if (Instance == null)
            {
                Instance = WUIPluginLoader.Load<IWPropertiesChooser>();
                if (Instance != null)
                {
                    Instance.DefaultProperties = ConfigFileReader.DefaultWorkspaceViewProperties;
                    Instance.AllowedProperties = ConfigFileReader.AvailableWorkspaceViewProperties;
                }
                else
                {
                    // The fallback when no plugin loads; the private constructor can be reached
                    // here because the lambda sits inside the class.
                    Instance = new WPropertiesChooser
                    {
                        DefaultProperties = ConfigFileReader.DefaultWorkspaceViewProperties,
                        AllowedProperties = ConfigFileReader.AvailableWorkspaceViewProperties
                    }; 
                }

                // Puts the author first when it is missing: defaults [A, B] become [WK_AUTHOR, A,
                // B]. If the author is already present, the order stays as it is.
                if (!Instance.DefaultProperties.Contains(WSProfileAttributeID.WK_AUTHOR))
                {
                    var tempDefaultProp = new List<WSProfileAttributeID> { WSProfileAttributeID.WK_AUTHOR };
                    tempDefaultProp.AddRange(Instance.DefaultProperties);
                    Instance.DefaultProperties = tempDefaultProp.ToArray();
                }
                // The selection starts as the same array as the defaults. MenuItem_Click always
                // assigns a new array instead of editing it, so the defaults stay unchanged.
                Instance.SelectedProperties = Instance.DefaultProperties;
            }
            
            return Instance;
        };

        /// <summary>
        /// One menu strip is reused for every Show; its items are rebuilt each time.
        /// </summary>
        private ContextMenuStrip ContextMenu { get; set; }
        public WSProfileAttributeID[] DefaultProperties { get; set; } = { };
        public WSProfileAttributeID[] AllowedProperties { get; set; } = { };
        public WSProfileAttributeID[] SelectedProperties { get; set; } = { };
        /// <summary>
        /// SortBy and SortOrder are only read, to mark the current sort item. SortOrder starts as
        /// SortOrder.None, so no sort item is checked until someone assigns it.
        /// </summary>
        public WSProfileAttributeID SortBy { get; set; } = WSProfileAttributeID.WK_AUTHOR;
        public event EventHandler<WPropertiesSelectionChangedEventArgs> PropertyRemoved;
        public event EventHandler<WPropertiesSelectionChangedEventArgs> PropertyAdded;
        public event EventHandler<WPropertySortingEventArgs> Sorting;
        public SortOrder SortOrder { get; set; }

        /// <summary>
        /// Collects every check item AddMenuItem builds; it is cleared whenever the menu items are
        /// cleared.
        /// </summary>
        private readonly List<ToolStripMenuItem> AllMenuItems = new List<ToolStripMenuItem>();


        private WPropertiesChooser()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ContextMenu = new ContextMenuStrip
            {
                AccessibleName = LocalizableResources.AddAndRemoveTooltip
            };
        }

        /// <summary>
        /// The top level shows the defaults first, then any selected attributes not among them, in
        /// selection order. Allowed attributes not yet shown go under More. Example: defaults
        /// [WK_AUTHOR, X], selected [X, Y], allowed [WK_AUTHOR, X, Y, Z] give WK_AUTHOR, X, Y at
        /// the top and Z under More.
        /// </summary>
        public void Show(Control control, Point position)
        {
            // Clearing first keeps repeated Show calls from appending duplicate items.
            ContextMenu.Items.Clear();
            AllMenuItems.Clear();
            var tempDefProps = new List<WSProfileAttributeID>();
            tempDefProps.AddRange(DefaultProperties);

            foreach (WSProfileAttributeID id in SelectedProperties)
            {
                if (!tempDefProps.Contains(id))
                {
                    tempDefProps.Add(id);
                }
            }

            List<WSProfileAttributeID> unAddedProperties = new List<WSProfileAttributeID>();
            unAddedProperties.AddRange(AllowedProperties);

            foreach (WSProfileAttributeID attributeId in tempDefProps)
            {
                // Remove drops only the first match and ignores absent IDs, so a top-level
                // attribute missing from AllowedProperties is still shown.
                unAddedProperties.Remove(attributeId);
                ContextMenu.Items.Add(AddMenuItem(attributeId));
            }

            // More is left out when every allowed attribute is already at the top level.
            if (unAddedProperties.Count > 0)
            {
                ToolStripMenuItem more = new ToolStripMenuItem(LocalizableResources.More);
                ContextMenu.Items.Add(more);
                foreach (WSProfileAttributeID id in unAddedProperties)
                {
                    more.DropDownItems.Add(AddMenuItem(id));
                }
            }
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                // The sort submenu lists only the selected attributes, not defaults that were
                // unchecked.
                AddSortingMenu(ContextMenu, SelectedProperties);
            }

            // With no control, the position is read as screen coordinates; otherwise it is
            // relative to the control.
            if (control == null)
            {
                ContextMenu.Show(position);
            }
            else
            {
                ContextMenu.Show(control, position);
            }
        }
        

        /// <summary>
        /// The author item is always checked and disabled, so it cannot be removed. CheckOnClick
        /// flips Checked before Click fires, which is the state MenuItem_Click reads.
        /// </summary>
        private ToolStripMenuItem AddMenuItem(WSProfileAttributeID attr)
        {
            bool isAuthor = attr == WSProfileAttributeID.WK_AUTHOR;
            ToolStripMenuItem menu = new ToolStripMenuItem
            {
                Text = GetCaptionByID(attr) ?? attr.ToString(),
                Tag = attr,
                Checked = isAuthor || SelectedProperties.Contains(attr),
                CheckOnClick = true,
                Enabled = !isAuthor
            };
            // The accessible name copies the caption, including the enum-name fallback.
            menu.AccessibleName = menu.Text;
            menu.Click += MenuItem_Click;
            AllMenuItems.Add(menu);
            return menu;
        }

        /// <summary>
        /// Adds two items per attribute, ascending and descending. Only the one matching the
        /// current SortBy and SortOrder is built as a checked radio item. Both items carry the
        /// attribute in Tag for the handlers.
        /// </summary>
        private void AddSortingMenu(ContextMenuStrip menu, WSProfileAttributeID[] sortedProperties)
        {
            //Seperator
            menu.Items.Add(new ToolStripSeparator());

            //Sorting Menu
            var sortMenu = new ToolStripMenuItem(LocalizableResources.SORT_BY);
            foreach (WSProfileAttributeID attr in sortedProperties)
            {
                //Sort by Ascending
                ToolStripMenuItem attrSortMenuItemAscending;
                if (attr == SortBy && SortOrder == SortOrder.Ascending)
                {
                    attrSortMenuItemAscending = new ToolStripRadioButtonMenuItem
                    {
                        Text = string.Format(LocalizableResources.IN_ASCENDING, GetCaptionByID(attr) ?? attr.ToString()),
                        Tag = attr,
                        Checked = true
                    };
                }
                else
                {
                    attrSortMenuItemAscending = new ToolStripMenuItem
                    {
                        Text = string.Format(LocalizableResources.IN_ASCENDING, GetCaptionByID(attr) ?? attr.ToString()),
                        Tag = attr
                    };
                }

                //Sort by Descending
                ToolStripMenuItem attrSortMenuItemDescending;
                if (attr == SortBy && SortOrder == SortOrder.Descending)
                {
                    attrSortMenuItemDescending = new ToolStripRadioButtonMenuItem
                    {
                        Text = string.Format(LocalizableResources.IN_DESCENDING, GetCaptionByID(attr) ?? attr.ToString()),
                        Tag = attr,
                        Checked = true
                    };
                }
                else
                {
                    attrSortMenuItemDescending = new ToolStripMenuItem
                    {
                        Text = string.Format(LocalizableResources.IN_DESCENDING, GetCaptionByID(attr) ?? attr.ToString()),
                        Tag = attr,
                    };
                }
                attrSortMenuItemAscending.Click += OnSortItemAscending;
                attrSortMenuItemDescending.Click += OnSortItemDescending;

                sortMenu.DropDownItems.AddRange(new ToolStripItem[] { attrSortMenuItemAscending, attrSortMenuItemDescending });
            }
            menu.Items.Add(sortMenu);
        }

        /// <summary>
        /// Reports the tagged attribute with Ascending; the chooser's own SortBy and SortOrder are
        /// not changed.
        /// </summary>
        private void OnSortItemAscending(object sender, EventArgs e)
        {
            WSProfileAttributeID attr = (WSProfileAttributeID)(sender as ToolStripMenuItem).Tag;
            Sorting?.Invoke(sender, new WPropertySortingEventArgs(attr, SortOrder.Ascending));
        }

        /// <summary>
        /// Reports the tagged attribute with Descending, just like the ascending handler.
        /// </summary>
        private void OnSortItemDescending(object sender, EventArgs e)
        {
            WSProfileAttributeID attr = (WSProfileAttributeID)(sender as ToolStripMenuItem).Tag;
            Sorting?.Invoke(sender, new WPropertySortingEventArgs(attr, SortOrder.Descending));
        }

        /// <summary>
        /// Raises an event only when the new check state differs from the current selection.
        /// Example: selected [A], clicking unchecked B makes it checked, so the selection becomes
        /// [A, B] and PropertyAdded fires for B.
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            var menu = (ToolStripMenuItem)sender;
            var attr = (WSProfileAttributeID)menu.Tag;

            List<WSProfileAttributeID> tempSelectedProperties = new List<WSProfileAttributeID>(SelectedProperties);

            if (SelectedProperties.Contains(attr))
            {
                if (!menu.Checked)
                {
                    tempSelectedProperties.Remove(attr);
                    SelectedProperties = tempSelectedProperties.ToArray();
                    PropertyRemoved?.Invoke(sender, new WPropertiesSelectionChangedEventArgs(attr));
                }
            }
            else
            {
                if (menu.Checked)
                {
                    tempSelectedProperties.Add(attr);
                    SelectedProperties = tempSelectedProperties.ToArray();
                    PropertyAdded?.Invoke(sender, new WPropertiesSelectionChangedEventArgs(attr));
                }
            }
            // Empties the menu after every toggle, so Show must run again to display the new
            // selection.
            ContextMenu.Items.Clear();
            AllMenuItems.Clear();
        }

        /// <summary>
        /// The author attribute gets the LOCATION caption; other captions come from EMMUtilities
        /// and may be null, which callers replace with the enum name.
        /// </summary>
        private static string GetCaptionByID(WSProfileAttributeID prfID)
        {
            if (prfID == WSProfileAttributeID.WK_AUTHOR)
                return LocalizableResources.LOCATION;
            else
                return EMMUtilities.GetCaption(prfID);
        }
    }
}
