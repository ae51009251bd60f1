using System.IO;
using System.Net;
using System.Text;
using Cyvovio.RuleEngine.Selectors;
using Markdig;
using PuppeteerSharp;
using PuppeteerSharp.Media;

namespace Cyvovio.Reports;

/// <summary>
/// Fills a markdown template's {{ query }} placeholders from the request's data, renders it to HTML
/// styled with the theme's files (the theme's folder under <paramref name="themesFolder"/>) and, for
/// ReportType.Pdf, prints that page to PDF with the Chromium found at <paramref name="chromiumPath"/>.
/// </summary>
public class ReportGenerator(string themesFolder, string chromiumPath) : IReportGenerator
{
    private static readonly string[] ChromiumArgs =
    [
        "--headless", "--no-sandbox", "--disable-gpu", "--disable-background-networking",
        "--disable-component-update", "--disable-sync", "--no-first-run"
    ];

    public async Task<Report> Generate(ReportRequest request)
    {
        if (request.Template.ReportType != ReportType.Markdown)
        {
            throw new NotSupportedException($"Template type {request.Template.ReportType} is not supported");
        }

        var themeFolder = Path.GetFullPath(Path.Combine(themesFolder, request.Template.Theme ?? string.Empty));
        var markdown = QueryHelpers.BuildDynamicQueryWithDataFromItem(request.Template.Content, request.Data.Data);
        var html = BuildHtml(markdown, themeFolder, (request.Template as ReportMdTemplate)?.Title);

        return request.Type switch
        {
            ReportType.Markdown => new Report { Type = ReportType.Markdown, Content = Encoding.UTF8.GetBytes(html) },
            ReportType.Pdf => new Report { Type = ReportType.Pdf, Content = await PrintToPdf(html, themeFolder) },
            _ => throw new NotSupportedException($"Report type {request.Type} is not supported")
        };
    }

    /// <summary>
    /// The theme's style sheets are put inline; its other files (images, fonts) are found from the
    /// base address, the theme folder.
    /// </summary>
    private static string BuildHtml(string markdown, string themeFolder, string? title)
    {
        var pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().Build();
        var html = new StringBuilder();
        html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\">");
        html.Append($"<base href=\"{new Uri(themeFolder + Path.DirectorySeparatorChar).AbsoluteUri}\">");
        if (!string.IsNullOrEmpty(title))
        {
            html.Append($"<title>{WebUtility.HtmlEncode(title)}</title>");
        }

        if (Directory.Exists(themeFolder))
        {
            foreach (var styleSheet in Directory.GetFiles(themeFolder, "*.css", SearchOption.AllDirectories).Order(StringComparer.Ordinal))
            {
                html.Append($"<style>{File.ReadAllText(styleSheet)}</style>");
            }
        }

        html.Append("</head><body>").Append(Markdown.ToHtml(markdown, pipeline)).Append("</body></html>");
        return html.ToString();
    }

    /// <summary>
    /// The page is opened from a file in the theme folder, so that the theme's files load beside it.
    /// </summary>
    private async Task<byte[]> PrintToPdf(string html, string themeFolder)
    {
        Directory.CreateDirectory(themeFolder);
        var pagePath = Path.Combine(themeFolder, $"report-{Guid.NewGuid():N}.html");
        await File.WriteAllTextAsync(pagePath, html);
        try
        {
            await using var browser = await Puppeteer.LaunchAsync(new LaunchOptions
            {
                ExecutablePath = chromiumPath,
                Headless = true,
                Args = ChromiumArgs
            });
            await using var page = await browser.NewPageAsync();
            await page.GoToAsync(new Uri(pagePath).AbsoluteUri, WaitUntilNavigation.Load);
            return await page.PdfDataAsync(new PdfOptions { Format = PaperFormat.A4, PrintBackground = true });
        }
        finally
        {
            File.Delete(pagePath);
        }
    }
}
