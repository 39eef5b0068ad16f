// Plain stand-in for Acrobat's PDDoc automation object (Acrobat is a Windows host, not here): the
// interface holds the members the code calls; creating the object fails as when Acrobat is not
// installed (class not registered), which the callers handle.
using System.Runtime.InteropServices;

namespace Acrobat
{
    public interface CAcroPDDoc
    {
        bool Open(string szFullPath);
        object GetJSObject();
        string GetInfo(string szInfoKey);
        bool SetInfo(string szInfoKey, string szBuffer);
        bool Save(short nType, string szFullPath);
        bool Close();
    }

    public interface AcroPDDoc : CAcroPDDoc
    {
    }

    public class AcroPDDocClass : AcroPDDoc
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public AcroPDDocClass()
        {
            throw new COMException("Acrobat is not installed: class AcroExch.PDDoc is not registered.", REGDB_E_CLASSNOTREG);
        }

        public bool Open(string szFullPath) => false;
        public object GetJSObject() => null;
        public string GetInfo(string szInfoKey) => null;
        public bool SetInfo(string szInfoKey, string szBuffer) => false;
        public bool Save(short nType, string szFullPath) => false;
        public bool Close() => true;
    }
}
