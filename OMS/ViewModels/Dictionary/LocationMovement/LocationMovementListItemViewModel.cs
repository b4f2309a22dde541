/*
 * Represents one row of a location-movement list: an item on a source location, and possibly a
 * source pallet, for which the user picks a target warehouse, location and pallet, a unit of
 * measure and a carton rule, and enters a quantity to move. Most setters write straight into the
 * wrapped Model and raise change notifications. Several setters start async work without awaiting
 * it, such as unit conversion through the movement service and lookups of the quantity already on
 * the target location. Carton fields are recomputed through the carton case manager whenever
 * quantity or rule changes. The row reaches its list through ParentViewModel, which must be set
 * before MovePalletMode, Qty, SetNewQty or LoadTotalUnits are used, since these dereference it
 * without a null check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.LocationMovement;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Movement;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Movements;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ModelBaseDto = OMS.Models.Shared.Base.BaseDto;
using NameDto = OMS.Models.Shared.Base.NameDto;

namespace OMS.ViewModels.Dictionary.LocationMovement
{
    public partial class LocationMovementListItemViewModel : EditViewModel<LocationMovementListItemDto>, IBaseListItemModel
    {
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly PalletService _palletService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
        private readonly WarehouseService _warehouseService;
        private readonly MovementService _movementService;

        /// <summary>
        /// Held through WeakReferenceEx and read via its Target; the getter returns null while no
        /// parent has been assigned.
        /// </summary>
        private WeakReferenceEx<LocationMovementListViewModel> _parentViewModel;
        private ObservableRangeCollection<InventoryLocationDto> _locations;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        /// <summary>
        /// Remembers the last non-null unit so that a conversion still has a source unit after the
        /// unit was cleared. For example, Each, then null, then Box converts from Each to Box.
        /// </summary>
        private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
        private bool _selected;
        /// <summary>
        /// Set only by SetMoveQtyForReplenishment, when the move quantity exceeds the quantity
        /// shown on the source.
        /// </summary>
        private bool _isNotEnoughQtyFromLocation;
        private ObservableRangeCollection<PalletListDto> _pallets;
        private bool _canAddPallet;
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        /// <summary>
        /// Only stores the dependencies; nothing is loaded here, and the permission check runs in
        /// InitializeInternal.
        /// </summary>
        public LocationMovementListItemViewModel(IValidationManager validationManager, 
                                                 ViewParams viewParams, 
                                                 NavigationManager navigationManager, 
                                                 Messenger messenger, 
                                                 InventoryLocationService inventoryLocationService,
                                                 ITransactionNavigationHelper transactionNavigationHelper,
                                                 ICartonCaseManager cartonCaseManager,
                                                 NavigationExplorer navigationExplorer,
                                                 UnitOfMeasureService unitOfMeasureService,
                                                 PalletService palletService,
                                                 OMS.Core.Base.Security.SecurityManager securityManager,
                                                 WarehouseService warehouseService,
                                                 MovementService movementService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _inventoryLocationService = inventoryLocationService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _cartonCaseManager = cartonCaseManager;
            _navigationExplorer = navigationExplorer;
            _unitOfMeasureService = unitOfMeasureService;
            _palletService = palletService;
            _securityManager = securityManager;
            _warehouseService = warehouseService;
            _movementService = movementService;
        }

        public LocationMovementListViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<LocationMovementListViewModel>(value);
            }
        }

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand => GetAsyncCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

        /// <summary>
        /// The search commands page their results: Skip 0 replaces the list, and any other Skip
        /// appends to it. The returned bool is whether this page brought any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand => GetAsyncCommand(() => SearchUnitOfMeasuresCommand, SearchUnitOfMeasures);
        
        public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand => GetAsyncCommand(() => SearchPalletsCommand, SearchPalletsAsync);

        public SimpleAsyncDelegateCommand GeneratePalletCommand => GetAsyncCommand(() => GeneratePalletCommand, GeneratePalletAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand => GetAsyncCommand(() => SearchWarehousesByNameCommand, SearchWarehousesByName);

        /// <summary>
        /// The setter revalidates through SetSelection and then tells the parent. Calling
        /// SetSelection directly changes the flag without the parent's SelectionChanged.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }

        /// <summary>
        /// Both rules apply only while the row is selected. The setter goes through SetLocationTo,
        /// which silently ignores locations of another warehouse.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = "Selected")]
        [ActionRule(Action = "ValidateLocation", ErrorMessage = "Can not be same as From Location")]
        public InventoryLocationDto Location { get => Model.LocationTo; set { SetLocationTo(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        /// <summary>
        /// Unlike SetPallet, this setter stores the pallet without the warehouse or mode checks and
        /// without loading the pallet's location.
        /// </summary>
        public PalletListDto Pallet { get => Model.PalletTo; set { Model.PalletTo = value; RaisePropertyChanged(() => Pallet); } }

        public ObservableRangeCollection<PalletListDto> Pallets { get => _pallets; set => SetProperty(() => Pallets, ref _pallets, value); }

        /// <summary>
        /// Builds a new list on every read; Orders yields null when the model has no orders.
        /// </summary>
        public List<NameDto> Sources => Model.Sources.ToList();

        public List<NameDto> Orders => Model.Orders?.ToList();

        public DateTime? Date => Model.Date;

        public string ItemName => Model.ItemName;

        public string ItemDescription => Model.ItemDescription;

        public decimal InStockQty => Model.InStockQty;

        public decimal AvailableQty => Model.AvailableQty;

        public decimal? QtyPerCarton => Model.QtyPerCarton;

        public decimal? NumberOfCartons => Model.NumberOfCartons;

        public decimal? ReplenishmentQty => Model.ReplenishmentQty;

        /// <summary>
        /// Required and capped by the property named ValidationQty, but only while Selected is
        /// true; the value lives in Model.NewQty.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = "Selected")]
        [LessThanOrEqualsNumericRule(OppositeProperty = "ValidationQty", IsEnableValidationProperty = "Selected")]
        public decimal? MoveQty { get => Model.NewQty; set => SetProperty(() => MoveQty, () => Model.NewQty, Model, value); }

        public decimal? QtyOnToLocation => Model.QtyOnToLocation;

        /// <summary>
        /// Read-only here; it is written by the carton calculations in SetNewQty, LoadTotalUnits
        /// and ApplyCartonCaseManagerResult.
        /// </summary>
        [NotNegativeRule]
        public decimal? NewQtyPerCarton => Model.NewQtyPerCarton;

        [NotNegativeRule]
        public decimal? NewNumberOfCartons { get => Model.NewNumberOfCartons; set => SetProperty(() => NewNumberOfCartons, () => Model.NewNumberOfCartons, Model, value); }

        public string LocationFrom => Model.LocationFrom;

        public string PalletFromName => Model.PalletFrom?.Name;

        /// <summary>
        /// True only when the parent list moves whole pallets and this row has a source pallet. In
        /// that mode SetPallet refuses changes, and RaisePallets refreshes the binding.
        /// </summary>
        public bool MovePalletMode => ParentViewModel.MoveOnlyPallets && !string.IsNullOrEmpty(PalletFromName);

        public string WarehouseName => Model.WarehouseFromName;

        /// <summary>
        /// Picks the available or the in-stock quantity from a flag on the parent's own parent, so
        /// both levels must be set. LoadTotalUnits and SetMoveQtyForReplenishment compare against
        /// this value.
        /// </summary>
        public decimal Qty
        {
            get
            {
                if (ParentViewModel.ParentViewModel.ShowAvailable)
                {
                    return AvailableQty;
                }

                return InStockQty;
            }
        }

        public bool CanAddPallet
        {
            get => _canAddPallet;
            set => SetProperty(() => CanAddPallet, ref _canAddPallet, value);
        }

        public MovementType Type => Model.Type;

        public bool HasCartonCBMRule => Model.HasCartonCBMRule;

        /// <summary>
        /// Same condition as EnableUnitOfMeasureValidation: a unit is required only when the item
        /// has a unit set.
        /// </summary>
        public bool HasUom => Model.UnitOfMeasureSetId != null;

        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value); }

        public bool IsUomBasedCase => UnitOfMeasure?.IsCased ?? false;

        public bool EnableUnitOfMeasureValidation => Model.UnitOfMeasureSetId != null;

        /// <summary>
        /// The setter starts SetUnitOfMeasure without awaiting, so the quantity conversion finishes
        /// after the setter returns, and its result is discarded.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = "EnableUnitOfMeasureValidation")]
        public UnitOfMeasureDto UnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            set => SetUnitOfMeasure(value).Forget();
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        /// <summary>
        /// Changing the warehouse does not clear the chosen location or pallet; only later
        /// SetLocationTo and SetPallet calls compare against it.
        /// </summary>
        [RequiredRule(Order = 0)]
        public WarehouseDto WarehouseTo { get => Model.WarehouseTo; set => SetWarehouseTo(value); }

        public bool IsNotEnoughQtyFromLocation { get => _isNotEnoughQtyFromLocation; set => SetProperty(() => IsNotEnoughQtyFromLocation, ref _isNotEnoughQtyFromLocation, value); }

        /// <summary>
        /// Fire-and-forget like UnitOfMeasure; a rule with another case unit also switches the
        /// row's unit.
        /// </summary>
        public CartonCBMRuleDto SelectedCartonCBMRule
        {
            get => Model.CartonCBMRule;
            set => SetCartonCBMRule(value).Forget();
        }

        /// <summary>
        /// Any user holding the generate-pallet role may create pallets from this row.
        /// </summary>
        public void CheckPermission()
        {
            var userRoles = _securityManager.CurrentUser.Roles;
            CanAddPallet = userRoles.Contains(UserRoles.WarehouseMovementsAllowToGeneratePallet);
        }

        /// <summary>
        /// MoveQty and Location have rules enabled by Selected, so both are revalidated to add or
        /// clear their errors when the flag flips.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            Validate(() => MoveQty);
            Validate(() => Location);
        }

        /// <summary>
        /// Stores the quantity, then lets the carton case manager derive units per carton and
        /// carton count from it. The parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated flag is
        /// passed through to that calculation. Notifications are raised only after all three model
        /// values are written.
        /// </summary>
        public void SetNewQty(decimal? newQty)
        {
            Model.NewQty = newQty;
            var result = _cartonCaseManager.CalculateCasesByQty(new()
            {
                Qty = MoveQty,
                QtyCasePack = NewQtyPerCarton,
                CasePack = NewNumberOfCartons
            }, 
            ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

            Model.NewQtyPerCarton = result.QtyCasePack;
            Model.NewNumberOfCartons = result.CasePack;

            RaisePropertyChanged(() => NewQtyPerCarton);
            RaisePropertyChanged(() => NewNumberOfCartons);
            RaisePropertyChanged(() => MoveQty);

            ParentViewModel?.RaiseCanExecuteChanged();
        }

        public void SetPallet(PalletListDto pallet)
        {
            // Pallets from another warehouse than the target are ignored, and in pallet-only move
            // mode the target pallet cannot be changed. A null pallet clears the selection.
            if ((pallet != null && pallet.WarehouseId != WarehouseTo?.Id) || MovePalletMode)
            {
                return;
            }

            Model.PalletTo = pallet;
            RaisePropertyChanged(() => Pallet);

            if (pallet != null)
            {               
                // The target location follows the chosen pallet. It is loaded in the background
                // and applied through SetLocationTo, so the warehouse check runs again.
                LoadInventoryLocationAsync(pallet.InventoryLocationId).Forget();
            }
        }

        /// <summary>
        /// A null location is accepted and clears the target. With no target warehouse, a location
        /// carrying a warehouse id is rejected.
        /// </summary>
        public void SetLocationTo(InventoryLocationDto location)
        {
            if (location != null && location.WarehouseId != WarehouseTo?.Id)
            {
                return;
            }

            SetProperty(() => Location, () => Model.LocationTo, Model, location);
            // The target quantity refresh is not awaited, so validation below runs before
            // QtyOnToLocation is updated.
            SetQtyToLocation().Forget();
            Validate(() => Location);
            RaisePropertyChanged(() => Location);
        }

        public void SetWarehouseTo(WarehouseDto warehouse)
        {
            SetProperty(() => WarehouseTo, () => Model.WarehouseTo, Model, warehouse);
        }

        /// <summary>
        /// Fills the move quantity with the whole Qty, either available or in stock, and recomputes
        /// cartons the same way SetNewQty does. Unlike SetNewQty it does not ask the parent to
        /// refresh command state.
        /// </summary>
        public void LoadTotalUnits()
        {
            Model.NewQty = Qty;
            Validate(() => MoveQty);
            RaisePropertyChanged(() => MoveQty);

            var result = _cartonCaseManager.CalculateCasesByQty(new()
            {
                Qty = MoveQty,
                QtyCasePack = NewQtyPerCarton,
                CasePack = NewNumberOfCartons
            }, 
            ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

            Model.NewQtyPerCarton = result.QtyCasePack;
            Model.NewNumberOfCartons = result.CasePack;

            RaisePropertyChanged(() => NewQtyPerCarton);
            RaisePropertyChanged(() => NewNumberOfCartons);
        }

        /// <summary>
        /// Unlike SetNewQty, the manager receives the unit and carton rule too; its result replaces
        /// quantity, units per carton and carton count.
        /// </summary>
        public void Roundup()
        {
            var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());

            ApplyCartonCaseManagerResult(result);
        }

        public void RaisePallets()
        {
            RaisePropertyChanged(() => MovePalletMode);
        }

        /// <summary>
        /// Permission is checked before base initialization, so CanAddPallet is set by the time the
        /// view is initialized.
        /// </summary>
        protected override Task<bool> InitializeInternal()
        {
            CheckPermission();
            RaisePropertyChanged(() => IsUomBasedCase);
            return base.InitializeInternal();
        }

        /// <summary>
        /// Fills the quantity only when none was entered. For example, ReplenishmentQty 50 and
        /// QtyOnToLocation 20 give 30; with Qty 25 the flag becomes true. A null ReplenishmentQty
        /// leaves NewQty null, and the flag stays false.
        /// </summary>
        public void SetMoveQtyForReplenishment()
        {
            Model.NewQty ??= ReplenishmentQty - QtyOnToLocation;
            IsNotEnoughQtyFromLocation = Qty < MoveQty && MoveQty.HasValue;
            RaisePropertyChanged(() => MoveQty);
        }

        /// <summary>
        /// Without a target warehouse the list is emptied, and true is returned. Locations with
        /// zero quantity are included so empty locations can be targets.
        /// </summary>
        private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
        {
            if (WarehouseTo == null)
            {
                Locations = new();
                return true;
            }

            var filter = new InventoryReceiveLocationFilter
            {
                Name = obj.Search,
                OrderBy = obj.OrderBy,
                OrderDirection = obj.OrderDirection,
                ShowWithZeroQty = true,
                WarehouseId = WarehouseTo.Id,
                Skip = obj.Skip,
                Take = obj.Take
            };

            var result = await _inventoryLocationService.SearchForReceive(filter);

            if (filter.Skip == 0)
            {
                Locations = new ObservableRangeCollection<InventoryLocationDto>(result);
            }
            else
            {
                Locations.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Reads the location with the item and the current unit, so its quantity fields match the
        /// row.
        /// </summary>
        private async Task LoadInventoryLocationAsync(long id)
        {
            var location = await _inventoryLocationService.LoadById(id, itemId: Model.ItemId, uomId: UnitOfMeasure?.Id);
            SetLocationTo(location);
        }

        /// <summary>
        /// The unit is stored first; the stock and move quantities are then converted from the
        /// previous unit into the new one.
        /// </summary>
        private async Task<UomMovementLineItem> SetUnitOfMeasure(UnitOfMeasureDto value)
        {
            // The previous unit is captured before it is overwritten, because the conversion needs
            // both the old and the new unit.
            var oldMeasure = Model.UnitOfMeasure;
            SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value);
            Model.UnitOfMeasureId = value?.Id;
            RaisePropertyChanged(() => IsUomBasedCase);

            var result = await ConvertUomAsync(oldMeasure, value);
            // The conversion is awaited first, so the target location's quantity is read with the
            // new unit already stored.
            await SetQtyToLocation();
            return result;
        }

        /// <summary>
        /// Stores the rule; when it carries a case unit other than the current one, the row is
        /// switched to that unit and the conversion result is returned, else null.
        /// </summary>
        private async Task<UomMovementLineItem> SetCartonCBMRule(CartonCBMRuleDto value)
        {
            Model.CartonCBMRule = value;
            RaisePropertyChanged(() => SelectedCartonCBMRule);

            // No unit switch happens when the rule has no case unit or already uses the row's
            // unit; a null rule also lands here.
            if (value?.CaseUnitOfMeasure == null || value.CaseUnitOfMeasure.Id == UnitOfMeasure?.Id)
            {
                return null;
            }

            return await SetUnitOfMeasure(value.CaseUnitOfMeasure);
        }

        /// <summary>
        /// Reads the item's quantity on the chosen target location in the row's unit; with no
        /// location it is 0.
        /// </summary>
        private async Task SetQtyToLocation()
        {
            if (Location?.Id == null)
            {
                Model.QtyOnToLocation = 0;
            }
            else
            {
                var location = await _inventoryLocationService.LoadById(Location.Id.Value, itemId: Model.ItemId, uomId: UnitOfMeasure?.Id);
                // A location that is not found, or has no quantity, counts as 0.
                Model.QtyOnToLocation = location?.QtyOnHand ?? 0;
            }

            RaisePropertyChanged(() => QtyOnToLocation);
        }

        /// <summary>
        /// Entries with no id are ignored. Others open the transaction by their business object
        /// type and id.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, (long)model.Id);
        }

        /// <summary>
        /// Fails only when the row is selected and the target location id equals the source
        /// location id.
        /// </summary>
        private bool ValidateLocation()
        {
            if (Location?.Id == Model.LocationFromId && Selected)
            {
                return false;
            }

            return true;
        }

        private bool ValidateLocationFrom()
        {
            return !IsNotEnoughQtyFromLocation;
        }

        /// <summary>
        /// The dialog receives the current rule, quantity and unit through ViewParams and is shown
        /// before its result is read. For units per case, when the rule caused no unit switch, the
        /// saved carton count is reassigned after the model value is cleared. When the unit did
        /// switch, the converted quantity is reassigned instead. For number of cases, the quantity
        /// from before the rule change is restored. ItemId is cast to long, so the row must have an
        /// item.
        /// </summary>
        private async Task OpenCartonCBMSelector()
        {
            ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
            {
                ItemId = (long)Model.ItemId,
                RuleType = default,
                Extended = true,
                CartonCBMRule = SelectedCartonCBMRule,
                CurrentQty = MoveQty,
                UnitOfMeasure = UnitOfMeasure
            };

            var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();
            if (result != null)
            {               
                if (result.ActionType == CartonCBMRuleActionType.UnitsPerCase)
                {
                    var originalNewNumberOfCartons = NewNumberOfCartons;
                    var uomLineRes = await SetCartonCBMRule(result.Rule);
                    if (uomLineRes == null)
                    {
                        // Clearing the model first means assigning the saved count through the
                        // setter differs from the stored value.
                        Model.NewNumberOfCartons = null;
                        NewNumberOfCartons = originalNewNumberOfCartons;
                        return;
                    }

                    Model.NewQty = null;
                    MoveQty = uomLineRes.MoveQty;
                }
                else if (result.ActionType == CartonCBMRuleActionType.NumberOfCases)
                {
                    var originalQty = MoveQty;

                    await SetCartonCBMRule(result.Rule);

                    // Clearing NewQty first makes the restored value a change for the setter,
                    // which re-raises MoveQty.
                    Model.NewQty = null;
                    MoveQty = originalQty;
                }
            }
        }

        /// <summary>
        /// Captures the row's current quantity, carton fields, unit and rule for one manager call.
        /// </summary>
        private CartonCaseManagerModel GetCartonCaseManagerModel()
        {
            return new()
            {
                Qty = MoveQty,
                QtyCasePack = NewQtyPerCarton,
                CasePack = NewNumberOfCartons,
                UnitOfMeasure = UnitOfMeasure,
                CartonCbmRule = SelectedCartonCBMRule
            };
        }

        /// <summary>
        /// The manager's OrderItemQty becomes the move quantity; IsUomBasedCase is raised as well,
        /// since the calculation takes the unit into account.
        /// </summary>
        private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
        {
            Model.NewQty = result.OrderItemQty;
            Model.NewQtyPerCarton = result.QtyCasePack;
            Model.NewNumberOfCartons = result.CasePack;

            RaisePropertyChanged(() => NewQtyPerCarton);
            RaisePropertyChanged(() => NewNumberOfCartons);
            RaisePropertyChanged(() => MoveQty);
            RaisePropertyChanged(() => IsUomBasedCase);
        }

        /// <summary>
        /// Items without a unit set load nothing and report true.
        /// </summary>
        private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
        {
            if (Model.UnitOfMeasureSetId == null)
            {
                return true;
            }

            var result = await _unitOfMeasureService.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = Model.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                UnitOfMeasures.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Returns the converted quantities, or null when no conversion ran.
        /// </summary>
        private async Task<UomMovementLineItem> ConvertUomAsync(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
        {
            if (oldMeasure != null)
            {
                _lastSelectedUnitOfMeasure = oldMeasure;
            }

            // The source unit is the old one or, if that is null, the last remembered one;
            // conversion runs only when both units exist and their ids differ. The request carries
            // the current quantities under the new unit id, and the second argument names the
            // source unit. The response replaces stock, available and move quantities.
            if (newMeasure != null && (oldMeasure ?? _lastSelectedUnitOfMeasure) is { } measure && measure.Id != newMeasure.Id)
            {
                var response = await _movementService.ConvertMeasures(new()
                {
                    UnitOfMeasureId = newMeasure.Id,
                    InStockQty = Model.InStockQty,
                    AvailableQty = Model.AvailableQty,
                    MoveQty = MoveQty
                }, new()
                {
                    UnitOfMeasureId = measure.Id
                });

                Model.InStockQty = response.InStockQty;
                Model.AvailableQty = response.AvailableQty;
                MoveQty = response.MoveQty;

                RaisePropertyChanged(() => Qty);
                RaisePropertyChanged(() => InStockQty);
                RaisePropertyChanged(() => AvailableQty);

                return response;
            }

            return null;
        }

        /// <summary>
        /// Without a target warehouse the list is emptied, and true is returned. Only active
        /// pallets are searched, narrowed to the target location when one is chosen.
        /// </summary>
        private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
        {
            if (WarehouseTo == null)
            {
                Pallets = new();
                return true;
            }

            var palletFilter = new PalletFilter
            {
                Name = filter.Search,
                WarehouseId = WarehouseTo?.Id,
                InventoryLocationId = Location?.Id,
                Status = PalletStatus.Active,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _palletService.Search(palletFilter);

            if(filter.Skip == 0) 
            {
                Pallets = new ObservableRangeCollection<PalletListDto>(result);
            }
            else
            {
                Pallets.AddRange(result);
            }

            return result.Any();
        }

        private async Task GeneratePalletAsync()
        {
            // The dialog creates the pallet in the source warehouse.
            ViewParams["Warehouse"] = new NameDto(Model.WarehouseFromId, Model.WarehouseFromName);
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = true;
            // Only a PalletDto with an id is taken. It is reloaded as a list entry and assigned
            // through Pallet, which skips SetPallet's comparison with the target warehouse.
            if (_navigationExplorer.ShowGeneratePalletDialog().OutputResult is PalletDto generatedPallet &&
                generatedPallet.Id.HasValue)
            {
                Pallet = await _palletService.LoadDtoByIdAsync(generatedPallet.Id.Value);
            }
        }

        /// <summary>
        /// Unlike the location and pallet searches, this one has no guard and searches all
        /// warehouses by name.
        /// </summary>
        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            var result = await _warehouseService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                Warehouses.AddRange(result);
            }
            
            return result.Any();
        }

        #region IBaseListItemModel
        /// <summary>
        /// Implemented explicitly so list code working through IIdModel reads and writes the base
        /// view model's Id.
        /// </summary>
        long? IIdModel.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
        #endregion
    }
}
