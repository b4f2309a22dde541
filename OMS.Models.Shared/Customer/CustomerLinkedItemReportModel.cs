/*
 * Flat row for a report of items linked to customers. It holds customer and item identity,
 * descriptions, unit of measure, price level name, price and discount, and a flag for custom
 * prices. Unit id, price and discount are nullable and may hold no value.
 */
namespace OMS.Models.Shared.Customer
{
    public class CustomerLinkedItemReportModel
    {
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public string CustomDescription { get; set; }
        public long? UomId { get; set; }
        public string UomName { get; set; }
        public string PriceLevel { get; set; }
        public decimal? Price { get; set; }
        public bool IsCustomPrice { get; set; }
        public decimal? Discount { get; set; }

        public string DepartmentName { get; set; }

    }
}
