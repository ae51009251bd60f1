using Microsoft.Extensions.Configuration;
using VelleVia.Provider.Models;
using Serilog;

namespace VelleVia.Utils;

/// <summary>
/// The add-in's shared state, filled by App on startup and when a model becomes active.
/// </summary>
public static class AssistData
{
    /// <summary>
    /// Settings from the appsettings.json beside the add-in (ApiUrl, SendValidationSummary, Project).
    /// </summary>
    public static IConfiguration Config { get; set; }
    public static ILogger Logger { get; set; }
    public static IServiceProvider Services { get; set; }

    /// <summary>
    /// The user's VelleVia folder (user data, themes, BrowserTemp).
    /// </summary>
    public static string UserFolder { get; set; }

    /// <summary>
    /// The project worked on, from the Project section of the settings (no project screen is in
    /// this code); null when the settings name none.
    /// </summary>
    public static Project? ActiveProject { get; set; }

    public static string RevitModelGuid { get; set; }
    public static string RevitModelName { get; set; }
    public static string RevitVersion { get; set; }
}
