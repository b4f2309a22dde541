/*
 * Declares the inventory overview settings. It holds twenty-seven settings items, followed by
 * export and display options stored directly as booleans, strings and two enums from
 * OMS.Shared.Common.Enums. A caller can read or write each option on its own, or exchange the
 * whole set through GetModel and SetModel with InventoryOverviewFormBuilderSettingsModel.
 * Initialize is asynchronous.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IInventoryOverviewFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel Name { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel CasePack { get; set; }
        IFormBuilderSettingsItemViewModel ExpirationDate { get; set; }
        IFormBuilderSettingsItemViewModel Lot { get; set; }
        IFormBuilderSettingsItemViewModel QuantityOnPo { get; set; }
        IFormBuilderSettingsItemViewModel TotalQuantity { get; set; }
        IFormBuilderSettingsItemViewModel OfferedQuantity { get; set; }
        IFormBuilderSettingsItemViewModel UnitPrice { get; set; }
        IFormBuilderSettingsItemViewModel CasePrice { get; set; }
        IFormBuilderSettingsItemViewModel UnitsAvailable { get; set; }
        IFormBuilderSettingsItemViewModel Margin { get; set; }
        IFormBuilderSettingsItemViewModel Available { get; set; }
        IFormBuilderSettingsItemViewModel InStock { get; set; }
        IFormBuilderSettingsItemViewModel MPNumber { get; set; }
        IFormBuilderSettingsItemViewModel UPC { get; set; }
        IFormBuilderSettingsItemViewModel Cost { get; set; }
        IFormBuilderSettingsItemViewModel DateCreated { get; set; }
        IFormBuilderSettingsItemViewModel LastReceivedOn { get; set; }
        IFormBuilderSettingsItemViewModel Category { get; set; }
        IFormBuilderSettingsItemViewModel Brand { get; set; }
        IFormBuilderSettingsItemViewModel SuggestQty { get; set; }
        IFormBuilderSettingsItemViewModel RatePerPiece { get; set; }
        IFormBuilderSettingsItemViewModel Rate { get; set; }
        IFormBuilderSettingsItemViewModel NetPercent { get; set; }
        IFormBuilderSettingsItemViewModel NetValue { get; set; }
        IFormBuilderSettingsItemViewModel TotalNetValue { get; set; }

        /// <summary>
        /// QuantityMode is a bare InventoryOverviewQuantityMode value rather than a settings item,
        /// so it is read and written directly as an enum.
        /// </summary>
        InventoryOverviewQuantityMode QuantityMode { get; set; }
        /// <summary>
        /// Six export switches follow, each an independent boolean, so the interface allows any
        /// combination, including all of them off.
        /// </summary>
        bool ExportExcelEnabled { get; set; }
        bool ExportExcelWithImagesEnabled { get; set; }
        bool ExportPdfEnabled { get; set; }
        bool ExportEmailEnabled { get; set; }
        bool ExportByBrandEnabled { get; set; }
        bool ExportByBrandWithImagesEnabled { get; set; }
        /// <summary>
        /// This is a plain string, and the interface does not require it to be non-null or
        /// non-empty.
        /// </summary>
        string ExportTitle { get; set; }
        /// <summary>
        /// These are display switches, each an independent boolean that the interface does not tie
        /// to the export switches above.
        /// </summary>
        bool ShowCompanyLogo { get; set; }
        bool ShowRetailMsrp { get; set; }
        bool ShowPriceRate { get; set; }
        bool ShowLotExpirationDetails { get; set; }
        bool HighlightIncomingPoRows { get; set; }

        /// <summary>
        /// This is the second enum option, also an InventoryOverview type from
        /// OMS.Shared.Common.Enums, and is stored directly rather than as a settings item.
        /// </summary>
        InventoryOverviewCategorySortMode ExportCategorySortMode { get; set; }
        /// <summary>
        /// HasExportDirectory below is the only get-only member of this contract, so callers cannot
        /// assign it and its value comes from the implementation.
        /// </summary>
        string ExportDirectory { get; set; }
        bool HasExportDirectory { get; }

        /// <summary>
        /// Returns a Task, so callers must await it to see completion and any exception it raises.
        /// </summary>
        Task Initialize();

        InventoryOverviewFormBuilderSettingsModel GetModel();
        void SetModel(InventoryOverviewFormBuilderSettingsModel model);
    }
}
