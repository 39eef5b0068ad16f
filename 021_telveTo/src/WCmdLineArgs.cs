/*
 * Parses installer switches such as /S, /UNINSTALL, /LOG and /ID into flags and values,
 * case-insensitively and ignoring surrounding spaces. Parse walks the arguments with a shared
 * index that helper methods advance through ref, while a nextStep of 1 tells the loop that the
 * following argument starts with a slash and must be read again as a switch rather than skipped.
 */
using jalvoTra;
using System.Text.RegularExpressions;
using System;

namespace telveTo
{
    public class WCmdLineArgs
    {
        public WCmdLineArgs()
        {
        }

        /// <summary>
        /// Example: ["/uninstall", "App", "/s"] sets Uninstall, stores "App" as ProductName, then
        /// sets IsSilent. Parse returns true only when an action, a log, a GUID or a name was
        /// found, so "/S" on its own returns false.
        /// </summary>
        public bool Parse(string[] args)
        {
            // Only Guid and ProductName are cleared here; the boolean flags and Log keep their
            // earlier values.
            ResetMembers();

            if ((args == null) || (args.Length <= 0))
            {
                return false;
            }

            var i = 0;
            while (i < args.Length)
            {
                int nextStep = 0;

                // Unknown arguments fall through the switch and are skipped.
                switch (args[i].Trim().ToUpperInvariant())
                {
                    case "/S":
                    case "/QUIET":
                        IsSilent = true;
                        break;

                    case "/UNINSTALL":
                        Uninstall = true;
                        ContinueCheckArgs(ref i, args, out nextStep);

                        break;

                    case "/CLEANUP":
                        Cleanup = true;
                        ContinueCheckArgs(ref i, args, out nextStep);

                        break;

                    case "/REPAIR":
                        Repair = true;
                        ContinueCheckArgs(ref i, args, out nextStep);

                        break;

                    case "/L":
                    case "/LOG":
                        // A trailing /LOG with no path makes Parse fail.
                        if (++i == args.Length)
                        {
                            WLogger.Error("missing product name in command line arguments, abort.");
                            return false;
                        }

                        Log = args[i].Trim();

                        break;

                    case "/ID":
                    case "/PN":
                        if (!CheckProductName(ref i, args, out nextStep))
                        {
                            return false;
                        }

                        break;
                }

                // The helper has already moved i onto a slash-prefixed argument, so skipping the
                // increment lets the switch read it next.
                if (nextStep == 1)
                {
                    continue;
                }

                ++i;
            }

            return (Uninstall ||
                     Cleanup ||
                     Repair ||
                     !string.IsNullOrEmpty(Log) ||
                     !string.IsNullOrEmpty(Guid) ||
                     !string.IsNullOrEmpty(ProductName));
        }

        /// <summary>
        /// Moves i to the next argument and returns false when the arguments are exhausted;
        /// nextStep becomes 1 when that argument is another switch.
        /// </summary>
        private bool SkipOrContinue(ref int i, string[] args, out int nextStep)
        {
            nextStep = 0;
            if (++i == args.Length)
            {
                return false;
            }

            var str = args[i].Trim();
            if (str.StartsWith("/"))
            {
                nextStep = 1;
            }

            return true;
        }

        /// <summary>
        /// A missing value is fatal, a value starting with a slash is treated as the next switch, a
        /// braced GUID is stored in Guid, and any other value becomes ProductName.
        /// </summary>
        private bool CheckProductName(ref int i, string[] args, out int nextStep)
        {
            nextStep = 0;
            if (++i == args.Length)
            {
                nextStep = -1;
                WLogger.Error("missing product name in command line arguments, abort.");
                return false;
            }

            var str = args[i].Trim();
            if (!FoundMatchingGuid(str))
            {
                if (str.StartsWith("/"))
                {
                    nextStep = 1;
                    return true;
                }

                ProductName = str;
            }

            return true;
        }

        /// <summary>
        /// Any brace-enclosed text counts as a GUID, with a 100 ms regex timeout. It returns true
        /// whenever Guid is already set, so after a GUID has been captured a later plain value is
        /// not stored as ProductName.
        /// </summary>
        private bool FoundMatchingGuid(string arg)
        {
            if (Regex.Match(arg, @"{(.+?)}", RegexOptions.None, TimeSpan.FromMilliseconds(100)).Success)
            {
                Guid = arg;
            }

            return (!string.IsNullOrEmpty(Guid));
        }

        private void ResetMembers()
        {
            Guid = string.Empty;
            ProductName = string.Empty;
        }

        /// <summary>
        /// An optional value after an action switch becomes ProductName unless it is another switch
        /// or missing.
        /// </summary>
        private bool ContinueCheckArgs(ref int i, string[] args, out int nextStep)
        {
            if (!SkipOrContinue(ref i, args, out nextStep))
            {
                return false;
            }

            if (nextStep == 1)
            {
                return true;
            }

            ProductName = args[i].Trim();

            return true;
        }

        public string Guid { get; protected set; }

        public string ProductName { get; protected set; }

        public string Log { get; protected set; }

        public bool Uninstall { get; protected set; }

        public bool IsSilent { get; protected set; }

        public bool Cleanup { get; protected set; }

        public bool Repair { get; protected set; }
    }
}
