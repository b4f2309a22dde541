/*
 * Generic holder of one custom value, with its required flag and a nullable index.
 */
namespace OMS.Models.Shared.Item.VendorItem
{
    public class ItemVariationCustomsValueModel<T>
    {
        /// <summary>
        /// The parameterless constructor lets a serializer create the object and then fill its
        /// properties. The other constructor sets all three properties at once.
        /// </summary>
        public ItemVariationCustomsValueModel()
        {
        }

        public ItemVariationCustomsValueModel(T value, bool isRequired, int? index)
        {
            Value = value;
            IsRequired = isRequired;
            Index = index;
        }

        public T Value { get; set; }
        public bool IsRequired { get; set; }
        public int? Index { get; set; }	
    }
}
