// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): event arguments for Promise.UnhandledException.
using System;

namespace RSG
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
