/*
 * Declares one Compare method that takes a single search string and returns a bool.
 */
namespace OMS.Shared.Common.Comparer
{
    public interface ISearchComparable
    {
        bool Compare(string search);
    }
}
