/*
 * Panel that confirms a delete or convert-to-in-review action on one invoice. InitData takes an
 * InvoiceActionManagerInputModel, loads the invoice's connected objects and splits them into
 * ConnectedObjects and BlockedObjects by HasError; any blocked object disables Save. Loading also
 * sets whether linked ship orders exist and, from company settings, the default for not reverting
 * them. Save calls the matching invoice service operation, sends messenger events, then stores an
 * ActionModel in ViewParams under "ActionsManagerResult" before base Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Remote.Services.Invoice;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.Edit.ActionsManager.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Invoice;
using OMS.Resources;

namespace OMS.ViewModels.Invoice.Edit.ActionsManager
{
    public class InvoiceActionsManagerPanelViewModel : DetailedPanelViewModel<InvoiceActionsManagerModel>
    {
        private readonly InvoiceService _invoiceService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public InvoiceActionsManagerPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            InvoiceService invoiceService,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            MessageDialog messageDialog,
            CompanySettingsProvider companySettingsProvider) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _invoiceService = invoiceService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;

            // Both lists are created at once so bindings and CanSave see empty lists rather than
            // null before InitData runs.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        }

        public DelegateCommand OpenCommand
        {
            get { return GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open, CanOpen); }
        }

        /// <summary>
        /// These properties write straight to Model without raising change; InitData raises changes
        /// for all properties at its end. Reason alone raises its own change.
        /// </summary>
        public string Title { get => Model.Title; set => Model.Title = value; }

        public bool IsDropShip { get => Model.IsDropShip; set => Model.IsDropShip = value; }

        public ActionType ActionType { get => Model.ActionType; set => Model.ActionType = value; }

        /// <summary>
        /// Reason is validated to at most 5000 characters.
        /// </summary>
        [StringLengthRule(5000, Order = 1)]
        public string Reason { get => Model.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

        public string WarningMessage { get => Model.WarningMessage; set => Model.WarningMessage = value; }

        public bool HasLinkedShipOrders { get => Model.HasLinkedShipOrders; set => Model.HasLinkedShipOrders = value; }

        public bool DontRevertRelatedShipOrders { get => Model.DontRevertRelatedShipOrders; set => Model.DontRevertRelatedShipOrders = value; }

        public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }

        public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }

        public InvoiceActionManagerInputModel InputModel { get; set; }

        protected override void ClearDataInternal()
        {
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Reason = null;
            WarningMessage = null;
            HasLinkedShipOrders = false;
            DontRevertRelatedShipOrders = false;
            IsDropShip = false;
        }

        protected override async Task InitData(Object param)
        {
            // A null parameter, or one of any other type, loads nothing and leaves the current
            // state.
            if (param == null)
                return;

            if (param is InvoiceActionManagerInputModel inputModel)
            {
                InputModel = inputModel;
                ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
                BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
                Reason = null;
                Title = inputModel.Title;
                IsDropShip = inputModel.IsDropShip;
                ActionType = inputModel.ActionType;
                ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
                Wait(true);
                var result = await _invoiceService.LoadConnectedObjects(inputModel.InvoiceId);
                // HasLinkedShipOrders is set only when items were decreased or deleted; otherwise
                // it keeps its value, which ClearDataInternal resets to false.
                if (inputModel.DecreasedItems.Count > 0 || inputModel.DeletedItems.Count > 0)
                {
                    HasLinkedShipOrders = result.Count(x => x.Type == BusinessObjectType.ShipOrder) > 0;
                }
                // When any connected ship order has ObjectStatus 3, the default comes from company
                // settings; otherwise DontRevertRelatedShipOrders keeps its current value.
                if (result.Count(x => x.Type == BusinessObjectType.ShipOrder && x.ObjectStatus == 3) > 0)
                {
                    DontRevertRelatedShipOrders =
                        (await _companySettingsProvider.Get()).CheckDontCreateShipOrderForDifferenceByDefaultDuringDeleting;
                }
                Wait(false);
                // For example, 5 loaded objects with 2 marked HasError give 3 connected and 2
                // blocked, and Save stays disabled.
                ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => !x.HasError).ToList());
                BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => x.HasError).ToList());

                // Validation runs after the data is set, then all properties raise change so the
                // pass-through properties refresh in the view.
                Validate();
                this.RaisePropertiesChanged();
            }
        }

        protected override bool CanSave()
        {
            // A null BlockedObjects makes the comparison false, so Save is disabled then too.
            return base.CanSave() && BlockedObjects?.Count == 0;
        }

        protected override async Task Save()
        {
            Wait(true);

            // Built for every action type and handed back through ViewParams, so the caller also
            // gets NextAction and SkipClose.
            var model = new ActionModel()
            {
                Reason = Reason,
                NextAction = InputModel.NextAction,
                SkipClose = InputModel.SkipClose,
                ObjectId = InputModel.InvoiceId,
                DontRevertRelatedShipOrders = DontRevertRelatedShipOrders
            };

            // Any other ActionType calls no service; only the result model is stored.
            if (InputModel.ActionType == ActionType.Delete)
            {
                var deleteInvoiceModel = new DeleteInvoiceModel()
                {
                    Id = InputModel.InvoiceId,
                    Reason = Reason,
                    DontRevertRelatedShipOrders = DontRevertRelatedShipOrders
                };

                var result = await _invoiceService.DeleteInvoice(deleteInvoiceModel);
                // The offer to open related sale orders appears only when the delete returned at
                // least one; on Yes, each is opened separately.
                if (result.SaleOrderIds is { Count: > 0 } && _messageDialog.Show(Resources.Dictionary.m_wantOpenRelatedSaleOrders,
                        MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (var id in result.SaleOrderIds)
                    {
                        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, id);
                    }
                }

                // The deletion event is sent only when the service returned an invoice id.
                if (result.InvoiceId != null) Messenger.Send(EventMessageTypes.InvoiceDeleted, result.InvoiceId.Value);
            }

            if (InputModel.ActionType == ActionType.ConvertToInReview)
            {
                var idReason = new IdReasonModel() { Id = InputModel.InvoiceId, Reason = Reason };
                var result = await _invoiceService.ConvertToInReview(idReason);
                // A failure shows an error but Save still continues, storing the result and
                // calling base Save.
                if (result)
                {
                    Messenger.Send(EventMessageTypes.InvoiceApproved, InputModel.InvoiceId);
                }
                else {
                    _messageDialog.Show(Resources.Dictionary.m_invoiceNotConvertedToInReview, MessageType.Error);
                }
            }

            Wait(false);

            // Written after the service calls, so the caller reads it once the panel's Save
            // completes.
            ViewParams["ActionsManagerResult"] = model;

            await base.Save();
        }

        private void Open(ConnectedObjectDto model)
        {
            if (model == null)
                return;

            _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
        }

        private bool CanOpen(ConnectedObjectDto model)
        {
            // Plugin and Process objects are listed but cannot be opened.
            return model != null && model.Type != BusinessObjectType.Plugin && model.Type != BusinessObjectType.Process;
        }
    }
}
