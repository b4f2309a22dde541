namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// A country by its two-letter code, with its phone calling code when known.
    /// </summary>
    public class CountryIso2Model
    {
        public string iso2 { get; set; }

        public string phoneCode { get; set; }
    }

    /// <summary>
    /// Finds the country of a phone number: the country code given, else the number's own, else the
    /// program's default country (US, as addresses default to). The calling code is the one written
    /// with the number; for the United States and Canada it is 1.
    /// </summary>
    public class CountryIso2Provider
    {
        private const string DefaultIso2 = "US";
        private readonly CountryHelper _countryHelper = new();

        public CountryIso2Model GetCountryByValue(PhoneNumber phoneNumber, string iso2)
        {
            var country = (iso2 ?? phoneNumber?.iso2 ?? DefaultIso2).ToUpperInvariant();
            var phoneCode = phoneNumber?.CallingCode
                            ?? (_countryHelper.IsUnitedStates(country) || country == "CA" ? "1" : null);

            return new CountryIso2Model { iso2 = country, phoneCode = phoneCode };
        }
    }
}
