using System;
using System.Management;
using System.Security.Principal;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Class that helps in showing wait cursor
    /// </summary>
    public class WWaitCursor
    {
        //- == Class variables == ------------------------------------

        #region Private  #region ()

        /// <summary>
        /// Represents the form object
        /// </summary>
        protected static IMProgressForm _form = null;

        /// <summary>
        /// Represents the cursor object
        /// </summary>
        protected static Cursor _cursor = null;

        /// <summary>
        /// variable which indicates progress form is active or not
        /// </summary>
        protected static bool _active = false;

        /// <summary>
        /// Guards the form field and the active flag between the form thread and the caller
        /// </summary>
        private static readonly object _formLock = new object();

        #endregion

        //- == Properties == -----------------------------------------

        #region Public Properties

        /// <summary>
        /// Message associated with wait cursor
        /// </summary>
        public static string Message
        {
            set
            {
                if (CheckIfFormAlive())
                {
                    _form.Message = value;
                }
            }
        }

        /// <summary>
        /// is wait cursor active
        /// </summary>
        public static bool Active
        {
            get { return _active; }
        }

        #endregion

        //- == Protected other functions == --------------------------------

        #region Protected functions #region ()

        /// <summary>
        /// Checks whether form is alive or not
        /// </summary>
        /// <returns>true if form is alive; otherwise false</returns>
        protected static bool
            CheckIfFormAlive()
        {
            // When a show has started, the form is created on another thread. This waits up to 10
            // tries of 100 ms, about one second, for it to appear before reporting that it is
            // missing.
            if (_active)
            {
                for (int nTries = 0;
                     _form == null && nTries < 10;
                     nTries++)
                {
                    daldaTia.Utilities.IWorkThread.Sleep(100);
                }
            }

            if (_form != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Function to hide form
        /// </summary>
        protected static void
            HideForm()
        {
            CheckIfFormAlive();
            IMProgressForm form;
            lock (_formLock)
            {
                // The state is cleared even when no form was found. A form shown later sees the
                // cleared flag and closes.
                form = _form;
                _form = null;
                _active = false;
            }
            if (form != null)
            {
                form.Terminate();
            }
        }

        #endregion

        //- == Class methods == --------------------------------------

        #region Public  #region ()

        #region progress form

        /// <summary>
        /// Function which creates form and shows it as modeless
        /// </summary>
        public static Func<string, int, Task> ShowAsync = async (message, minOnScreenTime) =>
        {
            // A second call while one is active only updates the message, so nested calls share
            // one form and one cursor.
            if (_active)
            {
                Message = message;
                return;
            }

            // Set before the form thread starts so that concurrent callers and CheckIfFormAlive
            // see the show as in progress.
            _active = true;

            ShowCursor();

            // Launch our progress form as a modeless dialog
            var timerTask = new TaskCompletionSource<object>();

            var thread = new Thread(new ThreadStart(() =>
            {
                var z = frmProgressForm.CreateInstance();
                z.Message = message;
                z.MinOnScreenTime = minOnScreenTime;
                // The form is handed to Hide only once it is shown, so that Terminate can close
                // it; a form shown after Hide closes at once.
                ((Form)z).Shown += (sender, args) =>
                {
                    bool show;
                    lock (_formLock)
                    {
                        show = _active;
                        if (show)
                        {
                            _form = z;
                        }
                    }
                    if (!show)
                    {
                        ((Form)z).Close();
                    }
                };
                // ShowDialog blocks this separate thread until Terminate closes the form, so the
                // caller's thread stays free to run the work.
                z.ShowDialog();
                (z as IDisposable)?.Dispose();
                timerTask.SetResult(null);
            }));
            // Windows Forms dialogs need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The returned task finishes only after the form has closed and been disposed.
            await timerTask.Task;
        };

        /// <summary>
        /// Sets cursor to wait icon
        /// </summary>
        public static Action ShowCursor = () =>
        {
            // The original cursor is saved only once, so repeated calls do not overwrite it with
            // the wait cursor.
            if (_cursor == null)
            {
                _cursor = Cursor.Current;
                IWorkCursor.Current(Cursors.WaitCursor);
            }
        };

        /// <summary>
        /// Hides the wait cursor, if it is shown
        /// </summary>
        public static Action Hide = () =>
        {
            HideForm();
            if (_cursor != null)
            {
                IWorkCursor.Current(_cursor);
                _cursor = null;
            }
        };

        #endregion

        /// <summary>
        /// Execute a time consuming function while waiting cursor / progress form
        /// can be displayed.
        /// </summary>
        public static object Execute(
            Func<object> f, string message, 
            bool showProgress = true,
            int minOnScreenTime = 0)
        {
            object output = null;
            try
            {
                if (showProgress)
                {
                    // Not awaited, so the work starts at once while the form appears on its own
                    // thread.
                    ShowAsync(message, minOnScreenTime);
                }
                // Exceptions from the work are logged and not rethrown, so this overload returns
                // null on failure.
                output = f();
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.Error, ex, "Execute", 0);
            }
            finally
            {
                if (showProgress)
                {
                    // Run in finally so the form and cursor are removed even when the work throws.
                    Hide();
                }
            }
            return output;
        }

        public static int Execute(
            Func<int> f, string message,
            bool showProgress = true,
            int minOnScreenTime = 0)
        {
            // Minus one is returned when the work throws, so callers cannot tell it apart from a
            // real result of minus one.
            int output = -1;
            try
            {
                if (showProgress)
                {
                    ShowAsync(message, minOnScreenTime);
                }
                output = f();
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.Error, ex, "Execute", 0);
            }
            finally
            {
                if (showProgress)
                {
                    Hide();
                }
            }
            return output;
        }

        public static void Execute(
            Action f, string message,
            bool showProgress = true,
            int minOnScreenTime = 0)
        {
            try
            {
                if (showProgress)
                {
                    ShowAsync(message, minOnScreenTime);
                }
                f();
            }
            catch (Exception ex)
            {
                Log.PublishException(
                    ExceptionType.Error, ex, "Execute", 0);
            }
            finally
            {
                if (showProgress)
                {
                    Hide();
                }
            }
        }

        #endregion
    }
}
