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

namespace OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration
{
    /// <summary>
    /// Print-setup panel: lists order lines with totals, allows removing lines, and prints or
    /// emails the remaining ones.
    /// </summary>
    public class OrderPrintConfigurationPanelViewModel : DetailedPanelViewModel
    {
        private ObservableRangeCollection<OrderPrintConfigurationItemViewModel> _items;
        private OrderPrintConfigurationItemViewModel _selectedItem;
        private decimal _subTotal;
        private decimal _total;
        private decimal _taxRate;
        private decimal? _discountRate;
        private decimal _totalPayments;
        private WeakReferenceEx<SaleOrderViewModel> _parentViewModel;
        private readonly SecurityManager _securityManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public OrderPrintConfigurationPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            SecurityManager securityManager,
            ITransactionNavigationHelper transactionNavigationHelper) : base(
            validationManager,
            viewParams,
            navigationManager,
            messenger)
        {
            _securityManager = securityManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _items = new ObservableRangeCollection<OrderPrintConfigurationItemViewModel>();
        }

        /// <summary>
        /// Print and email share CanPrint, so both need the base save check to pass and every line
        /// to be valid.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand<DelegateCommand>(() => PrintCommand, Print, CanPrint);

        public SimpleAsyncDelegateCommand SendEmailCommand => GetAsyncCommand<DelegateCommand>(() => SendEmailCommand, SendEmail, CanPrint);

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
            private set => SetProperty(ref _selectedItem, value);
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

        private bool CanPrint()
        {
            return CanSave()
                   && Items != null && Items.All(x => x.Validate() == ValidationResult.Success);
        }

        /// <summary>
        /// If the barcode template layout fails validation, printing stops before the loading panel
        /// is shown or the result is set.
        /// </summary>
        private async Task Print()
        {
            PdfExportEngine pdfExportEngine = PdfExportEngine.GetOrCreateEngine;

            var isValidBarcode = await pdfExportEngine.ValidateBarcodeTemplateLayout("SOPrintConfig2");
            if (!isValidBarcode)
            {
                return;
            }

            Messenger.Send(new OmsActionMessage(OmsActionTypes.ShowLoadingPanel));

            // The OK result is set before the report request is sent, so the dialog counts as
            // accepted even if generation later fails.
            ViewParams[ViewParamsConst.ButtonResult] = ButtonResult.OK;

            // Every remaining line is sent, not only the selected one.
            var orders = Items.Select(x => x.Model).ToList();

            var message = new OmsActionMessage(OmsActionTypes.GenerateReport);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.Order, orders);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.BusinessObjectType, BusinessObjectType.SaleOrderItem);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.LetterheadType, LetterheadTypes.SOPrintConfig2);

            Messenger.Send(message);

            // Hiding right after sending assumes the report request is handled synchronously by
            // its receiver.
            Messenger.Send(new OmsActionMessage(OmsActionTypes.HideLoadingPanel));
        }

        /// <summary>
        /// Totals are recalculated after each removal so the sums never include deleted lines.
        /// </summary>
        private void Delete(OrderPrintConfigurationItemViewModel item)
        {
            Items.Remove(item);
            UpdateTotals();
        }
        /// <summary>
        /// Same flow as Print, with the IsSendEmail flag added to the request.
        /// </summary>
        private async Task SendEmail()
        {
            PdfExportEngine pdfExportEngine = PdfExportEngine.GetOrCreateEngine;

            var isValidBarcode = await pdfExportEngine.ValidateBarcodeTemplateLayout("SOPrintConfig2");
            if (!isValidBarcode)
            {
                return;
            }

            Messenger.Send(new OmsActionMessage(OmsActionTypes.ShowLoadingPanel));

            ViewParams[ViewParamsConst.ButtonResult] = ButtonResult.OK;

            var orders = Items.Select(x => x.Model).ToList();

            var message = new OmsActionMessage(OmsActionTypes.GenerateReport);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.Order, orders);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.BusinessObjectType, BusinessObjectType.SaleOrderItem);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.IsSendEmail, true);
            message.AddData(OMS.Shared.Common.BusinessLogicConst.LetterheadType, LetterheadTypes.SOPrintConfig2);
            Messenger.Send(message);

            Messenger.Send(new OmsActionMessage(OmsActionTypes.HideLoadingPanel));
        }

        protected override async Task InitData(object param)
        {
            // For any other param type, or an empty list, the current Items are kept and only the
            // selection is reset.
            if (param is OrderPrintConfigurationInputModel data)
            {
                var list = data.Items;

                if (list.Count == 0)
                {
                    return;
                }

                _taxRate = data.TaxRate;
                _discountRate = data.DiscountRate;
                TotalPayments = data.TotalPayments;
                var viewModels = new List<OrderPrintConfigurationItemViewModel>();
                // Lines in status OS can be removed only by users with the cashier payment control
                // role; other lines can always be removed.
                var hasPermission = _securityManager.CurrentUser.Roles.Contains(UserRoles.CashierPaymentControl);
                
                foreach (var item in list)
                {
                    var hasStatusOS = item.Status == SaleOrderItemStatus.OS;
                
                    // Each line gets its own view model from the container, so each line validates
                    // on its own.
                    var vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<OrderPrintConfigurationItemViewModel>();
                       
                    vm.Model = item;
                    vm.ParentViewModel = this;
                    vm.CanDelete = !hasStatusOS || hasPermission;
                    // The line discount is applied before Initialize and before the totals are
                    // calculated, so SubTotal already holds discounted amounts.
                    vm.CalculateDiscount();
                    await vm.Initialize();
                    viewModels.Add(vm);
                }
                
                // The whole collection is replaced rather than filled in place, so the view is
                // notified once.
                Items = new ObservableRangeCollection<OrderPrintConfigurationItemViewModel>(viewModels);
                UpdateTotals();
            }

            SelectedItem = Items.FirstOrDefault();
        }

        protected override void ClearDataInternal()
        {
            Items?.Clear();
            SelectedItem = null;
        }

        /// <summary>
        /// Tax and the order discount both apply to SubTotal, not to each other. Example: SubTotal
        /// 100, tax 8, discount 5 gives 100 + 8 - 5 = 103.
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
        /// Opens the item for the selected line; nothing happens when no line is selected or the
        /// line has no item id.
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
