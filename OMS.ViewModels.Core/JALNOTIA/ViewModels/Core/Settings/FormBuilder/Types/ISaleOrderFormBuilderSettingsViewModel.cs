/*
 * Describes a view model holding one IFormBuilderSettingsItemViewModel for each named sale order
 * field, from LineNumber to RequestedShipDate, plus a link back to the parent form builder
 * settings view model. Data comes in through SetModel, which takes a
 * SaleOrderFormBuilderSettingsModel. It goes out through GetModel, which returns one. The item
 * properties hold the editable state between those two calls. Initialize is asynchronous, and the
 * interface sets no required order between it and the model methods.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types;

public interface ISaleOrderFormBuilderSettingsViewModel
{
    /// <summary>
    /// Link back to the containing form builder settings view model, settable from outside like
    /// every item property here.
    /// </summary>
    IFormBuilderSettingsViewModel ParentViewModel { get; set; }

    /// <summary>
    /// Every item property is settable, so a whole item can be replaced and not only edited.
    /// SetModel and GetModel are the only members here that exchange data with the model type.
    /// </summary>
    IFormBuilderSettingsItemViewModel LineNumber { get; set; }

    IFormBuilderSettingsItemViewModel Area { get; set; }

    IFormBuilderSettingsItemViewModel OriginalQty { get; set; }

    IFormBuilderSettingsItemViewModel Qty { get; set; }

    IFormBuilderSettingsItemViewModel Item { get; set; }

    IFormBuilderSettingsItemViewModel Sku { get; set; }

    IFormBuilderSettingsItemViewModel Description { get; set; }

    IFormBuilderSettingsItemViewModel ManufacturePartNumber { get; set; }

    IFormBuilderSettingsItemViewModel Brand { get; set; }

    IFormBuilderSettingsItemViewModel Category { get; set; }

    IFormBuilderSettingsItemViewModel Rate { get; set; }

    IFormBuilderSettingsItemViewModel Amount { get; set; }

    IFormBuilderSettingsItemViewModel Tax { get; set; }

    IFormBuilderSettingsItemViewModel TaxAmount { get; set; }

    IFormBuilderSettingsItemViewModel RemainingToShip { get; set; }

    IFormBuilderSettingsItemViewModel SplitShipQTY { get; set; }

    IFormBuilderSettingsItemViewModel SplitShipQTYByCase { get; set; }

    IFormBuilderSettingsItemViewModel Settings { get; set; }

    IFormBuilderSettingsItemViewModel Avail { get; set; }

    IFormBuilderSettingsItemViewModel Status { get; set; }

    IFormBuilderSettingsItemViewModel LotNumber { get; set; }

    IFormBuilderSettingsItemViewModel PurchaseDate { get; set; }

    IFormBuilderSettingsItemViewModel Channel { get; set; }

    IFormBuilderSettingsItemViewModel UOM { get; set; }

    IFormBuilderSettingsItemViewModel Invoiced { get; set; }

    IFormBuilderSettingsItemViewModel ScheduleToShip { get; set; }

    IFormBuilderSettingsItemViewModel Shipped { get; set; }

    IFormBuilderSettingsItemViewModel WorkOrder { get; set; }

    IFormBuilderSettingsItemViewModel Document { get; set; }

    IFormBuilderSettingsItemViewModel Image { get; set; }

    IFormBuilderSettingsItemViewModel Cost { get; set; }

    IFormBuilderSettingsItemViewModel Discount { get; set; }

    IFormBuilderSettingsItemViewModel UnitsPerCase { get; set; }

    IFormBuilderSettingsItemViewModel NumOfCases { get; set; }

    IFormBuilderSettingsItemViewModel CasePerPallet { get; set; }

    IFormBuilderSettingsItemViewModel NumOfPallets { get; set; }

    IFormBuilderSettingsItemViewModel PiecesQty { get; set; }

    IFormBuilderSettingsItemViewModel RatePerPiece { get; set; }

    IFormBuilderSettingsItemViewModel SplitShipping { get; set; }

    IFormBuilderSettingsItemViewModel LoadSplitShipQty { get; set; }

    IFormBuilderSettingsItemViewModel Store { get; set; }

    IFormBuilderSettingsItemViewModel AllocationStore { get; set; }

    IFormBuilderSettingsItemViewModel CancelDate { get; set; }

    IFormBuilderSettingsItemViewModel UseForPo { get; set; }

    IFormBuilderSettingsItemViewModel Carrier { get; set; }

    IFormBuilderSettingsItemViewModel DepositDue { get; set; }
    
    IFormBuilderSettingsItemViewModel RequestedShipDate { get; set; }

    /// <summary>
    /// Returns a Task, so callers must await it to know that initialization has finished.
    /// </summary>
    Task Initialize();

    /// <summary>
    /// Returns the settings as a SaleOrderFormBuilderSettingsModel, the same type that SetModel
    /// accepts.
    /// </summary>
    SaleOrderFormBuilderSettingsModel GetModel();

    void SetModel(SaleOrderFormBuilderSettingsModel model);
}
