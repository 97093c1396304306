// Stand-in for Windows.Foundation's asynchronous operations, as far as the callers use them: AsTask().
namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        Task<TResult> AsTask();
    }

    public interface IAsyncAction
    {
        Task AsTask();
    }

    /// <summary>
    /// Runs the work on the thread pool, as the real operations complete on their own threads.
    /// </summary>
    internal sealed class AsyncOperation<TResult> : IAsyncOperation<TResult>, IAsyncAction
    {
        private readonly Task<TResult> _Task;

        private AsyncOperation(Func<TResult> work)
        {
            _Task = Task.Run(work);
        }

        public static AsyncOperation<TResult> Run(Func<TResult> work) => new AsyncOperation<TResult>(work);

        public Task<TResult> AsTask() => _Task;

        Task IAsyncAction.AsTask() => _Task;
    }
}
