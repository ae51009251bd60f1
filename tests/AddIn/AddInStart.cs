using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Cyvovio.Tests.Provider;
using VelleVia;
using VelleVia.Utils;

namespace Cyvovio.Tests.AddIn;

/// <summary>
/// Starts the add-in once, as Revit does, with an appsettings.json beside it that points ApiUrl at
/// the web-service stand-in of the tests.
/// </summary>
public static class AddInStart
{
    private static string? _apiUrl;

    public static UIApplication UIApplication { get; private set; }

    public static IServiceProvider Services(WebServiceFixture service)
    {
        if (_apiUrl != service.ApiUrl)
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location)!, "appsettings.json"),
                $$"""{ "ApiUrl": "{{service.ApiUrl}}", "SendValidationSummary": true, "WriteJsonFiles": false, "ChromiumPath": "/usr/bin/chromium" }""");
            var uiApplication = UIApplication = new UIApplication(new Application());
            Assert.Equal(Result.Succeeded, new App().OnStartup(new UIControlledApplication(uiApplication, new AddInId(Guid.NewGuid()))));
            _apiUrl = service.ApiUrl;
        }

        return AssistData.Services;
    }
}
