/*
 * Declares the bill payment edit form settings. It holds twenty-three settings items, from Vendor
 * through AmountApplied, an asynchronous Initialize, and GetModel and SetModel for
 * BillPaymentEditFormBuilderSettingsModel. Unlike the customer credit, invoice and item receipt
 * contracts, it has no ParentViewModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IBillPaymentEditFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel Vendor { get; set; }
        IFormBuilderSettingsItemViewModel DatePaid { get; set; }
        IFormBuilderSettingsItemViewModel PaymentMethod { get; set; }
        IFormBuilderSettingsItemViewModel CardType { get; set; }
        IFormBuilderSettingsItemViewModel CheckRefNumber { get; set; }
        IFormBuilderSettingsItemViewModel LineNumber { get; set; }
        IFormBuilderSettingsItemViewModel Number { get; set; }
        IFormBuilderSettingsItemViewModel Reference { get; set; }
        IFormBuilderSettingsItemViewModel PurchaseOrderNumber { get; set; }
        IFormBuilderSettingsItemViewModel ContainerLoadTrackingNumber { get; set; }
        IFormBuilderSettingsItemViewModel BillDate { get; set; }
        IFormBuilderSettingsItemViewModel DueDate { get; set; }
        IFormBuilderSettingsItemViewModel Terms { get; set; }
        IFormBuilderSettingsItemViewModel DiscountDate { get; set; }
        IFormBuilderSettingsItemViewModel OriginalAmount { get; set; }
        IFormBuilderSettingsItemViewModel Paid { get; set; }
        IFormBuilderSettingsItemViewModel OpenBalance { get; set; }
        IFormBuilderSettingsItemViewModel SuggestedPayment { get; set; }
        IFormBuilderSettingsItemViewModel Payment { get; set; }
        IFormBuilderSettingsItemViewModel Credit { get; set; }
        IFormBuilderSettingsItemViewModel Discount { get; set; }
        IFormBuilderSettingsItemViewModel Document { get; set; }
        IFormBuilderSettingsItemViewModel AmountApplied { get; set; }

        /// <summary>
        /// Returns a Task, so callers must await it to observe completion and any exception it
        /// throws.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// The interface fixes only the return type, so whether each call builds a new model is up
        /// to the implementation.
        /// </summary>
        BillPaymentEditFormBuilderSettingsModel GetModel();
        /// <summary>
        /// Returns nothing, so a caller gets no success flag, and the interface sets no rule for a
        /// null argument.
        /// </summary>
        void SetModel(BillPaymentEditFormBuilderSettingsModel model);
    }
}
