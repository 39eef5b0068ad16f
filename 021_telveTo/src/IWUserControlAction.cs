/*
 * Contract for a three-button action bar: the left, middle and right buttons each expose text,
 * enabled and visible state and a click event.
 */
using System;

namespace telveTo
{
    public interface IWUserControlAction
    {
        string ButtonLeftText { get; set; }
        bool ButtonLeftEnabled { get; set; }
        bool ButtonLeftVisible { get; set; }

        string ButtonMiddleText { get; set; }
        bool ButtonMiddleEnabled { get; set; }
        bool ButtonMiddleVisible { get; set; }

        string ButtonRightText { get; set; }
        bool ButtonRightEnabled { get; set; }
        bool ButtonRightVisible { get; set; }

        /// <summary>
        /// Shortcuts for common button layouts, in place of setting each button's properties one by
        /// one.
        /// </summary>
        void ShowOnlyCancel();
        void ShowOnlyClose(bool rightButtonEnabled);

        /// <summary>
        /// Each button has its own click event, so a handler does not need to inspect the sender to
        /// tell the buttons apart.
        /// </summary>
        event EventHandler ButtonLeftClicked;
        event EventHandler ButtonMiddleClicked;
        event EventHandler ButtonRightClicked;
    }
}
