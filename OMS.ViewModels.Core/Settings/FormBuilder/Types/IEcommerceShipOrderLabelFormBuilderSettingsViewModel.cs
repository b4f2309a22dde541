/*
 * Declares the Ecommerce ship order label settings. It holds sixteen settings items, from
 * OrderNumber through Location, an asynchronous Initialize, and GetModel and SetModel for
 * EcommerceShipOrderLabelFormBuilderSettingsModel. It carries no ParentViewModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IEcommerceShipOrderLabelFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel OrderNumber { get; set; }
        IFormBuilderSettingsItemViewModel Date { get; set; }
        IFormBuilderSettingsItemViewModel CustomerPo { get; set; }
        IFormBuilderSettingsItemViewModel InvoiceNumber { get; set; }
        IFormBuilderSettingsItemViewModel VendorPoNumber { get; set; }
        IFormBuilderSettingsItemViewModel PackageType { get; set; }
        IFormBuilderSettingsItemViewModel ShipTo { get; set; }
        IFormBuilderSettingsItemViewModel OrderInformation { get; set; }
        IFormBuilderSettingsItemViewModel Memo { get; set; }
        IFormBuilderSettingsItemViewModel TermsAndConditions { get; set; }
        IFormBuilderSettingsItemViewModel ItemName { get; set; }
        IFormBuilderSettingsItemViewModel Sku { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get; set; }
        IFormBuilderSettingsItemViewModel Qty { get; set; }
        IFormBuilderSettingsItemViewModel Location { get; set; }

        /// <summary>
        /// Returns a Task, so a caller must await it to observe completion and any exception it
        /// throws.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// Only the return type is fixed, so whether each call builds a new model is left to the
        /// implementation.
        /// </summary>
        EcommerceShipOrderLabelFormBuilderSettingsModel GetModel();
        void SetModel(EcommerceShipOrderLabelFormBuilderSettingsModel model);
    }
}
