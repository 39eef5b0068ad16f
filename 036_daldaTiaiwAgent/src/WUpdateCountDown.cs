/*
 * Decides whether to show an update countdown, and what it says, from a UTC due-date string and a
 * current-date string in DateTimeStrFormat. DisplayUpdateCountDown has a side effect: it sets the
 * shared static _isHourDifference, which IsHourDifference reports. That flag therefore reflects
 * the last call that showed a countdown. A parse failure yields a 1/1/1900 sentinel rather than an
 * exception, so bad input changes the comparisons instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using daldaTia.Utilities;
using daldaTia.iwObjects;
using System.Globalization;

namespace daldaTia.iwAgent
{
    public static class WUpdateCountDown
    {
        public const String DateTimeStrFormat = "MM/dd/yyyy HH:mm:ss.fff";
        public static bool IsHourDifference { get { return _isHourDifference; } }
        /// <summary>
        /// Starts true and is only rewritten when a countdown is to be shown.
        /// </summary>
        private static bool _isHourDifference = true;

        /// <summary>
        /// True only when the due date is not "" and the current date is earlier. A null or
        /// unparsable due date becomes 1900 and so gives false. An unparsable current date becomes
        /// 1900 and so gives true. If the due date is 36 hours ahead, TotalDays is 1.5, below 2,
        /// and the flag is set to true.
        /// </summary>
        public static bool DisplayUpdateCountDown(String utcUpdateDueDate, String currentDate)
        {
            bool displayUpdateCountDown = false;
            try
            {
                // fetch the Utc UpdateDueDate from channel record and check with current date
                // we need to show count down message only when the update is available
                if ((utcUpdateDueDate != "") && (GetDateTime(currentDate, DateTimeStrFormat) < GetDateTimeFromUtc(utcUpdateDueDate)))
                {
                    displayUpdateCountDown = true;
                    _isHourDifference = GetDateTimeFromUtc(utcUpdateDueDate).Subtract(GetDateTime(currentDate, DateTimeStrFormat)).TotalDays < 2 ? true : false;
                }
            }
            catch(Exception e)
            {
                displayUpdateCountDown = false;
            }

            return displayUpdateCountDown;
        }

        /// <summary>
        /// Parses in any format under the invariant culture. SpecifyKind then relabels the value as
        /// UTC without shifting it. Formatting to DateTimeStrFormat and parsing back cuts it to
        /// milliseconds and returns an Unspecified kind.
        /// </summary>
        public static DateTime GetDateTimeFromUtc(String utc)
        {
            DateTime dtResult = DateTime.Parse("1/1/1900");
            try
            {
                dtResult = GetDateTime(DateTime.SpecifyKind(DateTime.Parse(utc, CultureInfo.InvariantCulture), DateTimeKind.Utc).ToString(DateTimeStrFormat, CultureInfo.InvariantCulture), DateTimeStrFormat);
            }
            catch(Exception e)
            {
                dtResult = DateTime.Parse("1/1/1900");
            }
            return dtResult;
        }

        /// <summary>
        /// ParseExact needs the string to match the format exactly; null or a mismatch yields the
        /// 1900 sentinel.
        /// </summary>
        public static DateTime GetDateTime(String value, String format)
        {
            DateTime dtResult = DateTime.Parse("1/1/1900");
            try
            {
                dtResult = DateTime.ParseExact(value, format, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                dtResult = DateTime.Parse("1/1/1900");
            }
            return dtResult;
        }
        // Get the message to be displayed in the count down
        public static String GetCountDownMessage(String utcUpdateDueDate, String currentDate, String localizationLanguage = null)
        {
            string msgResult = "";
            try
            {
                if (DisplayUpdateCountDown(utcUpdateDueDate, currentDate))
                {
                    if (GetDateTimeFromUtc(utcUpdateDueDate).Subtract(GetDateTime(currentDate, DateTimeStrFormat)).TotalDays >= 2)
                    {
                        msgResult = string.Format("{0}", (int)GetDateTimeFromUtc(utcUpdateDueDate).Subtract(GetDateTime(currentDate, DateTimeStrFormat)).TotalDays);
                    }
                }

                if (DisplayUpdateCountDown(utcUpdateDueDate, currentDate))
                {
                    if (GetDateTimeFromUtc(utcUpdateDueDate).Subtract(GetDateTime(currentDate, DateTimeStrFormat)).TotalDays < 2)
                    {
                        string isoFormat = "";
                        CultureInfo ci;
                        // Null, blank, en-US and en-GB all use en-US, while de-DE, es-ES and pt-BR
                        // use their own culture. Each "dd, " is replaced with "dd (" so that a
                        // pattern such as "dddd, MMMM d, yyyy" becomes "dddd (MMMM d, yyyy)".
                        if( (localizationLanguage == null || localizationLanguage.Trim() == "" || localizationLanguage == "en-US" || localizationLanguage == "en-GB" || localizationLanguage == "de-DE" || localizationLanguage == "es-ES" || localizationLanguage == "pt-BR"))
                        {
                            ci = new CultureInfo(localizationLanguage == null || localizationLanguage.Trim() == "" || localizationLanguage == "en-US" || localizationLanguage == "en-GB" ? "en-US" : localizationLanguage);
                            isoFormat = ci.DateTimeFormat.LongDatePattern + ")";
                            isoFormat = ci.DateTimeFormat.ShortTimePattern + ";" + isoFormat.Replace("dd, ", "dd (");
                            msgResult = GetDateTimeFromUtc(utcUpdateDueDate).ToString(isoFormat, ci);
                        } 
                        else if(localizationLanguage == "fr-FR")
                        {
                            ci = new CultureInfo(localizationLanguage);
                            isoFormat = ci.DateTimeFormat.LongDatePattern + ")";
                            isoFormat = ci.DateTimeFormat.ShortTimePattern + ";" + isoFormat.Replace("dd ", "dd (");
                            msgResult = GetDateTimeFromUtc(utcUpdateDueDate).ToString(isoFormat, ci);
                        }
                        else if (localizationLanguage == "fr-CA" || localizationLanguage == "ja-JP" || localizationLanguage == "zh-CN")
                        {
                            ci = new CultureInfo(localizationLanguage);
                            isoFormat = "(" + ci.DateTimeFormat.LongDatePattern + ")";
                            isoFormat = ci.DateTimeFormat.ShortTimePattern + ";" + isoFormat;
                            msgResult = GetDateTimeFromUtc(utcUpdateDueDate).ToString(isoFormat, ci);
                        }

                    }
                }
            }
            catch(Exception e)
            {
                msgResult = "";
            }

            return msgResult;
        }

        // fetch the utcUpdateDueDate to create the tooltip
        public static string GetUpdateDueDate(WUpdateChannel wUpdateChannel)
        {
            string upToDateString = "";
            try
            {
                if((wUpdateChannel.UpdateDueDate != null) && wUpdateChannel.IsUpdateAvailable)
                {
                    upToDateString = wUpdateChannel.UpdateDueDate.HasValue ? wUpdateChannel.UpdateDueDate.GetValueOrDefault().ToString(DateTimeStrFormat, CultureInfo.InvariantCulture) : null;
                }
            }
            catch(Exception e)
            {
                upToDateString = "";
            }

            return upToDateString;
        }
    }
}
