// The Acrobat host as the add-in commands see it (their ApplicationObject inside Acrobat, where no
// Office application object exists): opens a file in Acrobat's viewer through Acrobat's automation
// (AcroExch.AVDoc) and tells its listeners once it has. BaseOfficeAppPatcher hands the Acrobat host's
// calls to it and to AcrobatPatcher.
using System;
using Acrobat;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinObjects
{
    public class WAddinAcrobatApp
    {
        /// <summary>Raised after a document was opened in Acrobat.</summary>
        public event EventHandler Open;

        /// <summary>Opens the file in Acrobat: 0 when it opened, -1 otherwise (as the Office patchers' OpenDocument).</summary>
        public int OpenDocument(string fileName)
        {
            Log.TraceEnter(fileName);
            CAcroAVDoc avDoc = new AcroAVDocClass();
            if (!avDoc.Open(fileName, string.Empty))
            {
                Log.TraceExit("Acrobat did not open the file");
                return -1;
            }
            Open?.Invoke(this, EventArgs.Empty);
            Log.TraceExit();
            return 0;
        }
    }
}
