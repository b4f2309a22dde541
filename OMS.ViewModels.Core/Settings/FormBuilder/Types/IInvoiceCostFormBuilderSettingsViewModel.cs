/*
 * Declares the invoice cost settings. It holds twenty-one settings items, from UPC through
 * Channel, an asynchronous Initialize, and GetModel and SetModel for
 * InvoiceCostFormBuilderSettingsModel. There is no ParentViewModel here.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IInvoiceCostFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel UPC { get; set; }
        IFormBuilderSettingsItemViewModel Item { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel Available { get; set; }
        IFormBuilderSettingsItemViewModel Qty { get; set; }
        IFormBuilderSettingsItemViewModel Uom { get; set; }
        /// <summary>
        /// The cost, price and net items are separate settings items, and the interface links none
        /// of them. Any relation between, say, CostDiff and EstCost or ActualCost belongs to the
        /// code that uses them.
        /// </summary>
        IFormBuilderSettingsItemViewModel EstCost { get; set; }
        IFormBuilderSettingsItemViewModel CostDiff { get; set; }
        IFormBuilderSettingsItemViewModel ActualCost { get; set; }
        IFormBuilderSettingsItemViewModel ItemCost { get; set; }
        IFormBuilderSettingsItemViewModel OtherExpense { get; set; }
        IFormBuilderSettingsItemViewModel Commission { get; set; }
        IFormBuilderSettingsItemViewModel TotalCostPerItem { get; set; }
        IFormBuilderSettingsItemViewModel TotalCost { get; set; }
        IFormBuilderSettingsItemViewModel SalePrice { get; set; }
        IFormBuilderSettingsItemViewModel DiscountPercent { get; set; }
        IFormBuilderSettingsItemViewModel TotalSalePrice { get; set; }
        IFormBuilderSettingsItemViewModel NetPercent { get; set; }
        IFormBuilderSettingsItemViewModel NetDollar { get; set; }
        IFormBuilderSettingsItemViewModel TotalNetDollar { get; set; }
        IFormBuilderSettingsItemViewModel Channel { get; set; }

        /// <summary>
        /// Returns a Task, so a caller must await it to observe completion and any exception it
        /// throws.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// Only the return type is fixed, so whether each call builds a fresh model is up to the
        /// implementation.
        /// </summary>
        InvoiceCostFormBuilderSettingsModel GetModel();
        void SetModel(InvoiceCostFormBuilderSettingsModel model);
    }
}
