namespace VelleVia.Ui;

/// <summary>
/// Shows content dialogs in the add-in's window.
/// </summary>
public interface IContentDialogService
{
    /// <summary>
    /// Shows a dialog with a title, content and a close button; completes when it is closed.
    /// </summary>
    Task ShowSimpleDialogAsync(SimpleContentDialogCreateOptions options, CancellationToken cancellationToken);
}

/// <summary>
/// What a simple content dialog shows.
/// </summary>
public class SimpleContentDialogCreateOptions
{
    public string Title { get; set; }
    public object Content { get; set; }
    public string CloseButtonText { get; set; }
}
