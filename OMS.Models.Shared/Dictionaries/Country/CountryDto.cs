/*
 * Adds two- and three-letter codes and a MyCountry flag to NameDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Country
{
    public class CountryDto : NameDto
    {
        public string TwoLettersCountryCode { get; set; }
        public string ThreeLettersCountryCode { get; set; }
        public bool MyCountry { get; set; }
    }
}
