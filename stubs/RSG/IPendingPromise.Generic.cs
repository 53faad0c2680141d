// Stand-in for the RSG C-Sharp-Promise library (v1.3 API): the settling side of a promise for a value.
namespace RSG
{
    public interface IPendingPromise<T> : IRejectable
    {
        void Resolve(T value);
    }
}
