namespace Cyvovio.Reports;

/// <summary>
/// A markdown template whose {{ query }} placeholders are filled from the report data.
/// </summary>
public class ReportMdTemplate(string content, string theme, string title) : IReportTemplate
{
    public ReportType ReportType => ReportType.Markdown;
    public string Content { get; } = content;
    public string Theme { get; } = theme;

    /// <summary>
    /// The title of the HTML document; empty gives no title.
    /// </summary>
    public string Title { get; } = title;
}
