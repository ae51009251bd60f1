using VelleVia.Utils;

namespace VelleVia.Services;

/// <summary>
/// Notifications for the user; written to the add-in's log (AssistData.Logger).
/// </summary>
public class NotificationService
{
    public void ShowError(string title, string message) => AssistData.Logger.Error("{Title}: {Message}", title, message);

    public void ShowWarning(string title, string message) => AssistData.Logger.Warning("{Title}: {Message}", title, message);
}
