// Part of the XNA replacements in stubs/: the IAsyncResult their Begin*/End* pairs hand out.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal class StubAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private readonly AsyncCallback callback;

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get; private set; }
        public bool IsCompleted { get; private set; }

        public object Value;            // what End* gives back
        public Exception Error;         // what End* throws

        public StubAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public void Complete(object value, Exception error, bool sync)
        {
            Value = value;
            Error = error;
            CompletedSynchronously = sync;
            IsCompleted = true;
            done.Set();
            if (callback != null)
                callback(this);
        }

        public object End()
        {
            done.WaitOne();
            if (Error != null)
                throw Error;
            return Value;
        }
    }
}
