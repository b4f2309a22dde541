/*
 * Calls the Google Places autocomplete and details endpoints and turns a details result into an
 * order address. Both calls share one session token field: Search opens a token if none exists and
 * reuses it for later searches, and Get sends it and then clears it once the call returns a body
 * or fails. The Ex variants first adopt a caller-supplied token. Request failures are logged and
 * swallowed, so Get yields null and Search an empty list.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.Address.Models;
using OMS.Shared.Common.Managers.Address.Models.Interfaces;
using OMS.Shared.Common.Managers.Address.Models.Place;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Managers.Address
{
    public class PlaceManager
    {
        private readonly IPlaceApiConfig _appConfig;
        private readonly LoggerFactory _loggerFactory;

        /// <summary>
        /// Google address component type names, matched against each component's Types array in
        /// Map.
        /// </summary>
        private const string Political = "political";
        private const string City = "locality";
        private const string CitySubLocality = "sublocality";
        private const string State = "administrative_area_level_1";
        private const string Country = "country";
        private const string PostalCode = "postal_code";
        private const string Route = "route";
        private const string StreetAddress = "street-address";
        private const string StreetNumber = "street_number";

        /// <summary>
        /// Slots: {0} the escaped query, {1} the API key, {2} the session token; suggestions are
        /// limited to country US.
        /// </summary>
        private const string UrlAutoCompleteTemplate = @"https://maps.googleapis.com/maps/api/place/autocomplete/json?input={0}&key={1}&sessiontoken={2}&types=geocode&types=address&components=country:US";
        private const string UrlDetailsTemplate = @"https://maps.googleapis.com/maps/api/place/details/json?place_id={0}&key={1}&sessiontoken={2}";

        public PlaceManager(IPlaceApiConfig appConfig, LoggerFactory loggerFactory)
        {
            _appConfig = appConfig;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Null means no session is open; Search creates one, and Get or ResetSessionToken closes
        /// it.
        /// </summary>
        private string _sessionToken { get; set; }

        /// <summary>
        /// Takes the first component of each wanted type and fills zip, city, state, street and
        /// coordinates; Country is always set to "US".
        /// </summary>
        private OrderAddressDto Map(PlaceDetailsResult response, bool makeAddressCAPSed)
        {
            if (response == null)
            {
                return null;
            }

            var address = new OrderAddressDto
            {
                Zip = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(PostalCode))?.LongName,
                City = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(City))?.LongName
            };

            // Without a locality component, the first sublocality name is used as the city.
            if (string.IsNullOrEmpty(address.City))
            {
                address.City = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(CitySubLocality))?.LongName;
            }

            var stateObject = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(State));
            // Prefers the short form, so a state component with short name "NY" gives "NY".
            address.State = stateObject?.ShortName ?? stateObject?.LongName;

            address.Country = "US";
            
            var streetAddress1 = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(StreetNumber))?.ShortName;
            var streetAddress2 = response.AddressComponents.FirstOrDefault(x => x.Types.Contains(Route))?.LongName;
            // A missing part concatenates as empty, so street number "12" with no route gives "12
            // ", and neither part gives " ".
            address.Address2 = streetAddress1 + " " + streetAddress2;

            // Coordinates stay null when geometry or location is absent.
            address.Latitude = response.Geometry?.Location?.Latitude;
            address.Longitude = response.Geometry?.Location?.Longitude;

            return makeAddressCAPSed ? ConvertCAPSed(address) : address;
        }

        /// <summary>
        /// Adopts the caller's token and fetches details without uppercasing; Get then clears the
        /// token.
        /// </summary>
        public async Task<OrderAddressDto> GetEx(string placeId, String sessionToken)
        {
            _sessionToken = sessionToken;

            return await Get(placeId, false);
        }

        /// <summary>
        /// Returns null for an empty id, a failed request or an empty body; otherwise it
        /// deserializes the body and maps it.
        /// </summary>
        public async Task<OrderAddressDto> Get(string placeId, bool makeAddressCAPSed)
        {
            if (string.IsNullOrEmpty(placeId))
            {
                return null; ;
            }

            using (var client = new HttpClient())
            {
                var resultJson = "";
                // A null session token is formatted as an empty string.
                var url = string.Format(UrlDetailsTemplate, placeId, _appConfig.PlaceApiKey, _sessionToken);

                try
                {
                    resultJson = await client.GetStringAsync(url);
                }
                catch (Exception e)
                {
                    _loggerFactory.Logger.Error(e);
                }

                if (!string.IsNullOrEmpty(resultJson))
                {
                    var jsonObj = JsonConvert.DeserializeObject<PlaceDetailsResponse>(resultJson);
                    // The token is cleared before mapping, which ends the session at the details
                    // call.
                    ResetSessionToken();
                    return Map(jsonObj?.Result, makeAddressCAPSed);
                }

                ResetSessionToken();

                return null;
            }
        }

        /// <summary>
        /// Overrides any open token with the caller's token before searching.
        /// </summary>
        public async Task<IList<PlaceListItem>> SearchEx(string search, string sessionToken)
        {
            _sessionToken = sessionToken;

            return await Search(search);
        }

        public async Task<IList<PlaceListItem>> Search(string search)
        {
            // A token is created only if none is open, so repeated searches share one token until
            // it is cleared.
            if (string.IsNullOrEmpty(_sessionToken))
            {
                _sessionToken = Guid.NewGuid().ToString();
            }

            using (var client = new HttpClient())
            {
                var resultJson = "";
                // Escaping keeps spaces and '&' in the query from breaking the URL, and a null
                // search becomes an empty input.
                var url = string.Format(UrlAutoCompleteTemplate, Uri.EscapeDataString(search ?? string.Empty), _appConfig.PlaceApiKey, _sessionToken);

                try
                {
                    resultJson = await client.GetStringAsync(url);
                }
                catch (Exception e)
                {
                    _loggerFactory.Logger.Error(e);
                }

                if (!string.IsNullOrEmpty(resultJson))
                {
                    var jsonObj = JsonConvert.DeserializeObject<PlaceAutoCompleteResponse>(resultJson);

                    // Yields null if the body has no predictions; otherwise one item per
                    // prediction, in the same order.
                    return jsonObj?.Results?.Select(x => new PlaceListItem(x)).ToList();
                }

                // Request failures and empty bodies give an empty list, not null.
                return new List<PlaceListItem>();
            }
        }

        public void ResetSessionToken()
        {
            _sessionToken = null;
        }

        /// <summary>
        /// Uppercases Zip, City, State and Address2 in place with the current culture; Country and
        /// coordinates are left unchanged.
        /// </summary>
        private OrderAddressDto ConvertCAPSed(OrderAddressDto dto)
        {
            if (dto == null) return dto;

            dto.Zip = dto.Zip?.ToUpper();
            dto.City = dto.City?.ToUpper();
            dto.State = dto.State?.ToUpper();
            dto.Address2 = dto.Address2?.ToUpper();

            return dto;
        }
    }
}
