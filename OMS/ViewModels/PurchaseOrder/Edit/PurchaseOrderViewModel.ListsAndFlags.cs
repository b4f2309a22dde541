/*
 * Holds the purchase order editor's bindable lists, permission flags and pass-through fields.
 * Properties with their own backing fields raise change notification through SetProperty.
 * Model-backed properties write straight into Model, and some of them also set IsChanged. Computed
 * flags such as CanUpdate read Model.Status, IsNew and IsDropShip on every get, and their getters
 * raise no notification. The vendor P.O. number flags re-run validation of VendorPONumber whenever
 * they change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using MireDex.Client.Extensions;
using Microsoft.VisualStudio.Threading;
using OMS.Client.Data;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Models;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    #region Properties

    public ObservableCollection<VendorContactCardShortModel> ContactCards
    {
        get => _contactCards;
        set => SetProperty(() => ContactCards, ref _contactCards, value);
    }

    /// <summary>
    /// Despite its singular name this is a collection. SelectedContactCardChanged runs only when
    /// SetProperty reports a real change and the new value is non-null, so assigning null clears
    /// the selection without calling it.
    /// </summary>
    public ObservableCollection<VendorContactCardShortModel> SelectedContactCard
    {
        get => _selectedContactCard;
        set
        {
            if (SetProperty(() => SelectedContactCard, ref _selectedContactCard, value) && value != null)
            {
                SelectedContactCardChanged();
            }
        }
    }

    /// <summary>
    /// PresetTimes and PresetDays are held apart from ConfirmedPresetTimes and ConfirmedPresetDays
    /// in separate backing fields, so replacing one list leaves the other untouched.
    /// </summary>
    public ObservableCollection<PresetTimeSettingDto> PresetTimes
    {
        get => _resetTimes;
        set => SetProperty(() => PresetTimes, ref _resetTimes, value);
    }

    public ObservableCollection<PresetDaySettingDto> PresetDays
    {
        get => _presetDays;
        set => SetProperty(() => PresetDays, ref _presetDays, value);
    }

    public ObservableCollection<PresetTimeSettingDto> ConfirmedPresetTimes
    {
        get => _confirmedResetTimes;
        set => SetProperty(() => ConfirmedPresetTimes, ref _confirmedResetTimes, value);
    }

    public ObservableCollection<PresetDaySettingDto> ConfirmedPresetDays
    {
        get => _confirmedPresetDays;
        set => SetProperty(() => ConfirmedPresetDays, ref _confirmedPresetDays, value);
    }

    public OrderDateSettingsModel OrderDateSettings
    {
        get => _orderDateSettings;
        set => SetProperty(() => OrderDateSettings, ref _orderDateSettings, value);
    }

    public bool CanShowReservedToStock
    {
        get => _canShowReservedToStock;
        set => SetProperty(() => CanShowReservedToStock, ref _canShowReservedToStock, value);
    }

    public PurchaseOrderExpenseViewModel SelectedExpense
    {
        get => _selectedExpense;
        set => SetProperty(() => SelectedExpense, ref _selectedExpense, value);
    }

    /// <summary>
    /// This flag and HasNonDropShipItemReceipt need a draft receipt with an ItemReceiptId, and they
    /// differ only in IsDropShipMode. They are never both true, and both are false when Model, the
    /// draft info or its id is null.
    /// </summary>
    public bool HasDropShipItemReceipt => Model?.DraftItemReceiptShortInfo?.ItemReceiptId != null && Model.DraftItemReceiptShortInfo.IsDropShipMode;

    public bool HasNonDropShipItemReceipt => Model?.DraftItemReceiptShortInfo?.ItemReceiptId != null && !Model.DraftItemReceiptShortInfo.IsDropShipMode;

    /// <summary>
    /// Unlike the two receipt flags above, the getters from here on dereference Model without a
    /// null check, so they require Model to be set before they are read.
    /// </summary>
    public bool LandedCostWasAdded => Model.LandedCostWasAdded;

    public bool CanChangeVendorEmail => Model.Status == PurchaseOrderStatus.Pending || IsNew;

    /// <summary>
    /// All five conditions must hold. A Converted order passes CanUpdate but is still excluded
    /// here, and so are drop-ship orders and orders in the Draft bucket. HasExpensesErrors is
    /// evaluated only when the earlier checks pass, because &amp;&amp; short-circuits.
    /// </summary>
    public bool CanSaveAndReceipt => CanUpdate
                                     && Model.Status != PurchaseOrderStatus.Converted
                                     && !IsDropShip
                                     && PurchaseOrderBucket != PurchaseOrderBucket.Draft
                                     && !HasExpensesErrors();

    /// <summary>
    /// Compared with CanUpdate, this list leaves out Invoiced and Converted and adds IsNew. For
    /// example, an Invoiced order can be updated but its items cannot be deleted.
    /// </summary>
    public bool CanDeleteItems => Model.Status == PurchaseOrderStatus.Pending
                                  || IsNew
                                  || Model.Status == PurchaseOrderStatus.InProgress
                                  || Model.Status == PurchaseOrderStatus.Received
                                  || Model.Status == PurchaseOrderStatus.OnHold
                                  || Model.Status == PurchaseOrderStatus.AwaitingDropship;

    /// <summary>
    /// Seven statuses allow updates. Any other status makes the order read-only here, and
    /// CanSaveAndReceipt then becomes false too.
    /// </summary>
    public bool CanUpdate => Model.Status == PurchaseOrderStatus.Pending
                             || Model.Status == PurchaseOrderStatus.InProgress
                             || Model.Status == PurchaseOrderStatus.AwaitingDropship
                             || Model.Status == PurchaseOrderStatus.OnHold
                             || Model.Status == PurchaseOrderStatus.Received
                             || Model.Status == PurchaseOrderStatus.Invoiced
                             || Model.Status == PurchaseOrderStatus.Converted;

    public bool CanConvertToDraft => Model.CanConvertToDraft;

    public EntitySyncStatus SyncStatus
    {
        get => _syncStatus;
        set => SetProperty(() => SyncStatus, ref _syncStatus, value);
    }

    public DateTime? LastSyncDate
    {
        get => _lastSyncDate;
        set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value);
    }

    public OrderHoldOnReason HoldOnReason
    {
        get => Model.HoldOnReason;
        // This writes into Model but does not set IsChanged, unlike OrderChecklist and
        // ChecklistOnlyForReceipt.
        set => SetProperty(() => HoldOnReason, () => Model.HoldOnReason, Model, value);
    }

    public OrderChecklistDto OrderChecklist
    {
        get => Model.OrderChecklist;
        set
        {
            // IsChanged is set only when SetProperty reports that the value actually differed, so
            // assigning the same checklist again leaves the dirty flag alone.
            if (SetProperty(() => OrderChecklist, () => Model.OrderChecklist, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public ObservableRangeCollection<OrderChecklistDto> Checklists
    {
        get => _checklists;
        set => SetProperty(() => Checklists, ref _checklists, value);
    }

    public bool ChecklistOnlyForReceipt
    {
        get => Model.ChecklistOnlyForReceipt;
        set
        {
            if (SetProperty(() => ChecklistOnlyForReceipt, () => Model.ChecklistOnlyForReceipt, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public HoldOnStatus HoldOnStatus
    {
        get => Model.HoldOnStatus;
        set
        {
            // Only a real change re-raises IsOnHold, so bindings to it read it again after the
            // hold status moves.
            if (SetProperty(() => HoldOnStatus, () => Model.HoldOnStatus, Model, value))
            {
                RaisePropertyChanged(() => IsOnHold);
            }
        }
    }

    public ICollectionView OrderItemsView
    {
        get => _orderItemsView;
        set => SetProperty(() => OrderItemsView, ref _orderItemsView, value);
    }

    public ICollectionView ExpensesView
    {
        get => _expensesView;
        set => SetProperty(() => ExpensesView, ref _expensesView, value);
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => SetProperty(() => Vendors, ref _vendors, value);
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => SetProperty(() => Warehouses, ref _warehouses, value);
    }

    public TransactionPanelViewModel TransactionPanel
    {
        get => _transactionPanel;
        set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
    }

    public bool IsVendorPoNumberRequired
    {
        get => _isVendorPoNumberRequired;
        set
        {
            // The VendorPONumber rules are re-evaluated when the flag changes, so an error shown
            // for the number appears or clears without the user editing the field.
            if (SetProperty(() => IsVendorPoNumberRequired, ref _isVendorPoNumberRequired, value))
            {
                Validate(() => VendorPONumber);
            }
        }
    }

    public bool IsVendorPoNumberUnique
    {
        get => _isVendorPoNumberUnique;
        set
        {
            if (SetProperty(() => IsVendorPoNumberUnique, ref _isVendorPoNumberUnique, value))
            {
                Validate(() => VendorPONumber);
            }
        }
    }

    /// <summary>
    /// Asks the server whether the vendor P.O. number is unused for the selected vendor. Without a
    /// vendor or a number there is nothing to compare, so the number counts as unique.
    /// </summary>
    private async Task ValidateVendorPoNumberUnique()
    {
        // SelectedVendor?.Id == null covers both a missing vendor and a vendor without an id. An
        // empty number counts the same as a null one.
        if (SelectedVendor?.Id == null || string.IsNullOrEmpty(VendorPONumber))
        {
            IsVendorPoNumberUnique = true;
            return;
        }

        // The awaited result goes through the IsVendorPoNumberUnique setter, so a change in
        // uniqueness re-validates VendorPONumber automatically.
        IsVendorPoNumberUnique = await _purchaseOrderService.VendorPoNumberUnique(Model.Id, SelectedVendor.Id.Value, VendorPONumber);
    }

    public List<BrandDto> Brands
    {
        get => _brands;
        set => SetProperty(() => Brands, ref _brands, value);
    }

    public List<NameDescriptionDto> Categories
    {
        get => _categories;
        set => SetProperty(() => Categories, ref _categories, value);
    }

    /// <summary>
    /// The brand rule is tied to ValidateBrands, is gated by EnabledBrandsValidation, belongs to
    /// the Info Tab group, and is asked to run even when the value is null.
    /// </summary>
    [ActionRule(Action = nameof(ValidateBrands), ValidateNullValue = true, IsEnableValidationProperty = nameof(EnabledBrandsValidation), RuleGroup = "Info Tab")]
    public List<BrandDto> SelectedBrands
    {
        get => Model.Brands;
        set
        {
            if (SetProperty(() => SelectedBrands, () => Model.Brands, Model, value))
            {
                IsChanged = true;

                // The checklist reload starts only after a real brand change. Its task is
                // discarded, so the setter returns before the checklists are loaded.
                _ = LoadOrderChecklistAsync();
            }
        }
    }

    public List<NameDescriptionDto> SelectedCategories
    {
        get => Model.Categories;
        set
        {
            // This behaves like SelectedBrands but marks the order changed without reloading
            // checklists.
            if (SetProperty(() => SelectedCategories, () => Model.Categories, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public bool IsNew
    {
        get => Model.IsNew;
        // Writing IsNew changes the result of CanChangeVendorEmail and CanDeleteItems, but it does
        // not set IsChanged.
        set => SetProperty(() => IsNew, () => Model.IsNew, Model, value);
    }

    public bool IsDropShip => Model.IsDropShip;

    public bool CanCreateSaleOrderFromPo => Model.CanCreateSaleOrderFromPo;

    public bool ShowReceiveQty
    {
        get => _showReceiveQty;
        set => SetProperty(() => ShowReceiveQty, ref _showReceiveQty, value);
    }

    public bool ShowReturnQty
    {
        get => _showReturnQty;
        set => SetProperty(() => ShowReturnQty, ref _showReturnQty, value);
    }

    /// <summary>
    /// The vendor is a required field in the Info Tab group, with rule Order 0.
    /// </summary>
    [RequiredRule(Order = 0, RuleGroup = "Info Tab")]
    public VendorListDto SelectedVendor
    {
        // The getter reads Model.Vendor, and the setter never writes it directly. A read made
        // right after assignment sees the new vendor only once SelectedVendorChangedAction has
        // updated Model.
        get => Model.Vendor;
        set
        {
            // The vendor change is handled by SelectedVendorChangedAction. Its task is discarded, so
            // the setter returns before it finishes.
            _ = SelectedVendorChangedAction(value);
        }
    }
    #endregion
}
