/*
 * Defines an array pool contract in which Rent hands out an array of at least minimumLength and
 * Return gives it back.
 */
namespace Newtonsoft.Json
{
    public interface IArrayPool<T>
    {
        T[] Rent(int minimumLength);
        void Return(T[] array);
    }
}
