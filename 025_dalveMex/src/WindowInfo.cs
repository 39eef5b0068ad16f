using System;
using daldaTia.Utilities;
using System.Collections;

namespace dalveMex
{
	/// <summary>
	/// Provides basic information about a window.
	/// </summary>
	public class WindowInfo
    {
        #region public members

        /// <summary>
        /// Constructs a new instance on WindowInformation
        /// </summary>
        /// <param name="hWnd">The handle of the window to represent.</param>
        /// <param name="strClass">The window class</param>
        /// <param name="strTitle">The window title</param>
        public WindowInfo (IntPtr hWnd, string strClass, string strTitle)
        {
            // Values are stored as given. Nulls are accepted and nothing is read from the handle.
            Handle = hWnd;
            Class = strClass;
            Title = strTitle;
        }
        #endregion

        #region public properties
        /// <summary>
        /// The window's class.
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// The window's title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The window's handle
        /// </summary>
        public IntPtr Handle { get; set; }

        /// <summary>
        /// LEFT and TOP are not set by the constructor and stay 0 until assigned.
        /// </summary>
        public int LEFT { get; set; }

        public int TOP { get; set; }
        #endregion

    }
    /// <summary>
    /// Represents a collection of EnumWindowsItem objects.
    /// </summary>
    public class EnumWindowsCollection : ReadOnlyCollectionBase
    {
        /// <summary>
        /// Adds an EnumWindowsItem to the collection. 
        /// </summary>
        /// <param name="hWnd">The handle of the window to be added.</param>
        public void Add (IntPtr hWnd)
        {
            // There is no duplicate check: adding the same handle twice stores two items, in call
            // order.
            EnumWindowsItem wnd = new EnumWindowsItem (hWnd);
            InnerList.Add (wnd);
        }

        /// <summary>
        /// The EnumWindowsItem at the specified index.
        /// </summary>
        public EnumWindowsItem this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
                // inner ArrayList.
                return  ((EnumWindowsItem)(InnerList[index])); 
            }
        }
    }
}
