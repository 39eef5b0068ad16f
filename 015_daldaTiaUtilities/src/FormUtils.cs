/*
 * Saves and restores a form's position, size, screen and window state in the current user's
 * registry, under a key made of the forms root, the process name, the form name and a DPI ratio
 * such as "144x144". StoreFormSizeAndLocation writes those values. RestoreFormSizeAndLocation
 * reads them back through GetPreferredFormSizeAndLocation, pulls the form back onto a screen and
 * shrinks it to fit, and maximizes it last. The other members are separate helpers: one runs a
 * designer-style initializer under a chosen UI culture, one disposes a control tree depth-first,
 * and one tests for the left mouse button.
 */
namespace daldaTia.Utilities
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    public static class FormUtils
    {
        /// <summary>
        /// Root for every form key; the full path is root\process name\form name\DPI ratio, so each
        /// executable, form and display scaling gets its own saved layout.
        /// </summary>
        public const string FORMS_ROOT_KEY = @"Software\daldaTia\Work\10.0\Client\Office\Forms";
        private const string FORM_STARTING_X_POSITION_REGISTRY_VALUE_NAME = "XStart";
        private const string FORM_STARTING_Y_POSITION_REGISTRY_VALUE_NAME = "YStart";
        private const string FORM_STARTING_WIDTH_REGISTRY_VALUE_NAME = "Width";
        private const string FORM_STARTING_HEIGHT_REGISTRY_VALUE_NAME = "Height";
        private const string FORM_STARTING_SCREEN_REGISTRY_VALUE_NAME = "Screen";
        private const string FORM_WINDOW_STATE_REGISTRY_VALUE_NAME = "WindowState";
        private const string PATH_DELIMITER = @"\";

        public static void StoreFormSizeAndLocation(string formName, Form form)
        {
            // Passing 0 fails the DPI check below, so this overload always stores under the
            // current DPI ratio.
            StoreFormSizeAndLocationForDpi(formName, form, 0);
        }

        public static void StoreFormSizeAndLocation(string formName, Form form, int dpi)
        {
            StoreFormSizeAndLocationForDpi(formName, form, dpi);
        }

        private static void StoreFormSizeAndLocationForDpi(string formName, Form form, int dpi)
        {
            string keyName = FORMS_ROOT_KEY + PATH_DELIMITER + GetProcessName() + PATH_DELIMITER + formName;
            // Only 96 and steps of 24 above it are accepted as explicit DPIs (96, 120, 144, 168,
            // 192…). For dpi 144, (144-96)%24 is 0, so "144x144" is written as the form key's
            // default value and used as the subkey. For dpi 110, or 0 from the short overload, the
            // live ratio is used and the default value is left untouched.
            if (dpi >= 96 && (dpi - 96) % 24 == 0)
            {
                string dpiRatio = string.Format("{0}x{1}", dpi, dpi);
                RegistryHandler.SetStringValue(keyName, string.Empty, dpiRatio);
                keyName = keyName + PATH_DELIMITER + dpiRatio;
            }
            else
            {
                keyName = keyName + PATH_DELIMITER + GetCurrentDPIRatio();
            }

            // A maximized or minimized form reports its full-screen or icon bounds, so
            // RestoreBounds is stored instead to keep the normal-window rectangle that restore
            // needs.
            if (FormWindowState.Normal == form.WindowState)
            {
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_X_POSITION_REGISTRY_VALUE_NAME, form.Location.X.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_Y_POSITION_REGISTRY_VALUE_NAME, form.Location.Y.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_WIDTH_REGISTRY_VALUE_NAME, form.Width.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_HEIGHT_REGISTRY_VALUE_NAME, form.Height.ToString());
            }
            else
            {
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_X_POSITION_REGISTRY_VALUE_NAME, form.RestoreBounds.X.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_Y_POSITION_REGISTRY_VALUE_NAME, form.RestoreBounds.Y.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_WIDTH_REGISTRY_VALUE_NAME, form.RestoreBounds.Width.ToString());
                RegistryHandler.SetStringValue(keyName, FORM_STARTING_HEIGHT_REGISTRY_VALUE_NAME, form.RestoreBounds.Height.ToString());
            }

            Screen screen = Screen.FromControl(form);
            RegistryHandler.SetStringValue(keyName, FORM_STARTING_SCREEN_REGISTRY_VALUE_NAME, screen.DeviceName);
            // Stored as the enum's integer, which IsFormMaximized compares with 2, the value of
            // FormWindowState.Maximized.
            RegistryHandler.SetStringValue(keyName, FORM_WINDOW_STATE_REGISTRY_VALUE_NAME, ((int)(form.WindowState)).ToString());
        }

        private static string GetProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// True only if the value exists and parses as an int. A missing value leaves -1, and a
        /// present but unparseable one leaves 0, the result of a failed TryParse.
        /// </summary>
        private static bool GetRegistryValueAsInt(string keyName, string valueName, out int value)
        {
            bool success = false;
            if (GetRegistryValueAsString(keyName, valueName, out string valueString))
            {
                success = int.TryParse(valueString, out value);
            }
            else
            {
                value = -1;
            }

            return success;
        }

        private static bool GetRegistryValueAsString(string keyName, string valueName, out string value)
        {
            bool success = false;
            // An empty string is the default for a missing value, so a stored empty string also
            // counts as not found.
            value = RegistryHandler.GetStringValue(keyName, valueName, string.Empty);
            if (string.IsNullOrEmpty(value))
            {
                success = false;
            }
            else
            {
                success = true;
            }

            return success;
        }

        public static bool IsFormMaximized(string formName)
        {
            // Reads from the subkey for the current DPI, not from the ratio saved in the form
            // key's default value. If the value is missing, valueInt is -1, which means not
            // maximized.
            string keyName = FORMS_ROOT_KEY + PATH_DELIMITER + GetProcessName() + PATH_DELIMITER + formName + PATH_DELIMITER + GetCurrentDPIRatio();
            _ = GetRegistryValueAsInt(keyName, FORM_WINDOW_STATE_REGISTRY_VALUE_NAME, out int valueInt);

            return valueInt.Equals(2);
        }

        public static bool RestoreFormSizeAndLocation(string formName, Form form)
        {
            // This call has already set StartPosition and Location when it succeeds; only the size
            // is left for this method to apply.
            bool success = GetPreferredFormSizeAndLocation(formName, form, out Size preferredSize);

            if (success)
            {
                form.Size = preferredSize;
            }

            // These steps run even when nothing was stored, so a first-time form is still centered
            // if it is off-screen and is clamped to the screen size. The returned flag reports
            // only whether the registry read succeeded.
            if (!IsFormOnScreen(form))
            {
                CenterFormOnScreen(form);
            }

            FitFormToScreen(form);

            // Maximizing is done last, after size and location are settled.
            if (IsFormMaximized(formName))
            {
                form.WindowState = FormWindowState.Maximized;
            }

            return success;
        }

        /// <summary>
        /// Returns true if some portion of the form is on a screen.  This is useful for
        /// figuring out if a form can be seen by a user.
        /// </summary>
        private static bool IsFormOnScreen(Form form)
        {
            Screen screen = Screen.FromControl(form);

            // Edges count as inclusive. With a screen from 0 to 1920, a form at X = 1920 passes,
            // even though Bounds.Right lies one past the last pixel.
            bool result = (form.Location.X <= screen.Bounds.Right);
            result &= (form.Location.Y <= screen.Bounds.Bottom);
            result &= (form.Location.X + form.Width >= screen.Bounds.Left);
            result &= (form.Location.Y + form.Height >= screen.Bounds.Top);

            return result;
        }

        /// <summary>
        /// Fit the form to the screen.
        /// </summary>
        private static void FitFormToScreen(Form form)
        {
            Screen screen = Screen.FromControl(form);
            // Only shrinks width and height to the whole screen bounds (not the working area). It
            // never moves the form, so a clamped form can still extend past an edge.
            if (form.Width > screen.Bounds.Width)
            {
                form.Width = screen.Bounds.Width;
            }

            if (form.Height > screen.Bounds.Height)
            {
                form.Height = screen.Bounds.Height;
            }
        }

        /// <summary>
        /// Center the form to the screen.
        /// </summary>
        public static void CenterFormOnScreen(Form form)
        {
            Screen screen = Screen.FromControl(form);
            // Centers using the working-area size but the full-bounds origin. For a 1920-wide
            // screen at Left 0 and an 800-wide form, x = (1920-800)/2 = 560.
            int x = screen.Bounds.Left + (screen.WorkingArea.Width - form.Width) / 2;
            int y = screen.Bounds.Top + (screen.WorkingArea.Height - form.Height) / 2;

            // form should be in viewable area
            if (x + form.Width > screen.Bounds.Right)
            {
                x = screen.Bounds.Right - form.Width;
            }

            // The left and top clamps run after the right and bottom ones, so a form larger than
            // the screen is pinned to the top-left. For width 2000 on 1920: x = -40, then the
            // right clamp gives -80, then the left clamp gives 0.
            if (x < screen.Bounds.Left)
            {
                x = screen.Bounds.Left;
            }

            if (y + form.Height > screen.Bounds.Bottom)
            {
                y = screen.Bounds.Bottom - form.Height;
            }

            if (y < screen.Bounds.Top)
            {
                y = screen.Bounds.Top;
            }

            form.Location = new Point(x, y);
        }

        public static bool GetPreferredFormSizeAndLocation(string formName, Form form, out Size preferredSize)
        {
            return GetPreferredFormSizeAndLocationForDpi(formName, form, out preferredSize, out string dpiRatio);
        }

        public static bool GetPreferredFormSizeAndLocation(string formName, Form form, out Size preferredSize, out string dpiRatio)
        {
            return GetPreferredFormSizeAndLocationForDpi(formName, form, out preferredSize, out dpiRatio);
        }

        private static bool GetPreferredFormSizeAndLocationForDpi(string formName, Form form, out Size preferredSize, out string dpiRatio)
        {
            bool isSuccessful = false;
            int x = -1;
            int y = -1;
            int width = -1;
            int height = -1;
            string screen = string.Empty;

            string keyName = FORMS_ROOT_KEY + PATH_DELIMITER + GetProcessName() + PATH_DELIMITER + formName;

            // The form key's default value holds the ratio written by a store call that passed an
            // explicit DPI. Without it, the current ratio is used. The ratio chosen is also
            // returned to callers through dpiRatio.
            if (!GetRegistryValueAsString(keyName, string.Empty, out dpiRatio))
            {
                dpiRatio = GetCurrentDPIRatio();
            }

            keyName = keyName + PATH_DELIMITER + dpiRatio;
            // The && chain stops at the first missing or unparseable value, so a partly written
            // key counts as nothing stored, and the form is left untouched.
            bool areAllFormPositionValuesGotten =
                       GetRegistryValueAsInt(keyName, FORM_STARTING_X_POSITION_REGISTRY_VALUE_NAME, out x)
                    && GetRegistryValueAsInt(keyName, FORM_STARTING_Y_POSITION_REGISTRY_VALUE_NAME, out y)
                    && GetRegistryValueAsInt(keyName, FORM_STARTING_WIDTH_REGISTRY_VALUE_NAME, out width)
                    && GetRegistryValueAsInt(keyName, FORM_STARTING_HEIGHT_REGISTRY_VALUE_NAME, out height)
                    && GetRegistryValueAsString(keyName, FORM_STARTING_SCREEN_REGISTRY_VALUE_NAME, out screen);

            preferredSize = default(Size);
            if (areAllFormPositionValuesGotten)
            {
                // Manual is required for Location to take effect when the form is shown. The size
                // is only returned, and the caller applies it.
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(x, y);
                preferredSize = new Size(width, height);

                Screen currentScreen = Screen.FromControl(form);
                // Screen.FromControl sees the location just assigned. If that position falls on a
                // screen other than the saved one, or off screen, the form falls back to centering
                // on its parent.
                if (!screen.Equals(currentScreen.DeviceName) || !IsFormOnScreen(form))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                }

                isSuccessful = true;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Returns "&lt;LOGPIXELSX&gt;x&lt;LOGPIXELSY&gt;". For
        /// example, "96x96" at 100% scaling and "144x144" at 150%.
        /// </summary>
        public static string GetCurrentDPIRatio()
        {
            string ratio;
            // Graphics.FromHwnd(IntPtr.Zero) gives a desktop surface. Its DpiX/DpiY are the
            // fallback values that stand when the native call is unavailable, as the catches
            // allow.
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // Without gdi32 (Mono) the Graphics' own resolution stands.
                int dpiX = (int)g.DpiX, dpiY = (int)g.DpiY;
                IntPtr desktop = g.GetHdc();
                try
                {
                    dpiX = NativeMethods.GetDeviceCaps(desktop, NativeMethods.LOGPIXELSX);
                    dpiY = NativeMethods.GetDeviceCaps(desktop, NativeMethods.LOGPIXELSY);
                }
                catch (EntryPointNotFoundException) { }
                catch (DllNotFoundException) { }
                finally
                {
                    // The HDC taken by GetHdc must be released before the Graphics is disposed at
                    // the end of the using block.
                    g.ReleaseHdc(desktop);
                }
                ratio = dpiX.ToString() + "x" + dpiY.ToString();
            }

            return ratio;
        }


        /// <summary>
        /// With a null culture, f runs under the thread's current UI culture and nothing is
        /// swapped. prevCulture is set only when a swap happened, so only that case is restored.
        /// </summary>
        public static void InitializeComponent(CultureInfo culture, System.Action f)
        {
            CultureInfo prevCulture = null;
            if (culture != null)
            {
                // switch to the language requested by the user before  
                // initializecomponent
                prevCulture = Thread.CurrentThread.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }

            f();

            if (prevCulture != null)
            {
                // restore
                Thread.CurrentThread.CurrentUICulture = prevCulture;
            }
        }

        /// <summary>
        /// Dispose a control and all its child controls.  No-op if passed a null control.
        /// </summary>
        /// <param name="c">-- Control to traverse.</param>
        public static void DisposeControl(Control c)
        {
            if (c != null)
            {
                // The using block disposes c only after all its descendants have been disposed, so
                // disposal goes depth-first, children before parents.
                using (c)
                {
                    DisposeChildControlsOf(c);
                }
            }
        }

        /// <summary>
        /// Use DisposeControl.  This function will not dispose the parameter it will only dispose
        /// the children.
        /// </summary>
        /// <param name="c">Parent control.  Will cause a child to be disposed!</param>
        public static void DisposeChildControlsOf(Control c)
        {
            if (c?.Controls != null)
            {
                // The code always takes index 0 and removes it before disposing it, so the
                // collection shrinks each pass and the loop ends once the collection is empty.
                // Each child is detached from its parent before it is disposed.
                while (c.Controls.Count > 0)
                {
                    Control child = c.Controls[0];
                    c.Controls.RemoveAt(0);

                    FormUtils.DisposeControl(child);
                }
            }

            // we're done, let the caller dispose the control itself (if it wants to)
        }

        public static bool IsMouseClick(MouseButtons button)
        {
            // True whenever the Left flag is set, even if it is combined with other buttons.
            return (button & MouseButtons.Left) == MouseButtons.Left;
        }
    }
}
