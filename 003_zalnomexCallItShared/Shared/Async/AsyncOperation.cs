// Background operations with success / failure continuations, as the client's callers use them.
namespace zalnomex.CallIt.Shared.Async
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;

    public enum AsyncOperationState
    {
        Running,
        Succeeded,
        Failed,
        Cancelled
    }

    public class AsyncOperation : INotifyPropertyChanged
    {
        private readonly object sync = new object();
        private readonly List<Action> successHandlers = new List<Action>();
        private readonly List<Action<Exception>> failureHandlers = new List<Action<Exception>>();
        private readonly List<Action> endHandlers = new List<Action>();
        private readonly List<Action> cancelHandlers = new List<Action>();
        private readonly ManualResetEvent done = new ManualResetEvent(false);

        public AsyncOperation()
        {
        }

        public AsyncOperation(Action<AsyncOperation> work)
        {
            Start(work);
        }

        public AsyncOperationState State { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>Share done, 0 to 1.</summary>
        public double Progress { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsCompleted
        {
            get { return State != AsyncOperationState.Running; }
        }

        public bool IsCancelled
        {
            get { return State == AsyncOperationState.Cancelled; }
        }

        protected void Start(Action<AsyncOperation> work)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work(this);
                    Finish();
                }
                catch (Exception ex)
                {
                    Fail(ex);
                }
            });
        }

        public void ReportProgress(double progress)
        {
            Progress = progress;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Progress"));
        }

        public bool Wait(int millisecondsTimeout = Timeout.Infinite)
        {
            return done.WaitOne(millisecondsTimeout);
        }

        #region Ending

        public void Finish()
        {
            End(AsyncOperationState.Succeeded, null);
        }

        public void Complete()
        {
            Finish();
        }

        public void Succeeded()
        {
            Finish();
        }

        public void Fail(Exception exception)
        {
            End(AsyncOperationState.Failed, exception ?? new InvalidOperationException());
        }

        public void Cancel()
        {
            End(AsyncOperationState.Cancelled, null);
        }

        private void End(AsyncOperationState state, Exception exception)
        {
            List<Action> success, cancel, end;
            List<Action<Exception>> failure;
            lock (sync)
            {
                if (State != AsyncOperationState.Running)
                {
                    return;
                }
                Exception = exception;
                State = state;
                success = successHandlers.ToList();
                failure = failureHandlers.ToList();
                cancel = cancelHandlers.ToList();
                end = endHandlers.ToList();
                successHandlers.Clear();
                failureHandlers.Clear();
                cancelHandlers.Clear();
                endHandlers.Clear();
            }
            done.Set();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("State"));
            if (state == AsyncOperationState.Succeeded)
            {
                success.ForEach(h => h());
            }
            else if (state == AsyncOperationState.Failed)
            {
                failure.ForEach(h => h(exception));
            }
            else
            {
                cancel.ForEach(h => h());
            }
            end.ForEach(h => h());
        }

        private AsyncOperation When<TH>(List<TH> handlers, TH handler, Func<bool> applies, Action run)
        {
            lock (sync)
            {
                if (State == AsyncOperationState.Running)
                {
                    handlers.Add(handler);
                    return this;
                }
            }
            if (applies())
            {
                run();
            }
            return this;
        }

        #endregion

        #region Continuations

        public AsyncOperation Success(Action handler)
        {
            return When(successHandlers, handler, () => State == AsyncOperationState.Succeeded, handler);
        }

        public AsyncOperation Succeeded(Action handler)
        {
            return Success(handler);
        }

        public AsyncOperation OperationCompletedWithoutException(Action handler)
        {
            return Success(handler);
        }

        public AsyncOperation OnBackgroundFinish(Action handler)
        {
            return Success(handler);
        }

        public AsyncOperation OnComplete(Action handler)
        {
            return Success(handler);
        }

        public AsyncOperation Failed(Action<Exception> handler)
        {
            return When(failureHandlers, handler, () => State == AsyncOperationState.Failed, () => handler(Exception));
        }

        public AsyncOperation Failed(Action handler)
        {
            return Failed(ex => handler());
        }

        public AsyncOperation Canceled(Action handler)
        {
            return When(cancelHandlers, handler, () => State == AsyncOperationState.Cancelled, handler);
        }

        /// <summary>Runs the handler when the operation ends, however it ends.</summary>
        public AsyncOperation Completed(Action handler)
        {
            return When(endHandlers, handler, () => true, handler);
        }

        public AsyncOperation OnCompleted(Action handler)
        {
            return Completed(handler);
        }

        public AsyncOperation OnFinish(Action handler)
        {
            return Completed(handler);
        }

        public AsyncOperation OnAfterCompleted(Action handler)
        {
            return Completed(handler);
        }

        /// <summary>Runs the handler, when the operation ends, on the synchronization context (UI thread) of the caller.</summary>
        public AsyncOperation ContinueWithDispatcher(Action handler)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            return Completed(() =>
            {
                if (context == null)
                {
                    handler();
                }
                else
                {
                    context.Post(_ => handler(), null);
                }
            });
        }

        public AsyncOperation OperationCompletedWithException(Action handler)
        {
            return Failed(ex => handler());
        }

        public AsyncOperation ContinueWith(Action continuation)
        {
            var next = new AsyncOperation();
            Success(() =>
            {
                try
                {
                    continuation();
                    next.Finish();
                }
                catch (Exception ex)
                {
                    next.Fail(ex);
                }
            });
            Failed(next.Fail);
            Canceled(next.Cancel);
            return next;
        }

        #endregion

        #region Factories

        public static AsyncOperation FromWorkerFunction(Action<AsyncOperation> work)
        {
            return new AsyncOperation(work);
        }

        public static AsyncOperation Run(Action<Action> work)
        {
            var operation = new AsyncOperation();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work(operation.Finish);
                    operation.Finish();
                }
                catch (Exception ex)
                {
                    operation.Fail(ex);
                }
            });
            return operation;
        }

        public static AsyncOperation Cancelled()
        {
            var operation = new AsyncOperation();
            operation.Cancel();
            return operation;
        }

        public static AsyncOperation HandleErrorsIn(AsyncOperation operation, Action onSuccess)
        {
            return operation.Success(onSuccess);
        }

        /// <summary>Starts every operation at once; succeeds when all succeed, fails with the first failure.</summary>
        public static AsyncOperation Parallel(IEnumerable<Func<AsyncOperation>> operations)
        {
            var result = new AsyncOperation();
            List<AsyncOperation> started = operations.Select(start => start()).Where(op => op != null).ToList();
            int pending = started.Count;
            if (pending == 0)
            {
                result.Finish();
            }
            foreach (AsyncOperation operation in started)
            {
                operation.Success(() =>
                {
                    if (Interlocked.Decrement(ref pending) == 0)
                    {
                        result.Finish();
                    }
                });
                operation.Failed(result.Fail);
            }
            return result;
        }

        #endregion
    }

    public class AsyncOperation<T> : AsyncOperation
    {
        public AsyncOperation()
        {
        }

        public AsyncOperation(Func<AsyncOperation<T>, T> work)
        {
            Start(op => Result = work(this));
        }

        public T Result { get; private set; }

        public T GetResult()
        {
            return Result;
        }

        public void Complete(T result)
        {
            Result = result;
            Finish();
        }
    }

    public static class Async
    {
        public static AsyncOperation Do(Action<AsyncOperation> action)
        {
            return new AsyncOperation(action);
        }

        public static AsyncOperation<T> Do<T>(Func<AsyncOperation, T> action)
        {
            return new AsyncOperation<T>(op => action(op));
        }
    }

    public static class AsyncRunner
    {
        public static AsyncOperation Run(AsyncOperation operation)
        {
            return operation;
        }

        /// <summary>Runs the continuation once the operation succeeded; the result ends after it.</summary>
        public static AsyncOperation Run(AsyncOperation operation, Action continuation)
        {
            return operation.ContinueWith(continuation);
        }
    }

    public static class AsyncOperationManager
    {
        public static AsyncOperation CreateOperation(Action<AsyncOperation> work)
        {
            return new AsyncOperation(work);
        }
    }
}
