// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): id and name of a promise, as listed by Promise.GetPendingPromises.
namespace RSG
{
    public interface IPromiseInfo
    {
        int Id { get; }

        string Name { get; }
    }
}
