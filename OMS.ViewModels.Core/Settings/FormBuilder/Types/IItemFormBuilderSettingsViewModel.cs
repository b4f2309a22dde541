/*
 * Declares the item settings. It holds fourteen settings items, from UnitsPerCase through
 * LowestQtyInCaseUom, an asynchronous Initialize, and GetModel and SetModel for
 * ItemFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IItemFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel UnitsPerCase { get; set; }
        IFormBuilderSettingsItemViewModel NumOfCases { get; set; }
        IFormBuilderSettingsItemViewModel CartonWeight { get; set; }
        IFormBuilderSettingsItemViewModel CasePerPallet { get; set; }
        IFormBuilderSettingsItemViewModel NumOfPallets { get; set; }
        IFormBuilderSettingsItemViewModel WeightPerPallet { get; set; }
        IFormBuilderSettingsItemViewModel SqFtPerCase { get; set; }
        IFormBuilderSettingsItemViewModel SqFtPerPallet { get; set; }
        /// <summary>
        /// PiecesPerUnit also appears in the item receipt scan settings, and RatePerPiece in the
        /// inventory overview settings. Each is a separate property of that other contract.
        /// </summary>
        IFormBuilderSettingsItemViewModel PiecesPerUnit { get; set; }
        IFormBuilderSettingsItemViewModel PiecesQty { get; set; }
        IFormBuilderSettingsItemViewModel RatePerPiece { get; set; }
        IFormBuilderSettingsItemViewModel UomSet { get; set; }
        IFormBuilderSettingsItemViewModel LowestCaseUom { get; set; }
        IFormBuilderSettingsItemViewModel LowestQtyInCaseUom { get; set; }

        /// <summary>
        /// Returns a Task, so callers must await it to observe completion and any exception it
        /// throws.
        /// </summary>
        Task Initialize();

        ItemFormBuilderSettingsModel GetModel();
        void SetModel(ItemFormBuilderSettingsModel model);
    }
}
