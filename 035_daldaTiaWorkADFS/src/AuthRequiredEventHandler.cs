namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// Handler for events that require UI/browser-based auth.
    /// </summary>
    public delegate void AuthRequiredHandler(object sender, WAuthEventArgs e);
}
