using OMS.Models.Shared.Base.Filter;

namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for VendorItem
    /// </summary>
    public class VendorItemFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the item id
        /// </summary>
        /// <value>
        /// item id
        /// </value>
        public long? ItemId { get; set; }

        /// <summary>
        /// Gets or sets the vendor id
        /// </summary>
        /// <value>
        /// vendor id
        /// </value>
        public long? VendorId { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>
        /// name
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        /// <value>
        /// Description
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the department id
        /// </summary>
        /// <value>
        /// department id
        /// </value>
        public long? DepartmentId { get; set; }

        /// <summary>
        /// Asks the search to express quantities in the purchase order unit of measure.
        /// </summary>
        public bool ConvertToPurchaseOrderUom { get; set; }

    }
}
