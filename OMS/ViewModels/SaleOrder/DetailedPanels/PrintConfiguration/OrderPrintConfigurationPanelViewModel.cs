/*
 * Drives a panel where the user trims a sale order's lines and their print quantities before
 * printing or emailing the order. InitData builds one item view model per input line and applies
 * each line's discount. It then sums the lines into SubTotal and Total, using the tax and discount
 * rates kept from the input. Edited items make this panel re-evaluate its commands, while in this
 * file totals are recomputed after load and after Delete. Print and SendEmail both rebuild the
 * output from the parent order's lines, matched by InternalUniqueId to the lines still in the
 * panel.
 */
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common;
using OMS.Core.Base.Security;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration.Models;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Domain.Models.SaleOrders;

namespace OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration
{
    public class OrderPrintConfigurationPanelViewModel : DetailedPanelViewModel
    {
        private ObservableRangeCollection<OrderPrintConfigurationItemViewModel> _items;
        private OrderPrintConfigurationItemViewModel _selectedItem;
        private decimal _subTotal;
        private decimal _total;
        private decimal _taxRate;
        private decimal? _discountRate;
        private decimal _totalPayments;
        /// <summary>
        /// Weak link to the owning sale order view; Print and SendEmail read its Model and
        /// OrderItems, so it must be set before either runs.
        /// </summary>
        private WeakReferenceEx<SaleOrderViewModel> _parentViewModel;
        private readonly SecurityManager _securityManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SaleOrderPrintManager _saleOrderPrintManager;

        public OrderPrintConfigurationPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            SecurityManager securityManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            SaleOrderPrintManager saleOrderPrintManager) : base(
            validationManager,
            viewParams,
            navigationManager,
            messenger)
        {
            _securityManager = securityManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _saleOrderPrintManager = saleOrderPrintManager;
            _items = new ObservableRangeCollection<OrderPrintConfigurationItemViewModel>();
        }

        /// <summary>
        /// Print and Email share CanPrint, so both are enabled only when saving is allowed and
        /// every remaining line validates.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand<DelegateCommand>(() => PrintCommand, Print, CanPrint);

        public SimpleAsyncDelegateCommand SendEmailCommand => GetAsyncCommand<DelegateCommand>(() => SendEmailCommand, SendEmail, CanPrint);

        /// <summary>
        /// The row to remove arrives as the command parameter.
        /// </summary>
        public DelegateCommand DeleteCommand => GetCommand<DelegateCommand, OrderPrintConfigurationItemViewModel>(() =>
            DeleteCommand, Delete);

