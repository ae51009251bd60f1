// A stand-in for the Revit.Async package (not the real thing): the members the add-in calls.
using Autodesk.Revit.UI;
using Revit.Async.Interfaces;

namespace Revit.Async;

/// <summary>
/// Runs work in Revit's API context from anywhere: registered handlers are raised by their type,
/// and RunAsync runs a function, each through an ExternalEvent.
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

    public static Task<T> RunAsync<T>(Func<UIApplication, T> function)
    {
        var handler = new FunctionHandler<T>(function);
        var task = handler.Prepare(null);
        ExternalEvent.Create(handler).Raise();
        return task;
    }

    private class FunctionHandler<T>(Func<UIApplication, T> function) : ExternalEvents.SyncGenericExternalEventHandler<object, T>
    {
        public override string GetName() => nameof(RunAsync);

        public override object Clone() => new FunctionHandler<T>(function);

        protected override T Handle(UIApplication app, object parameter) => function(app);
    }
}
