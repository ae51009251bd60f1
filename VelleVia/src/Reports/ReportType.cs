namespace Cyvovio.Reports;

/// <summary>
/// The kind of document a report is generated as.
/// </summary>
public enum ReportType
{
    Markdown,
    Pdf,
    WordDoc
}