        public ObservableRangeCollection<OrderPrintConfigurationItemViewModel> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public OrderPrintConfigurationItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public SaleOrderViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderViewModel>(value);
        }

        public decimal SubTotal
        {
            get => _subTotal;
            private set => SetProperty(ref _subTotal, value);
        }

        public decimal Total
        {
            get => _total;
            private set => SetProperty(ref _total, value);
        }

        public decimal TotalPayments
        {
            get => _totalPayments;
            private set => SetProperty(ref _totalPayments, value);
        }

        /// <summary>
        /// Validates every item on each call, so the per-item PrintQty rules gate printing; an
        /// empty Items list passes the All check.
        /// </summary>
        private bool CanPrint()
        {
            return CanSave()
                   && Items != null && Items.All(x => x.Validate() == ValidationResult.Successful);
        }

        /// <summary>
        /// Prints the order with the lines left in the panel, each with its print quantity.
        /// </summary>
        private async Task Print()
        {
            Wait(true);
            try
            {
                await _saleOrderPrintManager.PrintReport(ParentViewModel.Model, GetPrintItems(), null);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Every remaining line is sent, not only the selected one. The order's lines are copied so
        /// the print quantity and amount do not change the order itself.
        /// </summary>
        private IList<SaleOrderItemModel> GetPrintItems()
        {
            // Panel lines are matched by InternalUniqueId below; lines deleted from the panel are
            // absent and so are skipped.
            var printLines = Items.Select(x => x.Model).ToList();
            var result = new List<SaleOrderItemModel>();

            // Iterating the parent's lines rather than the panel's keeps the output in the order's
            // own sequence and leaves out empty placeholder rows.
            foreach (var orderItem in ParentViewModel.OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model))
            {
                var line = printLines.FirstOrDefault(x => x.InternalUniqueId == orderItem.InternalUniqueId);
                if (line == null)
                {
                    continue;
                }

                // The quantity is replaced by the print quantity, e.g. an order line of 10 with
                // PrintQty 4 is output as 4, carrying the panel's possibly discounted Amount.
                var copy = (SaleOrderItemModel)orderItem.Clone();
                copy.Qty = line.PrintQty;
                copy.Amount = line.Amount;
                result.Add(copy);
            }

            return result;
        }

        private void Delete(OrderPrintConfigurationItemViewModel item)
        {
            Items.Remove(item);
            UpdateTotals();
        }
        /// <summary>
        /// Same lines as Print, sent by email instead.
        /// </summary>
        private async Task SendEmail()
        {
            Wait(true);
            try
            {
                await _saleOrderPrintManager.EmailReport(ParentViewModel.Model, GetPrintItems());
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// A param of another type skips loading, but the first existing item is still selected.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (param is OrderPrintConfigurationInputModel data)
            {
                var list = data.Items;

                // Returning here skips replacing the rates, payments and items, and also skips the
                // SelectedItem reset, so the panel keeps its previous state.
                if (list.Count == 0)
                {
                    return;
                }

                _taxRate = data.TaxRate;
                _discountRate = data.DiscountRate;
                TotalPayments = data.TotalPayments;
                var viewModels = new List<OrderPrintConfigurationItemViewModel>();
                // Checked once for all lines: users holding the cashier payment control role may
                // delete any line.
                var hasPermission = _securityManager.CurrentUser.Roles.Contains(UserRoles.CashierPaymentControl);
                
                foreach (var item in list)
                {
                    var hasStatusOS = item.Status == SaleOrderItemStatus.OS;
                
                    var vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<OrderPrintConfigurationItemViewModel>();
                       
                    vm.Model = item;
                    vm.ParentViewModel = this;
                    // Lines in OS status can be deleted only by users with that role; lines in any
                    // other status can always be deleted.
                    vm.CanDelete = !hasStatusOS || hasPermission;
                    // The discount is applied before Initialize and before UpdateTotals, so
                    // SubTotal sums the already discounted amounts.
                    vm.CalculateDiscount();
                    await vm.Initialize();
                    viewModels.Add(vm);
                }
                
                // Items is replaced with a new collection rather than filled in place, raising one
                // property change for the whole list.
                Items = new ObservableRangeCollection<OrderPrintConfigurationItemViewModel>(viewModels);
                UpdateTotals();
            }

            SelectedItem = Items.FirstOrDefault();
        }

        /// <summary>
        /// Rates and totals are left as they are; only the lines and the selection are cleared.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items?.Clear();
            SelectedItem = null;
        }

        /// <summary>
        /// Tax and discount are percentages of SubTotal, e.g. SubTotal 180, tax 8 and discount 10
        /// give 180 + 14.4 - 18 = 176.4. Null Amounts count as zero.
        /// </summary>
        public void UpdateTotals()
        {
            SubTotal = Items.Sum(x => x.Amount.GetValueOrDefault());
            Total = SubTotal + (SubTotal * _taxRate / 100);

            if (_discountRate != null)
            {
                Total -= SubTotal * _discountRate.Value / 100;
            }
        }

        /// <summary>
        /// Opens the selected line's item and does nothing when no line is selected or it has no
        /// ItemId; the command parameter is ignored.
        /// </summary>
        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, BaseChildControl>(() => OpenItemCommand, _ =>
        {
            var itemId = SelectedItem?.Model?.ItemId;
            if(itemId != null)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, itemId);
            }
        });
    }
}
