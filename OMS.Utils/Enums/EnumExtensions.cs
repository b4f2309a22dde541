using System;
using System.Linq;

namespace OMS.Utils.Enums;

/// <summary>
/// Lists of enum values for the screens' filters.
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// The values of the enum that the predicate keeps, in the order they are declared.
    /// </summary>
    public static ObservableRangeCollection<T> GetListOfParentIValuableEnums<T>(Func<T, bool> predicate) where T : struct, Enum
    {
        return new ObservableRangeCollection<T>(Enum.GetValues<T>().Where(predicate));
    }
}
