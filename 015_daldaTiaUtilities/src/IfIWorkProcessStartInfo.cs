/*
 * Mirrors ProcessStartInfo launch settings. Verbs depends on FileName, and Verb takes effect only
 * when UseShellExecute is true.
 */
using System.Diagnostics;

namespace daldaTia.Utilities
{
    public interface IfIWorkProcessStartInfo
    {
        string Arguments { get; set; }
        bool UseShellExecute { get; set; }
        string FileName { get; set; }
        string Verb { get; set; }
        string[] Verbs { get; }
        ProcessStartInfo Object { get; }
        ProcessWindowStyle WindowStyle { get; set; }
    }
}
