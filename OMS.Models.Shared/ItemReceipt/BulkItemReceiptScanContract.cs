/*
 * Carries one bulk scan entry for an item receipt: the item, its case, pallet and size figures,
 * the scan search text and logs, and processing flags, in the shape required by the two
 * carton-case scan rule interfaces it implements.
 */
using OMS.Models.Shared.CartonCBMRules.Interfaces;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class BulkItemReceiptScanContract : IScanCartonCasePalletRule, IScanCartonCaseRule
    {
        /// <summary>
        /// The only non-nullable key here, so it reads 0 when unset rather than null like the ids
        /// below.
        /// </summary>
        public long ItemReceiptId { get; set; }
        public long? ItemId { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? PiecesPerUnit { get; set; }
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        public decimal? ItemWeight { get; set; }
        public long? ItemReceiptItemId { get; set; }
        public string SearchTerm { get; set; }
        public string ExceptionLog { get; set; }
        public string SecondaryLog { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? QtyPerPallet { get; set; }
        public decimal? PalletsQty { get; set; }
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Null unless assigned, since no constructor creates the list.
        /// </summary>
        public IList<long> PalletIds { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public long? ImageId { get; set; }
        /// <summary>
        /// Processed and Exception are plain bools and start false on a new instance.
        /// </summary>
        public bool Processed { get; set; }
        public bool Exception { get; set; }
        public string ManufacturerPartNumber { get; set; }
    }
}
