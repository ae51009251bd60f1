// A stand-in for the Revit host's Autodesk.Revit.UI API (not the real thing): the members the add-in calls.
namespace Autodesk.Revit.UI;

public interface IExternalEventHandler
{
    void Execute(UIApplication app);
    string GetName();
}

/// <summary>
/// A request to run a handler in Revit's API context. Here the session is always idle, so Raise
/// runs the handler at once in the current session.
/// </summary>
public class ExternalEvent
{
    private readonly IExternalEventHandler _handler;

    private ExternalEvent(IExternalEventHandler handler)
    {
        _handler = handler;
    }

    public static ExternalEvent Create(IExternalEventHandler handler) => new(handler);

    public void Raise()
    {
        _handler.Execute(UIApplication.Current);
    }
}
