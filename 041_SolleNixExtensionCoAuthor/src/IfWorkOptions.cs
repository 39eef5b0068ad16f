namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Gives access to work registry
    /// </summary>
    public interface IfWorkOptions
    {
        /// <summary>
        /// Get registry value as string
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="optionKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        string GetOptionValue(string optionName, string optionKey, string defaultValue);

        /// <summary>
        /// Get registry value as bool
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="optionKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        bool GetOptionValueAsBoolean(string optionName, string optionKey, bool defaultValue);

        /// <summary>
        /// Get registry value as int
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="optionKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        int GetOptionValueAsInt(string optionName, string optionKey, int defaultValue);
        /// <summary>
        /// Get email template
        /// </summary>
        /// <param name="templateFileName"></param>
        /// <returns></returns>
        string GetEmailTemplate(string templateFileName);
    }
}
