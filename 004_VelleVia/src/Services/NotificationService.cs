using Serilog;
using Serilog.Events;

namespace VelleVia.Services;

/// <summary>
/// Passes notifications for the user to the add-in's window (which shows them) and logs them.
/// </summary>
public class NotificationService
{
    private readonly ILogger _logger;

    public NotificationService(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Raised for every notification; the window subscribes to show it.
    /// </summary>
    public event EventHandler<Notification>? NotificationShown;

    public void ShowError(string title, string message) => Show(new Notification(title, message, LogEventLevel.Error));

    public void ShowWarning(string title, string message) => Show(new Notification(title, message, LogEventLevel.Warning));

    private void Show(Notification notification)
    {
        _logger.Write(notification.Level, "{Title}: {Message}", notification.Title, notification.Message);
        NotificationShown?.Invoke(this, notification);
    }
}

public record Notification(string Title, string Message, LogEventLevel Level);
