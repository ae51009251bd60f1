namespace Cyvovio.Reports;

/// <summary>
/// A report template: its content, the kind of template and the name of the theme it is shown with.
/// </summary>
public interface IReportTemplate
{
    ReportType ReportType { get; }
    string Content { get; }
    string Theme { get; }
}
