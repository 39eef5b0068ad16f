/*
 * Keeps an ordered list of backstage "open" buttons and answers ribbon callbacks for a button's
 * label, image, visibility and click action. Each callback reads a 1-based button number from the
 * control id suffix after "grpWorkSiteOpen.OpenButton". Update appends entries and Clear empties
 * the list, so callbacks reflect the buttons added since the last Clear. For any id with that
 * prefix, each callback sets handled to true, even when the number is out of range.
 */
using System.Collections.Generic;

using IWAddinInterfaces = Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	
    internal class BackstageViewOpenToolbuttonsMenu : BackstageViewMenuBase
    {
        private const string ID_grpWorkSiteOpenButton = "grpWorkSiteOpen.OpenButton";
        private const string ACTION_OPENFROM = "daldaTia.OpenFileFrom";

        private const string IMAGE_DocumentWorklist = "DocumentWorklist";

        private enum ButtonType
        {
            Unknown = 0,
            RecentFolders = 1,
            CheckedoutDocuments,
            DocumentWorklist,
            MatterWorklist,
            MyMatters,
            MyFavorites,
        };
        private struct ButtonInfo
        {
            internal ButtonType type;
            internal string location;
            internal string name;
            internal string image;
        }

        /// <summary>
        /// Buttons in display order; ribbon button n maps to element n-1.
        /// </summary>
        private readonly List<ButtonInfo> m_buttons;

        internal BackstageViewOpenToolbuttonsMenu()
        {
            m_buttons = new List<ButtonInfo>();
        }

        internal void Clear()
        {
            m_buttons.Clear();
        }

        internal string GetControlLabel(string ribbonControlId, ref bool handled)
        {
            string val = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return val;

            if (ribbonControlId.StartsWith(ID_grpWorkSiteOpenButton))
            {
                int n;
                // On a failed parse, such as an empty suffix or "x", TryParse leaves n at 0, which
                // fails the range check. "grpWorkSiteOpen.OpenButton2" gives n=2, which is valid
                // only when at least two buttons exist.
                int.TryParse(ribbonControlId.Substring(ID_grpWorkSiteOpenButton.Length), out n);

                if (1 <= n && n <= m_buttons.Count)
                {
                    val = GetButton(n).name;
                }

                handled = true;
            }

            return val;
        }

        /// <summary>
        /// Ignores session and appends one worklist button per call. Without a Clear between calls,
        /// repeated calls add duplicate entries and raise the count of visible buttons.
        /// </summary>
        internal void Update(object session)
        {
            Add(ButtonType.DocumentWorklist, "Worklist", "worklist", IMAGE_DocumentWorklist);
        }

        private void Add(ButtonType type, string name, string location, string image)
        {
            ButtonInfo tmp;

            tmp.type = type;
            tmp.name = name;
            tmp.location = location;
            tmp.image = image;

            m_buttons.Add(tmp);
        }

        internal bool GetControlVisible(string ribbonControlId, ref bool handled)
        {
            bool val = false;

            if (string.IsNullOrEmpty(ribbonControlId))
                return val;

            if (ribbonControlId.StartsWith(ID_grpWorkSiteOpenButton))
            {
                int n;
                int.TryParse(ribbonControlId.Substring(ID_grpWorkSiteOpenButton.Length), out n);

                // A button is visible exactly when its number names an existing entry, so unused
                // numbered slots stay hidden.
                if (1 <= n && n <= m_buttons.Count)
                {
                    val = true;
                }

                handled = true;
            }

            return val;
        }

        internal void OnControlAction(string ribbonControlId, ref IWAddinInterfaces.WAddinBackstageViewActionParams actionParams, ref bool handled)
        {
            if (string.IsNullOrEmpty(ribbonControlId))
                return;

            if (ribbonControlId.StartsWith(ID_grpWorkSiteOpenButton))
            {
                int n;
                int.TryParse(ribbonControlId.Substring(ID_grpWorkSiteOpenButton.Length), out n);

                if (1 <= n && n <= m_buttons.Count)
                {
                    // Every valid button gets the same execute action and action id; this method
                    // does not put the entry's type or location into actionParams.
                    actionParams.ActionType = IWAddinInterfaces.IWEnumBackstageViewActions.wsoActionExecute;
                    actionParams.ActionId = ACTION_OPENFROM;
                }

                handled = true;
            }
        }

        /// <summary>
        /// Converts the 1-based number used in control ids to the list's 0-based index; callers
        /// check the range before calling.
        /// </summary>
        private ButtonInfo GetButton(int i)
        {
            return m_buttons[i - 1];
        }

        internal string GetControlImage(string ribbonControlId, ref bool handled)
        {
            string val = string.Empty;

            if (string.IsNullOrEmpty(ribbonControlId))
                return val;

            if (ribbonControlId.StartsWith(ID_grpWorkSiteOpenButton))
            {
                int n;
                int.TryParse(ribbonControlId.Substring(ID_grpWorkSiteOpenButton.Length), out n);

                // An out-of-range or unparsable id leaves the image name as an empty string.
                if (1 <= n && n <= m_buttons.Count)
                {
                    val = GetButton(n).image;
                }

                handled = true;
            }

            return val;
        }
    }

}
