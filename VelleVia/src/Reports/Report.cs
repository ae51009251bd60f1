namespace Cyvovio.Reports;

/// <summary>
/// A generated report: the document's bytes (UTF-8 HTML for Markdown, the PDF file for Pdf).
/// </summary>
public class Report
{
    public ReportType Type { get; set; }
    public byte[] Content { get; set; }
}
