/*
 * Routes messages and exceptions to the log4net logger named after the given type, looking the
 * logger up again on each call; the level picks the matching log method.
 */
using System;

using log4net;

namespace UplinkScoreService.Debug
{
	public enum LogLevel
	{
		DEBUG,
		INFO,
		WARN,
		ERROR
	}

	/// <summary>
	/// Writes the client's diagnostics to the log4net logger of the calling type.
	/// </summary>
	public static class DebugConsole
	{
		public static void Writeline(Type type, LogLevel level, string message)
		{
			ILog log = LogManager.GetLogger(type);
			switch (level)
			{
				case LogLevel.DEBUG:
					log.Debug(message);
					break;
				case LogLevel.INFO:
					log.Info(message);
					break;
				case LogLevel.WARN:
					log.Warn(message);
					break;
				// ERROR and any value outside the enum, such as (LogLevel)9, are logged as errors.
				default:
					log.Error(message);
					break;
			}
		}

		public static void LogException(Type type, Exception ex)
		{
			LogManager.GetLogger(type).Error(ex.Message, ex);
		}
	}
}
