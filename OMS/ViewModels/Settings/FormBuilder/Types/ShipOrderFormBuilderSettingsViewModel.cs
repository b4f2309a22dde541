/*
 * Holds one settings item per ship-order form column and print option, and maps them to and from a
 * ShipOrderFormBuilderSettingsModel. Initialize must run first. It builds a fresh AllFields list
 * and creates all 51 items through CreateViewModel, which resolves each item, sets this view model
 * as its parent, initializes it and appends it to AllFields. SetModel then hands each item its
 * matching sub-model, and GetModel gathers the items' current models into a new settings model.
 * AllFields also carries the single "put custom field after" marker, which
 * RaisePutCustomFieldAfter moves and GetPutCustomFieldAfterColumnName reads back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

/// <summary>
/// Acts both as the typed form-builder settings view model for ship orders and as the group parent
/// that its item view models point back to through their ParentViewModel.
/// </summary>
public class ShipOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ShipOrderFormBuilderSettingsModel>, IShipOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
{
    #region Fields

    /// <summary>
    /// Backing fields for the per-column and per-print-option items. Each one stays null until
    /// Initialize assigns it, so SetModel and GetModel depend on Initialize having completed.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _lineNumber;
    private IFormBuilderSettingsItemViewModel _area;
    private IFormBuilderSettingsItemViewModel _truckType;
    private IFormBuilderSettingsItemViewModel _user;
    private IFormBuilderSettingsItemViewModel _totalCbm;
    private IFormBuilderSettingsItemViewModel _cancelDate;
    private IFormBuilderSettingsItemViewModel _shippingZone;
    private IFormBuilderSettingsItemViewModel _carrier;
    private IFormBuilderSettingsItemViewModel _suggestedPicker;
    private IFormBuilderSettingsItemViewModel _datePrinted;
    private IFormBuilderSettingsItemViewModel _itemImage;
    private IFormBuilderSettingsItemViewModel _item;
    private IFormBuilderSettingsItemViewModel _manufacturePartNumber;
    private IFormBuilderSettingsItemViewModel _description;
    private IFormBuilderSettingsItemViewModel _brand;
    private IFormBuilderSettingsItemViewModel _category;
    private IFormBuilderSettingsItemViewModel _qty;
    private IFormBuilderSettingsItemViewModel _uom;
    private IFormBuilderSettingsItemViewModel _scannedQty;
    private IFormBuilderSettingsItemViewModel _shipAvailable;
    private IFormBuilderSettingsItemViewModel _pickStatus;
    private IFormBuilderSettingsItemViewModel _shipQty;
    private IFormBuilderSettingsItemViewModel _landedCost;
    private IFormBuilderSettingsItemViewModel _location;
    private IFormBuilderSettingsItemViewModel _lotNumber;
    private IFormBuilderSettingsItemViewModel _palletNumber;
    private IFormBuilderSettingsItemViewModel _consignment;
    private IFormBuilderSettingsItemViewModel _status;
    private IFormBuilderSettingsItemViewModel _weight;
    private IFormBuilderSettingsItemViewModel _boxes;
    private IFormBuilderSettingsItemViewModel _pallets;
    private IFormBuilderSettingsItemViewModel _store;
    private IFormBuilderSettingsItemViewModel _printPackingSlip;
    private IFormBuilderSettingsItemViewModel _printPackingSlipByOrderQty;
    private IFormBuilderSettingsItemViewModel _quickPrintPackingSlip;
    private IFormBuilderSettingsItemViewModel _printWithHiddenEmptyFreight;
    private IFormBuilderSettingsItemViewModel _printInvoiceAndPackingSlipByQty;
    private IFormBuilderSettingsItemViewModel _printBillOfLading;
    private IFormBuilderSettingsItemViewModel _printExternalPackingSlip;
    private IFormBuilderSettingsItemViewModel _printSsccPackingSlip;
    private IFormBuilderSettingsItemViewModel _printSsccPackingSlip4x6;
    private IFormBuilderSettingsItemViewModel _printSsccLabel;
    private IFormBuilderSettingsItemViewModel _printCases;
    private IFormBuilderSettingsItemViewModel _printGroupedCases;
    private IFormBuilderSettingsItemViewModel _printGenericLabel;
    private IFormBuilderSettingsItemViewModel _printReserveLabel;
    private IFormBuilderSettingsItemViewModel _printCartons;
    private IFormBuilderSettingsItemViewModel _printPallets;
    private IFormBuilderSettingsItemViewModel _printLtlLabels;
    private IFormBuilderSettingsItemViewModel _printLtlLabelsWithoutPackingSlip;
    private IFormBuilderSettingsItemViewModel _printSoPoAddressLabel;
    /// <summary>
    /// Every item produced by CreateViewModel, in creation order rather than declaration order:
    /// Store comes first and PrintSoPoAddressLabel last. Both marker methods scan only this list.
    /// </summary>
    private List<IFormBuilderSettingsItemViewModel> _allFields;

    /// <summary>
    /// The parent is kept inside a WeakReferenceEx wrapper rather than as a direct reference, and
    /// the property below reads and writes it through that wrapper.
    /// </summary>
    private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

    #endregion                                          

    #region Properties

    public IFormBuilderSettingsViewModel ParentViewModel
    {
        // Returns null when the setter has never run, because the wrapper itself is still null.
        get => _parentViewModel?.Target;
        // Each assignment replaces the wrapper with a new one around the given value, including
        // when the value is null.
        set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
    }
    /// <summary>
    /// These setters only overwrite the backing field. An item assigned from outside is not added
    /// to AllFields, so it never takes part in the custom-field marker, and the item it replaces
    /// stays in the list.
    /// </summary>
    public IFormBuilderSettingsItemViewModel LineNumber { get => _lineNumber; set => _lineNumber = value; }
    public IFormBuilderSettingsItemViewModel Area { get => _area; set => _area = value; }
    public IFormBuilderSettingsItemViewModel Store { get => _store; set => _store = value; }
    public IFormBuilderSettingsItemViewModel TruckType { get => _truckType; set => _truckType = value; }
    public IFormBuilderSettingsItemViewModel User { get => _user; set => _user = value; }
    public IFormBuilderSettingsItemViewModel TotalCbm { get => _totalCbm; set => _totalCbm = value; }
    public IFormBuilderSettingsItemViewModel CancelDate { get => _cancelDate; set => _cancelDate = value; }
    public IFormBuilderSettingsItemViewModel ShippingZone { get => _shippingZone; set => _shippingZone = value; }
    public IFormBuilderSettingsItemViewModel Carrier { get => _carrier; set => _carrier = value; }
    public IFormBuilderSettingsItemViewModel SuggestedPicker { get => _suggestedPicker; set => _suggestedPicker = value; }
    public IFormBuilderSettingsItemViewModel DatePrinted { get => _datePrinted; set => _datePrinted = value; }
    public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }
    public IFormBuilderSettingsItemViewModel Item { get => _item; set => _item = value; }
    public IFormBuilderSettingsItemViewModel ManufacturePartNumber { get => _manufacturePartNumber; set => _manufacturePartNumber = value; }
    public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
    public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
    public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
    public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }
    public IFormBuilderSettingsItemViewModel UOM { get => _uom; set => _uom = value; }
    public IFormBuilderSettingsItemViewModel ScannedQty { get => _scannedQty; set => _scannedQty = value; }
    public IFormBuilderSettingsItemViewModel ShipAvailable { get => _shipAvailable; set => _shipAvailable = value; }
    public IFormBuilderSettingsItemViewModel PickStatus { get => _pickStatus; set => _pickStatus = value; }
    public IFormBuilderSettingsItemViewModel ShipQty { get => _shipQty; set => _shipQty = value; }
    public IFormBuilderSettingsItemViewModel LandedCost { get => _landedCost; set => _landedCost = value; }
    public IFormBuilderSettingsItemViewModel Location { get => _location; set => _location = value; }
    public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }
    public IFormBuilderSettingsItemViewModel PalletNumber { get => _palletNumber; set => _palletNumber = value; }
    public IFormBuilderSettingsItemViewModel Consignment { get => _consignment; set => _consignment = value; }
    public IFormBuilderSettingsItemViewModel Status { get => _status; set => _status = value; }
    public IFormBuilderSettingsItemViewModel Weight { get => _weight; set => _weight = value; }
    public IFormBuilderSettingsItemViewModel Boxes { get => _boxes; set => _boxes = value; }
    public IFormBuilderSettingsItemViewModel Pallets { get => _pallets; set => _pallets = value; }
    public IFormBuilderSettingsItemViewModel PrintPackingSlip { get => _printPackingSlip; set => _printPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PrintPackingSlipByOrderQty { get => _printPackingSlipByOrderQty; set => _printPackingSlipByOrderQty = value; }
    public IFormBuilderSettingsItemViewModel QuickPrintPackingSlip { get => _quickPrintPackingSlip; set => _quickPrintPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PrintWithHiddenEmptyFreight { get => _printWithHiddenEmptyFreight; set => _printWithHiddenEmptyFreight = value; }
    public IFormBuilderSettingsItemViewModel PrintInvoiceAndPackingSlipByQty { get => _printInvoiceAndPackingSlipByQty; set => _printInvoiceAndPackingSlipByQty = value; }
    public IFormBuilderSettingsItemViewModel PrintBillOfLading { get => _printBillOfLading; set => _printBillOfLading = value; }
    public IFormBuilderSettingsItemViewModel PrintExternalPackingSlip { get => _printExternalPackingSlip; set => _printExternalPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PrintSsccPackingSlip { get => _printSsccPackingSlip; set => _printSsccPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PrintSsccPackingSlip4x6 { get => _printSsccPackingSlip4x6; set => _printSsccPackingSlip4x6 = value; }
    public IFormBuilderSettingsItemViewModel PrintSsccLabel { get => _printSsccLabel; set => _printSsccLabel = value; }
    public IFormBuilderSettingsItemViewModel PrintCases { get => _printCases; set => _printCases = value; }
    public IFormBuilderSettingsItemViewModel PrintGroupedCases { get => _printGroupedCases; set => _printGroupedCases = value; }
    public IFormBuilderSettingsItemViewModel PrintGenericLabel { get => _printGenericLabel; set => _printGenericLabel = value; }
    public IFormBuilderSettingsItemViewModel PrintReserveLabel { get => _printReserveLabel; set => _printReserveLabel = value; }
    public IFormBuilderSettingsItemViewModel PrintCartons { get => _printCartons; set => _printCartons = value; }
    public IFormBuilderSettingsItemViewModel PrintPallets { get => _printPallets; set => _printPallets = value; }
    public IFormBuilderSettingsItemViewModel PrintLtlLabels { get => _printLtlLabels; set => _printLtlLabels = value; }
    public IFormBuilderSettingsItemViewModel PrintLtlLabelsWithoutPackingSlip { get => _printLtlLabelsWithoutPackingSlip; set => _printLtlLabelsWithoutPackingSlip = value; }
    public IFormBuilderSettingsItemViewModel PrintSoPoAddressLabel { get => _printSoPoAddressLabel; set => _printSoPoAddressLabel = value; }
    /// <summary>
    /// Only Initialize replaces this list. Each call creates a new one, so items from an earlier
    /// Initialize are dropped from the list along with their marker state.
    /// </summary>
    public List<IFormBuilderSettingsItemViewModel> AllFields { get => _allFields; private set => _allFields = value; }

    #endregion

    /// <summary>
    /// Creates and initializes the 51 items one after another, awaiting each before starting the
    /// next. If any creation throws, the properties that follow keep their previous values (null on
    /// first use), and AllFields holds only the items finished so far.
    /// </summary>
    public override async Task Initialize()
    {
        // This must come before the first CreateViewModel call, because CreateViewModel appends to
        // AllFields.
        AllFields = new List<IFormBuilderSettingsItemViewModel>();
        // The order of these calls fixes the AllFields order. For example, if both Store and
        // Carrier were flagged, GetPutCustomFieldAfterColumnName would return Store's name,
        // because Store was added first.
        Store = await CreateViewModel();
        TruckType = await CreateViewModel();
        User = await CreateViewModel();
        TotalCbm = await CreateViewModel();
        CancelDate = await CreateViewModel();
        ShippingZone = await CreateViewModel();
        Carrier = await CreateViewModel();
        SuggestedPicker = await CreateViewModel();
        DatePrinted = await CreateViewModel();
        LineNumber = await CreateViewModel();
        Area = await CreateViewModel();
        ItemImage = await CreateViewModel();
        Item = await CreateViewModel();
        ManufacturePartNumber = await CreateViewModel();
        Description = await CreateViewModel();
        Brand = await CreateViewModel();
        Category = await CreateViewModel();
        Qty = await CreateViewModel();
        UOM = await CreateViewModel();
        ScannedQty = await CreateViewModel();
        ShipAvailable = await CreateViewModel();
        PickStatus = await CreateViewModel();
        ShipQty = await CreateViewModel();
        LandedCost = await CreateViewModel();
        Location = await CreateViewModel();
        LotNumber = await CreateViewModel();
        PalletNumber = await CreateViewModel();
        Consignment = await CreateViewModel();
        Status = await CreateViewModel();
        Weight = await CreateViewModel();
        Boxes = await CreateViewModel();
        Pallets = await CreateViewModel();
        // The print-option items are created through the same path, so they are also in AllFields
        // and can hold the custom-field marker just like the column items.
        PrintPackingSlip = await CreateViewModel();
        PrintPackingSlipByOrderQty = await CreateViewModel();
        QuickPrintPackingSlip = await CreateViewModel();
        PrintWithHiddenEmptyFreight = await CreateViewModel();
        PrintInvoiceAndPackingSlipByQty = await CreateViewModel();
        PrintBillOfLading = await CreateViewModel();
        PrintExternalPackingSlip = await CreateViewModel();
        PrintSsccPackingSlip = await CreateViewModel();
        PrintSsccPackingSlip4x6 = await CreateViewModel();
        PrintSsccLabel = await CreateViewModel();
        PrintCases = await CreateViewModel();
        PrintGroupedCases = await CreateViewModel();
        PrintGenericLabel = await CreateViewModel();
        PrintReserveLabel = await CreateViewModel();
        PrintCartons = await CreateViewModel();
        PrintPallets = await CreateViewModel();
        PrintLtlLabels = await CreateViewModel();
        PrintLtlLabelsWithoutPackingSlip = await CreateViewModel();
        PrintSoPoAddressLabel = await CreateViewModel();
    }

    /// <summary>
    /// Pushes each sub-model of the settings model into its matching item. It needs a completed
    /// Initialize, because every item property is dereferenced without a null check, and it also
    /// needs a non-null model after the base call.
    /// </summary>
    public override void SetModel(ShipOrderFormBuilderSettingsModel model)
    {
        // The base class gets the whole model before any item is touched, so whatever the base
        // stores is already in place when the item assignments run.
        base.SetModel(model);
        // Each item receives the sub-model object taken directly from the settings model, through
        // the item's own Model setter.
        Store.Model = model.Store;
        TruckType.Model = model.TruckType;
        User.Model = model.User;
        TotalCbm.Model = model.TotalCbm;
        CancelDate.Model = model.CancelDate;
        ShippingZone.Model = model.ShippingZone;
        Carrier.Model = model.Carrier;
        SuggestedPicker.Model = model.SuggestedPicker;
        DatePrinted.Model = model.DatePrinted;
        LineNumber.Model = model.LineNumber;
        Area.Model = model.Area;
        ItemImage.Model = model.ItemImage;
        Item.Model = model.Item;
        ManufacturePartNumber.Model = model.ManufacturePartNumber;
        Description.Model = model.Description;
        Brand.Model = model.Brand;
        Category.Model = model.Category;
        Qty.Model = model.Qty;
        UOM.Model = model.UOM;
        ScannedQty.Model = model.ScannedQty;
        ShipAvailable.Model = model.ShipAvailable;
        PickStatus.Model = model.PickStatus;
        ShipQty.Model = model.ShipQty;
        LandedCost.Model = model.LandedCost;
        Location.Model = model.Location;
        LotNumber.Model = model.LotNumber;
        PalletNumber.Model = model.PalletNumber;
        Consignment.Model = model.Consignment;
        Status.Model = model.Status;
        Weight.Model = model.Weight;
        Boxes.Model = model.Boxes;
        Pallets.Model = model.Pallets;
        PrintPackingSlip.Model = model.PrintPackingSlip;
        PrintPackingSlipByOrderQty.Model = model.PrintPackingSlipByOrderQty;
        QuickPrintPackingSlip.Model = model.QuickPrintPackingSlip;
        PrintWithHiddenEmptyFreight.Model = model.PrintWithHiddenEmptyFreight;
        PrintInvoiceAndPackingSlipByQty.Model = model.PrintInvoiceAndPackingSlipByQty;
        PrintBillOfLading.Model = model.PrintBillOfLading;
        PrintExternalPackingSlip.Model = model.PrintExternalPackingSlip;
        PrintSsccPackingSlip.Model = model.PrintSsccPackingSlip;
        PrintSsccPackingSlip4x6.Model = model.PrintSsccPackingSlip4x6;
        PrintSsccLabel.Model = model.PrintSsccLabel;
        PrintCases.Model = model.PrintCases;
        PrintGroupedCases.Model = model.PrintGroupedCases;
        PrintGenericLabel.Model = model.PrintGenericLabel;
        PrintReserveLabel.Model = model.PrintReserveLabel;
        PrintCartons.Model = model.PrintCartons;
        PrintPallets.Model = model.PrintPallets;
        PrintLtlLabels.Model = model.PrintLtlLabels;
        PrintLtlLabelsWithoutPackingSlip.Model = model.PrintLtlLabelsWithoutPackingSlip;
        PrintSoPoAddressLabel.Model = model.PrintSoPoAddressLabel;
    }

    /// <summary>
    /// Builds a new settings model from the items' current Model values each time it is called, so
    /// changes made through the items since SetModel show up in the result.
    /// </summary>
    public override ShipOrderFormBuilderSettingsModel GetModel()
    {
        // For the column items, a missing item gives a null sub-model instead of throwing, because
        // of the null-conditional access. The print-option entries read Model directly.
        return new ShipOrderFormBuilderSettingsModel
        {
            Store = Store?.Model,
            TruckType = TruckType?.Model,
            User = User?.Model,
            TotalCbm = TotalCbm?.Model,
            CancelDate = CancelDate?.Model,
            ShippingZone = ShippingZone?.Model,
            Carrier = Carrier?.Model,
            SuggestedPicker = SuggestedPicker?.Model,
            DatePrinted = DatePrinted?.Model,
            LineNumber = LineNumber?.Model,
            Area = Area?.Model,
            ItemImage = ItemImage?.Model,
            Item = Item?.Model,
            ManufacturePartNumber = ManufacturePartNumber?.Model,
            Description = Description?.Model,
            Brand = Brand?.Model,
            Category = Category?.Model,
            Qty = Qty?.Model,
            UOM = UOM?.Model,
            ScannedQty = ScannedQty?.Model,
            ShipAvailable = ShipAvailable?.Model,
            PickStatus = PickStatus?.Model,
            ShipQty = ShipQty?.Model,
            LandedCost = LandedCost?.Model,
            Location = Location?.Model,
            LotNumber = LotNumber?.Model,
            PalletNumber = PalletNumber?.Model,
            Consignment = Consignment?.Model,
            Status = Status?.Model,
            Weight = Weight?.Model,
            Boxes = Boxes?.Model,
            Pallets = Pallets?.Model,
            PrintPackingSlip = PrintPackingSlip.Model,
            PrintPackingSlipByOrderQty = PrintPackingSlipByOrderQty.Model,
            QuickPrintPackingSlip = QuickPrintPackingSlip.Model,
            PrintWithHiddenEmptyFreight = PrintWithHiddenEmptyFreight.Model,
            PrintInvoiceAndPackingSlipByQty = PrintInvoiceAndPackingSlipByQty.Model,
            PrintBillOfLading = PrintBillOfLading.Model,
            PrintExternalPackingSlip = PrintExternalPackingSlip.Model,
            PrintSsccPackingSlip = PrintSsccPackingSlip.Model,
            PrintSsccPackingSlip4x6 = PrintSsccPackingSlip4x6.Model,
            PrintSsccLabel = PrintSsccLabel.Model,
            PrintCases = PrintCases.Model,
            PrintGroupedCases = PrintGroupedCases.Model,
            PrintGenericLabel = PrintGenericLabel.Model,
            PrintReserveLabel = PrintReserveLabel.Model,
            PrintCartons = PrintCartons.Model,
            PrintPallets = PrintPallets.Model,
            PrintLtlLabels = PrintLtlLabels.Model,
            PrintLtlLabelsWithoutPackingSlip = PrintLtlLabelsWithoutPackingSlip.Model,
            PrintSoPoAddressLabel = PrintSoPoAddressLabel.Model
        };
    }

    /// <summary>
    /// Moves the "put custom field after" marker to the given item. The matching item gets its
    /// model flag set to true, and every other item in AllFields is cleared through
    /// UpdatePutCustomFieldAfter(false).
    /// </summary>
    public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
    {
        // Throws if Initialize has not created AllFields yet. Items assigned through the property
        // setters are not visited here.
        foreach (var formBuilderColumnSettingsViewModel in AllFields)
        {
            // Because both sides are typed as an interface, == compares references. For example,
            // passing Carrier sets Carrier's flag and clears the other 50. Passing an item that is
            // not in the list clears all 51.
            if (formBuilderColumnSettingsViewModel == model)
                formBuilderColumnSettingsViewModel.Model.PutCustomFieldAfter = true;
            else
                formBuilderColumnSettingsViewModel.UpdatePutCustomFieldAfter(false);
        }
    }

    /// <summary>
    /// Returns the display name of the first item in AllFields whose PutCustomFieldAfter is true.
    /// It returns null when AllFields is null, when no item is flagged, or when the flagged item's
    /// DisplayName is null.
    /// </summary>
    public string GetPutCustomFieldAfterColumnName()
    {
        // Both null-conditionals matter. The first lets this run before Initialize without
        // throwing. The second turns "no flagged item" into a null result instead of an exception.
        return AllFields
            ?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
    }

    /// <summary>
    /// The single factory for every item. Each item is resolved from the dependency locator, linked
    /// to this view model, initialized, and registered in AllFields before it is returned to
    /// Initialize.
    /// </summary>
    protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
    {
        var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
        // The parent link is set before the item's own Initialize runs, so the parent is already
        // assigned during that call.
        itemViewModel.ParentViewModel = this;
        // If the item's Initialize throws, the exception reaches the caller before the Add below.
        // The item then stays out of AllFields, and the property in Initialize is left unassigned.
        await itemViewModel.Initialize();
        // The item is appended only after its Initialize completes. This needs AllFields to
        // already exist, which is why Initialize creates the list before its first call here.
        AllFields.Add(itemViewModel);
        return itemViewModel;
    }
}
