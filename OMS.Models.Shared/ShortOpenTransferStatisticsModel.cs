/*
 * Groups short transfer infos for one warehouse into eight lists: From and To directions, each
 * split into Request, Draft, Processed and InTransit.
 */
using System.Collections.Generic;
using OMS.Models.Shared.TransferOrder;

namespace OMS.Models.Shared
{
    public class ShortOpenTransferStatisticsModel
    {
        public string WarehouseName { get; set; }
        /// <summary>
        /// Each list starts empty through target-typed new(), so callers can add entries without
        /// null checks unless a list is replaced with null.
        /// </summary>
        public List<ShortTransferInfoDto> FromTransferOrderRequest { get; set; } = new();
        public List<ShortTransferInfoDto> FromTransferOrderDraft { get; set; } = new();
        public List<ShortTransferInfoDto> FromTransferOrderProcessed { get; set; } = new();
        public List<ShortTransferInfoDto> FromTransferOrderInTransit { get; set; } = new();
        public List<ShortTransferInfoDto> ToTransferOrderRequest { get; set; } = new();
        public List<ShortTransferInfoDto> ToTransferOrderDraft { get; set; } = new();
        public List<ShortTransferInfoDto> ToTransferOrderProcessed { get; set; } = new();
        public List<ShortTransferInfoDto> ToTransferOrderInTransit { get; set; } = new();
    }
}
