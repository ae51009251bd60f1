using Jsonata.Net.Native.Json;

namespace Cyvovio.Reports;

/// <summary>
/// The data a report's placeholders are evaluated against.
/// </summary>
public class ReportRequestJTokenData(JToken data)
{
    public JToken Data { get; } = data;
}
