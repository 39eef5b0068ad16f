namespace ECWS2
{
    /// <summary>
    /// Return codes of the REST client calls (IiClientV2 answers 0 on success).
    /// </summary>
    public enum TECError
    {
        EC_Success = 0
    }
}
