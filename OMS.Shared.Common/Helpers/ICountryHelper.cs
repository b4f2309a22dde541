/*
 * Contract that lists United States country names and tests whether a country string is one of
 * them.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers;

public interface ICountryHelper
{
    IReadOnlyList<string> UnitedStatesNames { get; }

    bool IsUnitedStates(string country);
}
