// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): thrown when resolving or rejecting a promise that is no longer pending.
using System;

namespace RSG
{
    public class PromiseStateException : ApplicationException
    {
        public PromiseStateException(string message) : base(message)
        {
        }
    }
}
