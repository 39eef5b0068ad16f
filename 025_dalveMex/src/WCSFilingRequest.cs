/*
 * Pairs a MAPIExMessage with a new WCSFilingResult created for each request.
 */
using Interop.MIVONOR;

namespace dalveMex
{
    public class WCSFilingRequest
    {
        public MAPIExMessage MXMessage { get; private set; }

        public virtual WCSFilingResult FilingResult { get; set; } = new WCSFilingResult();

        public WCSFilingRequest(MAPIExMessage mxMessage)
        {
            MXMessage = mxMessage;
        }
    }
}
