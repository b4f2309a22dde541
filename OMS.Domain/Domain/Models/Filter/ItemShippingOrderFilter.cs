using System;
using System.Collections.Generic;

using OMS.Models.Shared.Base.Filter;

namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Item Shipping Order Filter Model
    /// </summary>
    public class ItemShippingOrderFilter : BaseFilter
    {
        /// <summary>
        /// Gets or sets the itemShippingOrder Id.
        /// </summary>
        /// <value>
        /// ItemShippingOrderId Id
        /// </value>
        
        public long? ItemShippingOrderId { get; set; }
        /// <summary>
        /// Gets or sets the vendor id
        /// </summary>
        /// Vendor Id
        public long? VendorId { get; set; }

        /// <summary>
        /// Gets or sets the customer If
        /// </summary>
        /// Customer Id
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the user Id
        /// </summary>
        /// User Id
        public long? UserId { get; set; }

        /// <summary>
        /// Gets or sets the Date from
        /// </summary>
        /// Date from
        public DateTime? DateFrom { get; set; }
        
        /// <summary>
        /// Gets or sets the Date to
        /// </summary>
        /// Date to
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Gets or sets view All
        /// </summary>
        /// View all?
        public bool ViewAll { get; set; }

        /// <summary>
        /// Gets or sets the brand Ids
        /// </summary>
        /// Brand Ids
        public IList<long> BrandIds { get; set; }
        /// <summary>
        /// Gets or sets the category Ids
        /// </summary>
        /// Category Ids
        public IList<long> CategoryIds { get; set; }
    }
}
