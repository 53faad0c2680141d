// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): the settling side of a non-generic promise.
namespace RSG
{
    public interface IPendingPromise : IRejectable
    {
        void Resolve();
    }
}
