/*
 * Loads the active project's report templates and turns the selected one into a PDF, which is then
 * opened with the system's default handler. GenerateReport runs a fixed chain. It builds the
 * metadata, then downloads the template's theme and unzips it under the user folder. The generator
 * then renders the template against the metadata, the bytes are written to a BrowserTemp folder,
 * and the file is started through the shell. SelectedReport is read at several steps, so the same
 * template supplies the theme id, the template data and the file name.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;
using VelleVia.Utils;
using VelleVia.Utils.ReportGenerator;
using Cyvovio.Reports;
using Jsonata.Net.Native.Json;
using Serilog;
using VelleVia.Services;
using VelleVia.Core;
using VelleVia.Ui;

namespace VelleVia.ViewModels;

public partial class ReportsViewModel : ObservableObject
{
    private readonly IReportGenerator _reportGenerator;
    private readonly IMetadataProvider _metadataProvider;
    private readonly ICyvovioApiProvider _cyvovioApiProvider;
    private readonly ILogger _logger;
    private readonly NotificationService _notificationService;
    private readonly IRuleResultsProvider _ruleResultsProvider;
    private readonly IUserDataProvider _userDataProvider;
    private readonly IContentDialogService _contentDialogService;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(GenerateReportCommand))]
    private ObservableCollection<ReportTemplate> _reportTemplates = [];
    /// <summary>
    /// Holds the template whose Id, Theme, Data and Name feed every step of generation. When it is
    /// null, GenerateReport fails inside its try block and reports the error.
    /// </summary>
    [ObservableProperty] private ReportTemplate _selectedReport;

    public ReportsViewModel(IReportGenerator reportGenerator,
        IMetadataProvider metadataProvider,
        ICyvovioApiProvider cyvovioApiProvider,
        ILogger logger,
        NotificationService notificationService,
        IRuleResultsProvider ruleResultsProvider,
        IUserDataProvider userDataProvider,
        IContentDialogService contentDialogService)
    {
        _reportGenerator = reportGenerator;
        _metadataProvider = metadataProvider;
        _cyvovioApiProvider = cyvovioApiProvider;
        _logger = logger;
        _notificationService = notificationService;
        _ruleResultsProvider = ruleResultsProvider;
        _userDataProvider = userDataProvider;
        _contentDialogService = contentDialogService;
    }

    [RelayCommand]
    private async Task LoadProjectTemplates()
    {
        var (result, templates) =
            await _cyvovioApiProvider.GetReportTemplates(TokenProvider.Token, AssistData.ActiveProject.Id);

        // On success the list is refilled sorted by name, so the template selected at first is the
        // alphabetically first one. On failure the current list and selection stay as they were,
        // and only a log entry is written.
        if (result.IsSuccessful)
        {
            ReportTemplates.Clear();

            foreach (var template in templates.OrderBy(p=>p.Name))
            {
                ReportTemplates.Add(template);
            }

            if (ReportTemplates.Any())
            {
                SelectedReport = ReportTemplates.First();
            }
        }
        else
        {
            _logger.Error("Could not load reports: {Message}", result.Message);
        }

        // This call is needed because Clear and Add change ReportTemplates in place. The
        // NotifyCanExecuteChangedFor attribute only reacts when the property itself is assigned.
        GenerateReportCommand.NotifyCanExecuteChanged();
    }

    private bool CanCreateReport()
    {
        // The command is enabled once at least one template is loaded. Before the first successful
        // load the list is empty and the command stays disabled.
        return ReportTemplates.Count > 0;
    }

    [RelayCommand(CanExecute = nameof(CanCreateReport))]
    private async Task GenerateReport()
    {
        try
        {
            // The order matters. CreateReport reads _metadataProvider.MetaData, so the metadata
            // must exist first, and the theme is unzipped into Themes/{Theme} before the renderer
            // receives that theme name. CreateReport is always asked for a PDF here, so
            // WriteReportToDisc takes its pdf branch.
            await GenerateMetaData();
            await DownloadTheme();
            var report = await CreateReport(ReportType.Pdf);
            var filePath = WriteReportToDisc(report);
            ShowReportInBrowser(filePath);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error generating report");
            _notificationService.ShowError("Error", "Error generating report. Check the logs for more details...");
        }
    }

    private async Task GenerateMetaData()
    {
        await _metadataProvider.CreateMetaData();
    }

    private async Task DownloadTheme()
    {
        // If the download fails, the method neither writes nor throws, so generation goes on
        // without a freshly unzipped theme.
        var (result, content) =
            await _cyvovioApiProvider.DownloadReportTheme(TokenProvider.Token, AssistData.ActiveProject.Id,
                SelectedReport.Id);
        if (result.IsSuccessful)
        {
            var folderPath = $"{AssistData.UserFolder}/Themes/{SelectedReport.Theme}";
            var fileHandling = new FileHandling();
            fileHandling.UnzipAndWriteToDisk(content, folderPath);
        }
    }

    private async Task<Report> CreateReport(ReportType type)
    {
        // The template is built from the selected template's Data and Theme; the third argument is
        // passed as an empty string.
        var template = new ReportMdTemplate(SelectedReport.Data, SelectedReport.Theme, "");

        // Rendering uses the metadata produced by GenerateMetaData, wrapped as JSON token data.
        return await _reportGenerator.Generate(new ReportRequest
        {
            Template = template,
            Data = new ReportRequestJTokenData(_metadataProvider.MetaData),
            Type = type
        });
    }

    private void ShowReportInBrowser(string target)
    {
        try
        {
            // UseShellExecute hands the path to the operating system, which opens the file with
            // the application registered for its extension.
            var process = new ProcessStartInfo
            {
                FileName = target,
                UseShellExecute = true
            };

            Process.Start(process);
        }
        catch (System.ComponentModel.Win32Exception e)
        {
            // Only this error code produces a notification and a log entry; any other
            // Win32Exception is caught and the method returns with no message.
            if (e.ErrorCode == -2147467259)
            {
                _notificationService.ShowError("Can not open browser", "No (default) browser installed?");
                _logger.Error($"Can not open browser. No browser installed");
            }
        }
    }

    private string WriteReportToDisc(Report report)
    {
        var tempFolderPath = $"{AssistData.UserFolder}/BrowserTemp";
        // The folder is created on demand, and CreateDirectory also creates any missing parent
        // folders.
        if (!Directory.Exists(tempFolderPath))
        {
            Directory.CreateDirectory(tempFolderPath);
        }

        // The time is given to the second, for example "Report X - " followed by an eight-digit
        // date, a space and a six-digit time. Two reports from the same template within one second
        // share a name, and the second overwrites the first. Characters that a file name may not
        // hold, such as a slash, are dropped from the template's name, so the file stays in the folder.
        var datumTid = DateTime.Now.ToString("yyyyMMdd HHmmss");
        var fileName = $"Report {string.Concat(SelectedReport.Name.Split(Path.GetInvalidFileNameChars()))} - {datumTid}";
        string target;
        switch (report.Type)
        {
            case ReportType.WordDoc:
                target = WriteToFile(tempFolderPath, fileName, "docx", report.Content);
                break;
            case ReportType.Markdown:
                // Markdown reports arrive as bytes and are decoded as UTF-8 text before being
                // saved with an html extension.
                target = WriteToFile(tempFolderPath, fileName, "html", System.Text.Encoding.UTF8.GetString(report.Content));
                break;
            case ReportType.Pdf:
                target = WriteToFile(tempFolderPath, fileName, "pdf", report.Content);
                break;
            // This branch is reached only for types not listed above; the exception propagates to
            // the catch in GenerateReport.
            default: throw new NotSupportedException($"Report type {report.Type} is not supported");
        }

        return target;
    }

    private string WriteToFile(string folderPath, string fileName, string extension, byte[] content)
    {
        // Any existing file with the same name is overwritten, and the full path is returned for
        // ShowReportInBrowser.
        var target = $"{folderPath}\\{fileName}.{extension}";
        File.WriteAllBytes(target, content);
        return target;
    }

    private string WriteToFile(string folderPath, string fileName, string extension, string content)
    {
        // This text overload is used for decoded markdown; File.WriteAllText writes UTF-8 by
        // default.
        var target = $"{folderPath}\\{fileName}.{extension}";
        File.WriteAllText(target, content);
        return target;
    }
}
