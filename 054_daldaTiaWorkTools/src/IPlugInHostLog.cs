/*
 * Declares the logging contract a plug-in host exposes: Debug, Info, Warn, Error and Fatal calls,
 * each optionally with an exception, plus trace enter and exit markers and PublishException, which
 * takes its level as a WExceptionType.
 */
using System;

namespace daldaTia.Work.Tools
{
	public interface IPlugInHostLog
	{
		void Debug(string message);
		void Debug(object obj);
		void TraceEnter();
		void TraceEnter(string message);
		void TraceExit();
		void TraceExit(string message);
		void Debug(string message, Exception exception);
		void Error(string message);
		void Error(string message, Exception exception);
		void Fatal(string message);
		void Fatal(string message, Exception exception);
		void Info(string message);
		void Info(string message, Exception exception);
		void Warn(string message);
		void Warn(string message, Exception exception);
		void PublishException(WExceptionType logType, Exception exception, object message);
	}
}
