/*
 * Plain data holders for check-in notifications: per-document detail records, and collection types
 * that pair a Message with an Items array of one detail kind. The unlock-overdue and open-overdue
 * details extend the checkout-overdue detail and add IWL strings. The doc-close reminder extends
 * the document detail directly with its own duration and OpenIWL. No type here holds logic, and
 * nothing checks Items for null or empty.
 */
namespace daldaTia.iwAgent
{
    public partial class WSyncCheckinCheckoutOverdueDetail
    {
        // ClientID ... AppVersion come from WSyncCheckinDetail, the base in WServiceEventArgs.cs.
        /// <summary>
        /// Carried as a plain number; the unit is not fixed by this type.
        /// </summary>
        public double CheckoutDuration { get; set; }
    }
    public class WSyncCheckinUnlockOverdueDetail : WSyncCheckinCheckoutOverdueDetail
    {
        public string OpenIWL { get; set; }
        public string UnlockIWL { get; set; }
    }
    /// <summary>
    /// OpenIWL is declared again here rather than in the shared base, so the two subclasses carry
    /// separate, independent properties.
    /// </summary>
    public class WSyncCheckinOpenOverdueDetail : WSyncCheckinCheckoutOverdueDetail
    {
        public string OpenIWL { get; set; }
    }

    public partial class WSyncCheckinDetail
    {
        public string ClientID { get; set; }
        public string DocNum { get; set; }
        public string DocDescr { get; set; }
        public string DocVersion { get; set; }
        public string DocExt { get; set; }
        public string DocState { get; set; }
        public string DocSecurityLevel { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }
    /// <summary>
    /// Derives from the document detail rather than the checkout-overdue detail, so it has its own
    /// CheckedoutDuration and does not inherit CheckoutDuration.
    /// </summary>
    public class WSyncCheckinDocCloseReminderDetail : WSyncCheckinDetail
    {
        public double CheckedoutDuration { get; set; }
        public string OpenIWL { get; set; }
    }

    /// <summary>
    /// Base for the four collection types below, which all share this Message; each subclass adds
    /// an Items array typed to its own detail kind.
    /// </summary>
    public class WSyncCheckinDetails
    {
        public string Message { get; set; }
    }
    public class WSyncCheckinUploadDetails : WSyncCheckinDetails
    {
        public WSyncCheckinUploadDetail[] Items { get; set; }
    }
    public class WSyncCheckinUnlockOverdueDetails : WSyncCheckinDetails
    {
        public WSyncCheckinUnlockOverdueDetail[] Items { get; set; }
    }
    public class WSyncCheckinOpenOverdueDetails : WSyncCheckinDetails
    {
        public WSyncCheckinOpenOverdueDetail[] Items { get; set; }
    }
    public class WSyncCheckinDocCloseReminderDetails : WSyncCheckinDetails
    {
        public WSyncCheckinDocCloseReminderDetail[] Items { get; set; }
    }
}
