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

        protected void Start(Action<AsyncOperation> work)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work(this);
                    Complete();
                }
                catch (Exception ex)
                {
                    Fail(ex);
                }
            });
        }

        public bool Wait(int millisecondsTimeout = Timeout.Infinite)
        {
            return done.WaitOne(millisecondsTimeout);
        }

        #region Ending

        public void Complete()
        {
            End(AsyncOperationState.Succeeded, null);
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

        /// <summary>Runs the handler when the operation succeeds.</summary>
        public AsyncOperation OnComplete(Action handler)
        {
            return When(successHandlers, handler, () => State == AsyncOperationState.Succeeded, handler);
        }

        /// <summary>Runs the handler when the operation fails; the handler reads Exception.</summary>
        public AsyncOperation Failed(Action handler)
        {
            return When<Action<Exception>>(failureHandlers, ex => handler(), () => State == AsyncOperationState.Failed, handler);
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

        public AsyncOperation ContinueWith(Action continuation)
        {
            var next = new AsyncOperation();
            OnComplete(() =>
            {
                try
                {
                    continuation();
                    next.Complete();
                }
                catch (Exception ex)
                {
                    next.Fail(ex);
                }
            });
            Failed(() => next.Fail(Exception));
            Canceled(next.Cancel);
            return next;
        }

        #endregion

        #region Factories

        public static AsyncOperation Run(Action<Action> work)
        {
            var operation = new AsyncOperation();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work(operation.Complete);
                    operation.Complete();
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

        /// <summary>Starts every operation at once; succeeds when all succeed, fails with the first failure.</summary>
        public static AsyncOperation Parallel(IEnumerable<Func<AsyncOperation>> operations)
        {
            var result = new AsyncOperation();
            List<AsyncOperation> started = operations.Select(start => start()).Where(op => op != null).ToList();
            int pending = started.Count;
            if (pending == 0)
            {
                result.Complete();
            }
            foreach (AsyncOperation operation in started)
            {
                operation.OnComplete(() =>
                {
                    if (Interlocked.Decrement(ref pending) == 0)
                    {
                        result.Complete();
                    }
                });
                operation.Failed(() => result.Fail(operation.Exception));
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
            Complete();
        }
    }
}
