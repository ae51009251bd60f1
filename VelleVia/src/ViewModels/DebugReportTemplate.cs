namespace VelleVia.ViewModels;

using Cyvovio.Reports;

/// <summary>Minimal in-memory report template for debug reports.</summary>
public class DebugReportTemplate(ReportType type, string content, string theme) : IReportTemplate
{
    /// <summary>
    /// Values are fixed at construction and never validated, so nulls are stored as passed.
    /// </summary>
    public ReportType ReportType { get; } = type;
    public string Content { get; } = content;
    public string Theme { get; } = theme;
}
