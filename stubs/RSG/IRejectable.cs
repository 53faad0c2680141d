// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): something that can be rejected with an exception.
using System;

namespace RSG
{
    public interface IRejectable
    {
        void Reject(Exception ex);
    }
}
