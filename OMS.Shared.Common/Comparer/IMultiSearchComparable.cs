/*
 * Declares a Compare method that takes zero or more search strings and returns a bool.
 */
namespace OMS.Shared.Common.Comparer
{
    public interface IMultiSearchComparable
    {
        bool Compare(params string[] search);
    }
}
