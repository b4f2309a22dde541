/*
 * Keeps the document tag filter name settings as ten item view models, one per document kind from
 * sale orders to leads. Initialize creates them one by one through the base class's
 * CreateViewModel. GetModel copies each item's Model into a DocumentTagsFormBuilderSettingsModel
 * and turns any missing item into a null entry. ParentViewModel is held in a WeakReferenceEx
 * wrapper and is not handed to the items.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class DocumentTagsFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<DocumentTagsFormBuilderSettingsModel>, IDocumentTagsFormBuilderSettingsViewModel
    {
        #region Members

        /// <summary>
        /// Each field stays null until Initialize assigns it. The public setters can replace or
        /// clear one at any time, and GetModel handles a null item.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _saleOrderNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _purchaseOrderNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _shipOrderNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _shippingScheduleNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _invoiceNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _billNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _customerCreditNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _vendorCreditNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _shipmentLoadTrackingNoTagFilterName;
        private IFormBuilderSettingsItemViewModel _leadNoTagFilterName;
        /// <summary>
        /// Stays null until ParentViewModel is first set; every set creates a new WeakReferenceEx.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;
        #endregion

        #region Properties

        /// <summary>
        /// Yields null before any set, and whenever the wrapper's Target is null.
        /// </summary>
        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        public IFormBuilderSettingsItemViewModel SaleOrderNoTagFilterName
        {
            get => _saleOrderNoTagFilterName;
            set => _saleOrderNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel PurchaseOrderNoTagFilterName
        {
            get => _purchaseOrderNoTagFilterName;
            set => _purchaseOrderNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel ShipOrderNoTagFilterName
        {
            get => _shipOrderNoTagFilterName;
            set => _shipOrderNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel ShippingScheduleNoTagFilterName
        {
            get => _shippingScheduleNoTagFilterName;
            set => _shippingScheduleNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel InvoiceNoTagFilterName
        {
            get => _invoiceNoTagFilterName;
            set => _invoiceNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel BillNoTagFilterName
        {
            get => _billNoTagFilterName;
            set => _billNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel CustomerCreditNoTagFilterName
        {
            get => _customerCreditNoTagFilterName;
            set => _customerCreditNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel VendorCreditNoTagFilterName
        {
            get => _vendorCreditNoTagFilterName;
            set => _vendorCreditNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel ShipmentLoadTrackingNoTagFilterName
        {
            get => _shipmentLoadTrackingNoTagFilterName;
            set => _shipmentLoadTrackingNoTagFilterName = value;
        }

        public IFormBuilderSettingsItemViewModel LeadNoTagFilterName
        {
            get => _leadNoTagFilterName;
            set => _leadNoTagFilterName = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Awaits each creation in turn, so every item, including its own Initialize, is complete
        /// before the next is resolved. If one call throws, the items after it keep their previous
        /// values.
        /// </summary>
        public override async Task Initialize()
        {
            SaleOrderNoTagFilterName = await CreateViewModel();
            PurchaseOrderNoTagFilterName = await CreateViewModel();
            ShipOrderNoTagFilterName = await CreateViewModel();
            ShippingScheduleNoTagFilterName = await CreateViewModel();
            InvoiceNoTagFilterName = await CreateViewModel();
            BillNoTagFilterName = await CreateViewModel();
            CustomerCreditNoTagFilterName = await CreateViewModel();
            VendorCreditNoTagFilterName = await CreateViewModel();
            ShipmentLoadTrackingNoTagFilterName = await CreateViewModel();
            LeadNoTagFilterName = await CreateViewModel();
        }

        /// <summary>
        /// Can run before Initialize, because every read uses ?.; in that case the returned model
        /// has all ten entries null.
        /// </summary>
        public override DocumentTagsFormBuilderSettingsModel GetModel()
        {
            // Entries map one to one by property name, and this method adds no defaults of its
            // own. Filling empty entries with display-name items is what the base class's SetModel
            // does for a model passed to it.
            return new DocumentTagsFormBuilderSettingsModel()
            {
                SaleOrderNoTagFilterName = SaleOrderNoTagFilterName?.Model,
                PurchaseOrderNoTagFilterName = PurchaseOrderNoTagFilterName?.Model,
                ShipOrderNoTagFilterName = ShipOrderNoTagFilterName?.Model,
                ShippingScheduleNoTagFilterName = ShippingScheduleNoTagFilterName?.Model,
                InvoiceNoTagFilterName = InvoiceNoTagFilterName?.Model,
                BillNoTagFilterName = BillNoTagFilterName?.Model,
                CustomerCreditNoTagFilterName = CustomerCreditNoTagFilterName?.Model,
                VendorCreditNoTagFilterName = VendorCreditNoTagFilterName?.Model,
                ShipmentLoadTrackingNoTagFilterName = ShipmentLoadTrackingNoTagFilterName?.Model,
                LeadNoTagFilterName = LeadNoTagFilterName?.Model
            };
        }
        #endregion
    }
}
