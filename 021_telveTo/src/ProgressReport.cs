namespace telveTo
{
    /// <summary>
    /// Progress reporting while performing operations.
    /// </summary>
    public class ProgressReport
    {
        /// <summary>
        /// progress in percentage.
        /// </summary>
        public int PercentComplete { get; set; }

        /// <summary>
        /// Current process status.
        /// </summary>
        public EStatus Status { get; set; }

        /// <summary>
        /// Output string 
        /// </summary>
        public string Output { get; set; }

        /// <summary>
        /// Current process exit code.
        /// </summary>
        public int? ExitCode { get; set; }
    }
}
