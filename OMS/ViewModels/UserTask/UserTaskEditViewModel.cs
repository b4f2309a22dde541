/*
 * Backs the editor for one user task: it creates a new task or loads a saved one, sets its
 * assignee, customer, type and linked document, and picks which of that document's lines the task
 * covers. InitializeInternal reads an Id or a handed-in model from ViewParams and fills the model.
 * It then loads the linked document's lines into _itemSource, and ReloadAvailableItems turns that
 * into the lines still free plus a pick list for each chosen row. Changing the customer or the
 * linked document reloads the lines, while changing the assignee or the status only rebuilds the
 * pick lists. Saving copies the chosen lines, items, assignee and linked document into the model,
 * then either hands a newly completed task to a completion coordinator or saves it through the
 * task service and stores its notes and attachments. Afterwards it can return to the per-document
 * task list before closing the window.
 */
using MireDex.Client.Commands;
using System.Windows;
using OMS.Locators;
using OMS.View.Core.Models;
using OMS.Shared.Common.Enums.Customer;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Base;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.User;
using OMS.Domain.Models.UserTask;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.QuickSearch;
using OMS.Models.Shared.UserTask;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.UserTask.Models;
using OMS.Models.Shared.Settings;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.UserTask
{
    /// <summary>
    /// The editor has two display modes, Edit and List; the list of tasks for the same document is
    /// only filled when the edit was opened from that list (EditfromList).
    /// </summary>
    public class UserTaskEditViewModel : EditViewModel<UserTaskModel>
    {
        #region Services

        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserTaskService _userTaskService;
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;
        private readonly CustomerService _customerService;
        private readonly MessageDialog _messageDialog;
        private readonly UserTaskTypeService _userTaskTypeService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly QuickSearchService _quickSearchService;
        private readonly UserTaskAlertProvider _userTaskAlertProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Gets the first say when a saved task is moved into Completed; it can complete the task
        /// itself, refuse, or leave the normal save to run.
        /// </summary>
        private readonly UserTaskCompletionCoordinator _completionCoordinator;

        #endregion

        #region Factories and Managers

        /// <summary>
        /// Loads the lines of each supported document kind (sale, purchase and ship orders,
        /// invoices, item receipts, bills) by document Id.
        /// </summary>
        private readonly UserTaskLineItemManager _itemManager;
        /// <summary>
        /// Holds the note list and the default note for the task; NoteList and the note commands go
        /// straight through to it.
        /// </summary>
        private readonly NoteFactory _notesFactory;

        #endregion

        private UserTaskTabType _selectedTab;
        /// <summary>
        /// Status as loaded from the server, kept so that SaveInternal can tell when a saved task
        /// has just been moved into Completed.
        /// </summary>
        private UserTaskStatus _originalStatus;
        private DateTime _createDate;
        private ObservableRangeCollection<UserListItemModel> _users;
        /// <summary>
        /// Every line of the linked document, as last loaded; it stays an empty list when no
        /// document is linked or the document kind has no loader.
        /// </summary>
        private List<GroupSubItemNameModel> _itemSource;
        /// <summary>
        /// Lines of _itemSource that no row has chosen yet; rebuilt by ReloadAvailableItems after
        /// every change to the chosen rows or the source.
        /// </summary>
        private List<GroupSubItemNameModel> _availableItems;
        /// <summary>
        /// Rows that each tie the task to one line of the linked document; their LineItem Ids
        /// become Model.LineItemsIds on save.
        /// </summary>
        private ObservableRangeCollection<LineItemViewModel> _selectedItems;
        private UserTaskControlMode _mode;
        private ObservableRangeCollection<UserTaskEditListItemViewModel> _itemTasks;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<SearchOrderListDto> _entities;
        /// <summary>
        /// Backing field for SelectedEntity; InitializeInternal writes it directly so that the
        /// setter's EntityType mapping and item reload do not run.
        /// </summary>
        private SearchOrderListDto _entity;
        private bool _isCollapsed;
        private string _createByName;
        /// <summary>
        /// Every task of the linked document, whatever its status, kept after ReturnToList so that
        /// UpdateCount can count open and completed tasks.
        /// </summary>
        private IEnumerable<UserTaskListItemModel> _originalList;
        private ObservableRangeCollection<UserTaskTypeDto> _types;
        /// <summary>
        /// Item rows, separate from the document line rows; on save the Ids of their selected items
        /// go to Model.ItemIds.
        /// </summary>
        private ObservableRangeCollection<LineItemViewModel> _items;

        #region Constructors

        public UserTaskEditViewModel(UserService userService,
            IValidationManager validationManager,
            UserTaskService userTaskService,
            UserTaskLineItemManager itemManager,
            SecurityManager securityManager,
            ViewParams viewParams,
            NavigationExplorer navigationExplorer,
            NoteFactory notesFactory,
            Messenger messenger,
            NavigationManager navigationManager,
            CustomerService customerService,
            MessageDialog messageDialog,
            UserTaskTypeService userTaskTypeService,
            CompanySettingsProvider companySettingsProvider,
            QuickSearchService quickSearchService,
            UserTaskAlertProvider userTaskAlertProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            AttachFilesListViewModel attachFilesListViewModel,
            UserTaskCompletionCoordinator completionCoordinator) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _userService = userService;
            _notesFactory = notesFactory;
            _customerService = customerService;
            _messageDialog = messageDialog;
            _userTaskTypeService = userTaskTypeService;
            _companySettingsProvider = companySettingsProvider;
            _quickSearchService = quickSearchService;
            _userTaskAlertProvider = userTaskAlertProvider;
            _userTaskService = userTaskService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _completionCoordinator = completionCoordinator;
            _itemManager = itemManager;
            _securityManager = securityManager;
            _navigationExplorer = navigationExplorer;
            AttachFilesList = attachFilesListViewModel;

            // The panel starts collapsed, and MainNote starts as an empty default note so that the
            // Note property has a target before InitializeInternal loads the real one.
            IsCollapsed = true;
            MainNote = new NoteShortModel { Default = true };

            // These collections exist from the start so that bindings see empty lists; _itemSource
            // and SelectedItems are only created in InitializeInternal.
            _users = new ObservableRangeCollection<UserListItemModel>();
            _items = new ObservableRangeCollection<LineItemViewModel>();
            _customers = new ObservableRangeCollection<CustomerShortDto>();
        }

        #endregion

        #region Commands

        public DelegateCommand ClosePanelCommand =>
            GetCommand(() => ClosePanelCommand, () =>
            {
                IsCollapsed = true;
            });

        public DelegateCommand OpenItemCommand =>
            GetCommand(() => OpenItemCommand, OpenItem);

        /// <summary>
        /// Deleting is offered only for a task that already has an Id.
        /// </summary>
        public DelegateCommand DeleteTaskCommand =>
            GetCommand(() => DeleteTaskCommand, DeleteTask, CanDeleteTask);

        public AsyncDelegateCommand<SearchFilterModel> QuickSearchCommand =>
            GetAsyncCommand(() => QuickSearchCommand, QuickSearch);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
            GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        /// <summary>
        /// Enabled only while some document line is still unchosen, since AddNewLineItem adds
        /// nothing when _availableItems is empty.
        /// </summary>
        public DelegateCommand AddNewLineItemCommand =>
            GetCommand(() => AddNewLineItemCommand, 
                () => AddNewLineItem(), 
                () => _availableItems != null && _availableItems.Any());
        
        public DelegateCommand AddNewItemCommand =>
            GetCommand(() => AddNewItemCommand,
                AddNewItem);

        public DelegateCommand AddNoteCommand =>
            GetCommand(() => AddNoteCommand, _notesFactory.AddNote);

        public DelegateCommand DeleteNoteCommand =>
            GetCommand(() => DeleteNoteCommand, _notesFactory.DeleteNote);

        public DelegateCommand AddNewCustomerCommand =>
            GetCommand(() => AddNewCustomerCommand, AddNewCustomer);

        public AsyncDelegateCommand<SearchFilterModel> SearchTypesByNameCommand =>
            GetAsyncCommand(() => SearchTypesByNameCommand, SearchTypes);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand =>
            GetAsyncCommand(() => SearchCustomersCommand, SearchCustomers);

        #endregion

        #region Properties

        public UserTaskTabType SelectedTab => _selectedTab;

        public AttachFilesListViewModel AttachFilesList { get; set; }

        /// <summary>
        /// A completed task also counts as new here, not only one without an Id.
        /// </summary>
        public bool IsNew => !Model.Id.HasValue || Model.Status == UserTaskStatus.Completed;

        public string CreateByName
        {
            get => _createByName;
            set
            {
                if (_createByName == value) return;

                _createByName = value;
                RaisePropertyChanged();
            }
        }

        public bool IsCollapsed
        {
            get => _isCollapsed;
            set
            {
                if (_isCollapsed == value) return;

                _isCollapsed = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// No list is kept in this class; reads and writes go to the note factory, so replacing the
        /// list there and here is the same action.
        /// </summary>
        public ObservableRangeCollection<NoteShortModel> NoteList
        {
            get => _notesFactory.NoteList;
            set
            {
                if (_notesFactory.NoteList == value) return;

                _notesFactory.NoteList = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<LineItemViewModel> SelectedItems
        {
            get => _selectedItems;
            set
            {
                if (_selectedItems == value) return;

                _selectedItems = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<LineItemViewModel> Items => _items;

        public ObservableRangeCollection<UserTaskTypeDto> Types
        {
            get => _types;
            set
            {
                if (_types == value) return;

                _types = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Changing the assignee rebuilds the per-row pick lists through ReloadAvailableItems,
        /// which needs _itemSource and SelectedItems to be set already.
        /// </summary>
        public UserListItemModel SelectedUser
        {
            get => Model.AssignedUser;
            set
            {
                if (Equals(Model.AssignedUser, value)) return;
                
                Model.AssignedUser = value;
                ReloadAvailableItems();
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<UserListItemModel> Users
        {
            get => _users;
            set
            {
                if (_users == value) return;

                _users = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                if (_customers == value) return;

                _customers = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The customer is required only when EnableCustomerValidation is on, which
        /// InitializeInternal copies from the company setting.
        /// </summary>
        [RequiredRule(Order=0, IsEnableValidationProperty = nameof(EnableCustomerValidation))]
        public CustomerShortDto Customer
        {
            get => Model.Customer;
            set
            {
                // SetProperty reports whether the value changed; only then is the linked
                // document's line list reloaded.
                if (SetProperty(() => Customer, () => Model.Customer, Model, value))
                    ReloadItemSource();
            }
        }

        [RequiredRule(Order=0)]
        public UserTaskTypeDto Type
        {
            get => Model.Type;
            set => SetProperty(() => Type, () => Model.Type, Model, value);
        }

        public bool EnableCustomerValidation { get; set; }

        [RequiredRule(Order=0)]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        /// <summary>
        /// Like SelectedUser, a status change rebuilds the line pick lists before raising the
        /// change.
        /// </summary>
        public UserTaskStatus Status
        {
            get => Model.Status;
            set
            {
                if (Model.Status == value) return;

                Model.Status = value;
                ReloadAvailableItems();

                RaisePropertyChanged();
            }
        }

        public string Description
        {
            get => Model.Description;
            set
            {
                if (Model.Description == value) return;

                Model.Description = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DueDate
        {
            get => Model.DueDate;
            set
            {
                if (Model.DueDate == value) return;

                Model.DueDate = value;
                RaisePropertyChanged();
            }
        }

        public NoteShortModel MainNote { get; set; }

        /// <summary>
        /// Edits the text of MainNote; since InitializeInternal replaces MainNote with the loaded
        /// default note, the binding only shows it after the properties are raised again.
        /// </summary>
        public string Note
        {
            get => MainNote.Text;
            set
            {
                if (MainNote.Text == value) return;

                MainNote.Text = value;
                RaisePropertyChanged();
            }
        }

        public bool IsOverdue => Model.IsOverdue;

        public DateTime CreateDate
        {
            get => _createDate;
            set
            {
                if (_createDate == value) return;

                _createDate = value;
                RaisePropertyChanged();
            }
        }

        public UserTaskControlMode Mode
        {
            get => _mode;
            set
            {
                if (_mode == value) return;

                _mode = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<UserTaskEditListItemViewModel> ItemTasks
        {
            get => _itemTasks;
            set
            {
                if (_itemTasks == value) return;

                _itemTasks = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<SearchOrderListDto> Entities
        {
            get => _entities;
            set
            {
                if (_entities == value) return;

                _entities = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Picking a document from the quick search sets the task's entity type from the document's
        /// object type and reloads the line source; a kind with no mapping, or null, gives None.
        /// </summary>
        public SearchOrderListDto SelectedEntity
        {
            get => _entity;
            set
            {
                _entity = value;
                // The picked document's kind is the task's, and its lines are the ones offered.
                Model.EntityType = value?.ObjectType switch
                {
                    BusinessObjectType.SaleOrder => UserTaskEntityType.SaleOrders,
                    BusinessObjectType.PurchaseOrder => UserTaskEntityType.PurchaseOrders,
                    BusinessObjectType.ShipOrder => UserTaskEntityType.ShippingOrders,
                    BusinessObjectType.Invoice => UserTaskEntityType.Invoices,
                    BusinessObjectType.ItemReceipt => UserTaskEntityType.ItemReceipt,
                    BusinessObjectType.Bill => UserTaskEntityType.Bills,
                    _ => UserTaskEntityType.None
                };
                RaisePropertyChanged(nameof(SelectedEntity));
                // ReloadItemSource runs without being awaited, so _itemSource may be filled a
                // moment after this setter returns.
                ReloadItemSource();
            }
        }

        /// <summary>
        /// Set by the opener when the edit starts from a document's task list; ReturnToList acts
        /// only while it is true and then clears it.
        /// </summary>
        public bool EditfromList { get; set; }

        /// <summary>
        /// Set when the task was deleted and its window closed without a save.
        /// </summary>
        public bool IsCancel { get; set; }

        public bool IsView => Model.Status == UserTaskStatus.Completed;

        #endregion

        #region Public Methods

        /// <summary>
        /// Reload the Available Items for the Line Items
        /// </summary>
        public void ReloadAvailableItems()
        {
            // Free lines are the source lines no chosen row holds; for source lines A, B and C
            // with rows on A and C this gives [B].
            _availableItems = _itemSource
                .Where(x => SelectedItems.All(y => y.LineItem != x)).ToList();

            // Each row gets its own list: its own line first, then the free lines, so in the
            // example row A offers [A, B] and row C offers [C, B].
            foreach (var item in SelectedItems)
            {
                var newList = new List<GroupSubItemNameModel>(_availableItems);

                newList.Insert(0, item.LineItem);
                item.AvailableItems = newList;
            }

            RaisePropertyChanged();
        }

        #endregion

        #region Overridden Methods

        protected override void InitViewParamsInternal()
        {
            // A missing Id means a new task; InitializeInternal and ReloadNotes both branch on it.
            Id = ViewParams.Get<long?>(ViewParamsDefaultKeys.Id);
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The busy indicator is cleared in the finally block even if a load below throws.
            Wait(true);

            try
            {
                await base.InitializeInternal();

                IsCollapsed = true;
                EditfromList = false;
                // SelectedItems and _itemSource must be set before ReloadAvailableItems runs here
                // or in any setter called later.
                SelectedItems = new ObservableRangeCollection<LineItemViewModel>();

                _itemSource = new List<GroupSubItemNameModel>();

                // The attachment list is bound to this task's Id; for a new task that Id is null,
                // and UploadAttachedQueue later uploads the queue once a saved Id exists.
                AttachFilesList.StorageSourceType = StorageSourceType.UserTask;
                AttachFilesList.SourceId = Id;
                AttachFilesList.HideCloseButton = true;

                await AttachFilesList.Initialize();

                ReloadAvailableItems();
                ReloadNotes();

                RaisePropertyChanged();
                RaiseCanExecuteChanged();

                Mode = UserTaskControlMode.Edit;
                IsCollapsed = false;
                SelectedItems = new ObservableRangeCollection<LineItemViewModel>();

                ReloadNotes();

                // The company setting decides whether Customer is required, through the
                // RequiredRule on Customer.
                var companySettings = await _companySettingsProvider.Get();

                EnableCustomerValidation = companySettings.RequiredCustomerOnUserTask;

                // A model passed in through ViewParams, such as one prefilled from a document,
                // replaces the default model; it is removed after reading so that a later read of
                // ViewParams does not pick it up again.
                var handedModel = ViewParams.HasValue<UserTaskModel>(ViewParamsDefaultKeys.InputModel);
                if (handedModel)
                {
                    Model = ViewParams.Get<UserTaskModel>(ViewParamsDefaultKeys.InputModel);
                    ViewParams.RemoveParams(ViewParamsDefaultKeys.InputModel);
                }
                
                // When an Id is given, the model loaded from the service replaces any handed-in
                // model.
                if (Id.HasValue)
                {
                    Model = await _userTaskService.Get(Id.Value);
                    // Saved here so that a later status change to Completed can be detected in
                    // SaveInternal.
                    _originalStatus = Model.Status;
                    CreateDate = Model.CreateDate;

                    if (Model.AssignedUserId.HasValue)
                    {
                        var users =
                            await _userService.LoadByIds([
                                Model.AssignedUserId.Value
                            ]);

                        // Loading the assignee by Id gives the full user entry for the selector;
                        // if none comes back the assignee is set to null.
                        SelectedUser = users.FirstOrDefault();
                    }

                    ReloadAvailableItems();

                    CreateByName = Model.CreatedByName;

                    // Only notes with text are listed; the default note is loaded on its own into
                    // MainNote.
                    var notes = await _notesFactory.Load();

                    NoteList.AddRange(notes.Where(x => !string.IsNullOrEmpty(x.Text)));

                    MainNote = await _notesFactory.LoadDefault();

                    var itemVms = new List<LineItemViewModel>();

                    // Each saved item gets its own LineItemViewModel, initialized one after
                    // another, and all are added to Items in one range.
                    foreach (var item in Model.Items)
                    {
                        var itemVm = DependencyLocator.Resolve<LineItemViewModel>();
                        itemVm.ParentViewModel = this;
                        itemVm.SelectedItem = item;
                        await itemVm.Initialize();
                        
                        itemVms.Add(itemVm);
                    }

                    Items.AddRange(itemVms);
                }
                else
                {
                    if (!handedModel)
                    {
                        // Without a handed-in model nothing is linked, so the type lookup and line
                        // loading below are skipped.
                        Model.EntityType = UserTaskEntityType.None;
                    }

                    CreateByName = _securityManager.CurrentUser.FullName;
                    CreateDate = DateTime.Today;
                    Model.CreatedById = _securityManager.CurrentUser.Id;
                    Status = UserTaskStatus.Open;
                    // The due date is one day after the current time, so a task created at 15:30
                    // is due at 15:30 the next day, while CreateDate is just the date.
                    DueDate = DateTime.Now.AddDays(1);

                    Model.IsOverdue = false;

                    if (Model.EntityType != UserTaskEntityType.None)
                    {
                        // A handed-in model that names an entity type gets the task type matching
                        // that entity type.
                        Type = await _userTaskTypeService.Get(Model.EntityType);
                    }

                    // Adds a row for the first free line; if no line is free at this point the
                    // call adds nothing.
                    AddNewLineItem();
                }

                //Get which entity is selected based on UserTask Entity Info
                if (!string.IsNullOrWhiteSpace(Model.TaskEntity?.Name)
                    && Model.TaskEntity?.Id != null)
                {
                    // The linked document is rebuilt from the task's saved Id and name only when
                    // both are present; no object type is set, since Model.EntityType already
                    // holds the kind.
                    _entity = new SearchOrderListDto
                        { Id = Model.TaskEntity.Id, Name = Model.TaskEntity.Name };
                }

                // Same kind-to-loader mapping as ReloadItemSource, awaited here so that the saved
                // line rows below can find their lines.
                if (SelectedEntity?.Id != null)
                {
                    switch (Model.EntityType)
                    {
                        //Sales Order
                        case UserTaskEntityType.SaleOrders:
                            _itemSource = await _itemManager.LoadSaleOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Purchase Order
                        case UserTaskEntityType.PurchaseOrders:
                            _itemSource = await _itemManager.LoadPurchaseOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Stock Move
                        case UserTaskEntityType.ShippingOrders:
                            _itemSource = await _itemManager.LoadShipOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Receive Invoice
                        case UserTaskEntityType.Invoices:
                            _itemSource = await _itemManager.LoadInvoiceItems(SelectedEntity.Id.Value);
                            break;
                        //Item Receipt
                        case UserTaskEntityType.ItemReceipt:
                            _itemSource = await _itemManager.LoadItemReceiptItems(SelectedEntity.Id.Value);
                            break;
                        //Bill
                        case UserTaskEntityType.Bills:
                            _itemSource = await _itemManager.LoadBillItems(SelectedEntity.Id.Value);
                            break;
                    }
                }

                // Recomputed after the source is loaded so that AddNewLineItem can match the saved
                // line Ids against free lines.
                ReloadAvailableItems();

                // A missing list becomes an empty array so that the loop below runs zero times.
                if (Model.LineItemsIds == null)
                {
                    Model.LineItemsIds = new List<long>().ToArray();
                }

                // Each saved line Id becomes a row only if that line is still free in the loaded
                // source; unknown or repeated Ids add nothing.
                foreach (var lineId in Model.LineItemsIds)
                {
                    AddNewLineItem(lineId);
                }

                // Raised last so that bindings pick up the replaced Model and MainNote and the
                // rows built above.
                RaisePropertiesChanged();
            }
            finally
            {
                Wait(false);
            }

            return true;
        }
        
        /// <summary>
        /// Reloads the Item Source based on the selected entity and type.
        /// </summary>
        private async void ReloadItemSource()
        {
            // Called from the Customer and SelectedEntity setters without being awaited, so the
            // busy indicator and finally block keep the screen consistent while the lines load.
            Wait(true);

            try
            {
                // With no linked document, or a kind with no loader, _itemSource keeps its
                // previous contents.
                if (SelectedEntity?.Id != null)
                {
                    switch (Model.EntityType)
                    {
                        //Sales Order
                        case UserTaskEntityType.SaleOrders:
                            _itemSource = await _itemManager.LoadSaleOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Purchase Order
                        case UserTaskEntityType.PurchaseOrders:
                            _itemSource = await _itemManager.LoadPurchaseOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Stock Move
                        case UserTaskEntityType.ShippingOrders:
                            _itemSource = await _itemManager.LoadShipOrderItems(SelectedEntity.Id.Value);
                            break;
                        //Receive Invoice
                        case UserTaskEntityType.Invoices:
                            _itemSource = await _itemManager.LoadInvoiceItems(SelectedEntity.Id.Value);
                            break;
                        //Item Receipt
                        case UserTaskEntityType.ItemReceipt:
                            _itemSource = await _itemManager.LoadItemReceiptItems(SelectedEntity.Id.Value);
                            break;
                        //Bill
                        case UserTaskEntityType.Bills:
                            _itemSource = await _itemManager.LoadBillItems(SelectedEntity.Id.Value);
                            break;
                    }
                }

                // Rows and pick lists are rebuilt against the new source; a chosen line that is
                // not in the new source is not kept in any row's free list.
                ReloadAvailableItems();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Adds an empty item row; LineItemMode false marks it as an item row rather than a
        /// document line row.
        /// </summary>
        private void AddNewItem()
        {
            var vm = DependencyLocator.DependencyContainer.Resolve<LineItemViewModel>();
            vm.ParentViewModel = this;
            vm.LineItemMode = false;

            // Initialization is started without being awaited, so the row is added to Items before
            // it finishes loading.
            vm.Initialize();

            Items.Add(vm);
        }

        private void AddNewLineItem(long? id = null)
        {
            var itemSource = _availableItems.FirstOrDefault(x => x.Id == id || id == null);
            
            if (itemSource == null)
            {
                return;
            }

            var vm = DependencyLocator.DependencyContainer.Resolve<LineItemViewModel>();
            vm.ParentViewModel = this;
            vm.LineItem = itemSource;
            vm.LineItemMode = true;
            // The new row gets a copy of the free list as it was before the pick; the
            // ReloadAvailableItems call below replaces it with its own line first plus the
            // remaining free lines.
            vm.AvailableItems = new List<GroupSubItemNameModel>(_availableItems);

            SelectedItems.Add(vm);

            ReloadAvailableItems();
            RaisePropertyChanged();
        }

        #region Users

        /// <summary>
        /// Assignee search leaves out deactivated users.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var items = await _userService.SearchByName(filter.Search, excludeDeactivated: true);

            // Skip 0 means a fresh search and replaces the list, while a later page is appended;
            // the return value tells the caller whether that page had any results.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserListItemModel>(items);
            }
            else
            {
                Users.AddRange(items);
            }

            // An empty page returns false.
            return items.Any();
        }

        #endregion

        #region Quick Search

        /// <summary>
        /// Searches orders by number for the linked document picker, passing paging and sort
        /// settings through unchanged.
        /// </summary>
        private async Task<bool> QuickSearch(SearchFilterModel filter)
        {
            var results =
                await _quickSearchService.SearchOrderNumber(new QuickSearchFilter
                {
                    OrderNumber = filter.Search,
                    Take = filter.Take,
                    Skip = filter.Skip,
                    OrderDirection = filter.OrderDirection,
                    OrderBy = filter.OrderBy
                });

            // Same paging rule as the user search: the first page replaces Entities and later
            // pages append.
            if (filter.Skip == 0)
            {
                Entities = new ObservableRangeCollection<SearchOrderListDto>(results);
            }
            else
            {
                Entities.AddRange(results);
            }

            return results.Any();
        }

        #endregion
        
        /// <summary>
        /// Get overview View Model for the editor
        /// </summary>
        /// <param name="model">Task Model</param>
        /// <returns>Binding ViewModel</returns>
        private UserTaskEditListItemViewModel GetListViewModel(UserTaskListItemModel model)
        {
            // Builds a list row for one task of the linked document; the row's Initialize is
            // started with Forget, so the row is returned before it has loaded.
            var vm = DependencyLocator.DependencyContainer.Resolve<UserTaskEditListItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = model;

            vm.Initialize().Forget();

            return vm;
        }

        #endregion
        
        /// <summary>
        /// A plain save; no sale order is requested.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window) =>
            await SaveInternal(window, false);

        /// <summary>
        /// Same save as Save, but asks the service to also create a sale order; as an async void
        /// method its result is not returned to anyone.
        /// </summary>
        private async void SaveCloseAndGenerateSoTask(BaseChildControl window) =>
            await SaveInternal(window, true);

        /// <summary>
        /// Copies the editor state into the model, then either lets the completion coordinator
        /// finish a newly completed task or saves through the service and stores its notes and
        /// attachments; on success it returns to the task list if needed and closes the window.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool createSo)
        {
            Wait(true);

            try
            {
                //Save the Line Items to Model to prepare for Saving
                Model.LineItemsIds = SelectedItems.Select(x => x.LineItem.Id.Value).ToArray();
                // Every chosen row must have a line with an Id here, since its Value is read; item
                // rows without a selected item are simply left out.
                Model.AssignedUserId = SelectedUser?.Id;
                Model.ItemIds = Items.Where(x => x.SelectedItem?.Id.HasValue == true).Select(x => x.SelectedItem.Id.Value).ToArray();

                // For Production tasks the saved TaskEntity is kept as it was; for any other kind
                // it follows SelectedEntity, and clearing the picker clears the link.
                if (Model.EntityType != UserTaskEntityType.Production)
                {
                    if (SelectedEntity == null)
                    {
                        Model.TaskEntity = null;
                    }
                    else
                    {
                        Model.TaskEntity = new NameDto
                        {
                            Id = SelectedEntity.Id,
                            Name = SelectedEntity.Name
                        };
                    }
                }

                // Only a saved task whose status moves from something else into Completed goes to
                // the coordinator; a task that was already completed, or a new one, takes the
                // normal save.
                if (Id.HasValue
                    && Model.Status == UserTaskStatus.Completed
                    && _originalStatus != UserTaskStatus.Completed)
                {
                    // The busy indicator is off while the coordinator runs and comes back on if
                    // the coordinator leaves the save to the service.
                    Wait(false);

                    var completionResult = await _completionCoordinator.TryCompleteWithTransition(Model);
                    // Handled means the coordinator took over the save: if it did not complete the
                    // task, false keeps the window open; if it did, the normal save, notes,
                    // attachments and reload message below are skipped.
                    if (completionResult.Handled)
                    {
                        if (!completionResult.Completed)
                        {
                            return false;
                        }

                        IsCollapsed = !EditfromList;
                        _userTaskAlertProvider.CheckState();
                        await ReturnToList();
                        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = true });
                        return true;
                    }

                    Wait(true);
                }

                // The service returns the task Id, new or existing, and an Id for a sale order if
                // one was created.
                var result = await _userTaskService.Save(Model, createSo);

                Model.Id = result.UserTaskId;

                // Notes and attachments are stored only after the save, since they need the task
                // Id that a new task gets here.
                await _notesFactory.SaveDefaultNote(MainNote, Model.Id); //Save the default note
                await _notesFactory.SaveUnattachedNotes(Model.Id);

                await UploadAttachedQueue(Model.Id);

                Wait(false);

                // When the edit came from a document's task list, the panel stays open for that
                // list; otherwise it collapses.
                IsCollapsed = !EditfromList;

                await ReturnToList();

                // A created sale order is opened next by putting its Id into ViewParams before
                // showing the sale order view.
                if (result.SaleOrderId.HasValue)
                {
                    ViewParams[ViewParamsDefaultKeys.Id] = result.SaleOrderId;

                    _navigationExplorer.ShowSaleOrder();
                }

                // Tells other views to reload their tasks, then refreshes the task alert state
                // before the window closes.
                Messenger.Send(EventMessageTypes.ReloadTask, true);

                _userTaskAlertProvider.CheckState();

                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = true });

                return true;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Does nothing without an Id, so a task that was never saved uploads no files.
        /// </summary>
        public async Task UploadAttachedQueue(long? id)
        {
            if (!id.HasValue) return;

            await AttachFilesList.UploadAttachedQueue(id.Value);
        }

        /// <summary>
        /// Deleting starts with the reassign window; only a confirmed, truly not cancelled result
        /// leads on to the Yes/No/Cancel question.
        /// </summary>
        private async void DeleteTask(BaseChildControl window)
        {
            var reassignWindowResult = _navigationExplorer.ShowUserTaskReassignWindow();

            if (reassignWindowResult.Result == true && reassignWindowResult.IsTrueCancel == false)
            {
                var confirm = await _messageDialog.Confirmation(MessageBoxButton.YesNoCancel,
                    $"Would you like to delete the Task '{Name}'?",
                    "Delete Task");

                if (confirm == MessageBoxResult.Yes)
                {
                    // The reassign window may return no task, in which case null is passed and no
                    // task is chosen for reassignment.
                    UserTaskSummaryModel? reassignTask = reassignWindowResult.GetOutputResult<UserTaskSummaryModel>();
                    
                    Wait(true);

                    // CanDeleteTask has already ensured that the model has an Id.
                    await _userTaskService.Delete(Model.Id!.Value, reassignTask?.Id);

                    Wait(false);

                    // Marks the window as closed by a delete rather than by a save.
                    IsCancel = true;

                    NavigationManager.CloseWindow(window);
                }
            }
        }

        private bool CanDeleteTask(BaseChildControl window)
        {
            return Model.Id.HasValue;
        }

        /// <summary>
        /// Acts only when the edit was opened from a document's task list: it switches to List mode
        /// and shows that document's tasks again.
        /// </summary>
        private async Task ReturnToList()
        {
            if (EditfromList)
            {
                Wait(true);

                try
                {
                    Mode = UserTaskControlMode.List;
                    IsCollapsed = false;

                    // Fetches every task of the linked document and keeps the full list for the
                    // counts before filtering it.
                    var list = await _userTaskService.GetByItemId(SelectedEntity.Id, Model.EntityType);
                    _originalList = list.ToList();

                    // A completed task returns to the completed list and any other to the open
                    // list; for statuses Open, Completed, Open and a completed current task, one
                    // row is shown.
                    list = Model.Status == UserTaskStatus.Completed
                        ? list.Where(x => x.Status == UserTaskStatus.Completed).ToList()
                        : list.Where(x => x.Status != UserTaskStatus.Completed).ToList();


                    ItemTasks = new ObservableRangeCollection<UserTaskEditListItemViewModel>(
                        list.Select(GetListViewModel).ToList());

                    if (EditfromList)
                    {
                        // The counts are sent once and EditfromList is cleared, so a later save
                        // does not return to the list again.
                        UpdateCount();

                        EditfromList = false;
                    }

                    RaisePropertyChanged();
                    RaiseCanExecuteChanged();
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Sends the open and completed task counts of the linked document, taken from the full
        /// list; any status other than Completed counts as open, so statuses Open, Completed, Open
        /// give two open and one completed.
        /// </summary>
        private void UpdateCount()
        {

            var item = new UpdateUserTasksCountModel
            {
                EntityType = Model.EntityType,
                TaskEntity = new GroupSubItemNameModel
                {
                    Id = SelectedEntity?.Id,
                    Name = SelectedEntity?.Name
                },
                OpenUserTasksCount = _originalList.Count(x => x.Status != UserTaskStatus.Completed),
                CompletedUserTasksCount = _originalList.Count(x => x.Status == UserTaskStatus.Completed)
            };

            Messenger.Send(EventMessageTypes.UpdateUserTasksCount, item);
        }
        
        private void OpenItem()
        {
            // Nothing opens without a linked document Id or an entity type.
            if (SelectedEntity?.Id == null || Model.EntityType == UserTaskEntityType.None) return;

            // Each task kind opens its matching transaction view; shipping orders open as stock
            // moves, invoices as receive invoices, and kinds with no case here, such as
            // Production, do nothing.
            switch (Model.EntityType)
            {
                case UserTaskEntityType.SaleOrders:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.PurchaseOrders:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.ShippingOrders:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.StockMove, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.Invoices:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ReceiveInvoice, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.ItemReceipt:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.MfgJob:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ManufacturingJob, SelectedEntity.Id);
                    break;
                case UserTaskEntityType.Bills:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, SelectedEntity.Id);
                    break;
            }
        }

        private void ReloadNotes()
        {
            // The note factory is keyed by the view Id, or by the model Id when no view Id was
            // given, under the UserTask reference type.
            _notesFactory.SetId(Id ?? Model?.Id);
            _notesFactory.SetReferenceType(BusinessObjectType.UserTask);
            // Starts with an empty note list; InitializeInternal fills it for a saved task.
            NoteList = new ObservableRangeCollection<NoteShortModel>();
        }

        #region Customers

        /// <summary>
        /// Same paging rule as the other searches: a search from Skip 0 replaces Customers and
        /// later pages append.
        /// </summary>
        private async Task<bool> SearchCustomers(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }

            return items.Any();
        }

        private void AddNewCustomer(string customerName)
        {
            // The typed name and the customer company type go through ViewParams to the quick add
            // window so that it opens prefilled.
            ViewParams[ViewParamsDefaultKeys.AddNewSearch] = customerName;
            ViewParams[ViewParamsDefaultKeys.OrderType] = CompanyType.Customer;

            var quickForm = _navigationExplorer.ShowQuickAddCustomerWindow();

            if (quickForm.Result == true)
            {
                //Get back the newly created Customer
                var customer = quickForm.GetOutputResult<CustomerShortDto>();

                // A window that reports success but returns no customer, or one without an Id,
                // changes nothing.
                if (customer?.Id == null) return;

                // The new customer goes to the top of the list and is selected, which through the
                // Customer setter reloads the document lines.
                Customers.Insert(0, customer);
                Customer = customer;
            }
        }

        #endregion

        /// <summary>
        /// Searches task types by name for the type picker with the usual first-page and append
        /// rule.
        /// </summary>
        private async Task<bool> SearchTypes(SearchFilterModel filter)
        {
            // While a document is linked, types for customers, vendors and no entity are excluded;
            // with no link the filter is null and every type kind is allowed.
            var types =
                (await _userTaskTypeService.Search(new UserTasksFilter
                {
                    Skip = filter.Skip,
                    Take = filter.Take,
                    Name = filter.Search,
                    ExcludeUserTaskEntityType = SelectedEntity == null
                        ? null
                        : [UserTaskEntityType.Customers, UserTaskEntityType.Vendors, UserTaskEntityType.None],
                    OrderBy = filter.OrderBy,
                    OrderDirection = filter.OrderDirection
                })).ToArray();

            if (filter.Skip == 0)
            {
                Types = new ObservableRangeCollection<UserTaskTypeDto>(types);
            }
            else
            {
                Types.AddRange(types);
            }

            return types.Any();
        }
    }
}
