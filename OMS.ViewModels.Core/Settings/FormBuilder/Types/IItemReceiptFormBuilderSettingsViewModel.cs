/*
 * Declares the item receipt form settings. It holds a settable ParentViewModel of type
 * IFormBuilderSettingsViewModel and thirteen settings items, from LineNumber through
 * PrintBoxLabel, with an asynchronous Initialize, and GetModel and SetModel for
 * ItemReceiptFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IItemReceiptFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsViewModel ParentViewModel { get; set; }
        IFormBuilderSettingsItemViewModel LineNumber { get; set; }
        IFormBuilderSettingsItemViewModel Area { get; set; }
        IFormBuilderSettingsItemViewModel ItemImage { get; set; }
        IFormBuilderSettingsItemViewModel ItemName { get; set; }
        IFormBuilderSettingsItemViewModel ManufacturePartNumber { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel Location { get; set; }
        IFormBuilderSettingsItemViewModel UOM { get; set; }
        IFormBuilderSettingsItemViewModel OrderedQty { get; set; }
        IFormBuilderSettingsItemViewModel ReceivedQty { get; set; }
        IFormBuilderSettingsItemViewModel DamagedQty { get; set; }
        IFormBuilderSettingsItemViewModel LotNumber { get; set; }
        /// <summary>
        /// PrintBoxLabel also appears in the assembly order settings, the only other contract here
        /// with that item.
        /// </summary>
        IFormBuilderSettingsItemViewModel PrintBoxLabel { get; set; }

        /// <summary>
        /// Returns a Task, so callers must await it to observe completion and any exception it
        /// throws.
        /// </summary>
        Task Initialize();

        ItemReceiptFormBuilderSettingsModel GetModel();
        void SetModel(ItemReceiptFormBuilderSettingsModel model);
    }
}
