/*
 * Keeps one settings item for each of 78 pick-order form settings and copies their values between
 * those items and a PickOrderFormBuilderSettingsModel. Initialize must run first. It creates a new
 * AllFields list, then builds the items one at a time through CreateViewModel, which sets this
 * instance as each item's parent, initializes the item and appends it to AllFields. SetModel gives
 * each item its part of a loaded model, and GetModel builds a new model from the items' current
 * values. The custom-field methods work only over AllFields: one marks a single item, and the
 * other reads back the name of the first marked item.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;
/// <summary>
/// Settings view model for pick-order forms. It owns one item view model per configurable field,
/// label, status name and print preference, maps them to and from
/// PickOrderFormBuilderSettingsModel, and tracks which item a custom field follows.
/// </summary>
public class PickOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PickOrderFormBuilderSettingsModel>,
    IPickOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
{
    /// <summary>
    /// Each of these 78 fields holds one item view model. All of them stay null until Initialize
    /// assigns them in declaration order, and a later Initialize call overwrites each one with a
    /// newly built item.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _store;
    private IFormBuilderSettingsItemViewModel _lineNumber;
    private IFormBuilderSettingsItemViewModel _area;
    private IFormBuilderSettingsItemViewModel _itemUpc;
    private IFormBuilderSettingsItemViewModel _itemImage;
    private IFormBuilderSettingsItemViewModel _itemName;
    private IFormBuilderSettingsItemViewModel _description;
    private IFormBuilderSettingsItemViewModel _itemBarcode;
    private IFormBuilderSettingsItemViewModel _brand;
    private IFormBuilderSettingsItemViewModel _lotNumber;
    private IFormBuilderSettingsItemViewModel _routeNumber;
    private IFormBuilderSettingsItemViewModel _purchaseOrderNumber;
    private IFormBuilderSettingsItemViewModel _vendorName;
    private IFormBuilderSettingsItemViewModel _shoStatus;
    private IFormBuilderSettingsItemViewModel _shoBarcode;
    private IFormBuilderSettingsItemViewModel _expirationDate;
    private IFormBuilderSettingsItemViewModel _carrier;
    private IFormBuilderSettingsItemViewModel _pallets;
    private IFormBuilderSettingsItemViewModel _location;
    private IFormBuilderSettingsItemViewModel _orderCheckList;
    private IFormBuilderSettingsItemViewModel _printGroupedCases;
    private IFormBuilderSettingsItemViewModel _printSoPoAddressLabel;
    private IFormBuilderSettingsItemViewModel _showTotalQtyToPickOnPdf;
    private IFormBuilderSettingsItemViewModel _showTotalWeightOnPdf;
    private IFormBuilderSettingsItemViewModel _showNumOfCasesOnPdf;
    private IFormBuilderSettingsItemViewModel _showNumOfPalletsOnPdf;
    private IFormBuilderSettingsItemViewModel _showAwaitingPODetailsOnSplitPickOrderPdf;
    private IFormBuilderSettingsItemViewModel _preferencesPrintPickList;
    private IFormBuilderSettingsItemViewModel _preferencesPrintCases;
    private IFormBuilderSettingsItemViewModel _preferencesPrintGroupedCases;
    private IFormBuilderSettingsItemViewModel _preferencesPrintPackingSlip;
    private IFormBuilderSettingsItemViewModel _preferencesPrintInvoice;
    private IFormBuilderSettingsItemViewModel _preferencesPrintBillOfLading;
    private IFormBuilderSettingsItemViewModel _preferencesPrintExternalPackingSlip;
    private IFormBuilderSettingsItemViewModel _preferencesPrintGenericPalletLabel;
    private IFormBuilderSettingsItemViewModel _preferencesPrintPalletAddressLabel;
    private IFormBuilderSettingsItemViewModel _displayPalletsWhenZero;
    private IFormBuilderSettingsItemViewModel _displayCasesWhenZero;
    private IFormBuilderSettingsItemViewModel _displayCases;
    private IFormBuilderSettingsItemViewModel _saveDraftAndSendToQCBtnName;
    private IFormBuilderSettingsItemViewModel _saveDraftAndSendBackBtnName;
    private IFormBuilderSettingsItemViewModel _readyToPickStatusName;
    private IFormBuilderSettingsItemViewModel _inProcessStatusName;
    private IFormBuilderSettingsItemViewModel _pickedStatusName;
    private IFormBuilderSettingsItemViewModel _awaitingVerificationStatusName;
    private IFormBuilderSettingsItemViewModel _inCheckingStatusName;
    private IFormBuilderSettingsItemViewModel _verifiedStatusName;
    private IFormBuilderSettingsItemViewModel _startCheckingBtnName;
    private IFormBuilderSettingsItemViewModel _closedStatusName;
    private IFormBuilderSettingsItemViewModel _startPickingBtnName;
    private IFormBuilderSettingsItemViewModel _remainingToPickProgressColumn;
    private IFormBuilderSettingsItemViewModel _pickerCheckerStatusColumn;
    private IFormBuilderSettingsItemViewModel _awaitingPOColumn;
    private IFormBuilderSettingsItemViewModel _awaitingVerificationCheckerStatusName;
    private IFormBuilderSettingsItemViewModel _sortedBasedOnWeightLabelName;
    private IFormBuilderSettingsItemViewModel _weightPriorityLabelName;
    private IFormBuilderSettingsItemViewModel _quickViewLineNumber;
    private IFormBuilderSettingsItemViewModel _quickViewArea;
    private IFormBuilderSettingsItemViewModel _quickViewCustomer;
    private IFormBuilderSettingsItemViewModel _quickViewShipOrder;
    private IFormBuilderSettingsItemViewModel _quickViewRouteNumber;
    private IFormBuilderSettingsItemViewModel _quickViewItemName;
    private IFormBuilderSettingsItemViewModel _quickViewManufacturerPartNumber;
    private IFormBuilderSettingsItemViewModel _quickViewDescription;
    private IFormBuilderSettingsItemViewModel _quickViewOrderQty;
    private IFormBuilderSettingsItemViewModel _quickViewSuggestedQty;
    private IFormBuilderSettingsItemViewModel _quickViewPickQty;
    private IFormBuilderSettingsItemViewModel _quickViewUnitsPerCase;
    private IFormBuilderSettingsItemViewModel _quickViewNumOfCases;
    private IFormBuilderSettingsItemViewModel _quickViewPallets;
    private IFormBuilderSettingsItemViewModel _quickViewPicker;
    private IFormBuilderSettingsItemViewModel _quickViewLotNumber;
    private IFormBuilderSettingsItemViewModel _quickViewChecked;
    private IFormBuilderSettingsItemViewModel _quickViewStatus;
    private IFormBuilderSettingsItemViewModel _quickViewInStockQty;
    private IFormBuilderSettingsItemViewModel _quickViewAvailable;
    private IFormBuilderSettingsItemViewModel _quickViewAllocated;
    private IFormBuilderSettingsItemViewModel _quickViewShoStatus;

    /// <summary>
    /// Holds every item in creation order and stays null until Initialize runs. AllFields exposes
    /// this same list, not a copy.
    /// </summary>
    private List<IFormBuilderSettingsItemViewModel> _allFields ;


    /// <summary>
    /// The parent is held only weakly, so this view model does not keep its parent alive.
    /// </summary>
    private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;
    /// <summary>
    /// Check for null on every read. Once nothing else references the parent, it can be collected
    /// between two reads, so a non-null result from one read says nothing about the next.
    /// </summary>
    public IFormBuilderSettingsViewModel ParentViewModel
    {
        // Returns null when no parent was ever assigned or when the parent has been collected.
        get => _parentViewModel?.Target;
        // Each assignment wraps the value in a new weak reference. Assigning null wraps null, and
        // the getter then returns null.
        set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
    }


    /// <summary>
    /// These setters only replace the backing field. An item set here is used by SetModel and
    /// GetModel, because they go through the properties, but it is not added to AllFields.
    /// AllFields keeps the item that Initialize built, so the custom-field methods keep working on
    /// the old item.
    /// </summary>
    public IFormBuilderSettingsItemViewModel Store { get => _store; set => _store = value; }
    public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
    public IFormBuilderSettingsItemViewModel Area { get => _area; set => _area = value; }
    public IFormBuilderSettingsItemViewModel ItemUpc { get => _itemUpc; set => _itemUpc = value; }
    public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }
    public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }
    public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
    public IFormBuilderSettingsItemViewModel ItemBarcode { get => _itemBarcode; set => _itemBarcode = value; }
    public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
    public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }
    public IFormBuilderSettingsItemViewModel RouteNumber { get => _routeNumber; set => _routeNumber = value; }
    public IFormBuilderSettingsItemViewModel PurchaseOrderNumber { get => _purchaseOrderNumber; set => _purchaseOrderNumber = value; }
    public IFormBuilderSettingsItemViewModel VendorName { get => _vendorName; set => _vendorName = value; }
    public IFormBuilderSettingsItemViewModel ShoStatus { get => _shoStatus; set => _shoStatus = value; }
    public IFormBuilderSettingsItemViewModel ShoBarcode { get => _shoBarcode; set => _shoBarcode = value; }
    public IFormBuilderSettingsItemViewModel ExpirationDate { get => _expirationDate; set => _expirationDate = value; }
    public IFormBuilderSettingsItemViewModel Carrier { get => _carrier; set => _carrier = value; }
    public IFormBuilderSettingsItemViewModel Pallets { get => _pallets; set => _pallets = value; }
    public IFormBuilderSettingsItemViewModel Location { get => _location; set => _location = value; }
    public IFormBuilderSettingsItemViewModel OrderCheckList { get => _orderCheckList; set => _orderCheckList = value; }
    public IFormBuilderSettingsItemViewModel PrintGroupedCases { get => _printGroupedCases; set => _printGroupedCases = value; }
    public IFormBuilderSettingsItemViewModel PrintSoPoAddressLabel { get => _printSoPoAddressLabel; set => _printSoPoAddressLabel = value; }
    public IFormBuilderSettingsItemViewModel ShowTotalQtyToPickOnPdf { get => _showTotalQtyToPickOnPdf; set => _showTotalQtyToPickOnPdf = value; }
    public IFormBuilderSettingsItemViewModel ShowTotalWeightOnPdf { get => _showTotalWeightOnPdf; set => _showTotalWeightOnPdf = value; }
    public IFormBuilderSettingsItemViewModel ShowNumOfCasesOnPdf { get => _showNumOfCasesOnPdf; set => _showNumOfCasesOnPdf = value; }
    public IFormBuilderSettingsItemViewModel ShowNumOfPalletsOnPdf { get => _showNumOfPalletsOnPdf; set => _showNumOfPalletsOnPdf = value; }
    public IFormBuilderSettingsItemViewModel ShowAwaitingPODetailsOnSplitPickOrderPdf { get => _showAwaitingPODetailsOnSplitPickOrderPdf; set => _showAwaitingPODetailsOnSplitPickOrderPdf = value; }
    /// <summary>
    /// Like every property in this block, the setter assigns the field and raises no
    /// property-change notification of its own, so swapping an item here notifies no one.
    /// </summary>
    public IFormBuilderSettingsItemViewModel PreferencesPrintPickList { get => _preferencesPrintPickList; set => _preferencesPrintPickList = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintCases { get => _preferencesPrintCases; set => _preferencesPrintCases = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintGroupedCases { get => _preferencesPrintGroupedCases; set => _preferencesPrintGroupedCases = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintPackingSlip { get => _preferencesPrintPackingSlip; set => _preferencesPrintPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintInvoice { get => _preferencesPrintInvoice; set => _preferencesPrintInvoice = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintBillOfLading { get => _preferencesPrintBillOfLading; set => _preferencesPrintBillOfLading = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintExternalPackingSlip { get => _preferencesPrintExternalPackingSlip; set => _preferencesPrintExternalPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintGenericPalletLabel { get => _preferencesPrintGenericPalletLabel; set => _preferencesPrintGenericPalletLabel = value; }
    public IFormBuilderSettingsItemViewModel PreferencesPrintPalletAddressLabel { get => _preferencesPrintPalletAddressLabel; set => _preferencesPrintPalletAddressLabel = value; }
    public IFormBuilderSettingsItemViewModel DisplayPalletsWhenZero { get => _displayPalletsWhenZero; set => _displayPalletsWhenZero = value; }
    public IFormBuilderSettingsItemViewModel DisplayCasesWhenZero { get => _displayCasesWhenZero; set => _displayCasesWhenZero = value; }
    public IFormBuilderSettingsItemViewModel DisplayCases { get => _displayCases; set => _displayCases = value; }
    public IFormBuilderSettingsItemViewModel SaveDraftAndSendToQCBtnName { get => _saveDraftAndSendToQCBtnName; set => _saveDraftAndSendToQCBtnName = value; }
    public IFormBuilderSettingsItemViewModel SaveDraftAndSendBackBtnName { get => _saveDraftAndSendBackBtnName; set => _saveDraftAndSendBackBtnName = value; }
    public IFormBuilderSettingsItemViewModel ReadyToPickStatusName { get => _readyToPickStatusName; set => _readyToPickStatusName = value; }
    public IFormBuilderSettingsItemViewModel InProcessStatusName { get => _inProcessStatusName; set => _inProcessStatusName = value; }
    public IFormBuilderSettingsItemViewModel PickedStatusName { get => _pickedStatusName; set => _pickedStatusName = value; }
    public IFormBuilderSettingsItemViewModel AwaitingVerificationStatusName { get => _awaitingVerificationStatusName; set => _awaitingVerificationStatusName = value; }
    public IFormBuilderSettingsItemViewModel InCheckingStatusName { get => _inCheckingStatusName; set => _inCheckingStatusName = value; }
    public IFormBuilderSettingsItemViewModel VerifiedStatusName { get => _verifiedStatusName; set => _verifiedStatusName = value; }
    public IFormBuilderSettingsItemViewModel StartCheckingBtnName { get => _startCheckingBtnName; set => _startCheckingBtnName = value; }
    public IFormBuilderSettingsItemViewModel ClosedStatusName { get => _closedStatusName; set => _closedStatusName = value; }
    public IFormBuilderSettingsItemViewModel StartPickingBtnName { get => _startPickingBtnName; set => _startPickingBtnName = value; }
    public IFormBuilderSettingsItemViewModel RemainingToPickProgressColumn { get => _remainingToPickProgressColumn; set => _remainingToPickProgressColumn = value; }
    public IFormBuilderSettingsItemViewModel PickerCheckerStatusColumn { get => _pickerCheckerStatusColumn; set => _pickerCheckerStatusColumn = value; }
    public IFormBuilderSettingsItemViewModel AwaitingPOColumn { get => _awaitingPOColumn; set => _awaitingPOColumn = value; }
    public IFormBuilderSettingsItemViewModel AwaitingVerificationCheckerStatusName { get => _awaitingVerificationCheckerStatusName; set => _awaitingVerificationCheckerStatusName = value; }
    public IFormBuilderSettingsItemViewModel SortedBasedOnWeightLabelName { get => _sortedBasedOnWeightLabelName; }
    public IFormBuilderSettingsItemViewModel WeightPriorityLabelName { get => _weightPriorityLabelName; }
    /// <summary>
    /// The QuickView items are built last by Initialize. They sit at indices 56 to 77 of AllFields,
    /// the last 22 positions, so GetPutCustomFieldAfterColumnName checks them after every other
    /// item.
    /// </summary>
    public IFormBuilderSettingsItemViewModel QuickViewLineNumber { get => _quickViewLineNumber; set => _quickViewLineNumber = value; }
    public IFormBuilderSettingsItemViewModel QuickViewArea { get => _quickViewArea; set => _quickViewArea = value; }
    public IFormBuilderSettingsItemViewModel QuickViewCustomer { get => _quickViewCustomer; set => _quickViewCustomer = value; }
    public IFormBuilderSettingsItemViewModel QuickViewShipOrder { get => _quickViewShipOrder; set => _quickViewShipOrder = value; }
    public IFormBuilderSettingsItemViewModel QuickViewRouteNumber { get => _quickViewRouteNumber; set => _quickViewRouteNumber = value; }
    public IFormBuilderSettingsItemViewModel QuickViewItemName { get => _quickViewItemName; set => _quickViewItemName = value; }
    public IFormBuilderSettingsItemViewModel QuickViewManufacturerPartNumber { get => _quickViewManufacturerPartNumber; set => _quickViewManufacturerPartNumber = value; }
    public IFormBuilderSettingsItemViewModel QuickViewDescription { get => _quickViewDescription; set => _quickViewDescription = value; }
    public IFormBuilderSettingsItemViewModel QuickViewOrderQty { get => _quickViewOrderQty; set => _quickViewOrderQty = value; }
    public IFormBuilderSettingsItemViewModel QuickViewSuggestedQty { get => _quickViewSuggestedQty; set => _quickViewSuggestedQty = value; }
    public IFormBuilderSettingsItemViewModel QuickViewPickQty { get => _quickViewPickQty; set => _quickViewPickQty = value; }
    public IFormBuilderSettingsItemViewModel QuickViewUnitsPerCase { get => _quickViewUnitsPerCase; set => _quickViewUnitsPerCase = value; }
    public IFormBuilderSettingsItemViewModel QuickViewNumOfCases { get => _quickViewNumOfCases; set => _quickViewNumOfCases = value; }
    public IFormBuilderSettingsItemViewModel QuickViewPallets { get => _quickViewPallets; set => _quickViewPallets = value; }
    public IFormBuilderSettingsItemViewModel QuickViewPicker { get => _quickViewPicker; set => _quickViewPicker = value; }
    public IFormBuilderSettingsItemViewModel QuickViewLotNumber { get => _quickViewLotNumber; set => _quickViewLotNumber = value; }
    public IFormBuilderSettingsItemViewModel QuickViewChecked { get => _quickViewChecked; set => _quickViewChecked = value; }
    public IFormBuilderSettingsItemViewModel QuickViewStatus { get => _quickViewStatus; set => _quickViewStatus = value; }
    public IFormBuilderSettingsItemViewModel QuickViewInStockQty { get => _quickViewInStockQty; set => _quickViewInStockQty = value; }
    public IFormBuilderSettingsItemViewModel QuickViewAvailable { get => _quickViewAvailable; set => _quickViewAvailable = value; }
    public IFormBuilderSettingsItemViewModel QuickViewAllocated { get => _quickViewAllocated; set => _quickViewAllocated = value; }
    public IFormBuilderSettingsItemViewModel QuickViewShoStatus { get => _quickViewShoStatus; set => _quickViewShoStatus = value; }
    /// <summary>
    /// The list is filled by CreateViewModel during Initialize and is null before that, so callers
    /// such as the custom-field methods must not run earlier.
    /// </summary>
    public List<IFormBuilderSettingsItemViewModel> AllFields
    {
        // A reference taken here before a second Initialize still points at the old list and its
        // old items, because Initialize swaps in a new list rather than clearing this one.
        get => _allFields;
    }

    /// <summary>
    /// Builds one item view model per setting. Each call is awaited in turn, so AllFields ends up
    /// in exactly this order. Calling Initialize again starts a new list and new items, and the
    /// previous ones drop out of AllFields.
    /// </summary>
    public override async Task Initialize()
    {
        // This must come before any CreateViewModel call, because CreateViewModel appends to this
        // list.
        _allFields = new List<IFormBuilderSettingsItemViewModel>();

        // Each await lets the item's Initialize finish before the next item is resolved, so items
        // are built strictly one at a time. If any CreateViewModel call throws, the fields
        // assigned before it hold new items, the later fields keep their earlier values, and
        // AllFields contains only the items built so far.
        _store = await CreateViewModel();
        _lineNumber = await CreateViewModel();
        _area = await CreateViewModel();
        _itemUpc = await CreateViewModel();
        _itemImage = await CreateViewModel();
        _itemName = await CreateViewModel();
        _description = await CreateViewModel();
        _itemBarcode = await CreateViewModel();
        // Brand is appended ninth, at index 8. If both Store (index 0) and Brand carried the
        // custom-field mark, GetPutCustomFieldAfterColumnName would return Store's name, because
        // Store comes first in AllFields.
        _brand = await CreateViewModel();
        _lotNumber = await CreateViewModel();
        _routeNumber = await CreateViewModel();
        _purchaseOrderNumber = await CreateViewModel();
        _vendorName = await CreateViewModel();
        _shoStatus = await CreateViewModel();
        _shoBarcode = await CreateViewModel();
        _expirationDate = await CreateViewModel();
        _carrier = await CreateViewModel();
        _pallets = await CreateViewModel();
        _location = await CreateViewModel();
        _orderCheckList = await CreateViewModel();
        _printGroupedCases = await CreateViewModel();
        _printSoPoAddressLabel = await CreateViewModel();
        // The show-on-PDF items take indices 22 to 26 in AllFields, following the two print items
        // at indices 20 and 21.
        _showTotalQtyToPickOnPdf = await CreateViewModel();
        _showTotalWeightOnPdf = await CreateViewModel();
        _showNumOfCasesOnPdf = await CreateViewModel();
        _showNumOfPalletsOnPdf = await CreateViewModel();
        _showAwaitingPODetailsOnSplitPickOrderPdf = await CreateViewModel();
        // The print-preference items run from index 27 here to PreferencesPrintPalletAddressLabel
        // at index 35. Their place in this sequence is their place in AllFields and the order in
        // which placement lookups scan them.
        _preferencesPrintPickList = await CreateViewModel();
        _preferencesPrintCases = await CreateViewModel();
        _preferencesPrintGroupedCases = await CreateViewModel();
        _preferencesPrintPackingSlip = await CreateViewModel();
        _preferencesPrintInvoice = await CreateViewModel();
        _preferencesPrintBillOfLading = await CreateViewModel();
        _preferencesPrintExternalPackingSlip = await CreateViewModel();
        _preferencesPrintGenericPalletLabel = await CreateViewModel();
        _preferencesPrintPalletAddressLabel = await CreateViewModel();
        _displayPalletsWhenZero = await CreateViewModel();
        _displayCasesWhenZero = await CreateViewModel();
        _displayCases = await CreateViewModel();
        _saveDraftAndSendToQCBtnName = await CreateViewModel();
        _saveDraftAndSendBackBtnName = await CreateViewModel();
        // Reordering lines in Initialize changes only the order of AllFields. That order matters
        // only for which marked item GetPutCustomFieldAfterColumnName finds first. SetModel and
        // GetModel reach items through their properties and do not depend on it.
        _readyToPickStatusName = await CreateViewModel();
        _inProcessStatusName = await CreateViewModel();
        _pickedStatusName = await CreateViewModel();
        _awaitingVerificationStatusName = await CreateViewModel();
        _inCheckingStatusName = await CreateViewModel();
        _verifiedStatusName = await CreateViewModel();
        _startCheckingBtnName = await CreateViewModel();
        _closedStatusName = await CreateViewModel();
        _startPickingBtnName = await CreateViewModel();
        _remainingToPickProgressColumn = await CreateViewModel();
        _pickerCheckerStatusColumn = await CreateViewModel();
        _awaitingPOColumn = await CreateViewModel();
        _awaitingVerificationCheckerStatusName = await CreateViewModel();
        // This item and the next are the only ones whose properties have no setter, so this is the
        // only place in this class that assigns them.
        _sortedBasedOnWeightLabelName = await CreateViewModel();
        _weightPriorityLabelName = await CreateViewModel();
        _quickViewLineNumber = await CreateViewModel();
        _quickViewArea = await CreateViewModel();
        _quickViewCustomer = await CreateViewModel();
        _quickViewShipOrder = await CreateViewModel();
        _quickViewRouteNumber = await CreateViewModel();
        _quickViewItemName = await CreateViewModel();
        _quickViewManufacturerPartNumber = await CreateViewModel();
        _quickViewDescription = await CreateViewModel();
        _quickViewOrderQty = await CreateViewModel();
        _quickViewSuggestedQty = await CreateViewModel();
        _quickViewPickQty = await CreateViewModel();
        _quickViewUnitsPerCase = await CreateViewModel();
        _quickViewNumOfCases = await CreateViewModel();
        _quickViewPallets = await CreateViewModel();
        _quickViewPicker = await CreateViewModel();
        _quickViewLotNumber = await CreateViewModel();
        _quickViewChecked = await CreateViewModel();
        _quickViewStatus = await CreateViewModel();
        _quickViewInStockQty = await CreateViewModel();
        _quickViewAvailable = await CreateViewModel();
        _quickViewAllocated = await CreateViewModel();
        // After this last await, AllFields holds 78 items at indices 0 to 77, in the same order as
        // these assignments and one per field.
        _quickViewShoStatus = await CreateViewModel();
    }
    /// <summary>
    /// Must run after Initialize. Until then the item fields are null and the assignments below
    /// would throw. Each item receives its own part of the model, and base.SetModel runs first so
    /// the base state is in place before the items change.
    /// </summary>
    public override void SetModel(PickOrderFormBuilderSettingsModel model)
    {
        // With a null model, the reads below throw NullReferenceException at model.Store, unless
        // base.SetModel throws first.
        base.SetModel(model);

        // Each item's Model is set through its property, not through AllFields. An item swapped in
        // by a property setter therefore receives its data here, even though it is not in
        // AllFields.
        Store.Model = model.Store;
        ItemUpc.Model = model.ItemUpc;
        LineNumber.Model = model.LineNumber;
        Area.Model = model.Area;
        ItemImage.Model = model.ItemImage;
        ItemName.Model = model.ItemName;
        Description.Model = model.Description;
        ItemBarcode.Model = model.ItemBarcode;
        Brand.Model = model.Brand;
        LotNumber.Model = model.LotNumber;
        LotNumber.Model = model.LotNumber;
        RouteNumber.Model = model.RouteNumber;
        PurchaseOrderNumber.Model = model.PurchaseOrderNumber;
        VendorName.Model = model.VendorName;
        ShoStatus.Model = model.ShoStatus;
        ShoBarcode.Model = model.ShoBarcode;
        ExpirationDate.Model = model.ExpirationDate;
        Carrier.Model = model.Carrier;
        Pallets.Model = model.Pallets;
        Location.Model = model.Location;
        OrderCheckList.Model = model.OrderCheckList;
        PrintGroupedCases.Model = model.PrintGroupedCases;
        PrintSoPoAddressLabel.Model = model.PrintSoPoAddressLabel;
        ShowTotalQtyToPickOnPdf.Model = model.ShowTotalQtyToPickOnPdf;
        ShowTotalWeightOnPdf.Model = model.ShowTotalWeightOnPdf;
        ShowNumOfCasesOnPdf.Model = model.ShowNumOfCasesOnPdf;
        ShowNumOfPalletsOnPdf.Model = model.ShowNumOfPalletsOnPdf;
        ShowAwaitingPODetailsOnSplitPickOrderPdf.Model = model.ShowAwaitingPODetailsOnSplitPickOrderPdf;
        PreferencesPrintPickList.Model = model.PreferencesPrintPickList;
        PreferencesPrintCases.Model = model.PreferencesPrintCases;
        PreferencesPrintGroupedCases.Model = model.PreferencesPrintGroupedCases;
        PreferencesPrintPackingSlip.Model = model.PreferencesPrintPackingSlip;
        PreferencesPrintInvoice.Model = model.PreferencesPrintInvoice;
        PreferencesPrintBillOfLading.Model = model.PreferencesPrintBillOfLading;
        PreferencesPrintExternalPackingSlip.Model = model.PreferencesPrintExternalPackingSlip;
        PreferencesPrintGenericPalletLabel.Model = model.PreferencesPrintGenericPalletLabel;
        PreferencesPrintPalletAddressLabel.Model = model.PreferencesPrintPalletAddressLabel;
        DisplayPalletsWhenZero.Model = model.DisplayPalletsWhenZero;
        DisplayCasesWhenZero.Model = model.DisplayCasesWhenZero;
        DisplayCases.Model = model.DisplayCases;
        SaveDraftAndSendToQCBtnName.Model = model.SaveDraftAndSendToQCBtnName;
        SaveDraftAndSendBackBtnName.Model = model.SaveDraftAndSendBackBtnName;
        ReadyToPickStatusName.Model = model.ReadyToPickStatusName;
        InProcessStatusName.Model = model.InProcessStatusName;
        PickedStatusName.Model = model.PickedStatusName;
        AwaitingVerificationStatusName.Model = model.AwaitingVerificationStatusName;
        InCheckingStatusName.Model = model.InCheckingStatusName;
        VerifiedStatusName.Model = model.VerifiedStatusName;
        StartCheckingBtnName.Model = model.StartCheckingBtnName;
        ClosedStatusName.Model = model.ClosedStatusName;
        StartPickingBtnName.Model = model.StartPickingBtnName;
        RemainingToPickProgressColumn.Model = model.RemainingToPickProgressColumn;
        PickerCheckerStatusColumn.Model = model.PickerCheckerStatusColumn;
        AwaitingPOColumn.Model = model.AwaitingPOColumn;
        AwaitingVerificationCheckerStatusName.Model = model.AwaitingVerificationCheckerStatusName;
        // This property has no setter, but its item can still take new data here, because only the
        // item's Model is assigned and the item object returned by the getter stays the same.
        SortedBasedOnWeightLabelName.Model = model.SortedBasedOnWeightLabelName;
        WeightPriorityLabelName.Model = model.WeightPriorityLabelName;
        // Each QuickView entry is copied by matching name with no conversion, and GetModel reads
        // the same 22 properties back.
        QuickViewLineNumber.Model = model.QuickViewLineNumber;
        QuickViewArea.Model = model.QuickViewArea;
        QuickViewCustomer.Model = model.QuickViewCustomer;
        QuickViewShipOrder.Model = model.QuickViewShipOrder;
        QuickViewRouteNumber.Model = model.QuickViewRouteNumber;
        QuickViewItemName.Model = model.QuickViewItemName;
        QuickViewManufacturerPartNumber.Model = model.QuickViewManufacturerPartNumber;
        QuickViewDescription.Model = model.QuickViewDescription;
        QuickViewOrderQty.Model = model.QuickViewOrderQty;
        QuickViewSuggestedQty.Model = model.QuickViewSuggestedQty;
        QuickViewPickQty.Model = model.QuickViewPickQty;
        QuickViewUnitsPerCase.Model = model.QuickViewUnitsPerCase;
        QuickViewNumOfCases.Model = model.QuickViewNumOfCases;
        QuickViewPallets.Model = model.QuickViewPallets;
        QuickViewPicker.Model = model.QuickViewPicker;
        QuickViewLotNumber.Model = model.QuickViewLotNumber;
        QuickViewChecked.Model = model.QuickViewChecked;
        QuickViewStatus.Model = model.QuickViewStatus;
        QuickViewInStockQty.Model = model.QuickViewInStockQty;
        QuickViewAvailable.Model = model.QuickViewAvailable;
        QuickViewAllocated.Model = model.QuickViewAllocated;
        QuickViewShoStatus.Model = model.QuickViewShoStatus;
    }
    /// <summary>
    /// Builds a new settings model from the items' current Model values, so edits made through the
    /// items are what gets saved.
    /// </summary>
    public override PickOrderFormBuilderSettingsModel GetModel()
    {
        // Each call builds a new settings model, so the result is never the object passed to
        // SetModel. Any model property not listed in this initializer keeps its type's default.
        // Entries read with ?. become null when their item is null. Entries read directly, such as
        // Store, ShoStatus and the preference items, throw NullReferenceException in that case. So
        // GetModel needs Initialize to have run. For example, if the Brand property were set to
        // null, Brand would be saved as null, while a null Store would throw.
        return new PickOrderFormBuilderSettingsModel
        {
            Store = Store.Model,
            ItemUpc = ItemUpc?.Model,
            ItemImage = ItemImage?.Model,
            LineNumber = LineNumber?.Model,
            Area = Area?.Model,
            ItemName = ItemName?.Model,
            Description = Description?.Model,
            ItemBarcode = ItemBarcode?.Model,
            Brand = Brand?.Model,
            LotNumber = LotNumber?.Model,
            RouteNumber = RouteNumber?.Model,
            PurchaseOrderNumber = PurchaseOrderNumber?.Model,
            VendorName = VendorName?.Model,
            ShoStatus = ShoStatus.Model,
            ShoBarcode = ShoBarcode.Model,
            ExpirationDate = ExpirationDate?.Model,
            Carrier = Carrier?.Model,
            Pallets = Pallets.Model,
            Location = Location.Model,
            OrderCheckList = OrderCheckList?.Model,
            PrintGroupedCases = PrintGroupedCases.Model,
            PrintSoPoAddressLabel = PrintSoPoAddressLabel.Model,
            ShowTotalQtyToPickOnPdf = ShowTotalQtyToPickOnPdf.Model,
            ShowTotalWeightOnPdf = ShowTotalWeightOnPdf.Model,
            ShowNumOfCasesOnPdf = ShowNumOfCasesOnPdf.Model,
            ShowNumOfPalletsOnPdf = ShowNumOfPalletsOnPdf.Model,
            ShowAwaitingPODetailsOnSplitPickOrderPdf = ShowAwaitingPODetailsOnSplitPickOrderPdf?.Model,
            PreferencesPrintPickList = PreferencesPrintPickList.Model,
            PreferencesPrintCases = PreferencesPrintCases.Model,
            PreferencesPrintGroupedCases = PreferencesPrintGroupedCases.Model,
            PreferencesPrintPackingSlip = PreferencesPrintPackingSlip.Model,
            PreferencesPrintInvoice = PreferencesPrintInvoice.Model,
            PreferencesPrintBillOfLading = PreferencesPrintBillOfLading.Model,
            PreferencesPrintExternalPackingSlip = PreferencesPrintExternalPackingSlip.Model,
            PreferencesPrintGenericPalletLabel = PreferencesPrintGenericPalletLabel.Model,
            PreferencesPrintPalletAddressLabel = PreferencesPrintPalletAddressLabel.Model,
            DisplayPalletsWhenZero = DisplayPalletsWhenZero?.Model,
            DisplayCasesWhenZero = DisplayCasesWhenZero?.Model,
            DisplayCases = DisplayCases?.Model,
            SaveDraftAndSendToQCBtnName = SaveDraftAndSendToQCBtnName?.Model,
            SaveDraftAndSendBackBtnName = SaveDraftAndSendBackBtnName?.Model,
            ReadyToPickStatusName = ReadyToPickStatusName?.Model,
            InProcessStatusName = InProcessStatusName?.Model,
            PickedStatusName = PickedStatusName?.Model,
            AwaitingVerificationStatusName = AwaitingVerificationStatusName?.Model,
            InCheckingStatusName = InCheckingStatusName?.Model,
            VerifiedStatusName = VerifiedStatusName?.Model,
            StartCheckingBtnName = StartCheckingBtnName?.Model,
            ClosedStatusName = ClosedStatusName?.Model,
            StartPickingBtnName = StartPickingBtnName?.Model,
            RemainingToPickProgressColumn = RemainingToPickProgressColumn?.Model,
            PickerCheckerStatusColumn = PickerCheckerStatusColumn?.Model,
            AwaitingPOColumn = AwaitingPOColumn?.Model,
            AwaitingVerificationCheckerStatusName = AwaitingVerificationCheckerStatusName?.Model,
            SortedBasedOnWeightLabelName = SortedBasedOnWeightLabelName?.Model,
            WeightPriorityLabelName = WeightPriorityLabelName?.Model,
            QuickViewLineNumber = QuickViewLineNumber?.Model,
            QuickViewArea = QuickViewArea?.Model,
            QuickViewCustomer = QuickViewCustomer?.Model,
            QuickViewShipOrder = QuickViewShipOrder?.Model,
            QuickViewRouteNumber = QuickViewRouteNumber?.Model,
            QuickViewItemName = QuickViewItemName?.Model,
            QuickViewManufacturerPartNumber = QuickViewManufacturerPartNumber?.Model,
            QuickViewDescription = QuickViewDescription?.Model,
            QuickViewOrderQty = QuickViewOrderQty?.Model,
            QuickViewSuggestedQty = QuickViewSuggestedQty?.Model,
            QuickViewPickQty = QuickViewPickQty?.Model,
            QuickViewUnitsPerCase = QuickViewUnitsPerCase?.Model,
            QuickViewNumOfCases = QuickViewNumOfCases?.Model,
            QuickViewPallets = QuickViewPallets?.Model,
            QuickViewPicker = QuickViewPicker?.Model,
            QuickViewLotNumber = QuickViewLotNumber?.Model,
            QuickViewChecked = QuickViewChecked?.Model,
            QuickViewStatus = QuickViewStatus?.Model,
            QuickViewInStockQty = QuickViewInStockQty?.Model,
            QuickViewAvailable = QuickViewAvailable?.Model,
            QuickViewAllocated = QuickViewAllocated?.Model,
            QuickViewShoStatus = QuickViewShoStatus?.Model,
        };
    }

    /// <summary>
    /// Marks the given item as the one a custom field is placed after, and clears the mark on every
    /// other item in AllFields, so at most one item carries it. Items are compared by reference. If
    /// the item is not in AllFields, every item ends up cleared and nothing is marked.
    /// </summary>
    public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
    {
        // Before Initialize, AllFields is null and this foreach throws NullReferenceException.
        // After Initialize there are 78 items, so a call whose argument is found makes one direct
        // write and 77 UpdatePutCustomFieldAfter(false) calls.
        foreach (var item in AllFields)
        {
            // Items added by CreateViewModel are never null, because it dereferences each one
            // before adding it. A null argument therefore matches none of them, and every such
            // item is cleared.
            if (item == model)
            {
                // The chosen item's flag is written straight onto its Model, while the other items
                // go through UpdatePutCustomFieldAfter. The two paths are kept apart on purpose,
                // so don't merge them without checking what the update method does besides setting
                // the value.
                item.Model.PutCustomFieldAfter = true;
            }
            else
            {
                // This runs for every non-matching item, including items that were never marked,
                // so an item whose flag is already false still gets the update call.
                item.UpdatePutCustomFieldAfter(false);
            }
        }
    }

    /// <summary>
    /// Returns the display name of the first item whose PutCustomFieldAfter is set, searching in
    /// AllFields order, which is the creation order in Initialize. Returns null when no item is
    /// marked.
    /// </summary>
    public string GetPutCustomFieldAfterColumnName()
    {
        // Before Initialize, AllFields is null and FirstOrDefault throws ArgumentNullException.
        // The match reads each item's own PutCustomFieldAfter property, while
        // RaisePutCustomFieldAfter writes the chosen item's flag onto its Model. The scan stops at
        // the first hit, so with marks on Area (index 2) and QuickViewArea (index 57), Area's
        // DisplayName is returned.
        return AllFields.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
    }

    /// <summary>
    /// Every item created here is appended to AllFields. AllFields must already exist before the
    /// first call, which Initialize ensures by creating the list first.
    /// </summary>
    protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
    {
        // The item is resolved from the dependency locator. The next line dereferences the result,
        // so a null resolution throws NullReferenceException before anything is added to
        // AllFields.
        var result = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
        // The parent is assigned before the item's Initialize runs, so it is already available
        // while the item initializes.
        result.ParentViewModel = this;
        // Add comes after this await. An item whose Initialize throws is therefore neither added
        // to AllFields nor returned to Initialize, and the field it was meant for keeps its
        // earlier value.
        await result.Initialize();

        // Adding here is what registers an item for the custom-field placement logic. An item
        // built another way would be left out of RaisePutCustomFieldAfter and
        // GetPutCustomFieldAfterColumnName.
        AllFields.Add(result);

        // Initialize stores the returned item in an interface-typed field. That field and the last
        // entry of AllFields are the same object, which is why marks set through AllFields show up
        // through the properties.
        return result;
    }
}
