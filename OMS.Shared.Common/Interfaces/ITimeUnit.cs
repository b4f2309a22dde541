/*
 * Named time unit with an integer value and a ToString overload that takes a prefix.
 */
namespace OMS.Shared.Common.Interfaces;

public interface ITimeUnit
{
    string Name { get; }

    int Value { get; }

    string ToString(string prefix);
}
