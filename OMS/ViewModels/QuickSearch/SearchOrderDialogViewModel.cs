/*
 * Drives a small dialog that looks up an order of one business object type by order number or
 * barcode. The type comes from the "OrderType" view parameter, and the barcode field is focused
 * when the dialog initializes. The search command is enabled only when at least one of the two
 * inputs has text. A search that returns more than one order leaves the dialog open; otherwise the
 * dialog is closed.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;

namespace OMS.ViewModels.QuickSearch
{
    public class SearchOrderDialogViewModel : BaseViewModel
    {
        private readonly QuickSearchService _service;
        private readonly MessageDialog _messageDialog;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private string _orderNumber;
        private string _barcode;
        /// <summary>
        /// Stays at the enum's default value when the view params carry no OrderType.
        /// </summary>
        private BusinessObjectType _orderType;
        private SetFocusModel _barcodeFieldFocusModel;

        public SearchOrderDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            QuickSearchService service, ITransactionNavigationHelper transactionNavigationHelper,
            MessageDialog messageDialog) : base(navigationManager, messenger, viewParams)
        {
            _service = service;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
        }

        public AsyncDelegateCommand<BaseChildControl> SearchCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SearchCommand, SearchAsync, CanSearch);

        public string OrderNumber { get => _orderNumber; set => SetProperty(ref _orderNumber, value); }

        public string Barcode { get => _barcode; set => SetProperty(ref _barcode, value); }

        public BusinessObjectType OrderType => _orderType;

        public SetFocusModel BarcodeFieldFocusModel
        {
            get => _barcodeFieldFocusModel;
            set => SetProperty(ref _barcodeFieldFocusModel, value);
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<BusinessObjectType>(nameof(OrderType)))
            {
                var orderType = ViewParams.Get<BusinessObjectType>(nameof(OrderType));
                _orderType = orderType;
            }
        }

        protected override Task<bool> InitializeInternal()
        {
            SetBarcodeFieldFocus();

            return base.InitializeInternal();
        }

        private void SetBarcodeFieldFocus()
        {
            // Clearing the field first makes SetProperty see a change from null, so the view is
            // notified and moves focus to the barcode field.
            _barcodeFieldFocusModel = null;
            BarcodeFieldFocusModel = new SetFocusModel { Focus = true };
        }

        private async Task<bool> SearchAsync(BaseChildControl window)
        {
            var list = await _service.GetOrders(OrderType, 1, OrderNumber, Barcode);
            // Two or more matches return false and keep the dialog open. Zero or one match falls
            // through to closing it.
            if (list.Count > 1)
            {
                return false;
            }

            CloseWindow(window);
            
            return true;
        }

        private void CloseWindow(BaseChildControl window)
        {
            // A null window means the command ran without a window argument, so the window that
            // owns this view model is closed instead.
            if (window is null)
            {
                NavigationManager.CloseOwnerByViewModel(this);
                return;
            }
            
            NavigationManager.CloseWindow(window);
        }

        private bool CanSearch(BaseChildControl window)
        {
            return !string.IsNullOrEmpty(OrderNumber) || !string.IsNullOrEmpty(Barcode);
        }
    }
}
