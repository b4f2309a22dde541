/*
 * Data for one printed item label, with name, amount, description, barcode, brand and part number.
 * Id, copy count and date are nullable and may be absent.
 */
using System;

namespace OMS.Models.Shared.Reports.Item
{
    public class ItemLabelModel
    {
        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public decimal Amount { get; set; }

        public string Description { get; set; }

        public string Barcode { get; set; }

        public int? CopiesCount { get; set; }

        public DateTime? Date { get; set; }

        public string Brand { get; set; }

        public string ManufacturerPartNumber { get; set; }
    }
}
