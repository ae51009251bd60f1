namespace Cyvovio.Reports;

/// <summary>
/// What to generate: the template, the data that fills it and the kind of document wanted.
/// </summary>
public class ReportRequest
{
    public IReportTemplate Template { get; set; }
    public ReportRequestJTokenData Data { get; set; }
    public ReportType Type { get; set; }
}
