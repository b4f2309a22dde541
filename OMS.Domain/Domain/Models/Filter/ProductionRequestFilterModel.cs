using System;

using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Criteria for production requests by sale order number, customer and date.
    /// </summary>
    public class ProductionRequestFilterModel : BaseFilter
    {
        /// <summary>
        /// Sale order number.
        /// </summary>
        public string SaleOrderNumber { get; set; }

        /// <summary>
        /// Customer id.
        /// </summary>
        public long? CustomerId { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>
        /// Flag passed with the search request; its effect is decided by the consumer.
        /// </summary>
        public bool IsGroup { get; set; }
    }
}
