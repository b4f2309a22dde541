/*
 * Cash register details: linked account, hardware id, warehouse, open state, balances and the
 * current activity log id.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Warehouse;
using System;

namespace OMS.Models.Shared.Dictionaries.CashRegister
{
    public class CashRegisterDto: NameDto
    {
        /// <summary>
        /// The id is left out of Newtonsoft JSON output, so serialized data shows the account only
        /// through the ChartOfAccount summary.
        /// </summary>
        [JsonIgnore]
        public long? ChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public string HardwareId { get; set; }
        public long? WarehouseId { get; set; }
        public WarehouseDto Warehouse { get; set; }
        /// <summary>
        /// OpenDate and OpenBalance are nullable and separate from DefaultOpenBalance and the
        /// IsOpen flag.
        /// </summary>
        public DateTime? OpenDate { get; set; }
        public decimal? OpenBalance { get; set; }
        public long? CurrentCashRegisterActivityLogId { get; set; }
        public decimal? DefaultOpenBalance { get; set; }
        public bool IsOpen { get; set; }
        public string CashRegisterUid { get; set; }

    }
}
