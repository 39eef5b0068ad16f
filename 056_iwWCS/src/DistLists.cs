using System;
using System.Linq;
using Interop.MIVONOR;
using dalveMex;
using System.Diagnostics;
using System.Text;
using daldaTia.Utilities;

namespace iwWCS
{
    /// <summary>
    /// Checks and refreshes itself for specified interval. Allows indexist to return empty array in case of any problems.
    /// </summary>
    public class DistLists
    {
        MAPIExAddressEntry AddressEntry
        {
            get;
        }
        object[] Entries { get; set; }
        Stopwatch StopWatch
        {
            get;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:iwWCS.DistLists"/> class.
        /// </summary>
        /// <param name="addrEntry">Addr entry.</param>
        public DistLists(MAPIExAddressEntry addrEntry)
        {
            // A failed member lookup leaves an empty list rather than throwing.
            AddressEntry = addrEntry;
            try
            {
                Entries = (object[])AddressEntry.DistListsOfMember;
            }
            catch { Entries = new object[0]; }
            StopWatch = new Stopwatch();
            StopWatch.Start();
        }
        /// <summary>
        /// Gets the <see cref="T:iwWCS.DistLists"/> at the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        public MAPIExDistListEntry this[int index]
        {
            get
            {
                return Entries[index] as MAPIExDistListEntry;
            }
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get
            {
                // Reading Length reloads the member lists once DistListRefreshInterval hours have
                // passed.
                if (RequireRefresh()) { Refresh(); }
                return Entries.Length;
            }
        }
        bool RequireRefresh()
        {
            // For example, an interval of 24 refreshes on the first Length read at or after 24
            // hours.
            return StopWatch.Elapsed.TotalHours >= ConfigFileReader.DistListRefreshInterval;
        }
        void Refresh()
        {
            Log.TraceEnter();
            // As in the constructor, a failed member lookup leaves an empty list.
            try
            {
                Entries = (object[])AddressEntry.DistListsOfMember;
            }
            catch { Entries = new object[0]; }
            StopWatch.Restart();
            Log.TraceExit();
        }

        /// <summary>
        /// Converts to comma seperated smtp addresses
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Length is read once so a refresh cannot change the count during the loop.
            int length = Length;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                if(i == length - 1)
                {
                    // The last address gets no trailing comma, giving "a@x,b@y".
                    sb.Append(this[i].SmtpAddress);
                }
                else
                {
                    sb.Append(this[i].SmtpAddress + ",");
                }
            }
            return sb.ToString();
        }
    }
}
