using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Cyvovio.Tests.Provider;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using VelleVia;
using VelleVia.Utils;

namespace Cyvovio.Tests.AddIn;

/// <summary>
/// The add-in, started once as Revit does with an appsettings.json beside it that points ApiUrl at
/// the web-service stand-in (tests using it join the "WebService" collection, as AssistData and the
/// token are static), with models opened in the Revit stand-in and the log captured.
/// </summary>
internal static class AddInSession
{
    private static string? _apiUrl;
    private static App _app;
    private static UIControlledApplication _application;

    public static UIApplication UIApplication { get; private set; }

    public static IServiceProvider Services(WebServiceFixture service)
    {
        if (_apiUrl != service.ApiUrl)
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location)!, "appsettings.json"),
                $$"""{ "ApiUrl": "{{service.ApiUrl}}", "SendValidationSummary": true, "WriteJsonFiles": false, "ChromiumPath": "/usr/bin/chromium", "Project": { "Id": "p-1", "Name": "Office tower", "Analyses": [ { "Id": "a-1", "Name": "Quality" } ] } }""");
            UIApplication = new UIApplication(new Application());
            Start();
            _apiUrl = service.ApiUrl;
        }

        return AssistData.Services;
    }

    private static void Start()
    {
        _app = new App();
        _application = new UIControlledApplication(UIApplication, new AddInId(Guid.NewGuid()));
        Assert.Equal(Result.Succeeded, _app.OnStartup(_application));
    }

    /// <summary>
    /// Shuts the add-in down and starts it again, as a new Revit session does.
    /// </summary>
    public static void Restart()
    {
        Assert.Equal(Result.Succeeded, _app.OnShutdown(_application));
        Start();
    }

    public static T Get<T>() => AssistData.Services.GetRequiredService<T>();

    /// <summary>
    /// Writes the model file and opens it as the active document.
    /// </summary>
    public static UIDocument Open(string modelJson)
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("vellevia-model-").FullName, "model.json");
        File.WriteAllText(path, modelJson);
        return UIApplication.OpenAndActivateDocument(path);
    }

    /// <summary>
    /// Replaces AssistData.Logger with one that keeps the events, until disposed.
    /// </summary>
    public static LogCapture CaptureLog() => new();

    internal sealed class LogCapture : ILogEventSink, IDisposable
    {
        private readonly ILogger _previous = AssistData.Logger;
        public List<LogEvent> Events { get; } = new();

        public LogCapture() => AssistData.Logger = new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();

        public void Emit(LogEvent logEvent)
        {
            lock (Events)
                Events.Add(logEvent);
        }

        public List<string> Messages(LogEventLevel level)
        {
            lock (Events)
                return Events.Where(e => e.Level == level).Select(e => e.RenderMessage()).ToList();
        }

        public void Dispose() => AssistData.Logger = _previous;
    }
}
