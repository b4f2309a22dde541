namespace OMS.Models.Shared.Dictionaries.DynamicDictionary
{
    /// <summary>
    /// The value an item or an order line holds for one dynamic dictionary property.
    /// </summary>
    public class DynamicDictionaryPropertyValueDto
    {
        public long? DynamicDictionaryPropertyId { get; set; }

        public string Value { get; set; }
    }
}
