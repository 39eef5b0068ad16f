using System;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;

namespace daldaTia.iwlBackground
{
	/// <summary>
	/// Settable delegates over the static calls this program makes, so they can be replaced.
	/// </summary>
	internal static class StaticMethods
	{
		internal static Func<IWOptions, string, string, string, string> WOptionsManager_GetOptionValue { get; set; } =
			(options, optionName, optionKey, defaultValue) => WOptionsManager.GetOptionValue(options, optionName, optionKey, defaultValue);
	}
}
