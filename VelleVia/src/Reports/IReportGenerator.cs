namespace Cyvovio.Reports;

public interface IReportGenerator
{
    /// <summary>
    /// Fills the request's template with its data and renders it as the requested type.
    /// </summary>
    Task<Report> Generate(ReportRequest request);
}
