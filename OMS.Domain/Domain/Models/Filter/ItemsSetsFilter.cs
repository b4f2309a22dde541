using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for Item
    /// </summary>
    public class ItemsSetsFilter : BaseFilter
    {
        /// <summary>
        /// Gets or sets the item name
        /// </summary>
        /// <value>
        /// item name
        /// </value>
        public string Name { get; set; }


        /// <summary>
        /// Gets or sets the type
        /// </summary>
        /// <value>
        /// type <see cref="ItemType"/>
        /// </value>
        public ItemType? ItemType { get; set; }
    }
}
