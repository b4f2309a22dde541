/*
 * Holds credential lists for the Stamps, FedEx and UPS carriers and resolves the entry that
 * applies to a given warehouse. The three public getters share one generic lookup that is
 * constrained to IWarehouseOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.LtlSettings.UPS;
using OMS.Shared.Common.Objects;

namespace OMS.Models.Shared.LtlSettings
{
    public class LtlSettingsDto
    {
        public IList<StampsCredentialsDto> StampsCredentials { get; set; }
        public IList<FedExCredentialsDto> FedExCredentials { get; set; }
        public IList<UPSCredentialsDto> UPSCredentials { get; set; }

        public StampsCredentialsDto GetStampsCredentials(long? warehouseId)
        {
            return GetCredentialsInternal(StampsCredentials, warehouseId);
        }

        public FedExCredentialsDto GetFedExCredentials(long? warehouseId)
        {
            return GetCredentialsInternal(FedExCredentials, warehouseId);
        }
        
        public UPSCredentialsDto GetUPSCredentials(long? warehouseId)
        {
            return GetCredentialsInternal(UPSCredentials, warehouseId);
        }

        /// <summary>
        /// Tries an exact WarehouseId match first, then the entry with no warehouse, and otherwise
        /// returns a new default instance that is not added to the list. With entries for warehouse
        /// 2 and for null, asking for 5 returns the null-scoped entry. A null list is treated as
        /// empty, so the result is never null.
        /// </summary>
        private T GetCredentialsInternal<T>(IList<T> list, long? warehouseId) where T : class, IWarehouseOrder
        {
            var credentials = list?.FirstOrDefault(x => x.WarehouseId == warehouseId)
                              ?? list?.FirstOrDefault(x => !x.WarehouseId.HasValue);

            if (credentials == null)
            {
                credentials = Activator.CreateInstance<T>();
            }
            return credentials;
        }
    }
}
