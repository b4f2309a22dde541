/*
 * Declares the inventory adjustment settings: LotNumber and QtyDifference items, an asynchronous
 * Initialize, and GetModel and SetModel for InventoryAdjustmentFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IInventoryAdjustmentFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel LotNumber { get; set; }
        IFormBuilderSettingsItemViewModel QtyDifference { get; set; }

        Task Initialize();

        InventoryAdjustmentFormBuilderSettingsModel GetModel();
        void SetModel(InventoryAdjustmentFormBuilderSettingsModel model);
    }
}
