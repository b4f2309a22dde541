namespace OMS.Domain.Models.InventoryManagement
{
    /// <summary>
    /// Base model for splitted location and pallet data for both Input and Output elements
    /// </summary>
    public class BaseSplitModel
    {
        /// <summary>
        /// Location or Pallet Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// If flag is true, only then you can change information inside in input element
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Location or Pallet Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Quantity amount
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Spelled this way in the property name; renaming it breaks every binding that uses it.
        /// </summary>
        public decimal AvaliableInStock { get; set; }

        public decimal AllocatedQty { get; set; }

        public string UnitOfMeasureAbbreviation { get; set; }
    }
}
