/*
 * A view model for one quote request row in a panel that closes quote requests. It shows the row's
 * own values and collects closing details: carrier, SCAC number, ship order, tracking and pickup
 * numbers, pallets, weight and ship date. Each of these is required only when the matching company
 * setting is on. Vendor and SCAC lookups are loaded in pages, where a search with Skip zero starts
 * a new list and later pages are appended to it. Changes to the Model-backed fields make the
 * parent panel re-check its commands, and the parent is reached through a weak reference.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.QuoteRequest.List;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.QuoteRequest.DetailedPanels
{
    public class CloseQuoteRequestsDetailedPanelItemViewModel : EditViewModel<QuoteRequestListItemDto>, ISelectableItemViewModel
    {
        #region Fields

        /// <summary>
        /// Used only by SearchVendorsByName to fetch active vendors by name.
        /// </summary>
        private readonly VendorService _vendorService;
        /// <summary>
        /// Used only by SearchSCACNumbersByName to query items of the ScacNumber dictionary type.
        /// </summary>
        private readonly DynamicDictionaryService _dynamicDictionaryService;

        /// <summary>
        /// Filled by SearchVendorsByName and stays null until its first Skip-zero search.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        /// <summary>
        /// Pallets, weight and ship date are stored on this view model, not on Model, unlike
        /// SCACNumber, ShipOrder, TrackingNumber and PickupNumber.
        /// </summary>
        private decimal? _ltlNumOfPallets;
        private DynamicDictionaryInfoDto _scacNumberInfo;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
        private System.Collections.Generic.IList<NameDto>
            _shipOrders;
        private decimal? _quoteRequestWeight;
        private DateTime? _shipDate;

        private bool _selected;
        /// <summary>
        /// Weak link to the owning panel, read through ParentViewModel.
        /// </summary>
        private WeakReferenceEx<CloseQuoteRequestsDetailedPanelViewModel> _parentViewModel;

        #endregion

        public CloseQuoteRequestsDetailedPanelItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _dynamicDictionaryService = dynamicDictionaryService;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand =>
            GetAsyncCommand(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName);

        #endregion

        #region Properties

        public CloseQuoteRequestsDetailedPanelViewModel ParentViewModel
        {
            // Returns null until a parent has been assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CloseQuoteRequestsDetailedPanelViewModel>(value);
        }

        public long? Id => Model.Id;

        public bool Selected => _selected;
        /// <summary>
        /// The public Selected is read-only, so writes through the interface go through
        /// SetSelectionInternal, which also raises the change notification.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelectionInternal(value); }

        public CompanySettingsDto CompanySettings { get; set; }

        public string Number => Model.Number;

        public DateTime RequestDate => Model.RequestDate;

        public NameDto SourceOrder => Model.SourceOrder;

        public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers { get => _scacNumbers; set => SetProperty(() => SCACNumbers, ref _scacNumbers, value); }

        /// <summary>
        /// Each required flag is false while CompanySettings is null, so no required rule applies
        /// until settings are assigned.
        /// </summary>
        public bool QuoteRequestSCACNumberIsRequired => CompanySettings?.QuoteRequestSCACNumberIsRequired ?? false;

        /// <summary>
        /// The rule applies only while the property named in IsEnableValidationProperty is true,
        /// and every required field below follows this same pattern.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestSCACNumberIsRequired))]
        public DynamicDictionaryItemDto SCACNumber { get => Model.SCACNumber; set => SetProperty(() => SCACNumber, () => Model.SCACNumber, Model, value); }

        public DynamicDictionaryInfoDto SCACNumberInfo { get => _scacNumberInfo; set => SetProperty(() => SCACNumberInfo, ref _scacNumberInfo, value); }

        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(() => Vendors, ref _vendors, value); }

        public bool QuoteRequestCarrierIsRequired => CompanySettings?.QuoteRequestCarrierIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestCarrierIsRequired))]
        public VendorListDto SelectedVendor { get => _selectedVendor; set => SetProperty(() => SelectedVendor, ref _selectedVendor, value); }

        public bool QuoteRequestShipOrderIsRequired => CompanySettings?.QuoteRequestShipOrderIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestShipOrderIsRequired))]
        public NameDto ShipOrder { get => Model.ShipOrder; set => SetProperty(() => ShipOrder, () => Model.ShipOrder, Model, value); }

        public System.Collections.Generic.IList<NameDto> ShipOrders { get => _shipOrders; set => SetProperty(() => ShipOrders, ref _shipOrders, value); }

        public bool QuoteRequestTrackingNumberIsRequired =>
    CompanySettings?.QuoteRequestTrackingNumberIsRequired ??
    false;

        [RequiredRule(Order = 0,
            IsEnableValidationProperty = nameof(QuoteRequestTrackingNumberIsRequired))]
        public string TrackingNumber { get => Model.TrackingNumber; set => SetProperty(() => TrackingNumber, () => Model.TrackingNumber, Model, value); }

        public bool QuoteRequestPalletsIsRequired => CompanySettings?.QuoteRequestPalletsIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestPalletsIsRequired))]
        public decimal? LtlNumOfPallets { get => _ltlNumOfPallets; set => SetProperty(() => LtlNumOfPallets, ref _ltlNumOfPallets, value); }

        public bool QuoteRequestWeightIsRequired => CompanySettings?.QuoteRequestWeightIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestWeightIsRequired))]
        public decimal? QuoteRequestWeight { get => _quoteRequestWeight; set => SetProperty(() => QuoteRequestWeight, ref _quoteRequestWeight, value); }

        public string WeightUnitOfMeasureAbbreviation => Model.WeightUnitOfMeasureAbbreviation;

        public bool QuoteRequestPickupNumberIsRequired => CompanySettings?.QuoteRequestPickupNumberIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestPickupNumberIsRequired))]
        public string PickupNumber { get => Model.PickupNumber; set => SetProperty(() => PickupNumber, () => Model.PickupNumber, Model, value); }

        public bool QuoteRequestShipDateIsRequired => CompanySettings?.QuoteRequestShipDateIsRequired ?? false;

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestShipDateIsRequired))]
        public DateTime? ShipDate { get => _shipDate; set => SetProperty(() => ShipDate, ref _shipDate, value); }

        #endregion

        #region Public methods

        /// <summary>
        /// Unhandled errors are checked first, so the row is valid only when it has neither
        /// unhandled errors nor validation errors.
        /// </summary>
        public bool IsValid()
        {
            if (HasUnhandledErrors)
            {
                return false;
            }
            return !HasErrors;
        }

        public void SetSelectionInternal(bool value)
        {
            // The field is written before the notification is raised, so handlers read the new
            // value.
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs for the Model-backed properties. It forwards to the base setter and then tells the
        /// parent panel to re-evaluate its commands, but only when the base reports that the value
        /// changed.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression,
            object obj, object value, bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            var setPropertyResult =
                base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            if (setPropertyResult)
            {
                // A caller that asks to skip the can-execute raise also keeps the parent from
                // being notified.
                if (skipCanExecuteRaise)
                {
                    return setPropertyResult;
                }

                // Nothing happens if no parent is set or the parent has already been collected.
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return setPropertyResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads one page of active vendors whose names match the filter. For example, Skip 0 with
        /// 20 results builds a new list of 20. Skip 20 with 5 results makes it 25 and returns true.
        /// Skip 25 with no results leaves it unchanged and returns false.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(
                            VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));
            if (filter.Skip == 0)
            {
                // A new collection replaces the old one, so a fresh search drops earlier pages.
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                // Appending needs Vendors to exist already, so a Skip-zero search must run before
                // any later page is requested.
                Vendors.AddRange(vendors);
            }

            // Reports only whether this page had any items, not the total count.
            return vendors.Any();
        }

        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            // The results here are SCAC dictionary items even though the variable is named
            // vendors. The search text, Skip and Take are copied straight onto a dictionary filter
            // restricted to ScacNumber.
            var vendors = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            if (filter.Skip == 0)
            {
                // Like the vendor search, Skip zero rebuilds the list.
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(vendors);
            }
            else
            {
                // Later pages are added to the existing SCACNumbers, which must already have been
                // created by a Skip-zero search.
                SCACNumbers.AddRange(vendors);
            }

            return vendors.Any();
        }

        #endregion
    }
}
