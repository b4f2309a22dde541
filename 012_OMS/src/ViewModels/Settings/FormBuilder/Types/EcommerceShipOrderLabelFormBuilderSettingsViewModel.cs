using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;


/// <summary>
/// Settings for the ecommerce ship-order label: one item view model per field the label can show.
/// The items are only created in Initialize, so every property is null until then.
/// </summary>
public class EcommerceShipOrderLabelFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<EcommerceShipOrderLabelFormBuilderSettingsModel>, IEcommerceShipOrderLabelFormBuilderSettingsViewModel
{
    #region Private Fields
    
    private IFormBuilderSettingsItemViewModel _orderNumber;
    private IFormBuilderSettingsItemViewModel _date;
    private IFormBuilderSettingsItemViewModel _customerPo;
    private IFormBuilderSettingsItemViewModel _invoiceNumber;
    private IFormBuilderSettingsItemViewModel _vendorPoNumber;
    private IFormBuilderSettingsItemViewModel _packageType;
    private IFormBuilderSettingsItemViewModel _shipTo;
    private IFormBuilderSettingsItemViewModel _orderInformation;
    private IFormBuilderSettingsItemViewModel _memo;
    private IFormBuilderSettingsItemViewModel _termsAndConditions;
    private IFormBuilderSettingsItemViewModel _itemName;
    private IFormBuilderSettingsItemViewModel _sku;
    private IFormBuilderSettingsItemViewModel _description;
    private IFormBuilderSettingsItemViewModel _manufacturerPartNumber;
    private IFormBuilderSettingsItemViewModel _qty;
    private IFormBuilderSettingsItemViewModel _location;

    #endregion

    #region Public Properties

    public IFormBuilderSettingsItemViewModel OrderNumber => _orderNumber;

    public IFormBuilderSettingsItemViewModel Date => _date;
    
    public IFormBuilderSettingsItemViewModel CustomerPo => _customerPo;
    
    public IFormBuilderSettingsItemViewModel InvoiceNumber => _invoiceNumber;
    
    public IFormBuilderSettingsItemViewModel VendorPoNumber => _vendorPoNumber;
    
    
    public IFormBuilderSettingsItemViewModel PackageType => _packageType;
    
    public IFormBuilderSettingsItemViewModel ShipTo => _shipTo;
    
    public IFormBuilderSettingsItemViewModel OrderInformation => _orderInformation;
    
    public IFormBuilderSettingsItemViewModel Memo => _memo;

    public IFormBuilderSettingsItemViewModel TermsAndConditions => _termsAndConditions;

    public IFormBuilderSettingsItemViewModel ItemName => _itemName;

    public IFormBuilderSettingsItemViewModel Sku => _sku;

    public IFormBuilderSettingsItemViewModel Description => _description;

    public IFormBuilderSettingsItemViewModel ManufacturerPartNumber => _manufacturerPartNumber;

    public IFormBuilderSettingsItemViewModel Qty => _qty;

    public IFormBuilderSettingsItemViewModel Location => _location;


    #endregion

    #region Public Methods

    /// <summary>
    /// Creates one item per label field. Each await finishes before the next starts, so the items
    /// are created in the order listed. Run this before anything that reads or sets the items'
    /// Model.
    /// </summary>
    public override async Task Initialize()
    {
        OrderNumber = await CreateViewModel();
        Date = await CreateViewModel();
        CustomerPo = await CreateViewModel();
        InvoiceNumber = await CreateViewModel();
        VendorPoNumber = await CreateViewModel();
        PackageType = await CreateViewModel();
        ShipTo = await CreateViewModel();
        OrderInformation = await CreateViewModel();
        Memo = await CreateViewModel();
        TermsAndConditions = await CreateViewModel();
        ItemName = await CreateViewModel();
        Sku = await CreateViewModel();
        Description = await CreateViewModel();
        ManufacturerPartNumber = await CreateViewModel();
        Qty = await CreateViewModel();
        Location = await CreateViewModel();
    }

    /// <summary>
    /// Builds a fresh settings model from the current items. The null-conditional reads let this
    /// run before Initialize: any field whose item is still null comes out as a null entry instead
    /// of throwing. A field added here also needs a backing item created in Initialize, or it is
    /// always saved as null.
    /// </summary>
    public override EcommerceShipOrderLabelFormBuilderSettingsModel GetModel()
    {
        return new EcommerceShipOrderLabelFormBuilderSettingsModel
        {
            OrderNumber = OrderNumber?.Model,
            Date = Date?.Model,
            CustomerPo = CustomerPo?.Model,
            InvoiceNumber = InvoiceNumber?.Model,
            VendorPoNumber = VendorPoNumber?.Model,
            PackageType = PackageType?.Model,
            ShipTo = ShipTo?.Model,
            OrderInformation = OrderInformation?.Model,
            Memo = Memo?.Model,
            TermsAndConditions = TermsAndConditions?.Model,
            ItemName = ItemName?.Model,
            Sku = Sku?.Model,
            Description = Description?.Model,
            ManufacturerPartNumber = ManufacturerPartNumber?.Model,
            Qty = Qty?.Model,
            Location = Location?.Model
        };
    }

    #endregion
}
