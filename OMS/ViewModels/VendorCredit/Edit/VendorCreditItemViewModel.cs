/*
 * Backs one editable line of a vendor credit, wrapping a VendorCreditItemModel whose fields the
 * bindable properties read and write through to. Edits ripple through dependent values: Qty or
 * ItemCost recompute Amount, Amount recomputes ItemCost, and the units-per-case value is handed to
 * the carton/case manager, which returns cases, quantity and pallets. Map installs the model, sets
 * up validation, remembers the original location and derives which values the line needs. Search
 * commands fill the item, customer, unit-of-measure and location lists page by page. The parent
 * view model supplies warehouse, vendor, status, inventory settings and the running total, which
 * each change pushes back through UpdateTotal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;


using Microsoft.VisualStudio.Threading;

using OMS.Core.Managers;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.VendorCredit;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.AutoComplete;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.VendorCredit.Edit
{
  public partial class VendorCreditItemViewModel : BaseOrderItemWithCustomDataViewModel<VendorCreditItemModel, VendorCreditViewModel>
  {
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemService _itemService;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly CustomerService _customerService;
    private readonly InventoryLocationsManager _inventoryLocationsManager;
    private readonly VendorLinkedExpensesService _vendorLinkedExpensesService;
    private readonly MessageDialog _messageDialog;
    private readonly VendorItemsService _vendorItemsService;
    private readonly IArchiveItemManager _archiveItemManager;
    private readonly ICartonCaseManager _cartonCaseManager;

    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
    /// <summary>
    /// Remembered by UpdateItemCost(old, new) so that a later call with no old measure can still
    /// convert the cost from the last known one.
    /// </summary>
    private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private bool _canChangeItemCost;
    private ObservableRangeCollection<InventoryLocationDto> _locations;
    private ObservableRangeCollection<SellingItemModel> _items;
    private bool _hasLinkedExpenses;
    private bool _showNegativeInventoryWarning;
    private IList<string> _linkedExpenses;
    /// <summary>
    /// These three flags are written only by UpdateFields and exposed read-only through NeedQty,
    /// NeedCost and NeedAmount.
    /// </summary>
    private bool _needQty;
    private bool _needCost;
    private bool _needAmount;

    public VendorCreditItemViewModel(IValidationManager validationManager,
      NavigationExplorer navigationExplorer,
      ItemService itemService,
      ViewParams viewParams,
      Messenger messenger,
      UnitOfMeasureManager unitOfMeasureManager,
      NavigationManager navigationManager,
      CustomerService customerService,
      InventoryLocationsManager inventoryLocationsManager,
      VendorLinkedExpensesService vendorLinkedExpensesService,
      MessageDialog messageDialog,
      VendorItemsService vendorItemsService,
      IArchiveItemManager archiveItemManager,
      CustomDictionaryService customDictionaryService,
      ICartonCaseManager cartonCaseManager)
      : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
    {
      _itemService = itemService;
      _unitOfMeasureManager = unitOfMeasureManager;
      _navigationExplorer = navigationExplorer;
      _customerService = customerService;
      _inventoryLocationsManager = inventoryLocationsManager;
      _vendorLinkedExpensesService = vendorLinkedExpensesService;
      _messageDialog = messageDialog;
      _vendorItemsService = vendorItemsService;
      _archiveItemManager = archiveItemManager;
      _cartonCaseManager = cartonCaseManager;

      // Only Items gets a collection here; Customers, Locations and UnitOfMeasures are created by
      // a search with Skip zero, so appending a later page or inserting a customer needs that
      // first search to have run.
      Items = new();
    }

    public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

    public bool HasAttentionNeeded => AttentionNeededReason != null;

    public string AttentionNeededUserName => Model.AttentionNeededUserName;

    public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

    public DelegateCommand OpenCartonCBMSelectorCommand => GetCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand => GetAsyncCommand<AsyncDelegateCommand<ResolveExactMatchModel>, ResolveExactMatchModel>(() => ResolveItemExactMatchCommand, ResolveItemExactMatch);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public DelegateCommand CheckVendorDescriptionCommand => GetCommand(() => CheckVendorDescriptionCommand, CheckVendorDescription);

    public DelegateCommand AddNewCustomerCommand => GetCommand<DelegateCommand, string>(() => AddNewCustomerCommand, AddNewCustomer);

    public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => LoadLocationItemsByNameCommand, LoadLocationItemsByName);

    public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemOrderCommand, AddNewItem);

    public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasures);

    /// <summary>
    /// All three conditions must hold: the item has an Id, its extra info lists purchase carton
    /// rules, and the parent uses cartons; a missing item, info or parent counts as false.
    /// </summary>
    public bool CanSelectCartonCBMRule => SelectedItem?.Id is not null && (SelectedItem?.AdditionalInfo?.HasPurchaseCartonCBMRules ?? false)
      && (ParentViewModel?.UseCartons ?? false);

    /// <summary>
    /// Hides the base Id with the model's own; it is null for an unsaved line, and ValidateLocation
    /// treats that case like an in-progress credit.
    /// </summary>
    public new long? Id => Model.Id;

    public bool IsHidden { get; set; }

    /// <summary>
    /// The required rule is off whenever NotNeedShowItemLocation is true; the action rule names
    /// ValidateLocation, and ValidateNullValue asks for that check even when no location is chosen.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(NotNeedShowItemLocation))]
    [ActionRule(Order = 1, Action = "ValidateLocation", ErrorMessage = "Not enough on selected location", ValidateNullValue = true)]
    public virtual InventoryLocationDto SelectedLocation { get => Model.InventoryLocation; set => SetProperty(() => SelectedLocation, () => Model.InventoryLocation, Model, value); }

    public bool HasLinkedExpenses { get => _hasLinkedExpenses; set { _hasLinkedExpenses = value; RaisePropertyChanged(() => HasLinkedExpenses); } }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

    /// <summary>
    /// True for a non-trackable order, for no item, or for an item that is neither inventory nor
    /// assembly; it switches off the location rule and short-circuits ValidateLocation.
    /// </summary>
    public bool NotNeedShowItemLocation => ParentViewModel.Model.NotTrackableInventoryOrder || SelectedItem == null || !SelectedItem.Type.IsInventoryOrAssembly();

    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

    public bool ShowNegativeInventoryWarning { get => _showNegativeInventoryWarning; set { _showNegativeInventoryWarning = value; RaisePropertyChanged(() => ShowNegativeInventoryWarning); } }

    /// <summary>
    /// Stock the saved line already holds counts back only while the location is unchanged; with
    /// original location 7 holding 5 allocated, switching to location 9 gives 0.
    /// </summary>
    public decimal AllocatedInOriginalLocation => OriginalInventoryLocationId == SelectedLocation?.Id ? Model.AllocatedInOriginalLocation : decimal.Zero;

    public ObservableRangeCollection<InventoryLocationDto> Locations { get => _locations; set { _locations = value; RaisePropertyChanged(() => Locations); } }

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableValidation))]
    public SellingItemModel SelectedItem
    {
      get => Model.Item;
      set
      {
        // A row picked from the trailing blank row becomes a line, and a new blank row follows it.
        if (SetProperty(() => SelectedItem, () => Model.Item, Model, value) && IsEmptyItem)
        {
          IsEmptyItem = false;
          ParentViewModel.CheckAddNewEmptyOrderItem();
        }
      }
    }

    /// <summary>
    /// A real change recomputes Amount; UpdateAmount writes Model.Amount directly, so this does not
    /// loop back into UpdateItemCost.
    /// </summary>
    [RequiredRule(Order = 0)]
    public virtual decimal? ItemCost { get => Model.ItemCost; set { if (SetProperty(() => ItemCost, () => Model.ItemCost, Model, value)) UpdateAmount(); } }

    public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }

    public IList<string> LinkedExpenses { get => _linkedExpenses; set { _linkedExpenses = value; RaisePropertyChanged(() => LinkedExpenses); } }

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

    public ObservableCollection<OMS.Models.Shared.Notes.TagModel> Tags => Model.Tags;

    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

    public bool NeedQty => _needQty;

    public bool NeedCost => _needCost;

    public bool NeedAmount => _needAmount;

    public decimal? OpenForReturnBillQty => Model.OpenForReturnBillQty;

    public bool BillQtyValidationEnabled => OpenForReturnBillQty.HasValue;

    /// <summary>
    /// Required, at most OpenForReturnBillQty when that has a value, and not negative; with 10
    /// open, entering 12 fails with the message showing 10.
    /// </summary>
    [RequiredRule(Order = 0)]
    [LessThanOrEqualsNumericRule(
       Order = 1,
       OppositeProperty = nameof(OpenForReturnBillQty),
       IsEnableValidationProperty = nameof(BillQtyValidationEnabled),
       ErrorMessage = "The Return QTY couldn`t be more than {0:#,0.##}")]
    [NotNegativeRule(Order = 2)]
    public virtual decimal? Qty { get => Model.Qty; set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) UpdateAmount(); } }

    public virtual decimal? QtyCasePack
    {
      get => Model.QtyCasePack;
      set
      {
        if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
        {
          // The carton/case manager derives case count, order quantity, cases per pallet and
          // pallets from the units-per-case, with the parent's recalculation flag passed along
          // unchanged.
          var result = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

          Model.CasePack = result.CasePack;
          // Qty goes through its setter so Amount and the total follow; the other fields are
          // written to the model and announced later by RevalidateCases.
          Qty = result.OrderItemQty;
          Model.CasePerPallet = result.CasePerPallet;
          Model.NumberOfPallets = result.NumberOfPallets;

          // A chosen carton rule whose UnitsPerCase no longer matches is dropped, so the lookup
          // below can pick a matching one.
          if (SelectedCartonCBMRule is not null && QtyCasePack != SelectedCartonCBMRule.UnitsPerCase)
          {
            Model.CartonCBMRule = null;
          }

          // The first purchase carton rule of the item with the same UnitsPerCase is taken; with
          // rules for 12 and 24, entering 24 picks the 24 rule, and entering 10 leaves none.
          if (Model.CartonCBMRule is null && QtyCasePack.HasValue)
          {
            Model.CartonCBMRule = SelectedItem?.AdditionalInfo?.PurchaseCartonCBMRules?.Where(x => x.UnitsPerCase == QtyCasePack).FirstOrDefault();
          }

          RaisePropertyChanged(() => WarningsCasePack);
          RaisePropertyChanged(() => WarningsPallet);

          RevalidateCases();

          RaisePropertyChanged(() => ShowNegativeInventoryWarning);

          ParentViewModel.UpdateTotal();
        }
      }
    }

    /// <summary>
    /// Setting the rule only stores and announces it; case values and CBM are recalculated by their
    /// own calls.
    /// </summary>
    public CartonCBMRuleDto SelectedCartonCBMRule { get => Model.CartonCBMRule; set { Model.CartonCBMRule = value; RaisePropertyChanged(() => SelectedCartonCBMRule); } }

    public decimal? CBM { get => Model.CBM; set { Model.CBM = value; RaisePropertyChanged(() => CBM); } }

    public virtual decimal? CasePack => Model.CasePack;

    public decimal? CasePerPallet => Model.CasePerPallet;

    public decimal? NumberOfPallets => Model.NumberOfPallets;

    /// <summary>
    /// Flags a fractional case count: 2.5 cases gives true, 3 gives false; WarningsPallet applies
    /// the same test to the pallet count.
    /// </summary>
    public bool WarningsCasePack => CasePack.HasValue && Math.Round(CasePack.Value) != CasePack.Value;

    public bool WarningsPallet => NumberOfPallets.HasValue && Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;

    public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

    /// <summary>
    /// A real change recomputes ItemCost; UpdateItemCost writes Model.ItemCost directly, so this
    /// does not loop back into UpdateAmount.
    /// </summary>
    [RequiredRule(Order = 0)]
    public virtual decimal? Amount { get => Model.Amount; set { if (SetProperty(() => Amount, () => Model.Amount, Model, value)) UpdateItemCost(); } }

    public bool DisableValidation { get; set; }

    public bool IsDamaged => Model.IsDamaged;

    public bool CanChangeItemCost { get => _canChangeItemCost; set { _canChangeItemCost = value; RaisePropertyChanged(() => CanChangeItemCost); } }

    /// <summary>
    /// Required only when CanUseUnitsOfMeasure is true, which Map sets from whether the item
    /// carries a unit of measure.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
    public UnitOfMeasureDto SelectedUnitOfMeasure { get => Model.UnitOfMeasure; set => SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value); }

    public CustomerShortDto Customer { get => Model.Customer; set { Model.Customer = value; RaisePropertyChanged(() => Customer); } }

    public bool Billable => Model.Billable;

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set { _unitOfMeasures = value; RaisePropertyChanged(() => UnitOfMeasures); } }

    /// <summary>
    /// Compares the default description's text with the item's own, culture-invariant and
    /// case-sensitive.
    /// </summary>
    public bool IsDescriptionChanged
    {
      get
      {
        var currentDescription = Descriptions?.Where(c => c.ShowAsDefault)?.FirstOrDefault()?.Text;

        // With no item nothing counts as changed; a null item description counts as changed only
        // when the current text is not blank, e.g. null versus "Red box" is true, null versus "  "
        // is false.
        return SelectedItem != null &&
               (SelectedItem.Description == null && !String.IsNullOrWhiteSpace(currentDescription) ||
                SelectedItem.Description != null && !SelectedItem.Description.Equals(currentDescription, StringComparison.InvariantCulture));
      }
    }

    public bool IsVendorDescriptionSet
    {
      get => Model.IsVendorDescriptionSet;
      set => Model.IsVendorDescriptionSet = value;
    }

    public bool CanUseUnitsOfMeasure { get; set; }

    public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

    public List<BrandDto> SelectedBrands => Model.Brands;

    public List<OMS.Models.Shared.Base.NameDescriptionDto> SelectedCategories => Model.Categories;

    public override string Name { get; set; }

    protected override bool SearchItemsWithGroup => true;

    /// <summary>
    /// Captured in Map before any edit, so AllocatedInOriginalLocation can tell whether the
    /// location was switched.
    /// </summary>
    protected long? OriginalInventoryLocationId { get; set; }

    /// <summary>
    /// Being async void, callers cannot await it, so LinkedExpenses and HasLinkedExpenses change
    /// some time after it returns; only the names of results marked IsSelected are kept.
    /// </summary>
    public async void SearchExpenses(string itemName = null)
    {
      var linkedExpenses = await _vendorLinkedExpensesService.SearchExpenseItemsByName(itemName, Id);
      LinkedExpenses = linkedExpenses.Where(x => x.IsSelected).Select(x => x.Name).ToList();

      HasLinkedExpenses = LinkedExpenses.Any();
    }

    /// <summary>
    /// Builds description entries from the item's description fields; without an item the list
    /// becomes null, and the raise lets bindings pick up either outcome.
    /// </summary>
    public void TryCreateDescriptions()
    {
      if (SelectedItem is not null)
      {
        Model.TryInitOrderDescriptions(BusinessObjectType.VendorCreditItem, SelectedItem.Description, SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
      }
      else
      {
        Descriptions = null;
      }

      RaisePropertyChanged(() => Descriptions);
    }

    /// <summary>
    /// With an item, an empty notes list seeds a default note from the item's internal note, while
    /// a non-empty one is copied in note by note.
    /// </summary>
    public void TryCreateNotes(IList<OrderNoteModel> notes)
    {
      if (SelectedItem is not null)
      {
        if (notes.Count == 0)
        {
          Model.TryInitOrderNotes(BusinessObjectType.VendorCreditItem, SelectedItem?.InternalNote);
        }
        else
        {
          foreach (var note in notes)
          {
            Model.Notes.AddNote(note);
          }
        }
      }
      else
      {
        // With no item, the notes are cleared.
        Model.Notes?.Clear();
      }

      RaisePropertyChanged(() => Notes);
    }

    /// <summary>
    /// Order matters: the model must be in place before validation is set up, and the original
    /// location is captured before anything can change it.
    /// </summary>
    public virtual void Map(VendorCreditItemModel model, SellingItemModel selectedItem)
    {
      Model = model;
      InitValidationManager(false);

      ValidationManager.Enabled = DefaultValidationMode;

      OriginalInventoryLocationId = Model.InventoryLocation?.Id;
      IsHeader = selectedItem?.IsHeader ?? false;

      LinkedExpenses = model.LinkedExpenses ?? new List<string>();
      HasLinkedExpenses = LinkedExpenses.Any();

      // The item's unit of measure is applied only to a new line (no Id), so a saved line keeps
      // its stored unit.
      CanUseUnitsOfMeasure = selectedItem?.UnitOfMeasure != null;
      if (CanUseUnitsOfMeasure && model.Id == null)
      {
        SelectedUnitOfMeasure = selectedItem?.UnitOfMeasure;
      }

      // Need-value flags are derived before validating, since header and empty rows need no
      // quantity, cost or amount.
      UpdateFields();
      Validate();
    }

    public bool IsValid()
    {
      // Errors the validation rules did not handle make the line invalid regardless of HasErrors.
      if (HasUnhandledErrors)
      {
        return false;
      }

      return !HasErrors;
    }

    /// <summary>
    /// Revalidates before announcing, so the view shows the location's fresh error state after
    /// stock or settings change.
    /// </summary>
    public void RaiseLocation()
    {
      Validate(() => SelectedLocation);
      RaisePropertyChanged(() => SelectedLocation);
    }

    /// <summary>
    /// Returns whether the chosen location can supply Qty; skipInReviewQty leaves the location's
    /// in-review quantity out of the supply.
    /// </summary>
    public bool ValidateLocation(bool skipInReviewQty)
    {
      if (NotNeedShowItemLocation)
      {
        return true;
      }

      if (ParentViewModel.Model.NotTrackableInventoryOrder)
      {
        return true;
      }

      if (SelectedLocation == null)
      {
        // No location fails the check and hides any negative-stock warning.
        ShowNegativeInventoryWarning = false;
        return false;
      }

      var allocatedQty = AllocatedInOriginalLocation;

      // When negative inventory is allowed the check always passes and only decides whether to
      // warn; available 3, allocated 2, in review 1 against Qty 7 gives 6 < 7, so the warning
      // shows.
      if (ParentViewModel.SupportNegativeInventory)
      {
        var value = allocatedQty;

        if (ParentViewModel.Status == VendorCreditStatus.InProgress || !Id.HasValue)
        {
          value += SelectedLocation.AvailableInStock + (skipInReviewQty ? decimal.Zero : SelectedLocation.InReviewQty ?? decimal.Zero);
        }
        else
        {
          // A saved credit that is no longer in progress adds back its own original quantity
          // instead of the in-review quantity.
          value += SelectedLocation.AvailableInStock + (Model.OriginalQty ?? decimal.Zero);
        }

        ShowNegativeInventoryWarning = value < Qty;
        return true;
      }

      if (ParentViewModel.Status == VendorCreditStatus.InProgress || !Id.HasValue)
      {
        // For an in-progress or new line a null Qty makes the lifted comparison false, so the
        // check fails until a quantity is entered.
        return SelectedLocation.AvailableInStock + allocatedQty + (skipInReviewQty ? decimal.Zero : (SelectedLocation.InReviewQty ?? decimal.Zero)) >= Qty;
      }

      // Here a null Qty is read as zero, so any location with non-negative supply passes.
      return SelectedLocation.AvailableInStock + allocatedQty + (Model.OriginalQty ?? decimal.Zero) >= (Qty ?? decimal.Zero);
    }

    public override Task SetItem(SetItemModel item)
    {
      // Goes through the SelectedItem setter, so picking into the trailing blank row still turns
      // it into a line.
      SelectedItem = item.Item;
      return Task.CompletedTask;
    }

    public void RecalculateCbm()
    {
      // Takes a fresh snapshot of the case fields and stores the computed CBM.
      CBM = _cartonCaseManager.CalculateCbm(GetCartonCaseManagerModel());
    }

    public void Roundup()
    {
      // The manager rounds the case figures and returns a new quantity that is applied to the
      // line.
      var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());

      ApplyCartonCaseManagerResult(result);
    }

    /// <summary>
    /// Works opposite to the QtyCasePack setter, deriving case values from Qty; values are written
    /// to the model so that setter's recalculation does not run again.
    /// </summary>
    public void CalculateCasesByQty()
    {
      var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

      Model.CasePack = result.CasePack;
      Model.QtyCasePack = result.QtyCasePack;
      Model.CasePerPallet = result.CasePerPallet;
      Model.NumberOfPallets = result.NumberOfPallets;

      RevalidateCases();
    }

    protected bool ValidateLocation()
    {
      return ValidateLocation(false);
    }

    /// <summary>
    /// Cost 2.50 times Qty 4 gives 10.00, rounded by RoundTotal; a missing cost or quantity counts
    /// as zero, giving 0.
    /// </summary>
    protected virtual void UpdateAmount()
    {
      Model.Amount = ((ItemCost ?? 0m) * (Qty ?? 0m)).RoundTotal();
      RaisePropertyChanged(() => Amount);

      Validate(() => Amount);

      ParentViewModel.UpdateTotal();
    }

    /// <summary>
    /// Amount 10 with Qty 4 gives cost 2.5; with Qty 0 or null the divisor is 1, so cost equals the
    /// amount.
    /// </summary>
    protected virtual void UpdateItemCost()
    {
      // The quantity would be checked already in main ViewModel but unexpected things may occurs
      var value = Qty == null || Qty == 0 ? 1 : Qty;

      Model.ItemCost = (Amount ?? 0m) / value;
      RaisePropertyChanged(() => ItemCost);

      Validate(() => ItemCost);

      ParentViewModel.UpdateTotal();
    }

    /// <summary>
    /// Skip zero starts a new list of customers; later pages are appended, and the result says
    /// whether any arrived.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
      var customers = await _customerService.SearchCustomersByName(filter);

      if (filter.Skip == 0)
      {
        Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
      }
      else
      {
        Customers.AddRange(customers);
      }

      return customers.Any();
    }

    private async Task<bool> AddNewItem(string value)
    {
      // The wait indicator is turned off when the call completes or throws.
      ParentViewModel.Wait(true);

      try
      {
        await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam()
        {
          Search = value,
          CustomerId = ParentViewModel.SelectedVendor?.Id,
          WarehouseId = ParentViewModel.Warehouse?.Id,
          UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.VendorCredit
        });
      }
      finally
      {
        ParentViewModel.Wait(false);
      }

      return true;
    }

    /// <summary>
    /// Opens the same kind of dialog with the search text, vendor and warehouse, and passes its
    /// result straight back.
    /// </summary>
    protected async Task<bool> OpenArchiveItemsDialog(string search)
    {
      return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam()
      {
        Search = search,
        CustomerId = ParentViewModel.SelectedVendor?.Id,
        WarehouseId = ParentViewModel.Warehouse?.Id,
        UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.VendorCredit
      });
    }

    protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
    {
      // Forget runs the task without awaiting it, since event handlers return void.
      AddSearchResultFromArchive(e.Data).Forget();
    }

    protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
    {
      return await this.AddSearchResultFromArchiveToOrderItem(result);
    }

    protected override void AttachEvents()
    {
      // Paired with the removal in DestroyInternal, which uses the same method so the subscription
      // is undone.
      _archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
    }

    protected override void DestroyInternal()
    {
      // Unsubscribing before base cleanup stops a destroyed line from still receiving archive
      // results.
      _archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
      base.DestroyInternal();
    }

    /// <summary>
    /// Each carton/case call gets a new snapshot of the current case fields, quantity, unit of
    /// measure and carton rule.
    /// </summary>
    private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
    {
        return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
        {
            QtyCasePack = Model.QtyCasePack,
            CasePack = Model.CasePack,
            CasePerPallet = Model.CasePerPallet,
            NumberOfPallets = Model.NumberOfPallets,
            Qty = Qty,
            UnitOfMeasure = SelectedUnitOfMeasure,
            CartonCbmRule = SelectedCartonCBMRule
        };
    }

    private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
    {
      Model.Qty = result.OrderItemQty;
      Validate(() => Qty);
      RaisePropertyChanged(() => Qty);

      UpdateAmount();

      // Clearing the stored value first makes the setter see a change even when the result equals
      // the old value, so its case recalculation always runs.
      Model.QtyCasePack = default;
      QtyCasePack = result.QtyCasePack;

      Model.CasePerPallet = result.CasePerPallet;
      Model.NumberOfPallets = result.NumberOfPallets;
      RecalculateCbm();
      RevalidateCases();

      // Marks the whole credit as changed, since these values were computed rather than typed.
      ParentViewModel.IsChanged = true;
      RaisePropertyChanged(() => ShowNegativeInventoryWarning);
    }

    /// <summary>
    /// Validates the four case values and announces them, then lets the parent refresh its
    /// commands' can-execute state.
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

      ParentViewModel?.RaiseCanExecuteChanged();
    }

    private void OpenCartonCBMSelector()
    {
      if (SelectedItem?.Id == null)
      {
        return;
      }

      // The selector reads the item id and the purchase-carton rule type from this view parameter.
      ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel()
      {
        ItemId = SelectedItem.Id.Value,
        RuleType = CartonCBMRuleType.PurchaseCarton,
      };

      var result = _navigationExplorer
        .ShowCartonCBMRuleSelectorEditDialog()
        .GetOutputResult<CartonCBMRuleDto>();

      // A null result, e.g. a cancelled dialog, keeps the current rule.
      if (result is not null)
      {
        SelectedCartonCBMRule = result;
      }
    }

    private void CheckVendorDescription()
    {
      // Only a changed description matters; if neither linking option applies,
      // IsVendorDescriptionSet is left as it was.
      if (IsDescriptionChanged)
      {
        if (ParentViewModel.LinkItemDescriptionToVendor && !ParentViewModel.AutomateLinkingItemDescriptionToVendor)
        {
          // When linking is on but not automated, the user is asked and a Yes sets the flag.
          IsVendorDescriptionSet = _messageDialog.Show(Resources.Dictionary.m_wantToSetVendorDescription, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
        {
          IsVendorDescriptionSet = true;
        }
      }
    }

    /// <summary>
    /// Converts the cost between units; a null old measure falls back to the last one seen, and a
    /// null new measure changes nothing.
    /// </summary>
    private async void UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
      if (oldMeasure != null)
      {
        _lastSelectedUnitOfMeasure = oldMeasure;
      }

      if (newMeasure != null)
      {
        oldMeasure ??= _lastSelectedUnitOfMeasure;

        ItemCost = await _unitOfMeasureManager.RecalculateItemCost(ItemCost, oldMeasure, newMeasure);
      }
    }

    private async Task<bool> SearchUnitsOfMeasures(SearchFilterModel filter)
    {
      // The search is limited to the unit-of-measure set of the selected item.
      var unitsOfMeasures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
      {
        UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
        Name = filter.Search,
        Skip = filter.Skip,
        Take = filter.Take
      });

      if (filter.Skip == 0)
      {
        UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(unitsOfMeasures);
      }
      else
      {
        UnitOfMeasures.AddRange(unitsOfMeasures);
      }

      return unitsOfMeasures.Any();
    }

    private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
    {
      // Requires a selected item with an Id, since its Value is read directly.
      var locations = await _inventoryLocationsManager.SearchForReturn(filter, SelectedItem.Id.Value, SelectedUnitOfMeasure?.Id, ParentViewModel.Warehouse?.Id, null, Model.Id, ParentViewModel.SupportNegativeInventory);

      if (filter.Skip == 0)
      {
        Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
      }
      else
      {
        Locations.AddRange(locations);
      }

      if (SelectedLocation == null)
      {
        SelectedLocation = locations.FirstOrDefault(x => x.Id == SelectedLocation?.Id);
      }

      return locations.Any();
    }

    private void AddNewCustomer(string customerName)
    {
      // The quick-add window reads the typed name, an input flag and the vendor company type from
      // these view parameters.
      ViewParams["AddNewSearch"] = customerName;
      ViewParams["InputParameter"] = true;
      ViewParams["OrderType"] = OMS.Shared.Common.Enums.Customer.CompanyType.Vendors;

      var result = _navigationExplorer.ShowQuickAddCustomerWindow();

      // Only a confirmed window whose customer has an Id adds it, at the top of the list, and
      // selects it.
      if (result.Result.HasValue && result.Result.Value)
      {
        var customer = result.GetOutputResult<CustomerShortDto>();

        if (customer?.Id is null)
        {
          return;
        }

        Customers.Insert(0, customer);
        Customer = customer;
      }
    }

  private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
  {
    // Searches items for vendor credits of the current warehouse and vendor, including groups and
    // assembly items and excluding discount items.
    var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
    {
      UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.VendorCredit,
      IncludeGroups = true,
      IncludeAssemblyItems = true,
      WarehouseId = ParentViewModel.Warehouse?.Id,
      VendorId = ParentViewModel.SelectedVendor?.Id,
      ForceLoadRawMaterials = true,
      ExcludeDiscountItems = true
    });

    // Skip of zero marks a new search, so the list is replaced; later pages are appended.
    if (filter.Skip == 0)
    {
      Items = new ObservableRangeCollection<SellingItemModel>(items);
    }
    else
    {
      Items.AddRange(items);
    }

    return items.Any();
  }

  /// <summary>
  /// Resolves a scanned barcode to one item. Only a single match resolves; zero or several leave
  /// the choice to the user.
  /// </summary>
  private async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
  {
    if (request is null || string.IsNullOrWhiteSpace(request.Search))
    {
      return false;
    }

    // Five results are enough to tell a single match from several.
    var items = await _itemService.Search(new SellingItemFilter(request.Search, skip: 0, take: 5)
    {
      UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.VendorCredit,
      IncludeGroups = true,
      IncludeAssemblyItems = true,
      SearchOnlyByBarcode = true,
      WarehouseId = ParentViewModel.Warehouse?.Id,
      VendorId = ParentViewModel.SelectedVendor?.Id,
      ForceLoadRawMaterials = true,
      ExcludeDiscountItems = true
    });

    // Results without an Id are dropped and a null result counts as empty.
    var allItems = items?.Where(x => x.Id.HasValue).ToList() ?? [];
    if (allItems.Count != 1)
    {
      return false;
    }

    var matchedId = allItems[0].Id;
    // The instance already in the caller's list is preferred.
    request.MatchedItem = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId) ?? allItems[0];
    return true;
  }

  /// <summary>
  /// Header rows and the empty entry row need no quantity, cost or amount; any other line
  /// requires them.
  /// </summary>
  private void UpdateFields()
  {
    var needValues = !IsEmptyItem && !IsHeader;
    _needQty = needValues;
    _needCost = needValues;
    _needAmount = needValues;

    // The flags are plain fields, so bindings only learn of the new values through these raises.
    RaisePropertyChanged(() => NeedQty);
    RaisePropertyChanged(() => NeedCost);
    RaisePropertyChanged(() => NeedAmount);
  }
  }
}
