/*
 * Provides conversions between DateTime and Unix seconds, a time comparison that tolerates small
 * differences, case-insensitive enum parsing, a character reorder into a dashed GUID layout, a
 * time-windowed XOR-and-Base64 encoding of a string, and a Windows toast notification. The methods
 * share no state, but HashString takes its key bytes from SecondsSinceEpoch. FromUnixTime and
 * ToUnixTime bracket their work with Log.TraceEnter and Log.TraceExit, which push and pop the
 * calling thread's debug-log indentation.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace daldaTia.Utilities
{
    public static class MiscUtility
    {
        /// <summary>
        /// Convert from Unix Time to .Net DateTime
        /// </summary>
        /// <param name="unixTime"></param> Epoch Seconds since 1970/01/01 (UTC)
        /// <returns></returns> DateTime
        public static DateTime FromUnixTime(long unixTime)
        {
            Log.TraceEnter();

            // Zero yields default(DateTime), year 1, not the epoch. Other values count seconds
            // from 1970-01-01 UTC; for example, 86400 gives 1970-01-02 00:00 with Kind Utc, and
            // negative values give dates before 1970.
            if (unixTime == 0) { return default(DateTime); }
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var dateTime = epoch.AddSeconds(unixTime);

            Log.TraceExit();
            return dateTime;
        }
        /// <summary>
        /// Convert from .Net DateTime to Unix Time
        /// </summary>
        /// <param name="date"></param> DateTime
        /// <returns></returns> Epoch Seconds since 1970/01/01 (UTC)
        public static long ToUnixTime(DateTime date)
        {
            Log.TraceEnter();

            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats Unspecified-kind values as local time. Convert.ToInt64 rounds
            // fractional seconds to the nearest whole, with ties going to even: 1.5 seconds after
            // the epoch gives 2, and 0.5 gives 0.
            var unixTime = Convert.ToInt64((date.ToUniversalTime() - epoch).TotalSeconds);

            Log.TraceExit();
            return unixTime;
        }

        public static string ToUTCFormat(DateTime dt)
        {
            // Fields are printed as they are, with no conversion, so the trailing Z holds only if
            // dt is already UTC. Milliseconds are padded to three digits, so 5 ms prints as .005.
            return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z",
                dt.Year, dt.Month, dt.Day,
                dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
        }

        public static int IsSameTime(DateTime firstTime, DateTime secondTime)
        {
            // Starts from DateTime.Compare, which compares ticks and ignores Kind, then forces 0
            // in two near-equal cases.
            int isSame = DateTime.Compare(firstTime, secondTime);

            string compResult = string.Empty;

            if (isSame != 0)
            {
                // First case: same date, hour, minute and second, so the two values differ only
                // below one second.
                if (firstTime.Date == secondTime.Date &&
                    firstTime.Hour ==secondTime.Hour &&
                    firstTime.Minute == secondTime.Minute &&
                    firstTime.Second == secondTime.Second                    
                    )
                {
                    isSame = 0;
                }
                else if (firstTime.Date == secondTime.Date &&
                    firstTime.Hour == secondTime.Hour &&
                    firstTime.Minute == secondTime.Minute
                    )
                {
                    // Second case: within the same minute, seconds one apart count as equal. For
                    // example, 10:00:05.9 and 10:00:06.1 give diff -1 and a result of 0. By
                    // contrast, 10:00:59 and 10:01:00 fall in different minutes and still compare
                    // as earlier.
                    int diff = firstTime.Second - secondTime.Second;

                    if (diff == 1 || diff == -1)
                    {
                        isSame = 0;
                    }
                }
            }

            if (isSame == 0)
            {
                compResult = "is the same time as";
            }
            else if (isSame < 0)
            {
                compResult = "is earlier than";
            }
            else
            {
                compResult = "is later than";
            }

            Console.WriteLine("{0} {1} {2}", firstTime, compResult, secondTime);

            Log.Debug(string.Format("firstTime: {0} {1} secondTime: {2}, return: {3}",
                firstTime, compResult, secondTime, isSame));

            // Returns 0 or whatever sign DateTime.Compare gave, not necessarily -1 or 1.
            return isSame;
        }

        /// <summary>
        /// Convert string to enum
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T ToEnum<T>(string value)
        {
            // Parsing ignores case and also accepts numeric strings. Enum.Parse throws on null or
            // on a name matching no member.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Restore a string to standard GUID or ID representation by adding dash or however,
        /// return original string if couldn't convert to GUID, or GUID is not 32-characters long.
        /// </summary>
        /// <param name="s">32-chracter string</param>
        /// <returns>null - id is empty; s - not standard guid format; otherwise restored GUID</returns>
        public static string RestoreString(string s)
        {
            string result = null;
            // A null s throws here. The characters are reversed in every case.
            char[] arySwappedId = s.ToCharArray();
            Array.Reverse(arySwappedId);
            // The input must be exactly 32 characters to be reshaped. Otherwise the reversed
            // characters are returned unchanged in order, and an empty string stays empty.
            if (arySwappedId.Length == 32)
            {
                char[] aryGuid = new char[36];
                int i = 0;
                for (int j = 0; j < 32; ++j)
                {
                    // A dash goes before reversed positions 8, 12, 16 and 20, giving 36 characters
                    // in 8-4-4-4-12 groups: r0–r7, r8–r11, r12–r15, r16–r19, r20–r31. The
                    // characters are not checked to be hexadecimal.
                    switch (j)
                    {
                        case 8:
                        case 12:
                        case 16:
                        case 20:
                            aryGuid[i++] = '-';
                            break;
                        default:
                            break;
                    }
                    aryGuid[i++] = arySwappedId[j];
                }
                result = new string(aryGuid);
            }
            else
            {
                result = new string(arySwappedId);
            }
            return result;
        }

        // Every t seconds, change the ticket.
        public static double SecondsSinceEpoch(int t = 30)
        {
            var utcDate = DateTime.UtcNow;
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Counts whole t-second intervals since the epoch. For example, 95 seconds with t = 30
            // gives 3, and the value changes once every t seconds.
            return Math.Floor((utcDate - epoch).TotalSeconds / t);
        }

        public static string HashString(string s, int t = 30)
        {
            // The interval count becomes eight key bytes in the machine's byte order.
            var epochBytes = BitConverter.GetBytes((ulong)SecondsSinceEpoch(t));
            // Under ASCII encoding, non-ASCII characters become '?' before mixing.
            var rawBytes = System.Text.Encoding.ASCII.GetBytes(s);

            int epochByte = 0;
            for (int i = 0; i < rawBytes.Length; ++i)
            {
                // Key bytes are used in turn and wrap after eight, so input byte 8 reuses key byte
                // 0. The same string gives the same output only within one interval.
                rawBytes[i] = (byte)(rawBytes[i] ^ epochBytes[epochByte]);
                epochByte = (epochByte + 1) % 8;
            }

            return Convert.ToBase64String(rawBytes);
        }

        public static bool SendToastNofication(string sTitle, string sBody, bool bForm = true)
        {
            Form hiddenForm = null;

            #region hidden form for jaws to monitor the notification toast window
            try
            {
                if (bForm)
                {
                    IfIWorkThread wT = IWorkThread.CurrentThread();

                    // The hidden form is made only on an STA thread named VSTA_Main. Anywhere else
                    // no form exists, and the method returns false.
                    if (wT.GetApartmentState() == System.Threading.ApartmentState.STA && wT.Name.Equals("VSTA_Main", StringComparison.OrdinalIgnoreCase))
                    {
                        Log.Debug("show hidden form to force JAWS to read toast notification");

                        // Zero opacity keeps the form invisible while it is shown.
                        hiddenForm = new Form() { AllowTransparency = true, Opacity = 0 };
                        hiddenForm.Show();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info("hidden form error: " + e.Message);
            }

            #endregion

            #region application model id
            try
            {
                NativeMethods.GetCurrentProcessExplicitAppUserModelID(out string appModelId);

                // Falls back to "daldaTia" when the process has no explicit app user model ID.
                if (string.IsNullOrEmpty(appModelId)) appModelId = "daldaTia";

                StringBuilder sbNotification = new StringBuilder();

                sbNotification.Append("<toast><visual><binding template =\"ToastGeneric\">");
                // Title and body go into the XML as raw text, so characters such as < or & make
                // LoadXml throw. The catch logs this at Info and no toast is shown.
                sbNotification.Append("<text>" + sTitle + "</text>");

                // With an empty body, the toast has a single text element.
                if (!string.IsNullOrEmpty(sBody))
                {
                    sbNotification.Append("<text>" + sBody + "</text>");
                }

                sbNotification.Append("</binding></visual></toast>");

                Windows.Data.Xml.Dom.XmlDocument toastXml = new Windows.Data.Xml.Dom.XmlDocument();
                toastXml.LoadXml(sbNotification.ToString());

                Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier(appModelId).Show(
                new Windows.UI.Notifications.ToastNotification(toastXml));
            }
            catch (Exception e)
            {
                Log.Info("Toast notification error: " + e.Message);
            }
            #endregion

            #region
            try
            {
                // Returns true only when the hidden form was created and closed. A toast shown
                // without the form still returns false.
                if (bForm && hiddenForm != null)
                {
                    System.Threading.Thread.Sleep(1);
                    hiddenForm.Close();

                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Info("hidden form error: " + e.Message);
            }
            #endregion

            return false;
        }


    }
}
