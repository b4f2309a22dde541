/*
 * Lets the user choose which vendors to ask for quotes on a set of items, then either continues to
 * a pre-quote dialog or creates the quote request directly. The navigation input comes from
 * ViewParams["InputParameter"] in InitViewParamsInternal. InitializeInternal then loads preferred
 * vendors for those item ids and wraps each one in a child row view model that points back here.
 * Continue and GetQuote both build on GetNavigationModel. Only rows that are Selected and have a
 * VendorId take part in counting, enabling the commands and building requests.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Controls;
using OMS.Core.Models;
using OMS.Domain.Models.VendorItems;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using DialogResult = OMS.View.Core.Models.DialogResult;

namespace OMS.Quoting.ViewModels.RequestForQuote
{
    public class RequestForQuoteEditViewModel: EditViewModel
    {
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly VendorItemsService _vendorItemsService;
        private readonly QuotingService _quotingService;

        private ObservableCollection<RequestForQuoteListItemViewModel> _items;
        /// <summary>
        /// Set in InitViewParamsInternal and read by initialization, mapping and both submit paths,
        /// so the input parameter must be present before the view initializes.
        /// </summary>
        private RequestForQuoteNavigationModel _requestForQuoteNavigationModel;
        private string _message;
        private int _selectedVendorsCount;
        /// <summary>
        /// Becomes true only when the view is opened from vendor edit with a vendor id; otherwise
        /// it stays false.
        /// </summary>
        private bool _canCreateQuote;

        public RequestForQuoteEditViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            QuotingNavigationExplorer quotingNavigationExplorer,
            VendorItemsService vendorItemsService,
            QuotingService quotingService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _vendorItemsService = vendorItemsService;
            _quotingService = quotingService;
        }

        public DelegateCommand ContinueCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => ContinueCommand, Continue, CanContinue);

        public DelegateCommand AddNewVendorCommand =>
            GetCommand<DelegateCommand>(() => AddNewVendorCommand, AddNewVendor);

        public ObservableCollection<RequestForQuoteListItemViewModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(() => Message, ref _message, value);
        }

        public int SelectedVendorsCount
        {
            get => _selectedVendorsCount;
            set => SetProperty(() => SelectedVendorsCount, ref _selectedVendorsCount, value);
        }

        public bool CanCreateQuote  
        {
            get => _canCreateQuote;
            set => SetProperty(() => CanCreateQuote, ref _canCreateQuote, value);
        }


        /// <summary>
        /// Enabled while SelectedVendorsCount is above zero. That count is cached and changes only
        /// when UpdateSelectedVendorsCount runs, not on each selection.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> GetQuoteCommand =>
               GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => GetQuoteCommand, GetQuote, CanGetQuote);

        protected override void InitViewParamsInternal()
        {
            _requestForQuoteNavigationModel = ViewParams.Get<RequestForQuoteNavigationModel>("InputParameter");
            if (_requestForQuoteNavigationModel != null && _requestForQuoteNavigationModel.OpenFromVendorEdit)
            {
                if (_requestForQuoteNavigationModel.VendorId.HasValue)
                {
                    // The backing field is set directly and the change is raised by hand, so the
                    // property setter is bypassed during parameter setup.
                    _canCreateQuote = true;
                    RaisePropertyChanged(() => CanCreateQuote);
                }
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Wait(false) runs even if the vendor lookup throws.
            Wait(true);

            try
            {
                await base.InitializeInternal();

                var preferredVendors =
                    await _vendorItemsService.GetQuoteRequestPreferredVendorsAsync(_requestForQuoteNavigationModel
                        .ItemIds);
                Items = new ObservableCollection<RequestForQuoteListItemViewModel>(
                    MapSearchResultToItems(preferredVendors));

                // The count is recomputed after Items is replaced so that GetQuote's enabled state
                // reflects the preselected rows.
                UpdateSelectedVendorsCount();
            }
            finally
            {
                Wait(false);
            }

            // Reached only when the lookup succeeds; an exception propagates to the caller after
            // the finally block clears the wait state.
            return true;
        }

        private IEnumerable<RequestForQuoteListItemViewModel> MapSearchResultToItems(
            IEnumerable<RequestForQuotePreferredVendorModel> items)
        {
            var list = new List<RequestForQuoteListItemViewModel>();

            foreach (var item in items)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<RequestForQuoteListItemViewModel>();
                viewModel.Model = item;
                viewModel.ParentViewModel = this;

                // With a target vendor, only its row starts selected (vendor 7 selects only rows
                // whose VendorId is 7). Otherwise every row whose cost was not updated last week
                // is preselected.
                if (_requestForQuoteNavigationModel.VendorId.HasValue)
                {
                    viewModel.Selected = item.VendorId == _requestForQuoteNavigationModel.VendorId;
                }
                else
                {
                    viewModel.Selected = !viewModel.IsCostUpdatedLastWeek;
                }

                // Initialize runs after Model, ParentViewModel and Selected are assigned, so the
                // row sees its final starting state.
                viewModel.Initialize();
                list.Add(viewModel);
            }

            return list;
        }

        private void Continue(BaseChildControl window)
        {
            var navigationModel = GetNavigationModel();

            ViewParams["InputParameter"] = navigationModel;
            // The pre-quote dialog receives its input through ViewParams, so the navigation model
            // has to be stored there first.
            var dialogResult = _quotingNavigationExplorer.ShowPreQuoteEditDialogWindow();

            // A null result (dismissed) or false leaves this window open; only true closes it,
            // passing the tender order id out as the close result.
            if (dialogResult.Result != null)
            {
                if (dialogResult.Result.Value)
                {
                    var tenderOrderId = dialogResult.GetOutputResult<long?>();
                    NavigationManager.CloseWindow(window, new CloseParameter {Result = tenderOrderId});
                }
            }
        }

        /// <summary>
        /// Gathers the shared input plus the free-text message and one entry per selected row that
        /// has a vendor. A row added without a vendor is left out until its VendorId has a value.
        /// </summary>
        private PreQuoteNavigationModel GetNavigationModel()
        {
            return new PreQuoteNavigationModel
            {
                SaleOrderId = _requestForQuoteNavigationModel.SaleOrderId,
                QuotedItems = _requestForQuoteNavigationModel.Items,
                Message = Message,
                TruckTypeId = _requestForQuoteNavigationModel.TruckTypeId,
                TruckType = _requestForQuoteNavigationModel.TruckType,
                ShippingAddress = _requestForQuoteNavigationModel.ShippingAddress,
                RequestedDeliveryDate = _requestForQuoteNavigationModel.RequestedDeliveryDate,
                QuoteRequestType = _requestForQuoteNavigationModel.QuoteRequestType,
                VendorNavigationModels = Items
                    .Where(c => c.Selected && c.VendorId != null)
                    .Select(c => new VendorNavigationModel
                    {
                        Message = c.Message,
                        VendorId = c.VendorId!.Value,
                        SendTo = c.SelectedVendorContacts.ToArray()
                    })
                    .ToArray()
            };
        }
        /// <summary>
        /// The new row starts selected with an empty model, so it does not count toward continuing
        /// or the vendor count until it gets a VendorId.
        /// </summary>
        private void AddNewVendor()
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<RequestForQuoteListItemViewModel>();
            viewModel.Model = new RequestForQuotePreferredVendorModel();
            viewModel.ParentViewModel = this;
            viewModel.Selected = true;
            viewModel.Initialize();
            Items.Add(viewModel);
            // Commands re-evaluate here, but SelectedVendorsCount is not refreshed, so GetQuote's
            // enabled state does not change yet.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Continuing needs at least one selected row with a vendor, and every such row must be
        /// free of validation errors. Errors on unselected or vendorless rows do not block it, and
        /// a null Items returns false.
        /// </summary>
        private bool CanContinue(BaseChildControl window)
        {
            if (Items != null)
            {
                if (Items.Any(c => c.Selected && c.VendorId != null))
                {
                    return Items.Where(c => c.Selected && c.VendorId != null)
                        .All(c => !c.HasErrors);
                }
            }

            return false;
        }

        public void UpdateSelectedVendorsCount()
        {
            // Returns 0 when Items is null.
            SelectedVendorsCount = Items?.Count(c => c.VendorId != null && c.Selected) ?? 0;
        }

        private bool CanGetQuote(BaseChildControl window)
        {
            return SelectedVendorsCount > 0;
        }

        /// <summary>
        /// The quote request is created on the server before the edit dialog opens, and the
        /// returned id must be non-null. The method returns true only when that dialog confirms, in
        /// which case this window also closes.
        /// </summary>
        private async Task<bool> GetQuote(BaseChildControl baseChildControl)
        {
            var navigationModel = GetNavigationModel();
            var createQuoteRequestModel = GetCreateQuoteRequestModel(navigationModel);

            var tenderOrderId = await _quotingService.CreateQuoteRequest(createQuoteRequestModel);
            ViewParams["InputParameter"] = new TenderOrderNavigationModel
            {
                TenderOrderId = tenderOrderId!.Value,
            };

            var navigationWindow = _quotingNavigationExplorer.ShowQuoteRequestEditDialogWindow();
            if (navigationWindow.Result == true)
            {
                NavigationManager.CloseWindow(baseChildControl);
            }

            return navigationWindow.Result == true;
        }

        private CreateQuoteRequestModel GetCreateQuoteRequestModel(PreQuoteNavigationModel navigationModel)
        {
            // The request type falls back to None when no navigation input exists, and special
            // rates are always hidden.
            var createQuoteRequestModel = new CreateQuoteRequestModel
            {
                QuoteRequestType = _requestForQuoteNavigationModel?.QuoteRequestType ?? TenderOrderType.None,
                GeneralMessageToVendor = Message,
                HideSpecialRate = true
            };

            // Every item is offered to the same set of selected vendors. With two items and
            // vendors 3 and 5, two item entries are added, each with VendorIds [3, 5], while
            // AddVendorIfNotExist keeps the vendor list at two entries.
            foreach (var item in _requestForQuoteNavigationModel.Items)
            {
                var vendorEditViewModels = Items
                    .Where(c => c.VendorId != null && c.Selected).ToList();

                if (vendorEditViewModels.Any())
                {
                    var quoteRequestItemVendorSaveModel = new QuoteRequestItemVendorsSaveModel
                    {
                        ItemId = item.ItemId,
                        Description = item.Description,
                        Qty = item.Qty,
                        SaleOrderItemId = item.SaleOrderItemId,
                        UnitOfMeasureId = item.UnitOfMeasureId,
                        PurchaseOrderRequestId = item.PurchaseOrderRequestId,
                        VendorIds = vendorEditViewModels.Select(c => c.VendorId!.Value).ToArray()
                    };

                    createQuoteRequestModel.AddItem(quoteRequestItemVendorSaveModel);

                    foreach (var vendorEditViewModel in vendorEditViewModels)
                    {
                        // Matching is by VendorId, so if two rows share a vendor, the first row's
                        // message and contacts are used for both.
                        var vendorNavigation = navigationModel.VendorNavigationModels.FirstOrDefault(c =>
                            c.VendorId == vendorEditViewModel.VendorId);

                        var vendorModel = new VendorModel
                        {
                            VendorId = vendorEditViewModel.VendorId.Value,
                            Message = vendorNavigation?.Message,
                            ShowUnquotedSoItems = true  
                        };

                        // Contacts are added from the row itself and then from the matched
                        // navigation entry. For the first matching row both come from the same
                        // SelectedVendorContacts, so the second call offers the same addresses
                        // again.
                        vendorModel.AddEmailsIfNotExist(vendorEditViewModel.SelectedVendorContacts.ToArray());

                        if (vendorNavigation != null)
                        {
                            vendorModel.AddEmailsIfNotExist(vendorNavigation.SendTo);
                        }

                        createQuoteRequestModel.AddVendorIfNotExist(vendorModel);
                    }
                }
            }

            return createQuoteRequestModel;
        }
    }
}
