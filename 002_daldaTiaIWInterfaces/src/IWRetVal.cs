namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Return values of the commands' Execute: 0 when it ran, -1 when it did not.
    /// </summary>
    public enum IWRetVal
    {
        IW_NO_ERROR = 0,
        IW_ERROR = -1
    }
}
