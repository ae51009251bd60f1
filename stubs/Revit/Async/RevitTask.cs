// A stand-in for the Revit.Async package (not the real thing): the members the add-in calls.
using Autodesk.Revit.UI;
using Revit.Async.Interfaces;

namespace Revit.Async;

/// <summary>
/// Runs work in Revit's API context from anywhere: registered handlers are raised by their type,
/// each through an ExternalEvent.
/// </summary>
public static class RevitTask
{
    private static readonly Dictionary<Type, (object Handler, ExternalEvent ExternalEvent)> Handlers = new();

    public static void Initialize(UIControlledApplication application)
    {
        Handlers.Clear();
    }

    public static void RegisterGlobal<TParameter, TResult>(IGenericExternalEventHandler<TParameter, TResult> handler)
    {
        Handlers[handler.GetType()] = (handler, ExternalEvent.Create(handler));
    }

    public static Task<TResult> RaiseGlobal<THandler, TParameter, TResult>(TParameter parameter)
        where THandler : IGenericExternalEventHandler<TParameter, TResult>
    {
        if (!Handlers.TryGetValue(typeof(THandler), out var registered))
        {
            throw new InvalidOperationException($"{typeof(THandler).Name} is not registered");
        }

        var task = ((THandler)registered.Handler).Prepare(parameter);
        registered.ExternalEvent.Raise();
        return task;
    }
}
