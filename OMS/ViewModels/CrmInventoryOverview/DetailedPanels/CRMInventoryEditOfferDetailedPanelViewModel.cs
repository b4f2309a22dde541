/*
 * Loads one inventory offer into an editable detail panel where the user picks its status on a
 * stepper, keeps notes, opens linked orders, saves after confirming, and starts a sales order from
 * the offer lines. InitData reloads the full offer from the CRM inventory service by the id of the
 * passed dto and then builds the status steps, which read the loaded Model. Notes go through the
 * shared note factory, which gets the offer id and reference type before it loads. Attachment
 * files come from the passed parameter, not from the reloaded offer. Save copies the selected step
 * into Model.Status before persisting, and CreateSo hands the filtered offer lines to the next
 * window through ViewParams.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Storage;
using OMS.Navigation;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.ViewModels.Core.Helpers;
using System.Windows;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Stepper;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    /// <summary>
    /// Acts as the stepper parent: every status step built in InitStatuses gets this instance as
    /// ParentViewModel, and ClickStatus is the public entry that moves the selection.
    /// </summary>
    public class CRMInventoryEditOfferDetailedPanelViewModel : DetailedPanelViewModel<CRMInventoryOfferDto>, IStepperParentViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderService _saleOrderService;
        private readonly CRMInventoryService _crmInventoryService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CustomerService _customerService;
        /// <summary>
        /// Owns the list behind NoteList; AddNoteCommand and DeleteNoteCommand call straight into
        /// it, and InitData points it at this offer before loading.
        /// </summary>
        private readonly NoteFactory _notesFactory;
        private readonly MessageDialog _messageDialog;

        public CRMInventoryEditOfferDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer,
            SaleOrderService saleOrderService, CRMInventoryService crmInventoryService, NoteFactory notesFactory,
            ITransactionNavigationHelper transactionNavigationHelper, CustomerService customerService, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _saleOrderService = saleOrderService;
            _crmInventoryService = crmInventoryService;
            _notesFactory = notesFactory;
            _transactionNavigationHelper = transactionNavigationHelper;
            _customerService = customerService;
        }

        /// <summary>
        /// Receives a related order entry and opens it by that entry's business object type and id.
        /// </summary>
        public DelegateCommand OpenLinkedOrderCommand => GetCommand<INameModel>(() => OpenLinkedOrderCommand, OpenLinkedOrder);

        /// <summary>
        /// Creates a new <see cref="SaleOrderDto"/> based on the current <see cref="CRMInventoryOfferDto"/>. Fills the corresponding customer and items.
        /// </summary>
        public DelegateCommand CreateSoCommand => GetCommand(() => CreateSoCommand, CreateSo);

        /// <summary>
        /// Adds a note to the <see cref="NoteList"/>.
        /// </summary>
        public DelegateCommand AddNoteCommand => GetCommand<string>(() => AddNoteCommand, _notesFactory.AddNote);

        /// <summary>
        /// Deletes a note into the <see cref="NoteList"/>.
        /// </summary>
        public DelegateCommand DeleteNoteCommand => GetCommand<NoteShortModel>(() => DeleteNoteCommand, _notesFactory.DeleteNote);

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.Status"/>
        /// </summary>
        public InventoryOfferStatus? Status => Model?.Status;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.CustomerName"/>
        /// </summary>
        public string CustomerName => Model?.CustomerName;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.UserName"/>
        /// </summary>
        public string UserName => Model?.UserName;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.OfferDate"/>
        /// </summary>
        public DateTime? OfferDate => Model?.OfferDate;

        /// <summary>
        /// <see cref="INameModel.Name"/>
        /// </summary>
        public string OfferName => Model?.Name;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.RelatedSaleOrders"/>
        /// </summary>
        public IList<NameDto> RelatedSaleOrders => Model?.RelatedSaleOrders;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.EmailSubject"/>
        /// </summary>
        public string EmailSubject => Model?.EmailSubject;

        /// <summary>
        /// Attachment view models built in InitData from the incoming parameter's files; null when
        /// that parameter carried no files.
        /// </summary>
        private IList<AttachFileViewModel> _files;

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.Files"/>
        /// </summary>
        public IList<AttachFileViewModel> Files
        {
            get { return _files; }
            set
            {
                _files = value;
                RaisePropertyChanged(() => Files);
            }
        }

        /// <summary>
        /// Holds the chosen step only; Model.Status is changed from it in Save, so picking a step
        /// alone persists nothing.
        /// </summary>
        private IStepperItemViewModel _selectedStatus;

        /// <summary>
        /// The selected <see cref="IStepperItemViewModel"/> for the Status field.
        /// </summary>
        public IStepperItemViewModel SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                _selectedStatus = value;
                RaisePropertyChanged(() => SelectedStatus);
            }
        }

        /// <summary>
        /// Rebuilt on each InitStatuses call, with one step per InventoryOfferStatus value except
        /// All.
        /// </summary>
        private ObservableRangeCollection<IStepperItemViewModel> _statuses;

        /// <summary>
        /// The collection of statuses.
        /// </summary>
        public ObservableRangeCollection<IStepperItemViewModel> Statuses
        {
            get { return _statuses; }
            set
            {
                _statuses = value;
                RaisePropertyChanged(() => Statuses);
            }
        }

        /// <summary>
        /// The collection of displaying notes.
        /// </summary>
        public ObservableRangeCollection<NoteShortModel> NoteList
        {
            get { return _notesFactory.NoteList; }
            set
            {
                // The setter replaces the factory's own list, so later adds and deletes in the
                // factory act on the new collection.
                _notesFactory.NoteList = value;
                RaisePropertyChanged(() => NoteList);
            }
        }

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.EmailMessage"/>
        /// </summary>
        public string EmailMessage => Model?.EmailMessage;

        /// <summary>
        /// Shows the busy state while the offer and its notes load; param supplies only the id and
        /// the attachment files.
        /// </summary>
        protected override async void InitData(CRMInventoryOfferDto param)
        {
            Wait(true);
            // param.Id.Value throws when the passed dto has no id, so callers must pass a saved
            // offer.
            var dto = await _crmInventoryService.LoadInventoryOffer(param.Id.Value);
            Model = dto;
            // Must follow the Model assignment, because the initial step is picked by comparing
            // against Model.Status.
            InitStatuses();
            // Id and reference type are set before Load so the factory fetches this offer's notes.
            _notesFactory.SetId(Model.Id);
            _notesFactory.SetReferenceType(BusinessObjectType.InventoryOffer);
            var notes = await _notesFactory.Load();
            NoteList = new(notes);
            // Each file gets its own AttachFileViewModel with this panel as parent; a null file
            // list leaves Files null.
            Files = param.Files?.Select(x =>
            {
                var viewModel = DependencyLocatorBase.Initialize<AttachFileViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            }).ToList();
            // Status reads through Model, so it is raised once the new offer and steps are in
            // place.
            RaisePropertyChanged(() => Status);
            Wait(false);
        }

        private void InitStatuses()
        {
            // All is left out so only concrete statuses become steps, in the order Enum.GetValues
            // returns them.
            var statuses = Enum.GetValues(typeof(InventoryOfferStatus)).Cast<InventoryOfferStatus>()
                .Where(x => x != InventoryOfferStatus.All).ToList();
            var items = new List<IStepperItemViewModel>();
            foreach (var status in statuses)
            {
                // Each step carries its status, its colour and whether it may be selected, taken
                // from the enum's extension methods.
                var item = DependencyLocatorBase.DependencyContainer.Resolve<StepperItemViewModel>();
                item.Value = status;
                item.StatusColor = status.GetEnumColor();
                item.CanBeSelected = status.GetCanBeSelected();
                item.ParentViewModel = this;
                items.Add(item);
            }

            Statuses = new(items);
            // Selects the step whose value equals the offer's status; if none matches,
            // SelectedStatus is null.
            SelectedStatus = Statuses.FirstOrDefault(x => (InventoryOfferStatus)x.Value == Model.Status);
        }

        protected override void ClearDataInternal()
        {
            // Drops the offer and gives the note factory a fresh empty list; Statuses,
            // SelectedStatus and Files keep their last values.
            Model = null;
            NoteList = new ObservableRangeCollection<NoteShortModel>();
        }

        /// <summary>
        /// The offer is saved with its chosen status only when the user confirms, and the screens
        /// showing it are told; a declined dialog saves nothing.
        /// </summary>
        protected override async Task Save()
        {
            var result = _messageDialog.Show($"Save the changes of the offer \"{OfferName}\"?", MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            if (result)
            {
                // A missing selection or a value that is not an InventoryOfferStatus keeps the
                // offer's current status.
                if (SelectedStatus?.Value is InventoryOfferStatus status)
                {
                    Model.Status = status;
                }

                // Only a successful save sends InventoryOfferUpdated with the model and runs the
                // base save; a false result leaves the panel open with its edits.
                if (await _crmInventoryService.SaveInventoryOffer(Model))
                {
                    Messenger.Send(EventMessageTypes.InventoryOfferUpdated, Model);
                    await base.Save();
                }
            }
        }

        /// <summary>
        /// Dispatches on the entry's BusinessObjectType, so each related order opens in the view
        /// for its own kind of transaction.
        /// </summary>
        private void OpenLinkedOrder(INameModel model)
        {
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Lines without an Id are dropped as well; for example a line with Id and Qty 5 and a line
        /// with Qty 0 give a single order line carrying its item cost and unit of measure.
        /// </summary>
        private async void CreateSo()
        {
            // Only offer lines with a positive quantity go onto the order, at the offered price.
            var requestedItems = (Model?.Items ?? new List<ItemCostQtyDto>())
                .Where(x => x.Qty > 0 && x.Id.HasValue)
                .Select(x => new InitSaleOrderItemParamModel
                {
                    Id = x.Id,
                    ItemCost = x.ItemCost,
                    UnitOfMeasureId = x.UnitOfMeasureId,
                    Qty = x.Qty
                })
                .ToList();

            // Yes goes through quick-add, No through the customer list, and Cancel skips both
            // branches so nothing opens.
            var result = _messageDialog.Show(
                $"Create Sales Order.\nYes: create a new customer \"{CustomerName}\".\nNo: search the existing customers.",
                MessageType.Question, MessageBoxButton.YesNoCancel);

            // On this path a customer is created from the offer's customer name and the sales
            // order opens for it with the offer's items.
            if (result == MessageBoxResult.Yes)
            {
                // The quick-add window is prepared with the offer's customer name under
                // AddNewSearch, plus InputParameter and the customer company type.
                ViewParams["AddNewSearch"] = CustomerName;
                ViewParams["InputParameter"] = true;
                ViewParams["OrderType"] = CompanyType.Customer;
                var res = _navigationExplorer.ShowQuickAddCustomerWindow();
                // A closed or cancelled window, or a customer returned without an Id, ends the
                // flow with no sales order.
                var customer = res.Result == true ? res.GetOutputResult<CustomerShortDto>() : null;
                if (customer?.Id == null)
                {
                    return;
                }

                // Id is cleared so the sales order opens as a new one; InputParameter is
                // overwritten with the created customer and the filtered lines go under
                // OrderItemIds.
                ViewParams["Id"] = null;
                ViewParams["InputParameter"] = customer;
                ViewParams["OrderItemIds"] = requestedItems;
                _navigationExplorer.ShowSaleOrder();
            }
            else if (result == MessageBoxResult.No)
            {
                // The customer list opens filtered by the offer's customer name; the sales order is
                // started from the customer chosen there.
                ViewParams["OpenCustomerListName"] = CustomerName;
                ViewParams["OrderItemIds"] = requestedItems;
                _navigationExplorer.ShowCustomerList();
            }

            // Nothing above is awaited; this only keeps the async method complete.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Sets the clicked step as SelectedStatus; nothing is saved until Save runs.
        /// </summary>
        public void ClickStatus(IStepperItemViewModel item)
        {
            SelectedStatus = item;
        }
    }
}
