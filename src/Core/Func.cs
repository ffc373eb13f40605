/*
 * Delegates for a function of no arguments and one of two.
 */
namespace Core
{
    public delegate TResult Func<TResult>();
    public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);
}
