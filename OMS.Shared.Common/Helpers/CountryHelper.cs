/*
 * Recognises US country spellings by trimming the input and comparing it case-insensitively with
 * three names, so " usa " matches while null or "U.S." do not.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Helpers
{
    public class CountryHelper : ICountryHelper
    {
        private readonly IReadOnlyList<string> _unitedStatesNames = new List<string> { "USA", "US", "United States" }.AsReadOnly();
        public IReadOnlyList<string> UnitedStatesNames => _unitedStatesNames;

        public bool IsUnitedStates(string country)
        {           
            return _unitedStatesNames.Any(x => x.Equals(country?.Trim(), System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
