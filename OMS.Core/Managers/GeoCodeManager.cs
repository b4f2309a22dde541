/*
 * Calls a geocoding web service and turns its JSON answer into a GeoCodeModel with city, state,
 * country, postal code and street line. LoadGeoCode looks up a postal code restricted to the US,
 * and ParseAddress looks up free-form address text. Both use only the first result and pass it to
 * GetModel, which picks the parts out by their component type names. Failures are logged rather
 * than thrown, in which case both methods return an empty GeoCodeModel, never null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.GeoCode;
using OMS.Domain.Models.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using Newtonsoft.Json;
using System.Net.Http;

namespace OMS.Core.Managers
{
    public class GeoCodeManager
    {
        private readonly LoggerFactory _loggerFactory;
        private readonly IAppConfig _appConfig;

        public GeoCodeManager(IAppConfig appConfig, LoggerFactory loggerFactory)
        {
            _appConfig = appConfig;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// These are component type names as they appear in each address component's Types list in
        /// the response. Political marks the administrative parts that GetPoliticalComponent
        /// matches.
        /// </summary>
        private const string Political = "political";
        private const string City = "locality";
        private const string CitySubLocality = "sublocality";
        private const string State = "administrative_area_level_1";
        private const string Country = "country";
        private const string PostalCode = "postal_code";
        private const string Route = "route";
        private const string StreetAddress = "street_address";
        private const string StreetNumber = "street_number";
        /// <summary>
        /// In both templates, {0} takes the lookup value and {1} takes the API key from IAppConfig.
        /// </summary>
        private const string UrlPostalCodeTemplate = @"https://maps.googleapis.com/maps/api/geocode/json?sensor=false&components=country:US|postal_code:{0}&key={1}";
        private const string UrlAddressTemplate = @"https://maps.googleapis.com/maps/api/geocode/json?address={0}&key={1}";

        public async Task<GeoCodeModel> LoadGeoCode(string postalCode)
        {
            var url = string.Format(UrlPostalCodeTemplate, postalCode, _appConfig.ApiKey);
            var result = new GeoCodeModel();

            try
            {
                // A new HttpClient is created and disposed on every call. GetStringAsync throws on
                // a non-success status, and the catch below logs it.
                using (var client = new HttpClient())
                {
                    var response = await client.GetStringAsync(url);
                    if (!string.IsNullOrEmpty(response))
                    {
                        var geoResponse = JsonConvert.DeserializeObject<GeoCodeResponse>(response);
                        // An empty result list is logged with the response status, and the empty
                        // model created above is returned.
                        if (geoResponse.Results.Any())
                        {
                            result = GetModel(geoResponse.Results.First());
                        }
                        else
                        {
                            _loggerFactory.Logger.Warn($"Geocode ERROR: {geoResponse.Status}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _loggerFactory.Logger.Error(e);
            }

            return result;
        }

        public async Task<GeoCodeModel> ParseAddress(string address)
        {
            // A null address is sent as an empty query. The text is escaped so that spaces, commas
            // and line breaks survive in the URL.
            var url = string.Format(UrlAddressTemplate, Uri.EscapeDataString(address ?? string.Empty), _appConfig.ApiKey);
            var result = new GeoCodeModel();

            try
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetStringAsync(url);
                    if (!string.IsNullOrEmpty(response))
                    {
                        var geoResponse = JsonConvert.DeserializeObject<GeoCodeResponse>(response);
                        if (geoResponse.Results.Any())
                        {
                            result = GetModel(geoResponse.Results.First());
                        }
                        else
                        {
                            _loggerFactory.Logger.Warn($"Geocode ERROR: {geoResponse.Status}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _loggerFactory.Logger.Error(e);
            }

            return result;
        }

        private GeoCodeModel GetModel(GeoResult geoResult)
        {
            var result = new GeoCodeModel
            {
                City = GetPoliticalComponent(geoResult, CitySubLocality) ?? GetPoliticalComponent(geoResult, City),
                State = GetPoliticalComponent(geoResult, State),
                Country = GetPoliticalComponent(geoResult, Country),
                PostalCode = GetComponent(geoResult, PostalCode),
                AddressLine =
                    $"{GetComponent(geoResult, StreetNumber)} {GetComponent(geoResult, StreetAddress)} {GetComponent(geoResult, Route)}"
            };

            // A country short name of "USA" is normalised to "US"; any other value passes through
            // unchanged.
            if (!string.IsNullOrEmpty(result.Country) && result.Country == "USA")
            {
                result.Country = "US";
            }

            // The AddressLine set in the initializer is replaced here: the parts are joined with
            // single spaces and missing ones are skipped. Example: street number "12", no
            // street_address and route "Main St" give "12 Main St"; with no number the result is
            // "Main St" after the trim.
            var streetNumber = GetComponent(geoResult, StreetNumber) ?? "";
            var streetAddress = GetComponent(geoResult, StreetAddress);
            var route = GetComponent(geoResult, Route);

            if (!string.IsNullOrWhiteSpace(streetAddress))
            {
                streetNumber += " " + streetAddress;
            }

            if (!string.IsNullOrWhiteSpace(route))
            {
                streetNumber += " " + route;
            }
            result.AddressLine = streetNumber.Trim();
            return result;
        }

        /// <summary>
        /// Matches only components that also carry the political type. State and Country return the
        /// short name, and other types return the long name.
        /// </summary>
        private string GetPoliticalComponent(GeoResult geoResult, string type)
        {
            var addressComponent = geoResult.AddressComponents.FirstOrDefault(x => x.Types.Contains(type) && x.Types.Contains(Political));
            if (type == Country || type == State)
            {
                return addressComponent?.ShortName;
            }
            return addressComponent?.LongName;
        }

        /// <summary>
        /// Matches on the type alone and returns the long name, except for State, which returns the
        /// short name.
        /// </summary>
        private string GetComponent(GeoResult geoResult, string type)
        {
            var addressComponent = geoResult.AddressComponents.FirstOrDefault(x => x.Types.Contains(type));
            if (type == State)
            {
                return addressComponent?.ShortName;
            }
            return addressComponent?.LongName;
        }
    }
}
