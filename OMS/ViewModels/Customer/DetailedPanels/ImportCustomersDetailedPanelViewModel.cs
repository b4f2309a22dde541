/*
 * Holds customer rows read from an uploaded Excel sheet, shows them a page at a time and sends
 * chosen rows to a bulk save dialog. UploadFileAsync gets the rows from the Excel helper, and
 * AddItems passes them through the customer service on a background task and appends them to
 * _items. FilterItems applies the name and not-created filters to _items, and LoadMore wraps the
 * next page of matches in ImportCustomersItemViewModel objects. CreateAsync hands the chosen rows
 * to the save dialog through ViewParams and shows any row errors. It then checks the bulk action
 * under a new Guid, cancels it if it is unfinished, and writes the returned ids back onto matching
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Newtonsoft.Json;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.ImportMessage;
using OMS.Models.Shared.ExcelModels;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.DetailedPanels
{
    public class ImportCustomersDetailedPanelViewModel : DetailedPanelViewModel<List<CustomerExcelInfo>>
    {
        #region Dependencies

        private readonly CustomerService _customerService;
        private readonly IExcelHelper _excelHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        #endregion

        #region Constants

        /// <summary>
        /// Number of rows LoadMore appends per call. For example, with 85 filtered rows, three
        /// calls show 40, then 80, then 85.
        /// </summary>
        private const int LoadCount = 40;

        #endregion

        #region Members

        /// <summary>
        /// Every processed row, filtered or not. It is null until the first AddItems call, and the
        /// loaded page wraps these same objects because Map stores each row reference unchanged.
        /// </summary>
        private List<CustomerExcelInfo> _items;
        private string _nameFilter;
        private bool _showOnlyNotCreated;
        /// <summary>
        /// Only the page of rows loaded so far, not all filtered rows. Its Count is the skip offset
        /// for the next LoadMore call.
        /// </summary>
        private ObservableRangeCollection<ImportCustomersItemViewModel> _filteredItems;
        private bool _selectAll;
        private bool _showOpenBalance;
        #endregion

        public ImportCustomersDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, Messenger messenger,
            CustomerService customerService, IExcelHelper excelHelper, NavigationExplorer navigationExplorer,
            OrderBulkActionStatusService orderBulkActionStatusService) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _customerService = customerService;
            _excelHelper = excelHelper;
            _navigationExplorer = navigationExplorer;
            _orderBulkActionStatusService = orderBulkActionStatusService;
        }

        #region Properties

        #region Commands

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove, CanRemove);

        public SimpleAsyncDelegateCommand CreateCommand => GetAsyncCommand(() => CreateCommand, CreateAsync, CanCreate);

        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFileAsync);

        public DelegateCommand LoadMoreCommand => GetCommand(() => LoadMoreCommand, LoadMore);

        #endregion

        public string NameFilter
        {
            get => _nameFilter;
        }

        public bool ShowOnlyNotCreated
        {
            get => _showOnlyNotCreated;
        }

        public ObservableRangeCollection<ImportCustomersItemViewModel> FilteredItems
        {
            get => _filteredItems;
            set
            {
                _filteredItems = value;
                RaisePropertyChanged(() => FilteredItems);
            }
        }

        public bool SelectAll
        {
            get => _selectAll;
        }

        public bool ShowOpenBalance
        {
            get => _showOpenBalance;
        }

        /// <summary>
        /// Checks only the loaded page, so a shipping address in a row not yet loaded does not
        /// count. LoadMore raises this property after each page.
        /// </summary>
        public bool ShowShippingAddress
        {
            get
            {
                return FilteredItems?.Any(x => !string.IsNullOrWhiteSpace(x.ShippingAddress)) ?? false;
            }
        }
        
        public bool ShowBillingAddress
        {
            get
            {
                return FilteredItems?.Any(x => !string.IsNullOrWhiteSpace(x.BillingAddress)) ?? false;
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// A new Guid is set on each CreateAsync call. It is passed to the save dialog as
        /// "InputParameter" and is then used to query and cancel the same bulk action.
        /// </summary>
        protected Guid ActionIdentifier { get; set; }

        #endregion

        /// <summary>
        /// SelectAll becomes true only when every loaded row is selected; for an empty page All
        /// also returns true. Raising CanExecuteChanged lets the Remove and Create commands
        /// re-check whether any row is selected.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = FilteredItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        protected override async void InitData(List<CustomerExcelInfo> param)
        {
        }

        protected override void ClearDataInternal()
        {
            // Resets the panel to empty; FilterItems treats the missing _items as no rows until
            // AddItems sets it.
            _items = null;
            _filteredItems = null;
            _nameFilter = null;
            _showOnlyNotCreated = false;

            RaisePropertiesChanged();
        }
        /// <summary>
        /// The name match ignores case by upper-casing both sides. For example, the filter "ac"
        /// matches "Acme Ltd". Rows with a null Company drop out only when a name filter is set.
        /// The not-created filter keeps rows that have no ExistingId, and a null _items gives an
        /// empty list.
        /// </summary>
        private IList<CustomerExcelInfo> FilterItems()
        {
            var items = _items as IEnumerable<CustomerExcelInfo> ?? Enumerable.Empty<CustomerExcelInfo>();

            if (!string.IsNullOrWhiteSpace(NameFilter))
            {
                items = items.Where(x => x.Company != null && x.Company.ToUpper().Contains(NameFilter.ToUpper()));
            }

            if (ShowOnlyNotCreated)
            {
                items = items.Where(x => !x.ExistingId.HasValue);
            }

            return items.ToList();
        }

        /// <summary>
        /// Rows are appended, not replaced, so a second upload adds to the rows from the first one.
        /// The list returned by ProcessCustomerImport replaces the incoming one before the append.
        /// </summary>
        private async Task AddItems(IList<CustomerExcelInfo> items)
        {
            // The import processing runs off the UI thread; the appends and the refresh of the
            // visible page run back on the calling thread.
            items = await Task.Run(() => _customerService.ProcessCustomerImport(items));
                
            if (_items == null)
            {
                _items = new List<CustomerExcelInfo>();
            }

            foreach (var item in items)
            {
                _items.Add(item);
            }

            RefreshData();
        }

        /// <summary>
        /// Resets both filters and reloads from the first page, because the filtered row set can
        /// grow again.
        /// </summary>
        private void ClearFilter()
        {
            _nameFilter = null;
            _showOnlyNotCreated = false;

            RaisePropertiesChanged();
            RefreshData();
        }

        private bool CanRemove()
        {
            return FilteredItems?.Any(x => x.Selected) ?? false;
        }

        /// <summary>
        /// Rows are removed from _items by company name, so unloaded rows sharing a selected row's
        /// name also go. For example, with two "Acme" rows of which only one is loaded and
        /// selected, both leave _items, but only the loaded one leaves FilteredItems.
        /// </summary>
        private void Remove()
        {
            var itemsToRemove = FilteredItems.Where(x => x.Selected).ToList();
            _items = _items.Where(item => itemsToRemove.All(toRemove => toRemove.CustomerName != item.Company))
                .ToList();

            FilteredItems.RemoveRange(itemsToRemove);
        }

        private bool CanCreate()
        {
            return FilteredItems?.Any(x => x.Selected) ?? false;
        }

        private async Task<bool> CreateAsync()
        {
            // With SelectAll set, this takes every filtered row, including rows not yet loaded.
            // Otherwise it takes only the selected rows on the loaded page.
            var excelItems =
                SelectAll ? FilterItems() : FilteredItems.Where(x => x.Selected).Select(x => x.Model).ToList();

            #region Get Model

            ActionIdentifier = Guid.NewGuid();

            ViewParams["InputModel"] = excelItems;
            ViewParams["InputParameter"] = ActionIdentifier;

            // After this call the result is read back from the same "InputModel" key. If that key
            // no longer holds a row list, the error step is skipped.
            _navigationExplorer.ShowBulkSaveCustomersDialog();

            if (ViewParams.HasValue<IList<CustomerExcelInfo>>("InputModel"))
            {
                var result = ViewParams.Get<IList<CustomerExcelInfo>>("InputModel");
                // Errors are matched by company name, so every row in _items with a matching name
                // gets that result's Error and ErrorReason. The full row list, not only the sent
                // rows, then goes to the message dialog.
                if (result.Any(x => x.Error))
                {
                    foreach (var model in _items)
                    {
                        var match = result.FirstOrDefault(x => x.Company == model.Company);
                        if (match != null)
                        {
                            model.Error = match.Error;
                            model.ErrorReason = match.ErrorReason;
                        }
                    }

                    var msgModel = new ImportMessageModel
                    {
                        Type = ShowOpenBalance ? ExcelUploadObjectType.CustomerWithOpenBalance : ExcelUploadObjectType.Customer,
                        ErrorMessage = Resources.Dictionary.m_ImportCustomersErrorMessage,
                        BaseErrorMessage = Resources.Dictionary.m_BaseImportCustomersErrorMessage,
                        ImportResult = _items,
                    };

                    // Replaces the row list under "InputModel" with the message model the import
                    // message dialog reads.
                    ViewParams["InputModel"] = msgModel;

                    _navigationExplorer.ShowImportMessageDialog();
                }
            }

            #endregion

            #region Check Action

            // Only the first status returned is used. A missing status counts as not completed and
            // leads to the cancel below.
            var statuses = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);

            var firstResult = statuses.FirstOrDefault();

            // If the status is not completed by the point we should close, cancel the action
            if (!(firstResult?.IsCompleted ?? false))
            {
                await _orderBulkActionStatusService.CancelAction(ActionIdentifier);
            }

            #endregion

            // ResultJson is read as a list of name and id pairs. Each name gets the id of the
            // first row whose Company equals it, so rows that were not sent but share a name are
            // not updated.
            if (!string.IsNullOrEmpty(firstResult?.ResultJson))
            {
                var customers = JsonConvert.DeserializeObject<List<NameDto>>(firstResult.ResultJson);

                if (customers == null || !customers.Any())
                {
                    return true;
                }

                foreach (var customer in customers)
                {
                    var existingItem = _items.FirstOrDefault(x => x.Company == customer.Name);
                    // The loaded row is looked up only when a parsed row matched the name.
                    var existingVm = existingItem == null
                        ? null
                        : FilteredItems.FirstOrDefault(x => x.CustomerName == existingItem.Company);

                    if (existingItem != null)
                    {
                        existingItem.ExistingId = customer.Id;
                    }

                    if (existingVm != null)
                    {
                        // Setting ExistingId on the row's model and then validating again lets the
                        // row's validation and display show that it now exists.
                        existingVm.Model.ExistingId = customer.Id;
                        existingVm?.RaisePropertyChanged(() => existingVm.ExistingId);

                        existingVm?.Validate();
                        existingVm?.RaiseErrorsChanged();
                    }

                    // Raised once per returned customer, inside the loop.
                    RaisePropertyChanged(() => FilteredItems);
                }
            }

            return true;
        }

        private async Task UploadFileAsync()
        {
            var fileResult = await _excelHelper.UploadFile<CustomerExcelInfo>(ExcelUploadObjectType.Customer);

            await AddItems(fileResult.Result);
        }

        private void LoadMore()
        {
            // The number of rows already loaded is the skip offset. For example, with 40 rows
            // loaded and 100 matching, the next call adds rows 41 to 80.
            var count = FilteredItems?.Count ?? 0;
            var take = LoadCount;

            var items = FilterItems().Skip(count).Take(take).ToList();

            // A zero count also covers a null collection. Assigning through the FilteredItems
            // setter raises the change event for the new collection, while later pages are
            // appended in place.
            if (count == 0)
            {
                FilteredItems = new ObservableRangeCollection<ImportCustomersItemViewModel>(items.Select(Map));
            }
            else
            {
                FilteredItems?.AddRange(items.Select(Map));
            }

            // While SelectAll is set, newly loaded rows are selected too, so the visible page
            // stays fully selected.
            if (SelectAll && FilteredItems != null)
            {
                foreach (var item in FilteredItems)
                {
                    item.Selected = true;
                    RaisePropertyChanged(() => item.Selected);
                }
            }

            RaisePropertyChanged(() => ShowShippingAddress);
            RaisePropertyChanged(() => ShowBillingAddress);
        }
        
        /// <summary>
        /// Setting the field directly, without the setter, makes LoadMore see a count of zero.
        /// LoadMore then rebuilds the first page and raises the change through the setter.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            _filteredItems = null;

            LoadMore();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each wrapper gets a new item view model from the locator, this panel as its parent, and
        /// the row object itself as its model.
        /// </summary>
        private ImportCustomersItemViewModel Map(CustomerExcelInfo info)
        {
            var itemVm = DependencyLocatorBase.Initialize<ImportCustomersItemViewModel>();

            itemVm.ParentViewModel = this;
            itemVm.Model = info;

            return itemVm;
        }
    }
}
