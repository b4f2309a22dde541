/*
 * Backs one row of the LTL label window: it holds one shipping-schedule entry (Model), picks its
 * carrier, service, service option, payment account and packages, and works out whether the row
 * can get rates or a label. Model, Packages and the parent window must be set before
 * initialization, because InitializeInternal and RevalidateErrors read Model.ShipDate and call
 * Packages.Any and Packages.Count without null checks. InitCarriers must also run before any
 * carrier is set, since SetCarrierInternal searches Carriers. Each edit to the carrier, service or
 * packages goes through RevalidateErrors, which rebuilds ErrorMessage and its count and tells the
 * parent to recheck its commands. For Estes and AAACooper, an edit also reloads the service
 * options through DataChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.EcommerceShippingSchedule;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ServiceType;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls.EcommerceShippingSchedule;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    public partial class CreateLtlLabelItemViewModel : ValidationViewModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Only stores the services. Model, Packages and ParentViewModel are assigned through their
        /// properties afterwards, and before InitializeInternal runs.
        /// </summary>
        public CreateLtlLabelItemViewModel(
            IValidationManager validationManager, 
            NavigationManager navigationManager, 
            Messenger messenger, 
            ViewParams viewParams, 
            CompanySettingsProvider companySettingsProvider,
            ECommerceServiceTypeService eCommerceServiceTypeService,
            EcommerceShippingScheduleService ecommerceShippingScheduleService,
            ITransactionNavigationHelper transactionNavigationHelper,
            ECommerceCarrierService eCommerceCarrierService) 
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _eCommerceServiceTypeService = eCommerceServiceTypeService;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _eCommerceCarrierService = eCommerceCarrierService;
        }

        public DelegateCommand ShowPickDetailsCommand => GetCommand(() => ShowPickDetailsCommand, ShowPickDetails);

        public DelegateCommand AllocatePackagesCommand => GetCommand(() => AllocatePackagesCommand, AllocatePackages);

        /// <summary>
        /// The command takes the clicked ship or sale order as an INameModel and hands it to
        /// OpenOrder.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);

        /// <summary>
        /// Backs a paged service lookup. Each call brings one page for the current carrier and
        /// warehouse into ServiceTypes.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchServiceTypesByNameCommand 
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchServiceTypesByNameCommand, SearchServiceTypesByName);

        /// <summary>
        /// The getter returns null until a parent has been set, so every call to the parent that
        /// uses ?. is skipped while it is unset.
        /// </summary>
        private WeakReferenceEx<CreateLtlLabelViewModel> _parentViewModel;
        public CreateLtlLabelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CreateLtlLabelViewModel>(value);
        }

        public ECommerceShippingScheduleSendToPickItemDto Model { get; set; }

        public IList<CreateLtlLabelItemViewModel> MergedItems { get; set; }

        private bool _selected;
        public bool Selected => _selected;
        /// <summary>
        /// Outside code selects the row through the interface, which goes through
        /// SetSelectionInternal so Selected raises its change. The public property has no setter.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelectionInternal(value); }

        private string _errorMessage;
        public string ErrorMessage => _errorMessage;

        /// <summary>
        /// The number of lines in ErrorMessage. Only RevalidateErrors sets it, and IsValid needs it
        /// to be 0.
        /// </summary>
        private int _errorMessagesCount;
        public int ErrorMessagesCount => _errorMessagesCount;

        private IList<NameDto> _serviceTypeOptions;
        public IList<NameDto> ServiceTypeOptions => _serviceTypeOptions;

        private NameDto _selectedServiceTypeOption;
        /// <summary>
        /// Setting this only stores the value and notifies. DataChangedAsync clears the field
        /// directly, and LoadServiceTypeOptionsAsync picks it again from the loaded options.
        /// </summary>
        public NameDto SelectedServiceTypeOption { get => _selectedServiceTypeOption; set => SetProperty(() => SelectedServiceTypeOption, ref _selectedServiceTypeOption, value); }

        public OMS.Models.Shared.Warehouse.WarehouseDto SelectedFromAddress => Model?.FromAddress;

        private DateTime? _shipDate;

        /// <summary>
        /// Switches off the required rules on ShipDate and SelectedServiceType. The Carrier rule
        /// has no disable property, so that rule still applies.
        /// </summary>
        public bool DisableValidation { get; set; }
        
        [RequiredRule("Ship Date Missing", IsDisableValidationProperty = nameof(DisableValidation))]
        public DateTime? ShipDate { get => _shipDate; set => SetProperty(() => ShipDate, ref _shipDate, value); }

        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ECommerceServiceTypeService _eCommerceServiceTypeService;
        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ECommerceCarrierService _eCommerceCarrierService;

        [RequiredRule(ErrorMessage = "Service Missing", IsDisableValidationProperty = nameof(DisableValidation))]
        public ECommerceServiceTypeDto SelectedServiceType
        {
            get => Model?.PreselectedService;
            set
            {
                // A service typed in the window is set as a suggested one is, and the line's
                // errors are worked out again, so Save and Generate label can come on.
                SetServiceInternal(value);
                RevalidateErrors();
                if (ShowServiceTypeOption)
                {
                    DataChanged(false);
                }
            }
        }

        /// <summary>
        /// Service options are shown and reloaded only for these two carrier types. A null carrier
        /// gives false.
        /// </summary>
        public bool ShowServiceTypeOption => Carrier?.Type is CarrierType.Estes or CarrierType.AAACooper;

        public OrderAddressDto Address => Model?.Address;

        private ObservableRangeCollection<ECommerceServiceTypeDto> _serviceTypes;
        public ObservableRangeCollection<ECommerceServiceTypeDto> ServiceTypes => _serviceTypes;

        private IList<CarrierDto> _carriers;
        public IList<CarrierDto> Carriers => _carriers;

        private string _paymentAccount;
        public string PaymentAccount { get => _paymentAccount; set => SetProperty(() => PaymentAccount, ref _paymentAccount, value); }

        /// <summary>
        /// Only UPS and FedEx carry a payment account (the model holds one per carrier).
        /// </summary>
        public bool PaymentAccountAvailable => Carrier?.Type is CarrierType.UPS or CarrierType.FedEx;

        private void SetPaymentAccount()
        {
            // Runs on every carrier change and overwrites any typed value. For example, switching
            // from UPS to Estes turns the model's UPS account into null.
            PaymentAccount = Carrier?.Type switch
            {
                CarrierType.UPS => Model.UPSPaymentAccount,
                CarrierType.FedEx => Model.FedexPaymentAccount,
                _ => null
            };
        }

        public bool ConfirmationRequired { get => _confirmationRequired; set => SetProperty(() => ConfirmationRequired, ref _confirmationRequired, value); }

        private bool _confirmationRequired;

        public bool CODRequired => _codRequired;

        private bool _codRequired;

        private ObservableCollection<ECommerceSendToPickPackageDto> _packagesWithLabel;
        public ObservableCollection<ECommerceSendToPickPackageDto> PackagesWithLabel { get => _packagesWithLabel; set => SetProperty(() => PackagesWithLabel, ref _packagesWithLabel, value); }

        private ObservableCollection<ECommerceSendToPickPackageDto> _packages;
        public ObservableCollection<ECommerceSendToPickPackageDto> Packages { get => _packages; set => SetProperty(() => Packages, ref _packages, value); }

        public IList<NameDto> PackageTypes { get; set; }

        private CarrierDto _carrier;
        [RequiredRule(ErrorMessage = "Carrier Missing")]
        public CarrierDto Carrier { get => _carrier; set { SetCarrierInternal(value); if (ShowServiceTypeOption) DataChanged(false); } }

        public IList<NameDto> ShipOrders => Model?.ShipOrders;

        public IList<NameDto> SaleOrders => Model?.SaleOrders;

        public int? ItemsCount => Model?.ShipOrderItems?.Count;

        public decimal? Qty => Model?.Qty;

        public decimal? Rate => Model?.Rate;

        /// <summary>
        /// A ship date and a service must be present, and the address checks must pass, the same
        /// ones RevalidateErrors runs.
        /// </summary>
        public bool ServiceTypeSelectorEnabled => AddressIsValid() && SelectedServiceType != null && ShipDate != null;

        /// <summary>
        /// Combines attribute-rule errors (HasErrors and HasUnhandledErrors) with the list built by
        /// RevalidateErrors. Both must be clear.
        /// </summary>
        public bool IsValid => !HasUnhandledErrors && !HasErrors && ErrorMessagesCount == 0;

        public long? CustomerId => Model.Customer?.Id;

        /// <summary>
        /// For sale orders named SO1 and SO2 this gives "SO1, SO2".
        /// </summary>
        public string SaleOrderNumbers => string.Join(", ", Model.SaleOrders.Select(x => x.Name));

        public OMS.Models.Shared.Warehouse.WarehouseDto FromAddress => Model.FromAddress;

        private UnitOfMeasureDto _packageWeightUnitOfMeasure;
        public UnitOfMeasureDto PackageWeightUnitOfMeasure => _packageWeightUnitOfMeasure;

        private UnitOfMeasureDto _packageSizeUnitOfMeasure;
        public UnitOfMeasureDto PackageSizeUnitOfMeasure => _packageSizeUnitOfMeasure;

        /// <summary>
        /// For internally setting Selected.
        /// </summary>
        public void SetSelectionInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Builds the list of missing field names shown as the row's error text. Also reruns the
        /// attribute rules and raises ErrorsChanged, so the view and the parent's commands see the
        /// same state.
        /// </summary>
        public void RevalidateErrors()
        {
            var errors = new List<string>();
            // A GlobalTranz carrier skips every check, so such a row ends with an empty message
            // and a count of 0.
            if (Carrier is null || Carrier.Type != CarrierType.GlobalTranz)
            {
                if (string.IsNullOrWhiteSpace(Address?.Address1) &&
                    string.IsNullOrWhiteSpace(Address?.Address2) &&
                    string.IsNullOrWhiteSpace(Address?.Address3))
                {
                    errors.Add("Address");
                }

                if (string.IsNullOrWhiteSpace(Address?.Zip))
                {
                    errors.Add("Zip Code");
                }

                if (string.IsNullOrWhiteSpace(Address?.City))
                {
                    errors.Add("City");
                }

                if (string.IsNullOrWhiteSpace(Address?.Country))
                {
                    errors.Add("Country");
                }

                if (ShipDate is null)
                {
                    errors.Add("Ship Date");
                }

                // The carrier counts as missing only if no carrier is picked and the model has no
                // stored carrier id either.
                if (Carrier is null && (Model.Carrier?.Id is null))
                {
                    errors.Add("Carrier");
                }

                if (SelectedServiceType is null)
                {
                    errors.Add("Service");
                }

                if (!PackagesIsValid())
                {
                    errors.Add("Packages");
                }

                if (Packages.Any(x => x.TotalWeight is null))
                {
                    errors.Add("Weight");
                }
            }

            // With the zip code and city missing, this gives "Zip Code\nCity" and a count of 2.
            _errorMessage = string.Join("\n", errors);
            _errorMessagesCount = errors.Count;
            // Runs after both fields are written, so the parent reads the new count when it
            // rechecks Save and Generate label.
            ParentViewModel?.RaiseCanExecuteChanged();
            Validate();
            RaiseErrorsChanged();
        }

        /// <summary>
        /// Uses the address and package checks of RevalidateErrors but leaves out the carrier,
        /// service and ship date. Rates can therefore be asked for before those are chosen.
        /// </summary>
        public bool CanGetRates()
        {
            if (string.IsNullOrWhiteSpace(Address?.Address1) &&
                string.IsNullOrWhiteSpace(Address?.Address2) &&
                string.IsNullOrWhiteSpace(Address?.Address3))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Address?.Zip))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Address?.City))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(Address?.Country))
            {
                return false;
            }

            if (!PackagesIsValid())
            {
                return false;
            }

            if (Packages.Any(x => x.TotalWeight is null))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a non-null Carrier, since Carrier.Type is read without a check. The options
        /// returned depend on the business object type, the carrier type and the current service
        /// id.
        /// </summary>
        public async Task LoadServiceTypeOptionsAsync()
        {
            var result = await _ecommerceShippingScheduleService.GetAdditionalDataIntegrationResult(new GetAdditionalDataIntegrationModel
            {
                BusinessObjectType = Model.BusinessObjectType,
                CarrierOptionType = Carrier.Type,
                DeliveryMethodId = Model.PreselectedService?.Id
            });

            _serviceTypeOptions = result?.Options;
            // The option to keep is taken from the row's own ServiceTypeOption when the result has
            // a ServiceType field. Otherwise it comes from the option preset on the chosen
            // service.
            if (result.HasAdditionalField(AdditionalField.ServiceType))
            {
                // A stored option of 0 means none was chosen. An id that is not among the loaded
                // options also leaves the selection null.
                _selectedServiceTypeOption = Model.ServiceTypeOption is 0 ? null : ServiceTypeOptions?.FirstOrDefault(x => x.Id == Model.ServiceTypeOption);
            }
            else
            {
                _selectedServiceTypeOption = Model.PreselectedService?.PreselectedOption is null 
                    ? null 
                    : ServiceTypeOptions?.FirstOrDefault(x => x.Id == Model.PreselectedService.PreselectedOption);
            }

            RaisePropertyChanged(() => ServiceTypeOptions);
            RaisePropertyChanged(() => SelectedServiceTypeOption);
        }

        public async Task InitCarriers()
        {
            // Loads only the carriers for the warehouse the row ships from. A null warehouse id is
            // passed as is.
            var dataCarriers = await _eCommerceCarrierService.Search(new CarrierFilter
            {
                WarehouseId = SelectedFromAddress?.Id
            });

            _carriers = [.. dataCarriers];

            var selectedCarrier = Carriers.FirstOrDefault(carrier => carrier.Id == Model.Carrier?.Id);
            // Uses SetCarrierInternal rather than the Carrier setter. The setter runs DataChanged,
            // which would zero Model.ServiceTypeOption before the options load.
            SetCarrierInternal(selectedCarrier);

            // The stored carrier's service options load as a picked carrier's do, keeping the stored option.
            if (ShowServiceTypeOption)
            {
                await LoadServiceTypeOptionsAsync();
            }
        }

        public void SetCarrierInternal(CarrierDto carrier)
        {
            // Matches by id against Carriers, so Carrier is always an item of that list, or null
            // when no item matches. Carriers must already be loaded.
            SetProperty(() => Carrier, ref _carrier, Carriers.FirstOrDefault(x => x.Id == carrier?.Id));

            // Payment account follows the new carrier type before the notifications go out.
            SetPaymentAccount();

            RaisePropertyChanged(() => Carrier);
            RaisePropertyChanged(() => ShowServiceTypeOption);
            RaisePropertyChanged(() => PaymentAccountAvailable);
            // Changing the carrier changes which checks apply, so the errors are rebuilt.
            // GlobalTranz, for example, clears them all.
            RevalidateErrors();
        }

        public void SetServiceInternal(ECommerceServiceTypeDto service)
        {
            // The service lives in Model.PreselectedService and has no field of its own. Setting
            // it here raises no revalidation; only the public setter does that.
            SetProperty(() => SelectedServiceType, () => Model.PreselectedService, Model, service);
            RaisePropertyChanged(() => SelectedServiceType);
        }

        public void SetPackageInternal(NameDto package)
        {
            // Gives every package the same type. The collection is then rebuilt from the same
            // items so bound lists redraw.
            Packages?.ForEach(x => x.PackageType = package);
            _packages = new ObservableCollection<ECommerceSendToPickPackageDto>(Packages.ToList());
            RaisePropertyChanged(() => Packages);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();
            _packageWeightUnitOfMeasure = companySettings.PackageWeightUnitOfMeasure;
            _packageSizeUnitOfMeasure = companySettings.ItemSizeUnitOfMeasure;

            // A stored ship date that is not later than now becomes the current time. For example,
            // yesterday's date is replaced by today's. The backing field is set directly, so no
            // change event fires until RaisePropertiesChanged.
            _shipDate = Model.ShipDate > DateTime.Now ? Model.ShipDate : DateTime.Now;

            // Runs before the page first shows, so missing fields already appear as errors.
            // Packages must be set by this point.
            RevalidateErrors();

            RaisePropertiesChanged();

            return true;
        }

        private async Task<bool> SearchServiceTypesByName(SearchFilterModel filter)
        {
            // Without a carrier the list is emptied and true is returned, and no search is made.
            if (Carrier?.Id is null)
            {
                _serviceTypes = new ObservableRangeCollection<ECommerceServiceTypeDto>();
                RaisePropertyChanged(() => ServiceTypes);
                return true;
            }

            var result = await _eCommerceServiceTypeService.Search(filter.GetNameFilter(), Carrier.Id.Value, SelectedFromAddress?.Id);

            // Skip 0 means a new search and replaces the list. A later page is appended, so
            // earlier pages stay in place.
            if (filter.Skip == 0)
            {
                _serviceTypes = new ObservableRangeCollection<ECommerceServiceTypeDto>(result);
                RaisePropertyChanged(() => ServiceTypes);
            }
            else
            {
                ServiceTypes.AddRange(result);
            }

            // False once a page comes back empty.
            return result.Any();
        }

        private bool AddressIsValid()
        {
            return Address != null 
                   && !string.IsNullOrWhiteSpace(Address.Zip)
                   && (!string.IsNullOrWhiteSpace(Address.Address1)
                       || !string.IsNullOrWhiteSpace(Address.Address2)
                       || !string.IsNullOrWhiteSpace(Address.Address3))
                   && !string.IsNullOrWhiteSpace(Address.Country)
                   && !string.IsNullOrWhiteSpace(Address.City);
        }

        /// <summary>
        /// Checks that the packages are complete and that, for each item, the quantity in labelled
        /// plus unlabelled packages does not exceed what the ship orders hold. An empty package
        /// list is invalid.
        /// </summary>
        private bool PackagesIsValid()
        {
            if (Packages.Count == 0)
            {
                return false;
            }

            var itemsDict = new List<NameQtyDescriptionDto>(); // id = item id, qty = quantity
            // Quantities already in labelled packages count toward each item's total, using
            // TotalQty, where a null counts as 0.
            if (PackagesWithLabel?.Count > 0)
            {
                foreach (var package in PackagesWithLabel)
                {
                    foreach (var item in package.Items)
                    {
                        var itemQty = itemsDict.FirstOrDefault(x => x.Id == item.Item.ItemId);
                        if (itemQty is not null)
                        {
                            itemQty.Qty += item.TotalQty ?? 0;
                        }
                        else
                        {
                            itemsDict.Add(new NameQtyDescriptionDto
                            {
                                Id = item.Item.ItemId,
                                Qty = item.TotalQty
                            });
                        }
                    }
                }
            }

            foreach (var package in Packages)
            {
                foreach (var item in package.Items)
                {
                    // Any line with no item or no quantity makes the packages invalid.
                    if (item.Item?.ItemId is null || item.Qty is null)
                    {
                        return false;
                    }

                    // A line's quantity is multiplied by the package count. For example, 3 per
                    // package across 2 packages counts as 6.
                    var qty = (item.Qty ?? 0) * package.PackageCount;
                    var itemQty = itemsDict.FirstOrDefault(x => x.Id == item.Item.ItemId);
                    if (itemQty is not null)
                    {
                        itemQty.Qty += qty;
                    }
                    else
                    {
                        itemsDict.Add(new NameQtyDescriptionDto
                        {
                            Id = item.Item.ItemId,
                            Qty = qty
                        });
                    }
                }
            }

            // Ordered quantities are summed per item across ship order lines. For an item ordered
            // at 10, with 4 already labelled, 2 packages of 3 give 10 and pass, and 3 packages
            // give 13 and fail.
            foreach (var group in Model.ShipOrderItems.GroupBy(x => x.ItemId))
            {
                var qty = group.Sum(x => x.Qty ?? 0);
                var itemQty = itemsDict.FirstOrDefault(x => x.Id == group.Key);
                // Items that appear in packages but not in the ship orders get no limit here.
                if (itemQty is not null && itemQty.Qty > qty)
                {
                    return false;
                }
            }

            return true;
        }

        private void ShowPickDetails()
        {
            ParentViewModel.ShowPickDetails();
        }

        /// <summary>
        /// A null result from the dialog means it was cancelled, and nothing changes.
        /// </summary>
        private async void AllocatePackages()
        {
            var dialog = new DialogControl<CreatePackagesByCBMDto>(typeof(AllocatePackagesDialog));
            CreatePackagesByCBMDto parameters = await dialog.ShowDialog<object>();

            if (parameters == null)
            {
                return;
            }

            // Ship orders with no id are left out of the request.
            parameters.ShipOrderIds = ShipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // The packages returned replace the current ones. Errors are then rebuilt, because
            // package and weight checks depend on them.
            var packages = await _ecommerceShippingScheduleService.CreatePackagesByCbmCommand(parameters);
            Packages = new ObservableCollection<ECommerceSendToPickPackageDto>(packages);
            RevalidateErrors();
        }

        private async void AddressChanged()
        {
            ParentViewModel?.Wait(true);
            try
            {
                // Address validation is asked only for a carrier that has an id and is not None or
                // GlobalTranz. The rate refresh below runs either way.
                if (Carrier?.Id is not null && Carrier.Type is not (CarrierType.None or CarrierType.GlobalTranz))
                {
                    var validateModel = new ECommerceLtlValidateAddressModel
                    {
                        Address = Address,
                        CarrierType = Carrier.Type,
                        CustomerName = Model.ToFullName,
                        WarehouseId = Model.FromAddress?.Id
                    };
                    var addresses = await _ecommerceShippingScheduleService.ValidateAddress(new List<ECommerceLtlValidateAddressModel> { validateModel });
                    if (addresses.Count > 0)
                    {
                        var address = addresses.First();
                        // Any classification already set on the row is kept over the one the
                        // validation returns. A value of None takes the returned one.
                        if (Model.Address.ClassificationType != AddressClassificationType.None)
                        {
                            address.ClassificationType = Model.Address.ClassificationType;
                        }

                        Model.Address = address;
                        RaisePropertyChanged(() => Address);

                        // Not awaited, so a suggested service is set whenever its lookup returns.
                        SuggestServiceType();
                    }
                }

                // Passes true, so the parent refreshes rates instead of reloading service options.
                await DataChangedAsync(true);
            }
            finally
            {
                // Clears the busy state even when validation or the refresh throws.
                ParentViewModel?.Wait(false);
            }
        }

        private async void SuggestServiceType()
        {
            // A service is suggested only when none is chosen and both the warehouse and the
            // destination zip code are known. The first suggestion is taken.
            if (SelectedFromAddress is not null
                && SelectedServiceType is null
                && Address is not null
                && !string.IsNullOrWhiteSpace(Address.Zip))
            {
                var list = await _eCommerceServiceTypeService.SuggestServiceType(new ECommerceSuggestedServiceTypeFilterDto()
                {
                    WarehouseId = SelectedFromAddress.Id,
                    ZipCode = Address.Zip
                });

                if (list.Any())
                {
                    SetServiceInternal(list.First());
                }
            }
        }

        private async void DataChanged(bool refreshRates)
        {
            // Shows the parent's busy state around the reload. The finally block clears it if the
            // reload throws.
            ParentViewModel?.Wait(true);
            try
            {
                await DataChangedAsync(refreshRates);
            }
            finally
            {
                ParentViewModel?.Wait(false);
            }
        }

        private async Task DataChangedAsync(bool refreshRates)
        {
            RevalidateErrors();
            RaisePropertyChanged(() => ServiceTypeSelectorEnabled);
            RaisePropertyChanged(() => PaymentAccountAvailable);
            // Any chosen option is cleared, both here and in the model, before the new data loads.
            // LoadServiceTypeOptionsAsync then finds no stored option, and an option may come back
            // only from the service's preset option.
            _selectedServiceTypeOption = null;
            Model.ServiceTypeOption = 0;
            PackageTypes = null;
            RaisePropertyChanged(() => Packages);
            // True asks the parent to refresh, and the parent must be set. False reloads options,
            // which needs a carrier.
            if (refreshRates)
            {
                await ParentViewModel.RefreshAsync();
            }
            else
            {
                await LoadServiceTypeOptionsAsync();
            }
        }

        private void OpenOrder(INameModel model)
        {
            // A null order does nothing. Otherwise its type and id open the matching transaction.
            if (model is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(
                model.BusinessObjectType,
                model.Id);
        }
    }
}
