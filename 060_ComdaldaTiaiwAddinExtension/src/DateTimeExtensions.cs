/*
 * Adds short date and time strings in the UI culture, and a start-of-week calculation whose
 * default first day comes from the thread's formatting culture rather than the UI culture.
 */
using System;
using System.Windows.Forms;
using System.Threading;
namespace Com.daldaTia.iwAddinExtension
{
	internal static class DateTimeExtensions
	{
		/// <summary>Short date in the user interface culture.</summary>
		internal static string ToShortDateUIString(this DateTime dt)
		{
			return dt.ToString("d", System.Globalization.CultureInfo.CurrentUICulture);
		}

		/// <summary>Short time in the user interface culture.</summary>
		internal static string ToShortTimeUIString(this DateTime dt)
		{
			return dt.ToString("t", System.Globalization.CultureInfo.CurrentUICulture);
		}

		internal static DateTime StartOfWeek(this DateTime dt, DayOfWeek? firstDayOfWeek = null)
		{
			var dayOfWeek = firstDayOfWeek ?? Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			// DayOfWeek runs from Sunday=0 to Saturday=6: for a Sunday with a Monday start, 0−1=−1
			// becomes 6, so the result is the Monday six days earlier, at midnight.
			int diff = dt.DayOfWeek - dayOfWeek;
			if (diff < 0)
			{
				diff += 7;
			}
			return dt.AddDays(-1 * diff).Date;
		}
	}
}
