/*
 * Declares the item edit settings. It holds thirteen settings items, from ItemLink through
 * PriceLevelC, an asynchronous Initialize, and GetModel and SetModel for
 * ItemEditFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IItemEditFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel ItemLink { get; set; }
        IFormBuilderSettingsItemViewModel SKU { get; set; }
        IFormBuilderSettingsItemViewModel ItemName { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get; set; }
        IFormBuilderSettingsItemViewModel ItemClass { get; set; }
        IFormBuilderSettingsItemViewModel Department { get; set; }
        IFormBuilderSettingsItemViewModel Category { get; set; }
        IFormBuilderSettingsItemViewModel Brand { get; set; }
        IFormBuilderSettingsItemViewModel SafetyStock { get; set; }
        /// <summary>
        /// The three price level items, A to C, are separate settings items. The same three names
        /// also appear in the item list settings, as properties of that contract.
        /// </summary>
        IFormBuilderSettingsItemViewModel PriceLevelA { get; set; }
        IFormBuilderSettingsItemViewModel PriceLevelB { get; set; }
        IFormBuilderSettingsItemViewModel PriceLevelC { get; set; }

        Task Initialize();

        ItemEditFormBuilderSettingsModel GetModel();
        void SetModel(ItemEditFormBuilderSettingsModel model);
    }
}
