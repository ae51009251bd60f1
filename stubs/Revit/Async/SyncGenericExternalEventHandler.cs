// A stand-in for the Revit.Async package (not the real thing): the members the add-in calls.
using Autodesk.Revit.UI;

namespace Revit.Async.Interfaces
{
    /// <summary>
    /// An external event handler that takes a parameter and gives a result: Prepare hands over the
    /// parameter, Execute (when the event is raised) runs the work and completes Prepare's task.
    /// </summary>
    public interface IGenericExternalEventHandler<TParameter, TResult> : IExternalEventHandler
    {
        Task<TResult> Prepare(TParameter parameter);
    }
}

namespace Revit.Async.ExternalEvents
{
    using Revit.Async.Interfaces;

    public abstract class SyncGenericExternalEventHandler<TParameter, TResult> : IGenericExternalEventHandler<TParameter, TResult>, ICloneable
    {
        private TParameter _parameter;
        private TaskCompletionSource<TResult> _completion;

        public abstract string GetName();

        public abstract object Clone();

        protected abstract TResult Handle(UIApplication app, TParameter parameter);

        public Task<TResult> Prepare(TParameter parameter)
        {
            _parameter = parameter;
            _completion = new TaskCompletionSource<TResult>();
            return _completion.Task;
        }

        public void Execute(UIApplication app)
        {
            try
            {
                _completion.SetResult(Handle(app, _parameter));
            }
            catch (Exception e)
            {
                _completion.SetException(e);
            }
        }
    }
}
