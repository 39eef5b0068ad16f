/*
 * Wraps a ProcessStartInfo behind IfIWorkProcessStartInfo and forwards the launch settings to it:
 * file name, arguments, shell use, verb and window style, with Verbs read-only. The same instance
 * is exposed both as the settable ProcessStartInfo property and as Object, which
 * IWorkProcess.StartWithStartInfo hands to Process.Start. CreateInstance and
 * CreateInstanceWithFileName are replaceable factories for an empty start info and for one with a
 * file name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkProcessStartInfo : IfIWorkProcessStartInfo
    {
        /// <summary>
        /// Public and settable, so assigning it changes what every forwarding property and Object
        /// refer to.
        /// </summary>
        public ProcessStartInfo ProcessStartInfo { get; set; }

        public IWorkProcessStartInfo(ProcessStartInfo psi)
        {
            ProcessStartInfo = psi;
        }

        public string Arguments
        {
            get { return ProcessStartInfo.Arguments; }

            set { ProcessStartInfo.Arguments = value; }
        }

        public bool UseShellExecute
        {
            get { return ProcessStartInfo.UseShellExecute; }
            set { ProcessStartInfo.UseShellExecute = value; }
        }

        public string FileName
        {
            get { return ProcessStartInfo.FileName; }
            set { ProcessStartInfo.FileName = value; }
        }

        public string Verb
        {
            // A verb such as "open" or "runas" takes effect only when UseShellExecute is true.
            get { return ProcessStartInfo.Verb; }
            set { ProcessStartInfo.Verb = value; }
        }

        public string[] Verbs
        {
            get { return ProcessStartInfo.Verbs; }
        }

        public ProcessStartInfo Object
        {
            get { return ProcessStartInfo; }
        }

        public System.Diagnostics.ProcessWindowStyle WindowStyle
        {
            get { return ProcessStartInfo.WindowStyle; }
            set { ProcessStartInfo.WindowStyle = value; }
        }

        public static Func<IfIWorkProcessStartInfo> CreateInstance { get; set; } = () =>
        {
            var psi = new ProcessStartInfo();
            return new IWorkProcessStartInfo(psi);
        };
        public static Func<string, IfIWorkProcessStartInfo> CreateInstanceWithFileName { get; set; } = (fileName) =>
        {
            // The file name is only stored; nothing is checked until the process is started.
            var psi = new ProcessStartInfo(fileName);
            return new IWorkProcessStartInfo(psi);
        };
    }
}
