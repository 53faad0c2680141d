/*
 * Error response listing entries, each with an untyped field value, an error identifier string and
 * a message.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
    public sealed class ErrorVO
    {
        public List<Error> errors { get; set; }

        public sealed class Error
        {
            public object field { get; set; }
            public string error { get; set; }
            public string message { get; set; }
        }
    }
}
