/*
 * Holds one form-builder settings item view model for each of 13 item-edit fields, from ItemLink
 * through PriceLevelC, and converts them into an ItemEditFormBuilderSettingsModel. Initialize
 * fills the properties by awaiting the inherited CreateViewModel one field at a time, and GetModel
 * reads each item's Model into a new settings model. Unlike the invoice settings, it keeps no list
 * of its fields and tracks no custom-field placement.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Every field property starts null and is set only by Initialize or an outside assignment.
    /// </summary>
    public class ItemEditFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemEditFormBuilderSettingsModel>, IItemEditFormBuilderSettingsViewModel
    {
        private IFormBuilderSettingsItemViewModel _itemLink;
        private IFormBuilderSettingsItemViewModel _sku;
        private IFormBuilderSettingsItemViewModel _itemName;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _manufacturerPartNumber;
        private IFormBuilderSettingsItemViewModel _itemClass;
        private IFormBuilderSettingsItemViewModel _department;
        private IFormBuilderSettingsItemViewModel _category;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _safetyStock;
        private IFormBuilderSettingsItemViewModel _priceLevelA;
        private IFormBuilderSettingsItemViewModel _priceLevelB;
        private IFormBuilderSettingsItemViewModel _priceLevelC;

        /// <summary>
        /// These setters only store the value, so assigning one from outside changes which item
        /// GetModel reads for that field and nothing else.
        /// </summary>
        public IFormBuilderSettingsItemViewModel ItemLink { get => _itemLink; set => _itemLink = value; }
        public IFormBuilderSettingsItemViewModel SKU { get => _sku; set => _sku = value; }
        public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get => _manufacturerPartNumber; set => _manufacturerPartNumber = value; }
        public IFormBuilderSettingsItemViewModel ItemClass { get => _itemClass; set => _itemClass = value; }
        public IFormBuilderSettingsItemViewModel Department { get => _department; set => _department = value; }
        public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
        public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
        public IFormBuilderSettingsItemViewModel SafetyStock { get => _safetyStock; set => _safetyStock = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelA { get => _priceLevelA; set => _priceLevelA = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelB { get => _priceLevelB; set => _priceLevelB = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelC { get => _priceLevelC; set => _priceLevelC = value; }
        /// <summary>
        /// Items are created one after another in the order below, each awaited before the next
        /// starts; calling it again replaces every property with the result of a fresh
        /// CreateViewModel call.
        /// </summary>
        public override async Task Initialize()
        {
            ItemLink = await CreateViewModel();
            SKU = await CreateViewModel();
            ItemName = await CreateViewModel();
            Description = await CreateViewModel();
            ManufacturerPartNumber = await CreateViewModel();
            ItemClass = await CreateViewModel();
            Department = await CreateViewModel();
            Category = await CreateViewModel();
            Brand = await CreateViewModel();
            SafetyStock = await CreateViewModel();
            PriceLevelA = await CreateViewModel();
            PriceLevelB = await CreateViewModel();
            PriceLevelC = await CreateViewModel();
        }

        /// <summary>
        /// Sets each property of a new item-edit settings model from the matching item's Model; the
        /// null-conditional reads make fields whose item is still null come out null, so a call
        /// before Initialize yields an all-null model rather than an exception.
        /// </summary>
        public override ItemEditFormBuilderSettingsModel GetModel()
            => new ItemEditFormBuilderSettingsModel
            {
                ItemLink = ItemLink?.Model,
                SKU = SKU?.Model,
                ItemName = ItemName?.Model,
                Description = Description?.Model,
                ManufacturerPartNumber = ManufacturerPartNumber?.Model,
                ItemClass = ItemClass?.Model,
                Department = Department?.Model,
                Category = Category?.Model,
                Brand = Brand?.Model,
                SafetyStock = SafetyStock?.Model,
                PriceLevelA = PriceLevelA?.Model,
                PriceLevelB = PriceLevelB?.Model,
                PriceLevelC = PriceLevelC?.Model,
            };
    }
}
