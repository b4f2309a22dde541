namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// Pairs an offered dictionary with the value chosen for an order.
    /// </summary>
    public class CustomDictionaryOrderValueModel
    {
        public AvailableCustomDictionaryDto Dictionary { get; set; }
        public CustomDictionaryItemDto Value { get; set; }

        /// <summary>
        /// The dictionary under the name the order screens read it by.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AvailableCustomDictionaryDto CustomDictionaryType { get => Dictionary; set => Dictionary = value; }
    }
}
