/*
 * Declares the settings for an item receipt scan form. It holds eight settings items, from
 * ScanPallet through ItemWeight, an asynchronous Initialize, and GetModel and SetModel, which
 * produce and accept an ItemReceiptScanFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder
{
    public interface IItemReceiptScanFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel ScanPallet { get; set; }
        IFormBuilderSettingsItemViewModel PiecesPerUnit { get; set; }
        IFormBuilderSettingsItemViewModel UnitPerCase { get; set; }
        IFormBuilderSettingsItemViewModel TotalCases { get; set; }
        IFormBuilderSettingsItemViewModel Length { get; set; }
        IFormBuilderSettingsItemViewModel Width { get; set; }
        IFormBuilderSettingsItemViewModel Height { get; set; }
        IFormBuilderSettingsItemViewModel ItemWeight { get; set; }

        /// <summary>
        /// Returns a Task, so a caller must await it to see when it has finished and to receive any
        /// exception it raises.
        /// </summary>
        Task Initialize();

        ItemReceiptScanFormBuilderSettingsModel GetModel();
        void SetModel(ItemReceiptScanFormBuilderSettingsModel model);
    }
}
