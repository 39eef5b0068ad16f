/*
 * Collects the outcome of filing one message: the filed flag, return codes and error details
 * parsed from a response.
 */
namespace dalveMex
{
    public class WCSFilingResult
    {
        public virtual bool IsFiled { get; set; }

        public int LastReturnCode { get; set; }

        public int XRateLimit { get; set; }

        public string Error
        {
            // Error is write-only, and assigning a response body parses it. A key that is not
            // found leaves its property empty, replacing any earlier value.
            set
            {
                var message = string.Empty;
                var code = string.Empty;
                ResponseParser.Parse(value, ref code, ref message);
                ErrorCode = code;
                ErrorMessage = message;
            }
        }

        public string ErrorMessage { get; private set; } = string.Empty;
        public string ErrorCode { get; private set; } = string.Empty;

        public virtual ItemFiledInfo FiledInfo { get; set; } = new ItemFiledInfo();
    }
}
