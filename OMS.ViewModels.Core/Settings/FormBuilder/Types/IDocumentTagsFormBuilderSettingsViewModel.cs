/*
 * Declares the document tags settings. It holds ten settings items, each named for a document kind
 * followed by NoTagFilterName, plus a settable ParentViewModel, an asynchronous Initialize, and
 * GetModel and SetModel for DocumentTagsFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IDocumentTagsFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsViewModel ParentViewModel { get; set; }
        /// <summary>
        /// All ten items share the NoTagFilterName suffix and the IFormBuilderSettingsItemViewModel
        /// type, so code can handle them the same way through that type.
        /// </summary>
        IFormBuilderSettingsItemViewModel SaleOrderNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel PurchaseOrderNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel ShipOrderNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel ShippingScheduleNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel InvoiceNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel BillNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel CustomerCreditNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel VendorCreditNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel ShipmentLoadTrackingNoTagFilterName { get; set; }
        IFormBuilderSettingsItemViewModel LeadNoTagFilterName { get; set; }

        /// <summary>
        /// Returns a Task, so callers must await it to see completion and any exception it throws.
        /// </summary>
        Task Initialize();

        DocumentTagsFormBuilderSettingsModel GetModel();
        void SetModel(DocumentTagsFormBuilderSettingsModel model);
    }
}
