/*
 * Collects log messages in memory, in the order they are added.
 */
namespace CYVOVIO.RevitDataExtractor.Helpers
{
	public class DataExtractorLogs
	{
		public List<string> Logs { get; } = new List<string>();

		public void AddLog(string message)
		{
			Logs.Add(message);
		}
	}
}
