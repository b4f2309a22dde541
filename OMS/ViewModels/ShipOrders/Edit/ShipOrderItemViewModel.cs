/*
 * Wraps one ship-order line (ShipOrderItemModel) for binding: most properties read or write the
 * model directly, and Qty maps to the shipped quantity while QtyDisplay is the ordered quantity.
 * Validation attributes check Qty against ShippingAvailable, the ordered quantity and sign.
 * Packing data (cases, units per case, pallets) goes from the model into a CartonCaseManagerModel
 * snapshot, through ICartonCaseManager, and back into the model. RevalidateCases then
 * re-validates, raises notifications and refreshes the parent's totals. The parent
 * ShipOrderViewModel supplies view/hold state, settings, pallet shipment and packing items, and
 * receives group-validation changes between AttachEvents and DestroyInternal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ShipOrders.Edit;

public partial class ShipOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<ShipOrderItemModel, ShipOrderViewModel>
{
    #region Fields
    /// <summary>
    /// Local copy of the empty-line flag; the IsEmptyItem setter writes it and also passes the
    /// value to the base setter.
    /// </summary>
    private bool _isEmptyItem;
    private readonly ICartonCaseManager _cartonCaseManager;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private ItemPickStatus _pickStatus;
    /// <summary>
    /// Snapshot of Qty taken by ResetOldQty and compared by HasQtyChanged; it is null until
    /// ResetOldQty runs, so before that any non-null Qty counts as changed.
    /// </summary>
    private decimal? _oldQty;
    /// <summary>
    /// Replaced as a whole by SearchAreasByName and null until the first search.
    /// </summary>
    private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
    private bool _notNeedTrackAvailability;
    private decimal _shippingAvailable;
    /// <summary>
    /// Cache for LocationName, assigned only inside that getter; once it holds a non-empty value it
    /// is returned as is.
    /// </summary>
    private string _locationName;
    #endregion

    #region Constructors
    public ShipOrderItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, ICartonCaseManager cartonCaseManager, NavigationExplorer navigationExplorer, CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService) : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
    {
        _cartonCaseManager = cartonCaseManager;
        _navigationExplorer = navigationExplorer;
        _dynamicDictionaryService = dynamicDictionaryService;
    }
    #endregion

    #region Commands
    /// <summary>
    /// Can execute only when Qty, CasePack and QtyCasePack all have values; running it hands this
    /// line to the parent's ShowCaseAllocation.
    /// </summary>
    public DelegateCommand ShowCaseAllocationCommand => GetCommand(() => ShowCaseAllocationCommand, ShowCaseAllocation, 
        () => Qty.HasValue && CasePack.HasValue && QtyCasePack.HasValue);
    public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand => GetAsyncCommand(() => SearchAreasByNameCommand, SearchAreasByName);
    /// <summary>
    /// Runs CheckCustomerDescription, which only flags the parent order as changed.
    /// </summary>
    public DelegateCommand CheckCustomerDescriptionCommand => GetCommand(() => CheckCustomerDescriptionCommand, CheckCustomerDescription);
    #endregion

    #region Properties

    /// <summary>
    /// Exposes the same model through the custom-data interface.
    /// </summary>
    public IBaseOrderItemCustomData CustomDataModel => Model;
    
    /// <summary>
    /// True when the line is New, Partial or Ready, or the related sale-order line is in one of
    /// five pre-ship statuses, and in both cases the sale-order line is not Hold, BackOrder, Picked
    /// or Shipped.
    /// </summary>
    public bool IsNotReadyToShipBucket
    {
        get
        {
            if (Status is ShipOrderItemStatus.New or ShipOrderItemStatus.Partial or ShipOrderItemStatus.Ready ||
                RelatedSOItemStatus is SaleOrderItemStatus.NonRelatedPurchaseOrder or SaleOrderItemStatus.NonRelatedPOAwaitingArrival or
                    SaleOrderItemStatus.AwaitingArrival or SaleOrderItemStatus.Allocated or SaleOrderItemStatus.Available)
            {
                // The exclusion applies whichever test let the line in: Status Ready with
                // RelatedSOItemStatus Hold gives false.
                return RelatedSOItemStatus is not SaleOrderItemStatus.Hold and not SaleOrderItemStatus.BackOrder and not
                    SaleOrderItemStatus.Picked and not SaleOrderItemStatus.Shipped;
            }

            return false;
        }
    }

    public long? Id =>  Model.Id;
    public long? ImageId => Model.ImageId;
    public override string Name => Model.Name;
    public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;
    public SellingItemModel Item => Model.Item;
    public string DisplayName => Model.DisplayName;
    /// <summary>
    /// Writes through to the model and raises notification; HasAttentionNeeded is derived from this
    /// value.
    /// </summary>
    public AttentionNeededReasonDto AttentionNeededReason { get => Model.AttentionNeededReason; set { Model.AttentionNeededReason = value; RaisePropertyChanged(() => AttentionNeededReason); } }
    public bool HasAttentionNeeded => AttentionNeededReason != null;

    /// <summary>
    /// The line's serial-number field, focused when its serial numbers do not match the quantity
    /// shipped.
    /// </summary>
    public LineFieldFocus SerialNumbers { get; } = new LineFieldFocus();

    private ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto> _attentionNeededReasonSuggestions;

    /// <summary>
    /// The attention-needed reasons marked on the line through the line's attention dialog.
    /// </summary>
    public ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Reason.ReasonLookupDto> AttentionNeededReasonSuggestions
    {
        get => _attentionNeededReasonSuggestions;
        set { _attentionNeededReasonSuggestions = value; RaisePropertyChanged(() => AttentionNeededReasonSuggestions); }
    }
    public string AttentionNeededUserName => Model.AttentionNeededUserName;
    public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;
    public long? ParentId => Model.ParentId;
    public long? GroupId => Model.GroupId;
    /// <summary>
    /// Ordered quantity of the line; the editable Qty below is the shipped quantity, and several
    /// checks compare the two.
    /// </summary>
    public decimal QtyDisplay => Model.Qty;
    public bool Consignment => Model.Consignment;
    public decimal? Available => Model.Available;
    public long OpenUserTasksCount => Model.OpenUserTasksCount;
    public ShipOrderItemStatus Status => Model.Status;
    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

    public bool CanGoToNegative => Model.CanGoToNegative;

    public SaleOrderItemStatus RelatedSOItemStatus => Model.RelatedSOItemStatus;
    public NotReserveAllocationSubType RelatedSoItemNotReserveAllocationSubType => Model.RelatedSoItemNotReserveAllocationSubType;
    public TransferOrderItemStatus RelatedTransferOrderItemStatus => Model.RelatedTransferOrderItemStatus;
    
    /// <summary>
    /// Keeps the value locally and also passes it to the base setter.
    /// </summary>
    public override bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; base.IsEmptyItem = value; } }

    /// <summary>
    /// A null model value reads as 0, but the setter stores whatever it is given, null included.
    /// </summary>
    public decimal? ScannedQty { get => Model.ScannedQty ?? 0; set { Model.ScannedQty = value; RaisePropertyChanged(() => ScannedQty); } }
    public override bool IsHeader => Model.IsHeader;
    public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas => _dynamicDictionaryAreas;
    public NameDescriptionDto SelectedArea { get => Model.DynamicDictionaryArea; set { Model.DynamicDictionaryArea = value; RaisePropertyChanged(() => SelectedArea); } }
    public decimal? TotalWeight => Model.TotalWeight;
    /// <summary>
    /// Read-only when the parent order is in view mode or this line is already shipped;
    /// IsReadOnlyShipped also covers a parent on hold.
    /// </summary>
    public bool IsView => ParentViewModel.IsView || Status == ShipOrderItemStatus.Shipped;
    public bool IsReadOnlyShipped => ParentViewModel.IsOnHold || IsView;

    public long ItemId => Model.ItemId;

    public ItemType ItemType => Model.ItemType;

    /// <summary>
    /// Location is hidden for empty lines, free goods, service types, items without SKU, New lines,
    /// and when the parent order is on hold.
    /// </summary>
    public bool HideLocation => IsEmptyItem || ItemType == ItemType.FreeGood ||
                                ItemType.IsServiceType() || ItemType == ItemType.ItemWithoutSku ||
                                Status == ShipOrderItemStatus.New || ParentViewModel.IsOnHold;

    /// <summary>
    /// When true, it turns off the ShippingAvailable rule on Qty.
    /// </summary>
    public bool NotNeedTrackAvailability
    {
        get => _notNeedTrackAvailability;
        set
        {
            _notNeedTrackAvailability = value;
            RaisePropertyChanged(() => NotNeedTrackAvailability);
        }
    }
    /// <summary>
    /// Upper bound for Qty in its first validation rule.
    /// </summary>
    public decimal ShippingAvailable
    {
        get => _shippingAvailable;
        set
        {
            _shippingAvailable = value;
            RaisePropertyChanged(() => ShippingAvailable);
        }
    }
    /// <summary>
    /// Shown only for lines allowed to go negative. For example, Qty 10 against ShippingAvailable 6
    /// gives true; a null Qty compares false.
    /// </summary>
    public bool ShowNegativeInventoryWarning 
    {
        get
        {
            if (!CanGoToNegative) return false;
            var stillNeeded = Qty;
            var available = ShippingAvailable;
            return stillNeeded > available;
        }
    }

    public bool CanIncreaseMoreThanOrderQty => ParentViewModel.CanIncreaseMoreThanOrderQty;
    
    /// <summary>
    /// Rules run in order, all in group "Items Tab": Qty ≤ ShippingAvailable unless
    /// NotNeedTrackAvailability; Qty ≤ ordered QtyDisplay unless CanIncreaseMoreThanOrderQty;
    /// non-negative unless the line is a return. A cleared value is stored as 0.
    /// </summary>
    [LessThanOrEqualsNumericRule(Order = 0, OppositeProperty = nameof(ShippingAvailable), 
        IsDisableValidationProperty = nameof(NotNeedTrackAvailability), RuleGroup = "Items Tab")]
    [NumericMaxValueRule(Order = 1, MaxValueProperty = nameof(QtyDisplay), 
        IsDisableValidationProperty = nameof(CanIncreaseMoreThanOrderQty), RuleGroup = "Items Tab")]
    [NotNegativeRule(Order = 2, IsDisableValidationProperty = nameof(IsItemReturn), RuleGroup = "Items Tab")]
    public decimal? Qty { get => Model.ShippedQty; set => SetProperty(() => Qty, () => Model.ShippedQty, Model, value ?? 0); }

    /// <summary>
    /// A line with a negative ordered quantity is a return, which lifts the non-negative rule on
    /// Qty.
    /// </summary>
    public bool IsItemReturn => Model.Qty < 0;

    /// <summary>
    /// False when the model is missing or its landed-cost list is null or empty.
    /// </summary>
    public bool LandedCostWasAdded => Model != null && Model.LandedCostDocuments?.Count > 0;

    public decimal? LandedCostAmount => Model.LandedCostDocuments?.Sum(x => x.Amount);

    /// <summary>
    /// Returns 0 when there is no landed cost, and the whole amount when Qty is null or at most 1.
    /// Otherwise it divides by Qty and rounds with RoundTotal: 50 with Qty 1 gives 50, and 50 with
    /// Qty 4 gives 12.5 before rounding.
    /// </summary>
    public decimal? LandedCostAmountPerQty
    {
        get
        {
            const decimal minQtyToDividableLandedCostAmountPerQty = 1;
            
            if (LandedCostAmount is null or 0) return 0;
            
            if (Qty is null or <= minQtyToDividableLandedCostAmountPerQty) return LandedCostAmount;
            
            return (LandedCostAmount.Value / Qty.Value).RoundTotal();
        }
    }

    /// <summary>
    /// Set by CheckScannedQty.
    /// </summary>
    public bool ScannedQtyIsValid { get; set; }
    
    public decimal? PickedQty 
        => Model.PickedQty;

    /// <summary>
    /// Holds the value last computed by UpdatePickStatus, or the enum default before that.
    /// </summary>
    public ItemPickStatus PickStatus
        => _pickStatus;
    
    public UnitOfMeasureDto SelectedUnitOfMeasure 
        => Model.UnitOfMeasure;
    /// <summary>
    /// Empty when there are no locations. One location gives its name; three give "3 locations". If
    /// the single name is null or empty, nothing is cached and it is recomputed on each read.
    /// </summary>
    public string LocationName
    {
        get
        {
            if (InventoryLocations == null || InventoryLocations.Count == 0) return string.Empty;
            if (!string.IsNullOrEmpty(_locationName)) return _locationName;
            _locationName = InventoryLocations.Count == 1 ? InventoryLocations.FirstOrDefault()?.Name : $"{InventoryLocations.Count} locations";
            return _locationName;
        }
    }

    public IList<OrderItemInventoryLocationDto> InventoryLocations
        => Model.InventoryLocations;

    public ItemInventoryInfoDto ItemInventoryInfo { get; set; }
    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
    public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }
    public List<BrandDto> SelectedBrands => Model.Brands;
    public List<NameDescriptionDto> SelectedCategories => Model.Categories;
    public ObservableCollection<TagModel> Tags { get => Model.Tags; set { Model.Tags = value; RaisePropertyChanged(() => Tags); } }
    public IList<NameQtyDto> Lots => Model.Lots;
    public IList<NameQtyDto> Pallets { get => Model.Pallets; set { Model.Pallets = value; RaisePropertyChanged(() => Pallets); } }
    public decimal InvoiceQty => Model.InvoiceQty;
    #endregion
    
    #region Public methods
    /// <summary>
    /// Re-raises the three flags that read parent state (IsView, IsOnHold), then validates the
    /// line.
    /// </summary>
    public void Raise()
    {
        RaisePropertyChanged(()=> IsView);
        RaisePropertyChanged(()=> IsReadOnlyShipped);
        RaisePropertyChanged(()=> HideLocation);
        Validate();
    }

    /// <summary>
    /// Partially shipped and shipped lines always pass. Other lines need CanSave(null) and a Qty
    /// that is non-null and ≥ 0; a null Qty fails the pattern.
    /// </summary>
    public bool IsValid()
    {
        if (Status is ShipOrderItemStatus.PartialShipped or ShipOrderItemStatus.Shipped)
        {
            return true;
        }

        var qtyWentToZero = Qty is >= 0;
        return this.CanSave(null) && qtyWentToZero;
    }

    public void CheckScannedQty()
    {
        // Exact match with the ordered quantity. A null scanned value reads as 0, so it is valid
        // only when QtyDisplay is 0.
        ScannedQtyIsValid = ScannedQty == QtyDisplay;
        RaisePropertyChanged(() => ScannedQtyIsValid);
    }

    public bool HasPallets()
    {
        return Pallets.IsNotEmpty();
    }

    public bool HasManyPallets()
    {
        // More than one pallet; NeedToShowAssignedPallets uses this.
        return HasPallets() && Pallets.Count > 1;
    }

    public bool HasQtyChanged()
    {
        var hasQtyChanged = Qty != _oldQty;
        return hasQtyChanged;
    }

    public void ResetOldQty()
    {
        _oldQty = Qty;
    }

    /// <summary>
    /// Null is replaced by an empty list, so LandedCostAmount sums to 0 instead of null. The three
    /// dependent properties are raised afterwards.
    /// </summary>
    public void UpdateLandedCostDocuments(IList<LandedCostLinkedToOrderItemDocumentModel> landedCostDocuments)
    {
        landedCostDocuments ??= new List<LandedCostLinkedToOrderItemDocumentModel>();
        Model.LandedCostDocuments = landedCostDocuments;
        RaisePropertyChanged(()=> LandedCostAmount);
        RaisePropertyChanged(()=>LandedCostAmountPerQty);
        RaisePropertyChanged(()=>LandedCostWasAdded);
    }

    /// <summary>
    /// Left as a no-op here; it returns a completed task.
    /// </summary>
    public override Task SetItem(SetItemModel item)
    {
        return Task.CompletedTask;
    }

    public override Task SetRate(decimal rate)
    {
        return Task.CompletedTask;
    }

    public void CheckCustomerDescription()
    {
        ParentViewModel.Changed = true;
    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Subscribes to group-validation changes; DestroyInternal removes the same handler, so the two
    /// must stay paired.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();
        ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
    }

    protected override void DestroyInternal()
    {
        ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
    }

    protected override SellingItemModel GetSelectedItemModel()
    {
        return Model?.Item;
    }
    #endregion

    #region Private methods

    private void ShowCaseAllocation()
    {
        ParentViewModel.ShowCaseAllocation(this);
    }
    
   /// <summary>
   /// Three separate checks, where a later match overwrites an earlier one. With QtyDisplay 10:
   /// picked 4 gives PartiallyPicked and picked 10 gives Picked. A null PickedQty matches only the
   /// first check, because lifted comparisons with null are false.
   /// </summary>
   private void UpdatePickStatus()
    {
        if (PickedQty is null or <= 0)
            _pickStatus = ItemPickStatus.NotReadyToPick;
        
        if (PickedQty > 0 && PickedQty < QtyDisplay)
            _pickStatus = ItemPickStatus.PartiallyPicked;

        if (PickedQty >= QtyDisplay)
            _pickStatus = ItemPickStatus.Picked;
    }

    /// <summary>
    /// Searches Area dictionary entries by the typed text. Each entry's Value becomes Name, the
    /// result replaces the bound collection, and the return value reports whether anything matched.
    /// </summary>
    private async Task<bool> SearchAreasByName(SearchFilterModel filter)
    {
        var dynamicDictionaryItems = (await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
        {
            Name = filter.Search,
            DictionaryType = DynamicDictionaryType.Area
        })).ToArray();
        
        var result = dynamicDictionaryItems?
            .Select(x => new NameDescriptionDto { Id = x.Id, Name = x.Value, Description = x.Description }).ToList();

        _dynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(result);
        RaisePropertyChanged(() => DynamicDictionaryAreas);
        
        return dynamicDictionaryItems.Any();
    }
    #endregion

    #region Group validation

    /// <summary>
    /// Passes group error-state changes up to the parent order, if one is set.
    /// </summary>
    private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
    {
        ParentViewModel?.GroupValidationStateChanged(sender, e);
    }

    #endregion

    /// <summary>
    /// Opens the carton CBM rule selector dialog for this line's item.
    /// </summary>
    public DelegateCommand OpenCartonCBMSelectorCommand =>
        GetCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

    public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

    /// <summary>
    /// Flags a fractional case count, e.g. CasePack 2.5 rounds to 3 and differs, giving true; a
    /// null count gives false.
    /// </summary>
    public bool WarningsCasePack => CasePack.HasValue ? Math.Round(CasePack.Value) != CasePack : false;

    /// <summary>
    /// Same fractional check for the pallet count.
    /// </summary>
    public bool WarningsPallet => NumberOfPallets.HasValue ? Math.Round(NumberOfPallets.Value) != NumberOfPallets : false;

    /// <summary>
    /// Needs an item with selling carton CBM rules, an editable line, and a parent order that uses
    /// cases.
    /// </summary>
    public bool CanSelectCartonCBMRule => Item?.Id != null && 
                                           (Item?.AdditionalInfo?.HasSellingCartonCBMRules ?? false) &&
                                           !IsReadOnlyShipped &&
                                           (ParentViewModel?.UseCases ?? false);

    public CartonCBMRuleDto SelectedCartonCBMRule => Model.CartonCBMRule;

    /// <summary>
    /// Mirrors the parent setting that allows editing units per case on ship orders.
    /// </summary>
    public bool IsDisableValidationQtyCasePack => ParentViewModel.CanEditUnitPerCaseOnShipOrder;

    /// <summary>
    /// Checked only for a non-empty line with positive Qty and pallets. The quantity the parent's
    /// pallet shipment assigns to this line id (0 when the id is null) must not exceed Qty, e.g. 8
    /// assigned against Qty 6 gives false.
    /// </summary>
    public bool IsValidPalletAssignment
    {
        get
        {
            if (!IsEmptyItem && Qty is > 0 && HasPallets())
            {
                var totalQtyAssignedInPalletsUI = ParentViewModel.PalletShipmentModel.GetPalletQty(Model.Id ?? 0);
                var currentQty = Qty ?? 0;
                return totalQtyAssignedInPalletsUI <= currentQty;
            }

            return true;
        }
    }

    /// <summary>
    /// Warns on a partial shipment (0 &lt; Qty &lt; ordered) that has exactly one pallet.
    /// </summary>
    public bool ShowPalletsWarning
    {
        get
        {
            if (IsEmptyItem) return false;
            if (HasPallets() && Qty is > 0 && Qty < QtyDisplay)
                return Pallets.Count == 1;
            return false;
        }
    }

    /// <summary>
    /// Shows per-pallet assignment on a partial shipment that spans several pallets.
    /// </summary>
    public bool NeedToShowAssignedPallets
    {
        get
        {
            if (IsEmptyItem) return false;
            if (HasManyPallets() && Qty is > 0)
                return Qty < QtyDisplay;
            return false;
        }
    }

    /// <summary>
    /// Packing values read straight from the model; RevalidateCases raises their notifications
    /// after changes.
    /// </summary>
    public virtual decimal? QtyCasePack => Model.QtyCasePack;
    public virtual decimal? CasePack => Model.CasePack;
    public decimal? CasePerPallet => Model.CasePerPallet;
    public decimal? NumberOfPallets => Model.NumberOfPallets;

    /// <summary>
    /// True when the line is packed in a mixed case: a case of the order's packing that also holds
    /// units of another line.
    /// </summary>
    public bool IsMix
    {
        get
        {
            // With no parent, or before packing items exist, the line is never reported as mixed.
            var packingItems = ParentViewModel?.PackingItems;
            if (IsEmptyItem || Model.Id == null || packingItems == null)
            {
                return false;
            }

            // Looks for a packing entry of this line that has a parent, plus an entry of a
            // different order line whose parent has the same UniqueIdentifier.
            return packingItems.Any(own => own.OrderItemId == Model.Id
                                           && own.ParentPackingItem != null
                                           && packingItems.Any(other => other.OrderItemId != Model.Id
                                                                        && other.ParentPackingItem != null
                                                                        && other.ParentPackingItem.UniqueIdentifier == own.ParentPackingItem.UniqueIdentifier));
        }
    }

    /// <summary>
    /// Sends the current snapshot to the manager's Roundup and applies the result, which can also
    /// change the shipped quantity.
    /// </summary>
    public void Roundup()
    {
       var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
       
       ApplyCartonCaseManagerResult(result);
    }
    
    #region Validators

    /// <summary>
    /// Validates the four packing properties and raises their notifications. It then refreshes the
    /// parent's calculated pallet and case totals, its delivery totals and its command states.
    /// </summary>
    private void RevalidateCases()
    {
        Validate(() => QtyCasePack);
        Validate(() => CasePack);
        Validate(() => CasePerPallet);
        Validate(() => NumberOfPallets);
        
        RaisePropertyChanged(() => QtyCasePack);
        RaisePropertyChanged(() => CasePack);
        RaisePropertyChanged(() => CasePerPallet);
        RaisePropertyChanged(() => NumberOfPallets);
        
        ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalPalletsCalculated);
        ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalCasesCalculated);
        ParentViewModel?.RefreshDeliveryTotals();
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The selector reads its input from ViewParams["InputParameter"], so that entry is set before
    /// the dialog opens. Only a non-null selection replaces the rule; cancelling keeps the current
    /// one.
    /// </summary>
    private void OpenCartonCBMSelector()
    {
        ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
        {
            ItemId = Model.ItemId,
            RuleType = CartonCBMRuleType.SellingCarton
        };
        var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog();
        var resultSelection = result.GetOutputResult<CartonCBMRuleDto>();
        if (resultSelection != null)
        {
            Model.CartonCBMRule = resultSelection;
        }
    }

    /// <summary>
    /// Unlike Roundup, this leaves the shipped quantity as it is and updates only the packing
    /// values. The parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated flag is passed to the
    /// manager.
    /// </summary>
    public void CalculateCasesByQty()
    {
        var model = GetCartonCaseManagerModel();
        var result = _cartonCaseManager.CalculateCasesByQty(model, ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

        Model.CasePack = result.CasePack;
        Model.QtyCasePack = result.QtyCasePack;
        Model.CasePerPallet = result.CasePerPallet;
        Model.NumberOfPallets = result.NumberOfPallets;
        
        RaisePropertyChanged(() => WarningsCasePack);
        RaisePropertyChanged(() => WarningsPallet);
        RevalidateCases();
    }

    /// <summary>
    /// Writes the given packing values directly without calling the manager or raising the warning
    /// flags, then revalidates.
    /// </summary>
    public void UpdatePackingInfo(decimal? qtyCasePack, decimal? casePack, decimal? casePerPallet, decimal? numberOfPallets)
    {
        Model.QtyCasePack = qtyCasePack;
        Model.CasePack = casePack;
        Model.CasePerPallet = casePerPallet;
        Model.NumberOfPallets = numberOfPallets;
        RevalidateCases();
    }

    /// <summary>
    /// Snapshot of the line's packing state for the manager; case units of measure are cast to
    /// IUnitOfMeasure, and null stays null.
    /// </summary>
    private CartonCaseManagerModel GetCartonCaseManagerModel() =>
        new()
        {
            QtyCasePack = Model.QtyCasePack, CasePack = Model.CasePack,
            CasePerPallet = Model.CasePerPallet, NumberOfPallets = Model.NumberOfPallets, Qty = Qty,
            UnitOfMeasure = SelectedUnitOfMeasure, CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<IUnitOfMeasure>().ToList(),
            CartonCbmRule = SelectedCartonCBMRule
        };

    /// <summary>
    /// Writes ShippedQty directly, with null becoming 0, which bypasses the Qty setter; that is why
    /// Qty is validated and raised explicitly before the packing values are applied.
    /// </summary>
    private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
    {
        Model.ShippedQty = result.OrderItemQty ?? 0;
        Validate(() => Qty);
        RaisePropertyChanged(nameof(Qty));
        Model.CasePack = result.CasePack;
        Model.QtyCasePack = result.QtyCasePack;
        Model.CasePerPallet = result.CasePerPallet;
        Model.NumberOfPallets = result.NumberOfPallets;
        RevalidateCases();
    }
    #endregion
}
