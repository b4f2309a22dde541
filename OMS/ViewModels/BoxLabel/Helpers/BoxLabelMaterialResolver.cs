/*
 * Picks the single material value from an order's custom dictionary entries, matching the
 * dictionary name after trimming and ignoring case.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.ViewModels.BoxLabel.Helpers
{
    public class BoxLabelMaterialResolver
    {
        public const string MaterialDictionaryName = "Material";

        private readonly BoxLabelAttributeFormatter _attributeFormatter;

        public BoxLabelMaterialResolver(BoxLabelAttributeFormatter attributeFormatter)
        {
            _attributeFormatter = attributeFormatter;
        }

        public string Resolve(IEnumerable<CustomDictionaryOrderValueModel> customDictionaries)
        {
            var materialValues = (customDictionaries ?? Enumerable.Empty<CustomDictionaryOrderValueModel>())
                .Where(x => x?.Dictionary != null && string.Equals(x.Dictionary.Name?.Trim(), MaterialDictionaryName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Zero matches or more than one match both give an empty string, so an ambiguous
            // material is left off the label.
            if (materialValues.Count != 1)
                return string.Empty;

            return _attributeFormatter.Format(materialValues.Select(x => x.Value?.Name));
        }
    }
}
