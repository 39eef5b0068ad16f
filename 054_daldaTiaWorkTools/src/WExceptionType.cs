namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Ordered by severity, so a higher value means a more serious entry.
	/// </summary>
	public enum WExceptionType
	{
		// No exception type
		None  = 0,

		// Debug
		Debug = 1,

		// Informational
		Information = 2,

		// Warning
		Warnings = 3,

		// Error
		Errors = 4,

		// Fatal
		Fatal = 5,
	}
}
