namespace daldaTia.IWInterfaces
{
    /// <summary>The return codes of a command's Execute: 0 done, -1 failed.</summary>
    public static class IWConstants
    {
        public const int IWCMDRC_OK = 0;
        public const int IWCMDRC_ERROR = -1;
    }
}
