// Temporary copy (pending): zalnomex.CallIt.Shared.Async.AsyncOperation belongs to 003; remove once 003 is referenced.
using System;
using System.Threading;

namespace zalnomex.CallIt.Shared.Async {
    public class AsyncOperation {
        public AsyncOperation(Action<AsyncOperation> work) {
            ThreadPool.QueueUserWorkItem(_ => { try { work(this); } catch (Exception ex) { Exception = ex; } });
        }
        public Exception Exception { get; private set; }
    }
}
