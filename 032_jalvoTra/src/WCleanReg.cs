using System;
using System.Windows.Forms;

namespace jalvoTra
{
    /// <summary>
    /// Removes a package's Uninstall entry (64-bit key, then WOW6432Node); an entry already gone
    /// counts as removed.
    /// </summary>
    public class WCleanReg
    {
        private readonly string _guid;
        private readonly bool _silent;

        private WCleanReg(string guid, bool silent)
        {
            _guid = guid;
            _silent = silent;
        }

        public static Func<string, bool, WCleanReg> CreateInstance { get; } = (guid, silent) => new WCleanReg(guid, silent);

        public bool DeleteUninstallRegkey()
        {
            try
            {
                WRegMgr.DeleteUninstallKey(_guid, false);
                return true;
            }
            catch (Exception e)
            {
                WLogger.Error(e);
                if (!_silent)
                {
                    WMessageBoxEx.Show(e.Message, "daldaTia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return false;
        }
    }
}
