namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// The level at which Log.PublishException writes an exception.
    /// </summary>
    public enum ExceptionType
    {
        Error,
    }
}
