/*
 * Describes one inventory location for an item and builds a StockInfo display string from its
 * stock figures.
 */
using System;

namespace OMS.Domain.Models.InventoryManagement
{
    public class InventoryLocationModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsSplit { get; set; }
        public decimal AvaliableInStock { get; set; }
        public decimal AllocatedQty { get; set; }
        public long? LineItemId { get; set; }
        public long? ItemId { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
        public string StockInfo
        {
            get
            {
                // Split locations show no stock text at all.
                if (IsSplit)
                {
                    return string.Empty;
                }

                // Shows available plus allocated with up to five decimals and no trailing zeros:
                // 10 available and 2.5 allocated give "12.5".
                string result = $"{this.AvaliableInStock + this.AllocatedQty:0.#####}"; 
                // The unit abbreviation is added after a space only when present, so the example
                // becomes "12.5 kg".
                if (!string.IsNullOrEmpty(UnitOfMeasureAbbreviation))
                {
                    result += " " + UnitOfMeasureAbbreviation;
                }

                return result;
            }
        }
        public DateTime ReceiveDate { get; set; }
    }
}
