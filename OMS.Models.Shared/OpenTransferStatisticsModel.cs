/*
 * Groups a warehouse's open transfers into eight lists, From and To, each split into request,
 * draft, processed and in-transit stages, alongside the warehouse id, name and dates.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.TransferOrder;
using static System.String;

namespace OMS.Models.Shared
{
    public class OpenTransferStatisticsModel
    {
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Each list starts as a new empty list, so a stage with no transfers reads as an empty
        /// collection rather than null, unless a caller assigns null.
        /// </summary>
        public IList<ShortTransferInfoDto> FromTransferOrderRequest { get; set; } =
            new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> FromTransferOrderDraft { get; set; } = new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> FromTransferOrderProcessed { get; set; } =
            new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> FromTransferOrderInTransit { get; set; } =
            new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> ToTransferOrderRequest { get; set; } =
            new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> ToTransferOrderDraft { get; set; } = new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> ToTransferOrderProcessed { get; set; } =
            new List<ShortTransferInfoDto>();

        public IList<ShortTransferInfoDto> ToTransferOrderInTransit { get; set; } =
            new List<ShortTransferInfoDto>();

        /// <summary>
        /// Returns the warehouse name, which is null when none was set.
        /// </summary>
        public override string ToString()
        {
            return WarehouseName;
        }
    }
}
