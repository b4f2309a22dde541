/*
 * Client-side wrapper that forwards address operations to the remote API through one
 * HttpApiClient, using the "Address" root segments set in the constructor. Save calls wrap their
 * arguments in request DTOs when the server expects more than the address, and the read call
 * copies the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Services
{
    public class AddressService
    {
        private readonly HttpApiClient _httpClient;
        public AddressService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Set before any request method can run, so every action name below is sent relative
            // to this root.
            _httpClient.SetRootSegments("Address");
        }        

        public async Task<long?> SaveCustomerAddress(OrderAddressDto address, long customerId) =>
            await _httpClient.Post<SaveCustomerAddressDto, long?>("SaveCustomerAddress",
                new SaveCustomerAddressDto
                {
                    Address = address,
                    CustomerId = customerId
                });

        public async Task<Guid?> SaveOrderAddress(OrderAddressDto address) =>
            await _httpClient.Post<OrderAddressDto, Guid?>("SaveOrderAddress", address);

        public async Task<int> ApplyShipToZoneToOpenShipOrders(long customerAddressId, long? zoneId) =>
            await _httpClient.Post<ApplyShipToZoneDto, int>("ApplyShipToZoneToOpenShipOrders",
                new ApplyShipToZoneDto
                {
                    CustomerAddressId = customerAddressId,
                    ZoneId = zoneId
                });

        /// <summary>
        /// All stored addresses of a customer with their location data.
        /// </summary>
        public async Task<IList<CustomerAddressLocationDto>> GetCustomerAddresses(long customerId)
        {
            // The customer id is sent as an anonymous object, so the property name customerId is
            // what the client receives as the parameter name. ToList then copies the wrapped List
            // into a new list for the caller.
            var result = await _httpClient.GetList<object, CustomerAddressLocationDto>("GetCustomerAddresses", new { customerId });

            return result.List.ToList();
        }
    }
}
