/*
 * Declares the invoice form settings. It holds a settable ParentViewModel of type
 * IFormBuilderSettingsViewModel and thirty-two settings items, from Store through ItemBarcode. It
 * also has an asynchronous Initialize, and GetModel and SetModel for
 * InvoiceFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IInvoiceFormBuilderSettingsViewModel
    {
        /// <summary>
        /// The property is settable and nothing here requires it to be non-null, so when it gets
        /// assigned is up to the implementation and its callers.
        /// </summary>
        IFormBuilderSettingsViewModel ParentViewModel { get; set; }
        IFormBuilderSettingsItemViewModel Store { get; set; }
        IFormBuilderSettingsItemViewModel AllocationStore { get; set; }
        IFormBuilderSettingsItemViewModel ShippingZone { get; set; }
        IFormBuilderSettingsItemViewModel DepositDue { get; set; }
        IFormBuilderSettingsItemViewModel LineNumber { get; set; }
        IFormBuilderSettingsItemViewModel Area { get; set; }
        IFormBuilderSettingsItemViewModel ItemImage { get; set; }
        IFormBuilderSettingsItemViewModel Item { get; set; }
        IFormBuilderSettingsItemViewModel Sku { get; set; }
        IFormBuilderSettingsItemViewModel SaleOrderItemStatus { get; set; }
        IFormBuilderSettingsItemViewModel ManufacturePartNumber { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel Brand { get; set; }
        IFormBuilderSettingsItemViewModel Category { get; set; }
        /// <summary>
        /// Qty, ReturnedQty, Ordered and Shipped are independent settings items, and the interface
        /// enforces no relation between them.
        /// </summary>
        IFormBuilderSettingsItemViewModel Qty { get; set; }
        IFormBuilderSettingsItemViewModel ReturnedQty { get; set; }
        IFormBuilderSettingsItemViewModel Ordered { get; set; }
        IFormBuilderSettingsItemViewModel Shipped { get; set; }
        IFormBuilderSettingsItemViewModel UOM { get; set; }
        IFormBuilderSettingsItemViewModel ItemCost { get; set; }
        IFormBuilderSettingsItemViewModel TotalCost { get; set; }
        IFormBuilderSettingsItemViewModel Price { get; set; }
        IFormBuilderSettingsItemViewModel Discount { get; set; }
        IFormBuilderSettingsItemViewModel Amount { get; set; }
        IFormBuilderSettingsItemViewModel Boxes { get; set; }
        IFormBuilderSettingsItemViewModel Pallets { get; set; }
        IFormBuilderSettingsItemViewModel Tax { get; set; }
        IFormBuilderSettingsItemViewModel TaxAmount { get; set; }
        IFormBuilderSettingsItemViewModel SaleOrderNumber { get; set; }
        IFormBuilderSettingsItemViewModel Consignment { get; set; }
        IFormBuilderSettingsItemViewModel UserTasks { get; set; }
        IFormBuilderSettingsItemViewModel ItemBarcode { get; set; }

        /// <summary>
        /// Returns a Task, so callers must await it to see completion and any exception it raises.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// Only the return type is fixed here, so whether a new model is built on each call depends
        /// on the implementation.
        /// </summary>
        InvoiceFormBuilderSettingsModel GetModel();
        /// <summary>
        /// Returns nothing and sets no rule for a null argument, so that case is left to the
        /// implementation.
        /// </summary>
        void SetModel(InvoiceFormBuilderSettingsModel model);
    }
}
