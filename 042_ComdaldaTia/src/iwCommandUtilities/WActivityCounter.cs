/*
 * Tracks the progress of one activity and reports each change to the work agent through
 * WAgentCommunicator.ActivityCounting. Count and CountToEnd do nothing until Activate is called.
 * Counting runs up from 0 to TotlaCount, or down from TotlaCount to 0, depending on the mode
 * chosen at activation.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    public class WActivityCounter
    {
		private WActivityCounter()
		{
		}
		public WActivityCounter(WIPCActivityType t, int total)
		{
			ActivityType = t;
			CurrentCount = 0;
			TotlaCount = total;
			IsActive = false;
			IsCountup = true;
		}

		public bool IsCountup { get; protected set; }
		public WIPCActivityType ActivityType { get; protected set; }
		public int CurrentCount { get; protected set; }
		/// <summary>
		/// The setter is public, so the total can change after construction. Activate reads it to
		/// pick the starting count in down mode.
		/// </summary>
		public int TotlaCount { get; set; }
		public bool IsActive { get; protected set; }

		public void Activate(bool countup = true)
		{
			IsActive = true;
			IsCountup = countup;
			// Resets the start point on every activation. The result of this first report is
			// ignored.
			CurrentCount = IsCountup ? 0 : TotlaCount;
		    WAgentCommunicator.ActivityCounting(ActivityType, TotlaCount, CurrentCount);
		}

		public void Deactivate()
		{
			IsActive = false;
		}

		public bool Count()
		{
			if (!IsActive)
				return false;

			if (IsCountup)
			{
				// Example with a total of 3 counting up: the first three calls report 1, 2 and 3.
				// The fourth makes the count 4, which exceeds 3, so it logs an error, returns
				// false and sends nothing. CurrentCount stays at 4.
				if ((++CurrentCount) > TotlaCount)
				{
					Log.Error(string.Format("current count {0} exceeds total count ({1})", CurrentCount, TotlaCount));
					return false;
				}
			}
			else
			{
				// Counting down, the count reaching 0 still reports. Going to -1 logs an error and
				// returns false without a report.
				if ((--CurrentCount) < 0)
				{
					Log.Error(string.Format("current count {0} is less than 0", CurrentCount));
					return false;
				}
			}
            return WAgentCommunicator.ActivityCounting(ActivityType, TotlaCount, CurrentCount);
		}

		public bool CountToEnd()
		{
			if (!IsActive)
				return false;

			// Check if the current task is finished at first
			if (IsCountup)
            {
                // Jumps straight to the end and reports once. If the count is already at the end,
                // it returns true without sending.
                if (CurrentCount == TotlaCount)
                    return true;

                CurrentCount = TotlaCount;
            }
            else
            {
                if (0 == CurrentCount)
                    return true;

                CurrentCount = 0;
            }
			return WAgentCommunicator.ActivityCounting(ActivityType, TotlaCount, CurrentCount);
        }
	}
}
