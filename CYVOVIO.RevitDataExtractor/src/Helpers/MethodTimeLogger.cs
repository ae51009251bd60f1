/*
 * Formats method timings into the shared log.
 */
using System.Reflection;

namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public static class MethodTimeLogger
	{
		/// <summary>
		/// While this is unset, Log silently drops every entry.
		/// </summary>
		public static DataExtractorLogs Logger;

		public static void Log(MethodBase methodBase, long timeInMs, string message)
		{
			// An empty message gives "Type.Method - 12ms"; otherwise the entry reads "Type.Method
			// - msg in 12 ms".
			if (string.IsNullOrEmpty(message))
			{
				Logger?.AddLog($"{methodBase.DeclaringType.Name}.{methodBase.Name} - {timeInMs}ms");
			}
			else
			{
				Logger?.AddLog($"{methodBase.DeclaringType.Name}.{methodBase.Name} - {message} in {timeInMs} ms");
			}
		}
	}
}
