/*
 * Lists vendor consignments under the bills screen so they can be turned into bills or closed. The
 * bill list passes its filter through Search(filter), which copies four fields into Filter and
 * reloads; ClearFilter reuses this path with an empty filter. MapSearchResultToItems builds each
 * row from the container and gives it its DTO and a back link. SelectAll and the per-row Selected
 * flags are kept in step in both directions. CreateBill and a successful CloseVendorConsignments
 * both end with a fresh search, so the list shows what the server now holds.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Filter.Bill;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MoreLinq;
using OMS.ViewModels.Core.Validation;
using System.Windows;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Bill.List.Consignments
{
    public partial class VendorConsignmentsViewModel : EditableListViewModel<VendorConsignmentDto, VendorConsignmentFilter, VendorConsignmentListItemViewModel>
    {
        private readonly VendorConsignmentService _service;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// The bills view is held weakly; RefreshCounters does nothing while it is null.
        /// </summary>
        private WeakReferenceEx<BillsViewModel> _parentViewModel;
        private ColumnSelectorViewModel _columnSelector;
        private bool _selectAll;

        public VendorConsignmentsViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            VendorConsignmentService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            ITransactionNavigationHelper transactionNavigationHelper,
            MessageDialog messageDialog)
           : base(validationManager, viewParams, service, navigationManager, messenger)
        {
            this._service = service;
            this._transactionNavigationHelper = transactionNavigationHelper;
            this._messageDialog = messageDialog;

            this._columnSelector = columnSelector;
        }

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument, null);
        public DelegateCommand SortCommand { get => GetCommand<DelegateCommand, SortModel>(() => SortCommand, SortItems, null); }
        /// <summary>
        /// CanCreateBill and CanCloseVendorConsignments decide whether these two commands can run.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateBillCommand => GetAsyncCommand(() => CreateBillCommand, CreateBill, CanCreateBill);
        public SimpleAsyncDelegateCommand CloseVendorConsignmentsCommand => GetAsyncCommand(() => CloseVendorConsignmentsCommand, CloseVendorConsignments, CanCloseVendorConsignments);

        public BillsViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<BillsViewModel>(value); }
        }

        public bool SelectAll { get => _selectAll; set { _selectAll = value; RaisePropertyChanged(() => SelectAll); } }
        public ColumnSelectorViewModel ColumnSelector => _columnSelector;

        /// <summary>
        /// Only VendorId, Phone, ItemId and PONumber are taken from the given filter; the sort
        /// fields and any other Filter values stay as they were.
        /// </summary>
        public async Task Search(VendorConsignmentFilter filter)
        {
            this.Filter.VendorId = filter.VendorId;
            this.Filter.Phone = filter.Phone;
            this.Filter.ItemId = filter.ItemId;
            this.Filter.PONumber = filter.PONumber;

            this.ApplySearchParams();
            this.RaisePropertiesChanged();

            await this.Search();
        }

        /// <summary>
        /// Clears the vendor, phone, item and PO number handed in by the bill list and searches again.
        /// </summary>
        protected override void ClearFilter()
        {
            // Forget is used because this override is synchronous. A new VendorConsignmentFilter
            // brings all four copied fields back to their defaults.
            Search(new VendorConsignmentFilter()).Forget();
        }

        /// <summary>
        /// Recomputes SelectAll from the rows. With three rows and one unticked it becomes false;
        /// with no rows All returns true, so it becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = this.Items.All(x => x.Selected);
            this.RaisePropertyChanged(() => SelectAll);
        }

        protected override async Task LoadInternal(bool concat = false)
        {
            await base.LoadInternal(concat);

            // Once base has loaded the rows, every row in Items is ticked through SelectInternal
            // while SelectAll is on.
            if (SelectAll)
            {
                this.Items.ForEach(x => x.SelectInternal(true));
            }
        }

        protected override IEnumerable<VendorConsignmentListItemViewModel> MapSearchResultToItems(IEnumerable<VendorConsignmentDto> items)
        {
            return items.Select(x =>
            {
                // Each DTO gets its own row resolved from the container. Initialize is not
                // awaited, so the row is returned before its initialization finishes.
                var vm = DependencyLocatorBase.Resolve<VendorConsignmentListItemViewModel>();
                vm.Model = x;
                vm.ParentViewModel = this;
                vm.Initialize().Forget();

                return vm;
            });
        }

        protected override void RefreshCounters()
        {
            var parentViewModel = this.ParentViewModel;

            if (parentViewModel == null)
            {
                return;
            }

            // Counter refresh is passed on to the bills view and not awaited.
            parentViewModel.RefreshCounters().Forget();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The column picker is set up after base initialization. The base result is returned;
            // the picker's own result is not part of it.
            var result = await base.InitializeInternal();

            await this.InitColumnPicker();

            return result;
        }

        protected async Task<bool> InitColumnPicker()
        {
            var predefinedFields = new List<ColumnSelectorItemViewModel>();

            // This order is the order in which the columns are handed to the picker.
            var columnNames = new[]
            {
                "Store",
                "Lot",
                "Vendor",
                "Order #",
                "Item",
                "Description",
                "Order Date",
                "UOM",
                "Received Qty",
                "Sold Qty",
                "Customer Consignment Qty",
                "In Review Qty",
                "Remaining Qty",
                "Selling Qty",
            };

            foreach (var columnName in columnNames)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnName, true);
                predefinedFields.Add(column);
            }

            return await this.ColumnSelector.Init(predefinedFields, "Vendor Consignments", true);
        }

        private void SortItems(SortModel model)
        {
            // Only the two order fields change before the list reloads without waiting.
            this.Filter.OrderBy = model.OrderBy;
            this.Filter.OrderDirection = model.OrderDirection;
            this.Search().Forget();
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A row link with no Id is ignored.
            if (model?.Id == null)
            {
                return;
            }

            this._transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Creating a bill needs every row valid and at least one row with a positive Selling Qty;
        /// one invalid row blocks it.
        /// </summary>
        /// <summary>
        /// Sends the rows with a positive Selling Qty to the server to be turned into bills, then
        /// searches again so the list shows what remains.
        /// </summary>
        private async Task CreateBill()
        {
            // Only rows with a SellingQty above zero are sent, as their DTOs. Rows with quantities
            // 3, null and 0 send only the first.
            var items = this.Items.Where(x => x.SellingQty.HasValue && x.SellingQty > 0).Select(x => x.Model).ToList();

            await this._service.CreateBills(items);

            await this.Search();
        }

        private bool CanCreateBill()
        {
            // Validate runs on every row each time this is checked. With no rows, All is true but
            // Any is false, so the command stays disabled.
            if (this.Items.All(x => x.Validate() == ValidationResult.Successful))
            {
                return this.Items.Any(x => x.SellingQty.HasValue && x.SellingQty > 0);
            }

            return false;
        }

        private bool CanCloseVendorConsignments()
        {
            return this.Items.Any(x => x.Selected);
        }

        private async Task CloseVendorConsignments()
        {
            // The values collected are each DTO's ConsignmentId, not the row's Id.
            var poIdList = this.Items.Where(x => x.Selected).Select(x => x.Model.ConsignmentId).ToList();
            // The plural wording is used when more than one consignment is selected.
            string message = $"{(poIdList.Count > 1 ? "Are you sure you want to close the Vendor Consignments?" : "Are you sure you want to close the Vendor Consignment?")}";
            var dialogResult = this._messageDialog.Show(message, "Confirmation", MessageType.Question, MessageBoxButton.YesNo);

            // Any answer other than Yes stops here without calling the server.
            if (dialogResult != MessageBoxResult.Yes)
            {
                return;
            }

            // When CloseVendorOrders returns false, the error text is chosen by the number of rows
            // still selected. The list is not reloaded, so the selection stays as it is.
            if (!await this._service.CloseVendorOrders(poIdList))
            {
                this._messageDialog.Show(string.Format($"{(this.Items.Where(x => x.Selected).ToList().Count > 1 ? ApplicationStrings.Several_VendorConsignments_Cannot_Closed_ErrorMessage : ApplicationStrings.VendorConsignment_Not_Closed_ErrorMessage)}"), "Error");
                return;
            }

            await this.Search();
        }
    }
}
