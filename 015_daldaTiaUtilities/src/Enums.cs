namespace daldaTia.Utilities
{
    /// <summary>
    /// Ordered by rising severity, with None as the default value of zero.
    /// </summary>
    public enum ExceptionType
    {
        None,
        Debug,
        Information,
        Warnings,
        Errors,
        Fatal,
    }
    public enum ControllerExceptions
    {
        /// <summary>
        /// Starts at 1, so the default zero value matches no member.
        /// </summary>
        WSException = 1,
        DatabaseUnavailableException,
        PrivilegeException,
        NotEnoughPermissionException,
        UnknownException,
        FormsRendererException,
    }
}
