// The co-authoring worklist command (the IfCoAuthorWorklistCmd contract): the worklist form for
// the selected co-authored document, its actions and revisions, as the history command shows it.
using System.Runtime.InteropServices;

namespace SolleNix.Extension.CoAuthor
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CalleRel.CoAuthorWorklistCmd")]
    [Guid("3C0E5A4B-2F71-4C1D-9B0E-6A7D5C8E1F42")]
    [ComVisible(true)]
    public class CoAuthorWorklistCmd : CoAuthorHistoryCmd, IfCoAuthorWorklistCmd
    {
        public CoAuthorWorklistCmd()
        {
            Name = "CalleRel.CoAuthorWorklistCmd";
        }
    }
}
