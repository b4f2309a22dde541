/*
 * The view model for a dialog shown before bulk shipping orders. It lists the orders that cannot
 * ship and those held back by a hold, builds a combined error text, and preselects print types
 * from company settings. The input model must come through InitViewParamsInternal before
 * InitializeInternal runs, because InitializeInternal reads `_param`. Save closes the dialog with
 * the checked print types and Cancel closes it with null. Ship Anyway first calls the ship order
 * service's ToggleHoldOrder with the held orders' ids, then closes exactly as Save does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels
{
    public partial class BulkApproveAndPrintDialogViewModel : EditViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        private readonly ShipOrderService _shipOrderService;

        /// <summary>
        /// Stays null when the view params carry no "InputModel". InitializeInternal then only
        /// creates an empty NotShippedOrders and leaves the other lists and texts unset.
        /// </summary>
        private BulkApproveAndPrintDialogModel _param;
        private string _message;
        private List<PrintOrderTypeSelectionModel> _printTypesList;
        private ObservableRangeCollection<NameDto> _notShippedOrders;
        private ObservableRangeCollection<NameDto> _notShippedOnHoldOrders;
        private string _errorMessage;
        private bool _onlyHoldOrderReason;
        private bool _inTransit;

        public BulkApproveAndPrintDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            ShipOrderService shipOrderService,
            SecurityManager securityManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _shipOrderService = shipOrderService;
            _securityManager = securityManager;
        }

        /// <summary>
        /// Closes with a null result, which the caller can tell apart from Save's list of selected
        /// print types even when that list is empty.
        /// </summary>
        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        /// <summary>
        /// Can execute only while OnlyHoldOrderReason is true.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> ShipAnywayDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => ShipAnywayDialogCommand, ShipAnyway, _ => OnlyHoldOrderReason);

        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);

        public string Message { get => _message; private set => _message = value; }

        public List<PrintOrderTypeSelectionModel> PrintTypesList { get => _printTypesList; private set => _printTypesList = value; }

        public ObservableRangeCollection<NameDto> NotShippedOrders { get => _notShippedOrders; private set => _notShippedOrders = value; }

        public ObservableRangeCollection<NameDto> NotShippedOnHoldOrders { get => _notShippedOnHoldOrders; private set => _notShippedOnHoldOrders = value; }

        public string ErrorMessage { get => _errorMessage; private set => _errorMessage = value; }

        public bool InTransit { get => _inTransit; private set => _inTransit = value; }

        /// <summary>
        /// This is the one property here set through SetProperty, so it is the only one that raises
        /// a change notification.
        /// </summary>
        public bool OnlyHoldOrderReason { get => _onlyHoldOrderReason; private set => SetProperty(() => OnlyHoldOrderReason, ref _onlyHoldOrderReason, value); }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<BulkApproveAndPrintDialogModel>("InputModel"))
            {
                _param = ViewParams.Get<BulkApproveAndPrintDialogModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Assigned before the `_param` check so that the bound list is never null, even
            // without input or results.
            NotShippedOrders = new ObservableRangeCollection<NameDto>();

            if (_param != null)
            {
                // Fetched only when there is input. It is used further down to preselect the print
                // types.
                var companySettings = await _companySettingsProvider.Get();

                Message = _param.Message;

                InTransit = _param.InTransit;

                if (_param.CanShipShipOrderResults != null)
                {
                    // Cast relies on each result being a NameDto.
                    var notShippableOrders = _param.CanShipShipOrderResults.Where(x => !x.CanShip).ToList().Cast<NameDto>().ToList();
                    NotShippedOrders = new ObservableRangeCollection<NameDto>(notShippableOrders);

                    // Uses the CanNotShipOnHold flag as a separate filter from CanShip. These are
                    // the orders whose ids ShipAnyway passes to ToggleHoldOrder.
                    var notShippableOnHoldOrders = _param.CanShipShipOrderResults.Where(x => x.CanNotShipOnHold).ToList().Cast<NameDto>().ToList();
                    NotShippedOnHoldOrders = new ObservableRangeCollection<NameDto>(notShippableOnHoldOrders);

                    // there were some errors to show to user
                    if (_param.CanShipShipOrderResults.Any(x => !x.CanShip))
                    {
                        // Takes the messages of every failing result, removes duplicates and
                        // prefixes each with "- ". For example, two orders both reporting "Out of
                        // stock" and a third reporting "No address" give "- Out of stock" and "-
                        // No address".
                        var fullMessages = _param.CanShipShipOrderResults.Where(x => !x.CanShip).SelectMany(x => x.Messages).Distinct().Select(x => "- " + x);

                        bool isHoldOrderUser = _securityManager.CurrentUser.Roles.Contains(UserRoles.HoldOrderUser);

                        // True only for a HoldOrderUser when every result has OnlyHoldOrder set,
                        // including results that can ship. This block runs only when at least one
                        // order cannot ship, so otherwise the flag stays false.
                        OnlyHoldOrderReason = isHoldOrderUser && _param.CanShipShipOrderResults.All(x => x.OnlyHoldOrder);

                        ErrorMessage = string.Join(System.Environment.NewLine, fullMessages);
                    }
                }

                // Creates one selection per input print type, in input order. A type that matches
                // none of the settings below keeps its default IsSelected.
                PrintTypesList = _param.PrintTypes.Select(x => new PrintOrderTypeSelectionModel { Value = x }).ToList();
                foreach (var item in PrintTypesList)
                {
                    if (item.Value == OrderPrintDialogTypes.PackingSlip)
                    {
                        item.IsSelected = companySettings.ShipOrderPrintPackingSlip;
                    }

                    if (item.Value == OrderPrintDialogTypes.Invoice)
                    {
                        item.IsSelected = companySettings.ShipOrderPrintInvoice;
                    }

                    if (item.Value == OrderPrintDialogTypes.Pallets)
                    {
                        item.IsSelected = companySettings.ShipOrderPrintPallets;
                    }

                    if (item.Value == OrderPrintDialogTypes.SendEmail)
                    {
                        item.IsSelected = companySettings.ShipOrderSendEmail;
                    }

                    if (item.Value == OrderPrintDialogTypes.SoPoAddressLabel)
                    {
                        item.IsSelected = companySettings.ShipOrderPrintSoPoAddressLabel;
                    }
                }
            }

            return true;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Collects the values of the checked items in list order. If nothing is checked, the
            // result is an empty list rather than null.
            var result = PrintTypesList.Where(x => x.IsSelected).Select(x => x.Value).ToList();
            dialog?.DialogContainer.SetResult(result);
        }

        /// <summary>
        /// Takes the orders held back only by their hold off hold, then closes with the selected
        /// print types like Save, so the caller ships and prints them.
        /// </summary>
        private async Task ShipAnyway(BaseDialogContent dialog)
        {
            // Skips orders without an Id. A null on-hold list yields no ids.
            var onHoldIds = NotShippedOnHoldOrders?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList() ?? new List<long>();
            // The service is called only when there is at least one id. The dialog still closes
            // through SaveDialog when there are none.
            if (onHoldIds.Count > 0)
            {
                await _shipOrderService.ToggleHoldOrder(onHoldIds);
            }

            SaveDialog(dialog);
        }

        private void OpenOrder(INameModel model)
        {
            // Does nothing for a null model or a model without an Id.
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}
