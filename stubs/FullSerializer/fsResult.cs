// Stand-in for FullSerializer's fsResult: whether a serializer step succeeded, and why not.
namespace FullSerializer
{
    /// <summary>
    /// The library's fsResult also holds messages and warnings; this stub keeps a single error
    /// text.
    /// </summary>
    public struct fsResult
    {
        private readonly string _error;

        private fsResult(string error)
        {
            _error = error;
        }

        internal static fsResult Success
        {
            get { return new fsResult(null); }
        }

        public bool Succeeded
        {
            get { return _error == null; }
        }

        public bool Failed
        {
            get { return _error != null; }
        }

        internal static fsResult Fail(string error)
        {
            return new fsResult(error ?? "failure");
        }
    }
}
