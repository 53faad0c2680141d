// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): the states a promise can be in.
namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }
}
