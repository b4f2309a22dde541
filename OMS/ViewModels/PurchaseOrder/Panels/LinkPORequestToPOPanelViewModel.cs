/*
 * Links a set of purchase order request rows to an existing purchase order that the user picks
 * from an embedded purchase order list. The panel keeps no filter values of its own. Its item,
 * vendor, PO number and warehouse properties read and write the list's fields, and each setter
 * re-runs the list's search. InitData takes the request rows, limits the list to editable-stage
 * statuses and prefills the method, vendor and warehouse from the first row. InitializeInternal
 * initializes the list and subscribes to its selection changes, and DestroyInternal removes that
 * handler. Save asks how to apply the link, sends the distinct request ids with the chosen order's
 * id to the service, and then refreshes the parent.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.ViewModels.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.UserControls.Dialogs;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.PurchaseOrder.RequestsList;

namespace OMS.ViewModels.PurchaseOrder.Panels
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class LinkPORequestToPOPanelViewModel : DetailedPanelViewModel<List<PurchaseOrderRequestListItemViewModel>>
    {
        private readonly PurchaseOrderRequestService _purchaseOrderRequestService;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Null until ParentViewModel is first assigned, so the getter's null-conditional returns
        /// null in that case.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;

        public LinkPORequestToPOPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, PurchaseOrderListViewModel poList,
            PurchaseOrderRequestService purchaseOrderRequestService, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            POList = poList;
            _purchaseOrderRequestService = purchaseOrderRequestService;
            _transactionNavigationHelper = transactionNavigationHelper;

            Requests = new List<PurchaseOrderRequestListItemViewModel>();
        }

        public SimpleAsyncDelegateCommand ClearFilterCommand =>
            GetAsyncCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        /// <summary>
        /// Shared source of truth for filters and the chosen purchase order; Save reads
        /// POList.SelectedModel for the target order.
        /// </summary>
        public PurchaseOrderListViewModel POList { get; private set; }

        public List<PurchaseOrderRequestListItemViewModel> Requests { get; set; }


        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public SellingItemModel SelectedItem
        {
            get => POList.SearchItemViewModel.SelectedItem;

            set
            {
                // Writes go straight to the list, so the list's search always sees the new filter.
                POList.SearchItemViewModel.SelectedItem = value;

                RaisePropertyChanged(() => SelectedItem);

                // Forget discards the task, so the setter returns before the search completes; the
                // other three filter setters behave the same way.
                POList.Search().Forget();
            }
        }

        public VendorListDto SelectedVendor
        {
            get => POList.SelectedVendor;

            set
            {
                POList.SelectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);

                POList.Search().Forget();
            }
        }

        public NameDto SelectedPoNumber
        {
            get => POList.SelectedPoNumber;

            set
            {
                POList.SelectedPoNumber = value;
                RaisePropertyChanged(() => SelectedPoNumber);

                POList.Search().Forget();
            }
        }

        public WarehouseShortDto SelectedWarehouse
        {
            get => POList.SelectedWarehouse;

            set
            {
                POList.SelectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);

                POList.Search().Forget();
            }
        }

        /// <summary>
        /// With no rows this gives an empty string; with one row it gives name, a tab, then the
        /// description; with several rows it gives distinct names only, e.g. rows A, B, A give "A,
        /// B".
        /// </summary>
        public string ItemName
        {
            get
            {
                if (Requests.Count == 0)
                {
                    return string.Empty;
                }

                if (Requests.Count == 1)
                {
                    var row = Requests.First();

                    return $"{row.ItemName}\t{row.Description}";
                }

                return string.Join(", ", Requests.Select(x => x.ItemName).Distinct());
            }
        }

        /// <summary>
        /// Total of Count across all rows; an empty Requests gives 0.
        /// </summary>
        public decimal QtyToLink => Requests.Sum(x => x.Count);

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // The base refresh finishes before the list search is awaited.
            await base.RefreshDataInternal(externalRefresh);
            await POList.Search();
        }

        /// <summary>
        /// The quick view belongs to the embedded purchase order list and shows its focused order.
        /// </summary>
        private void ShowQuickView()
        {
            POList.ShowQuickViewCommand.Execute(null);
        }

        /// <summary>
        /// Besides the four filters, this resets the method and the forced sale-order link that
        /// InitData may set, so the next load does not inherit them. Requests and OverrideStatuses
        /// are left as they are, and no search runs here.
        /// </summary>
        protected override void ClearDataInternal()
        {
            POList.SearchItemViewModel.SelectedItem = null;
            POList.SelectedVendor = null;
            POList.SelectedPoNumber = null;
            POList.SelectedWarehouse = null;
            POList.Method = null;
            POList.ForceLinkedSaleOrder = false;
            POList.LinkedSaleOrderId = null;

            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedVendor);
            RaisePropertyChanged(() => SelectedPoNumber);
            RaisePropertyChanged(() => SelectedWarehouse);
        }

        /// <summary>
        /// param must not be null because Count is read. The list is assigned by reference, not
        /// copied.
        /// </summary>
        protected override void InitData(List<PurchaseOrderRequestListItemViewModel> param)
        {
            Requests = param;

            // Applied even when param is empty, so the list shows only these five statuses.
            POList.OverrideStatuses = new List<PurchaseOrderStatus>
            {
                PurchaseOrderStatus.Open, PurchaseOrderStatus.Edit, PurchaseOrderStatus.WaitingConfirm,
                PurchaseOrderStatus.Confirmed, PurchaseOrderStatus.Sent
            };

            if (param.Count > 0)
            {
                // Only the first row decides method, vendor and warehouse; later rows do not
                // affect them.
                var request = param.First();

                // Flattens all rows' sources and keeps sale-order sources that have an Id, without
                // duplicates. Example: two rows both sourced from sale order 7 give [7].
                var salesOrderIds =param.SelectMany(x => x.Sources).Where(x => x.BusinessObjectType == BusinessObjectType.SaleOrder && x.Id != null).Select(x => x.Id!.Value).Distinct().ToList();

                POList.Method = request.IsDropShip
                    ? PurchaseOrderMethod.DropShip
                    : PurchaseOrderMethod.Regular;

                // The link is forced only for drop-ship with exactly one distinct sale order.
                // Otherwise LinkedSaleOrderId and ForceLinkedSaleOrder are not touched here.
                if (request.IsDropShip && salesOrderIds.Count == 1)
                {
                    POList.LinkedSaleOrderId = salesOrderIds.First();
                    POList.ForceLinkedSaleOrder = true;
                }

                // Assigning through the property setters starts a search each time, in addition to
                // the final Search(true) below.
                SelectedVendor = request.SelectedVendor;

                // A short DTO is built only when the warehouse has an Id; otherwise the warehouse
                // filter is cleared.
                SelectedWarehouse = request.Warehouse?.Id != null
                    ? new WarehouseShortDto
                    {
                        Id = request.Warehouse.Id,
                        Name = request.Warehouse.Name
                    }
                    : null;
            }

            // Raised after all assignments and also when param is empty, so bindings refresh
            // either way.
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedVendor);
            RaisePropertyChanged(() => SelectedPoNumber);
            RaisePropertyChanged(() => SelectedWarehouse);
            RaisePropertyChanged(() => ItemName);
            RaisePropertyChanged(() => QtyToLink);
            RaisePropertyChanged(() => Requests);

            POList.Search(true).Forget();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The list is initialized before the handler is attached and before the base
            // initialization runs.
            await POList.Initialize();
            POList.SelectedModelChanged.Add(POListOnSelectedModelChanged);

            return await base.InitializeInternal();
        }

        protected override void DestroyInternal()
        {
            // Removing the same method group detaches the handler that InitializeInternal added.
            POList.SelectedModelChanged.Remove(POListOnSelectedModelChanged);
            
            base.DestroyInternal();
        }

        private void POListOnSelectedModelChanged(object sender, EventArgs e)
        {
            // Re-evaluates command availability whenever the list's selected order changes.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears only the four visible filters; method, forced sale-order link and status
        /// restriction stay as set. Returning the search task lets the async command await it.
        /// </summary>
        private Task ClearFilter()
        {
            POList.SearchItemViewModel.SelectedItem = null;
            POList.SelectedVendor = null;
            POList.SelectedPoNumber = null;
            POList.SelectedWarehouse = null;

            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedVendor);
            RaisePropertyChanged(() => SelectedPoNumber);
            RaisePropertyChanged(() => SelectedWarehouse);

            return POList.Search();
        }

        protected override async Task Save()
        {
            // Without a selected order that has an Id, nothing is linked and the base save does
            // not run.
            if (POList.SelectedModel?.Id == null)
            {
                return;
            }

            // The dialog options are stored in ViewParams before the dialog is shown, with
            // UpdateCell as the default.
            ViewParams["InputParameter"] = new RadioButtonDialogInitEnumModel()
            {
                EnumValues = new List<Enum>()
                {
                    LinkPORequestToPOMethod.UpdateCell,
                    LinkPORequestToPOMethod.AddRow
                },
                DefaultValue = LinkPORequestToPOMethod.UpdateCell,
                Message = Dictionary.m_applyPORequestsMethodQuestion,
                ApplyButtonName = "Link"
            };

            var slectedMethod = await new DialogControl<Enum>(typeof(RadioButtonDialog)).ShowDialog();

            // A null result means no method was chosen, so the method stops before any service
            // call.
            if (slectedMethod == null)
            {
                return;
            }

            // The cast relies on the dialog returning one of the offered LinkPORequestToPOMethod
            // values.
            var method = (LinkPORequestToPOMethod) slectedMethod;
            
            // Request ids from all rows are flattened and de-duplicated; rows [1,2] and [2,3] give
            // [1,2,3].
            var ids = Requests.SelectMany(x => x.RequestIds).Distinct().ToList();
            
            // The target order id is read here, after the dialog, from the list's current
            // selection.
            await _purchaseOrderRequestService.LinkToPO(ids, POList.SelectedModel!.Id!.Value, method);

            // The parent refresh is skipped when no parent is set; the base save runs last.
            ParentViewModel?.RefreshData();
            await base.Save();
        }
        
        private void OpenLinkedDocument(INameModel? model)
        {
            // A missing model or Id opens nothing.
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}
