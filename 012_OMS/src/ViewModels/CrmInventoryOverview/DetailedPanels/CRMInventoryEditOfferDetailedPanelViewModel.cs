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
    /// Detail panel for editing an existing inventory offer. It loads the full offer, its status
    /// stepper, notes and attachments, and can start a sales order from the offer.
    /// </summary>
    public class CRMInventoryEditOfferDetailedPanelViewModel : DetailedPanelViewModel<CRMInventoryOfferDto>, IStepperParentViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderService _saleOrderService;
        private readonly CRMInventoryService _crmInventoryService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CustomerService _customerService;
        private readonly NoteFactory _notesFactory;

        public CRMInventoryEditOfferDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer,
            SaleOrderService saleOrderService, CRMInventoryService crmInventoryService, NoteFactory notesFactory,
            ITransactionNavigationHelper transactionNavigationHelper, CustomerService customerService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _saleOrderService = saleOrderService;
            _crmInventoryService = crmInventoryService;
            _notesFactory = notesFactory;
            _transactionNavigationHelper = transactionNavigationHelper;
            _customerService = customerService;
        }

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
                _notesFactory.NoteList = value;
                RaisePropertyChanged(() => NoteList);
            }
        }

        /// <summary>
        /// <see cref="CRMInventoryOfferDto.EmailMessage"/>
        /// </summary>
        public string EmailMessage => Model?.EmailMessage;

        /// <summary>
        /// This is async void because it overrides a void hook, so exceptions are not observed by
        /// the caller. Wait(false) is skipped if a load throws, which leaves the busy state on.
        /// </summary>
        protected override async void InitData(CRMInventoryOfferDto param)
        {
            Wait(true);
            // The passed DTO is used only for its Id, which must be non-null, and for its Files.
            // Everything else comes from the freshly loaded offer.
            var dto = await _crmInventoryService.LoadInventoryOffer(param.Id.Value);
            Model = dto;
            // Statuses must be built after Model is assigned, because the selected step is matched
            // against Model.Status.
            InitStatuses();
            // The note factory needs the id and the reference type before Load, otherwise notes
            // would be fetched for the wrong object.
            _notesFactory.SetId(Model.Id);
            _notesFactory.SetReferenceType(BusinessObjectType.CRMInventoryOffer);
            var notes = await _notesFactory.Load();
            NoteList = new(notes);
            // Attachments come from the incoming param, not from the loaded dto. A null Files list
            // leaves Files null rather than empty.
            Files = param.Files?.Select(x =>
            {
                var viewModel = DependencyLocatorBase.Initialize<AttachFileViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            }).ToList();
            // Status is a computed pass-through, so it is raised explicitly after Model changes.
            RaisePropertyChanged(() => Status);
            Wait(false);
        }

        /// <summary>
        /// Builds one stepper item per enum value except the All filter value, in enum declaration
        /// order. Colour and selectability come from extension methods on the status.
        /// </summary>
        private void InitStatuses()
        {
            var statuses = Enum.GetValues(typeof(InventoryOfferStatus)).Cast<InventoryOfferStatus>()
                .Where(x => x != InventoryOfferStatus.All).ToList();
            var items = new List<IStepperItemViewModel>();
            foreach (var status in statuses)
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<StepperItemViewModel>();
                item.Value = status;
                item.StatusColor = status.GetEnumColor();
                item.CanBeSelected = status.GetCanBeSelected();
                item.ParentViewModel = this;
                items.Add(item);
            }

            Statuses = new(items);
            // SelectedStatus is null when Model.Status is null or matches no step.
            SelectedStatus = Statuses.FirstOrDefault(x => (InventoryOfferStatus)x.Value == Model.Status);
        }

        /// <summary>
        /// Notes are reset to an empty collection, not null, so bindings on NoteList keep a live
        /// list after the panel is cleared.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Model = null;
            NoteList = new ObservableRangeCollection<NoteShortModel>();
        }

        /// <summary>
        /// The base save runs only when the user confirms. A declined dialog saves nothing.
        /// </summary>
        protected override async Task Save()
        {
            var result = await Messenger.SendAsync(MessengerActionType.ShowConfirmationAndSave, OfferName);

            if (result)
            {
                await base.Save();
            }
        }

        private void OpenLinkedOrder(INameModel model)
        {
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Offers two ways to choose the sales order customer. Any other answer, such as closing
        /// the dialog, does nothing.
        /// </summary>
        private async void CreateSo()
        {
            var options = new List<string> { AmbiguousCustomerMsg.CreateNewCustomer, AmbiguousCustomerMsg.SearchCustomers };
            var result = await Messenger.Send(MessengerActionType.ShowMessage, "Choose one of the next options.", "Create Sales Order", options);
            
            // On this path a customer is created from the offer's customer name and the sales
            // order opens without items. CreateSoInventoryItems runs only on the search path.
            if (result == AmbiguousCustomerMsg.CreateNewCustomer)
            {
                var customer = await _customerService.AddCustomerWithName(CustomerName);
                SaleOrderModel model = new()
                {
                    CustomerShortModel = customer
                };
                _navigationManager.Navigate(ApplicationPageNames.Transactions.SaleOrderPageName, model);
                Messenger.Send(MessengerActionType.CloseApplicationFlyout);
            }
            else if (result == AmbiguousCustomerMsg.SearchCustomers)
            {
                var arguments = new NavigationArguments
                {
                    NavigationMode = MireDex.Client.Commands.NavigationMode.Flyout
                };
                var flyout = _navigationManager.Navigate(ApplicationPageNames.Transactions.CCustomerFilteredByNamePageName, CustomerName, arguments);
                // Any earlier subscription is dropped first, so repeated runs do not stack
                // select-customer handlers.
                CustomerMessenger.UnsubscribeSelectCustomer(this);
                // The subscription is made only after the search flyout closes, and each handler
                // removes itself on first use, so one pick opens one sales order.
                flyout.PageClosed += (_) =>
                {
                    CustomerMessenger.SubscribeSelectCustomer(this, async customer =>
                    {
                        CustomerMessenger.UnsubscribeSelectCustomer(this);
                        SaleOrderModel model = new()
                        {
                            CustomerShortModel = customer
                        };
                        _navigationManager.Navigate(ApplicationPageNames.Transactions.SaleOrderPageName, model);
                        Messenger.Send(MessengerActionType.CloseApplicationFlyout);
                        // Item loading runs behind a splash screen once the sales order page has
                        // been navigated to.
                        await Messenger.Send(MessengerActionType.ShowSplashLoading, (Action) CreateSoInventoryItems);
                    });
                };
            }

            // This resolves the sales order view model and waits for it to finish loading before
            // reading its customer. Only offer items with a positive Qty are priced, so zero or
            // negative quantities never reach the order.
            async void CreateSoInventoryItems()
            {
                var so = DependencyLocatorBase.Resolve<SaleOrderViewModel>();
                await so.WaitLoading();
                var salesOrderItems = new List<SaleOrderItemViewModel>();
                var itemCost = (await _crmInventoryService.LoadItemCosts(so.Model.CustomerShortModel.Id, Model.Items.Where(x => x.Qty > 0).Select(x => x.Item.Id))).ToList();
                var initItems = itemCost.Select(x =>
                {
                    var initModel = new InitSaleOrderItemParamModel();
                    initModel.Id = x.Id;
                    initModel.ItemCost = x.ItemCost;
                    initModel.UnitOfMeasureId = x.UnitOfMeasureId;
                    initModel.RowsCount = x.RowsCount;
                    return initModel;
                }).ToList();
                var loadedSoItems = await _saleOrderService.LoadItemsFromOffer(initItems);
                // Items are appended, so lines already on the sales order are kept.
                so.ItemsList.AddRange(loadedSoItems.Select(x => so.MapModelToItemViewModel(x)));
                // If a load throws, the splash is never closed, because this method is async void
                // with no guard.
                Messenger.Send(MessengerActionType.CloseSplashLoading);
            }
        }

        public void ClickStatus(IStepperItemViewModel item)
        {
            SelectedStatus = item;
        }
    }
}
