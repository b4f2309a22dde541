/*
 * Collects a ship order's LTL pallet rows and its carrier, SCAC, tracking, pickup, trailer and
 * seal details in a dialog, then hands a save model back to the dialog container.
 * InitViewParamsInternal reads the input model and a tracking-validation flag from the view
 * parameters. InitializeInternal then reads InputModel with no null check, loads company settings
 * and the carrier vendor, and fills the rows from the order's LTL packing items, else from loaded
 * pallets, else from default rows. AddPalletsCount is the target row count: the add command grows
 * or trims the list to match it, and each row's 1-based Index follows its position in Pallets.
 * Saving packs the rows and fields into SaveShipOrderLtlPalletsModel, falling back to calculated
 * totals, and cancelling returns null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.Vendor;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.CreateLtlPalletsDialog
{
    public class CreateLtlPalletsDialogViewModel : ValidationViewModel
    {
        /// <summary>
        /// Number of rows created when the order has no pallets yet. It stays 1 unless the input
        /// gives a positive LtlNumOfPallets, which is rounded up, so 2.3 becomes 3.
        /// </summary>
        private int _startPalletsCount = 1;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Input total weight split evenly over the starting rows, for example 900 over 3 rows
        /// gives 300 each. Only InitializeInternal's default rows use it.
        /// </summary>
        private decimal? _startPalletsWeight;
        /// <summary>
        /// Target row count. DeletePallet and AddPalletsInternal reset it to the actual row count
        /// so it stays in step with the list.
        /// </summary>
        private int? _addPalletsCount;

        private DynamicDictionaryItemDto? _scacCode;
        private bool _scacCodeIsRequired;
        private string _trackingNumber;
        private string _pickupNumber;
        private string _trailerNumber;
        private string _sealNumber;
        private string _specialInstructions;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto? _selectedVendor;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly VendorService _vendorService;
        private readonly PalletService _palletService;
        private decimal? _weight;
        private decimal? _casesTotal;

        public CreateLtlPalletsDialogViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            DynamicDictionaryService dynamicDictionaryService,
            CompanySettingsProvider companySettingsProvider,
            VendorService vendorService,
            PalletService palletService) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _dynamicDictionaryService = dynamicDictionaryService;
            _companySettingsProvider = companySettingsProvider;
            _vendorService = vendorService;
            _palletService = palletService;

            Pallets = new ObservableRangeCollection<CreateLtlPalletsDialogItemViewModel>();
        }

        public string CarrierName { get; set; }

        public string OrderNumber { get; set; }

        public ObservableRangeCollection<CreateLtlPalletsDialogItemViewModel> Pallets { get; set; }

        public int? AddPalletsCount { 
            get => _addPalletsCount;
            set 
            {
                _addPalletsCount = value;
                RaisePropertyChanged();

                AddPalletsCommand.RaiseCanExecuteChanged();
            } 
        }

        /// <summary>
        /// Sums only the rows that have a weight, so weights 100, none and 50 give 150, and an
        /// empty list gives 0. Nothing raises a change notification for it. SaveDialog uses it only
        /// when Weight is null.
        /// </summary>
        public decimal? CalculatedWeight 
        {
            get 
            {
                var palletList = Pallets;
                if (palletList is null)
                {
                    return null;
                }

                return palletList
                    .Where(x => x.Weight is not null)
                    .Sum(x => x.Weight!.Value);
            } 
        }

        public decimal? Weight 
        { 
            get => _weight;
            set 
            {
                _weight = value; 
                RaisePropertyChanged();
            } 
        }

        /// <summary>
        /// Entered cases total. When it is null, SaveDialog falls back to CalculatedCasesTotal,
        /// which comes from the input model.
        /// </summary>
        public decimal? CasesTotal
        {
            get => _casesTotal;
            set
            {
                _casesTotal = value;
                RaisePropertyChanged();
            }
        }

        public decimal? CalculatedCasesTotal { get; set; }
        
        /// <summary>
        /// ScacCodeIsRequired is the flag that switches this rule off. InitializeInternal stores
        /// the negated company setting in it, so the rule runs only when the company requires a
        /// SCAC code.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(ScacCodeIsRequired))]
        public DynamicDictionaryItemDto? ScacCode 
        {
            get => _scacCode;
            set => SetProperty(() => ScacCode, ref _scacCode, value);
        }

        public bool ScacCodeIsRequired
        {
            get => _scacCodeIsRequired;
            set
            {
                _scacCodeIsRequired = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Switched off when the caller passes SkipTrackingNumberValidation as true in the view
        /// parameters.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(SkipTrackingNumberValidation))]
        public string TrackingNumber
        {
            get => _trackingNumber;
            set => SetProperty(() => TrackingNumber, ref _trackingNumber, value);
        }

        public string PickupNumber
        {
            get => _pickupNumber;
            set
            {
                _pickupNumber = value;
                RaisePropertyChanged();
            }
        }

        public string TrailerNumber
        {
            get => _trailerNumber;
            set
            {
                _trailerNumber = value;
                RaisePropertyChanged();
            }
        }

        public string SealNumber
        {
            get => _sealNumber;
            set
            {
                _sealNumber = value;
                RaisePropertyChanged();
            }
        }

        public string SpecialInstructions
        {
            get => _specialInstructions;
            set
            {
                _specialInstructions = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers
        {
            get => _scacNumbers;
            set
            {
                _scacNumbers = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged();
            }
        }

        public bool QuoteRequestCarrierIsRequired { get; set; }

        /// <summary>
        /// Unlike the rules above, this one runs only while its flag is true, so a carrier is
        /// required only when the company setting demands one.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(QuoteRequestCarrierIsRequired))]
        public VendorListDto? SelectedVendor
        {
            get => _selectedVendor;
            set => SetProperty(() => SelectedVendor, ref _selectedVendor, value);
        }
        protected ShipOrderLtlPalletsInfoModel InputModel { get; set; }

        public bool SkipTrackingNumberValidation { get; set; }

        /// <summary>
        /// Enabled only for a positive count. A null or zero AddPalletsCount disables it, and the
        /// AddPalletsCount setter refreshes this state.
        /// </summary>
        public DelegateCommand AddPalletsCommand =>
            GetCommand(
                () => AddPalletsCommand,
                AddPallets,
                () => AddPalletsCount > 0);

        /// <summary>
        /// CanSave decides whether this command is enabled. It validates every row each time it is
        /// evaluated.
        /// </summary>
        public DelegateCommand SaveDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(
                () => SaveDialogCommand,
                SaveDialog,
                CanSave);

        public DelegateCommand CancelDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(
                () => CancelDialogCommand,
                CancelDialog,
                null);

        /// <summary>
        /// Both search commands page their results. The handlers below replace or extend the bound
        /// collection depending on the filter's Skip.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand =>
             GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSCACNumbersByNameCommand,
                 filter => SearchSCACNumbersByName(filter),
                 null);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand,
                filter => SearchVendorsByName(filter),
                null);

        /// <summary>
        /// Removes a single row and resets the target count to the new size, so a later add command
        /// does not restore the deleted row. The remaining rows are then renumbered, because
        /// removing a row from the middle shifts later positions.
        /// </summary>
        public void DeletePallet(CreateLtlPalletsDialogItemViewModel viewModel)
        {
            Pallets.Remove(viewModel);

            AddPalletsCount = Pallets.Count;

            RecalculateIndexes(Pallets.ToList());
            RaiseCanExecuteChanged();
        }

        protected override void InitViewParamsInternal()
        {
            // The input model is read only when present. InitializeInternal dereferences it, so
            // the caller must supply "InputParameter".
            if (ViewParams.HasValue<ShipOrderLtlPalletsInfoModel>("InputParameter"))
            {
                InputModel = ViewParams.Get<ShipOrderLtlPalletsInfoModel>("InputParameter");
            }
            if (ViewParams.HasValue<bool>(nameof(SkipTrackingNumberValidation)))
            {
                SkipTrackingNumberValidation = ViewParams.Get<bool>(nameof(SkipTrackingNumberValidation));
                // Only the skip flag is removed after it is read. The input model stays in the
                // view parameters.
                ViewParams.RemoveParams(nameof(SkipTrackingNumberValidation));
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            var settings = await _companySettingsProvider.Get();
            ScacCodeIsRequired = !settings.ShipOrderScacCodeIsRequired;
            QuoteRequestCarrierIsRequired = settings.QuoteRequestCarrierIsRequired;

            // Runs the SCAC rule right after its flag is set, before ScacCode is assigned from the
            // input further down.
            Validate(() => ScacCode);

            TrailerNumber = InputModel.TrailerNumber;
            SealNumber = InputModel.SealNumber;
            SpecialInstructions = InputModel.SpecialInstructions;
            CarrierName = InputModel.Carrier?.Name;
            OrderNumber = InputModel.ShipOrder?.Name;

            // The carrier is loaded only when the input names one. It is copied into a
            // VendorListDto so it has the same type as the items in the vendor search list bound
            // to SelectedVendor.
            var carrier = InputModel.VendorCarrierId is not null
                ? await _vendorService.Get(InputModel.VendorCarrierId.Value)
                : null;
            if (carrier != null)
            {
                SelectedVendor = new VendorListDto
                {
                    Id = carrier.Id,
                    Name = carrier.DisplayName,

                    Balance = carrier.Balance,
                    BillingAddress = carrier.DisplayBillingAddress,
                    BillingAddressCity = carrier.BillingAddressCity,
                    BillingAddressCountry = carrier.BillingAddressCountry,
                    BillingAddressNote = carrier.BillingAddressNote,
                    BillingAddressState = carrier.BillingAddressState,
                    BillingAddressStreet = carrier.BillingAddressStreet,
                    BillingAddressStreet2 = carrier.BillingAddressStreet2,
                    BillingAddressStreet3 = carrier.BillingAddressStreet3,
                    BillingAddressZip = carrier.BillingAddressZip,
                    CompanyName = carrier.CompanyName,
                    Consignment = carrier.Consignment,
                    DisplayCustomerNameOnPurchaseOrderNote = carrier.DisplayCustomerNameOnPurchaseOrderNote,
                    Email = carrier.Email,
                    FirstName = carrier.FirstName,
                    LastName = carrier.LastName,
                    IsInactive = carrier.IsInactive,
                    MiddleName = carrier.MiddleName,
                    MobilePhone = carrier.MobilePhone,
                    PaymentTerm = carrier.PaymentTerm,
                    Phone = carrier.WorkPhone,
                    ShippingAddress = carrier.DisplayShippingAddress,
                    VendorType = carrier.VendorType,
                    UseVendorMainSettingsInPdf = carrier.UseVendorMainSettingsInPdf,
                    Website = carrier.Website
                };
            }

            // A zero or negative pallet count keeps the default of 1. Because of that, the
            // division below never divides by zero.
            if (InputModel.LtlNumOfPallets is not null && InputModel.LtlNumOfPallets > 0)
            {
                _startPalletsCount = (int)Math.Ceiling(InputModel.LtlNumOfPallets.Value);
            }
            if (InputModel.TotalWeight is not null && InputModel.TotalWeight > 0)
            {
                _startPalletsWeight = InputModel.TotalWeight.Value / _startPalletsCount;
                // An input total weight is kept as the entered Weight, so SaveDialog sends it
                // instead of the sum of the row weights.
                Weight = InputModel.TotalWeight;
            }

            TrackingNumber = InputModel.TrackingNumber;
            PickupNumber = InputModel.PickupNumber;
            ScacCode = InputModel.ScacCode;
            CalculatedCasesTotal = InputModel.CasesTotal;
            RaisePropertyChanged(() => CalculatedCasesTotal);

            // Rows come from the first source that is available: existing LTL packing items, then
            // pallets loaded by id, then defaults created from the start count and weight.
            var existingLtlPallets = InputModel.PackingItems
                ?.Where(x => x.LtlPackage)
                .ToList();

            if (existingLtlPallets?.Count > 0)
            {
                var list = new List<CreateLtlPalletsDialogItemViewModel>();
                foreach (var existingLtlPallet in existingLtlPallets)
                {
                    // Keeps one row per FreightPacking id. For example, two packing items with id
                    // 5 produce a single row. Items without a FreightPacking id are always added.
                    if (existingLtlPallet.FreightPacking?.Id is null || !list.Any(x => x.FreightPacking?.Id == existingLtlPallet.FreightPacking.Id))
                    {
                        var item = DependencyLocatorBase.Initialize<CreateLtlPalletsDialogItemViewModel>();
                        item.ParentViewModel = this;
                        item.FreightPacking = existingLtlPallet.FreightPacking;
                        item.Width = existingLtlPallet.Width;
                        item.Height = existingLtlPallet.Height;
                        item.Length = existingLtlPallet.Length;
                        item.Weight = existingLtlPallet.Weight;

                        list.Add(item);
                    }
                }

                Pallets.AddRange(list);
            }
            else if (InputModel.ShipOrderItemPalletIds?.Count > 0) 
            {
                var loaded = await _palletService.LoadPalletsAsync(InputModel.ShipOrderItemPalletIds);
                var list = new List<CreateLtlPalletsDialogItemViewModel>();
                foreach (var pallet in loaded)
                {
                    var item = DependencyLocatorBase.Initialize<CreateLtlPalletsDialogItemViewModel>();
                    item.ParentViewModel = this;
                    item.FreightPacking = new FreightPackingDto
                    {
                        Id = pallet.Id,
                        Name = pallet.Name,
                        Type = FreightPackingType.Ltl
                    };
                    item.Width = pallet.Package?.Width;
                    item.Height = pallet.Package?.Height;
                    item.Length = pallet.Package?.Length;
                    item.Weight = pallet.Package?.Weight;

                    list.Add(item);
                }

                Pallets.AddRange(list);
            }

            // Create Pallets if user do not have any Pallets.
            if (Pallets.Count == 0)
            {
                // Default rows each get the evenly split weight, or a null weight when the input
                // had no positive total.
                AddPalletsInternal(_startPalletsCount, _startPalletsWeight);
            }

            AddPalletsCount = Pallets.Count;

            // Numbers every row, since the rows added from the input sources above were not
            // numbered.
            RecalculateIndexes(Pallets);
            RaiseCanExecuteChanged();

            return result;
        }

        private void AddPallets()
        {
            // Compares the target with the current count. For example, a target of 5 with 3 rows
            // adds 2 rows with no weight, and a target of 2 with 4 rows removes the last 2. A null
            // target falls back to the start count.
            var diff = (AddPalletsCount ?? _startPalletsCount) - Pallets.Count;
            if (diff > 0)
            {
                AddPalletsInternal(diff, null);
            }
            else
            {
                // Rows are removed only from the end, so the remaining rows keep valid indexes
                // without being renumbered.
                for (int i = 0; i < Math.Abs(diff); i++)
                {
                    var last = Pallets.LastOrDefault();
                    if (last != null)
                    {
                        Pallets.Remove(last);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the given number of rows, each with the same optional weight. It then resets the
        /// target count and numbers only the new rows, because appending does not move the existing
        /// ones.
        /// </summary>
        private void AddPalletsInternal(int count, decimal? weightPerPallet)
        {
            var list = new List<CreateLtlPalletsDialogItemViewModel>();
            for (int i = 0; i < count; i++)
            {
                var item = DependencyLocatorBase.Initialize<CreateLtlPalletsDialogItemViewModel>();
                item.ParentViewModel = this;
                item.Weight = weightPerPallet;

                list.Add(item);
            }

            Pallets.AddRange(list);
            AddPalletsCount = Pallets.Count;

            RecalculateIndexes(list);
            RaiseCanExecuteChanged();
        }

        private void SaveDialog(BaseDialogContent dialogContent)
        {
            // Rows without a FreightPacking get a new LTL packing named "Ltl Pallet". Every row is
            // marked as an LTL package. Entered totals take priority over the calculated ones.
            var result = new SaveShipOrderLtlPalletsModel
            {
                Id = InputModel.ShipOrder?.Id,
                Pallets = Pallets.Select(x => new ShipOrderPackingItemDto
                {
                    Weight = x.Weight,
                    Length = x.Length,
                    Width = x.Width,
                    Height = x.Height,
                    LtlPackage = true,
                    FreightPacking = x.FreightPacking ?? new FreightPackingDto
                    {
                        Type = FreightPackingType.Ltl,
                        Name = "Ltl Pallet"
                    }
                }).ToList(),
                ScacCode = ScacCode,
                TrackingNumber = TrackingNumber,
                PickupNumber = PickupNumber,
                TrailerNumber = TrailerNumber,
                SealNumber = SealNumber,
                SpecialInstructions = SpecialInstructions,
                CarrierVendorId = SelectedVendor?.Id,
                CasesTotal = CasesTotal ?? CalculatedCasesTotal,
                TotalWeight = Weight ?? CalculatedWeight
            };

            // With no dialog content or container, nothing is returned and the dialog result is
            // left unset.
            dialogContent?.DialogContainer?.SetResult(result);
        }

        /// <summary>
        /// Saving is blocked by a null pallet list, unhandled errors, this view model's own errors,
        /// or any row that fails validation. An empty row list passes, because All returns true for
        /// an empty sequence.
        /// </summary>
        protected virtual bool CanSave(BaseDialogContent dialogContent)
        {
            if (Pallets is null)
            {
                return false;
            }

            if (HasUnhandledErrors)
            {
                return false;
            }
            else if(HasErrors || Pallets?.All(x => x.Validate() == ValidationResult.Successful) != true)
            {
                return false;
            }

            return true;
        }

        private void CancelDialog(BaseDialogContent dialogContent)
        {
            // A null result lets the caller tell a cancel apart from a save, since SaveDialog
            // always returns a model.
            dialogContent?.DialogContainer?.SetResult(null);
        }

        /// <summary>
        /// Each index comes from the item's position in Pallets, not in the list passed in, so
        /// updating only a subset still gives correct 1-based numbers. An item that is not in
        /// Pallets would get 0.
        /// </summary>
        private void RecalculateIndexes(IList<CreateLtlPalletsDialogItemViewModel> list)
        {
            foreach (var item in list)
            {
                item.Index = Pallets.IndexOf(item) + 1;
            }
        }

        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            var response = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // A Skip of 0 starts a new search and replaces the collection. Any other Skip appends
            // the next page to the existing items.
            if (filter.Skip == 0)
            {
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(response);
            }
            else
            {
                SCACNumbers.AddRange(response);
            }

            // Returns true when this page had items, and false once the results run out.
            return response.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Builds the vendor query from the filter's name filter. It uses the same
            // replace-or-append paging as the SCAC search.
            var response = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(response);
            }
            else
            {
                Vendors.AddRange(response);
            }

            return response.Any();
        }
    }
}
