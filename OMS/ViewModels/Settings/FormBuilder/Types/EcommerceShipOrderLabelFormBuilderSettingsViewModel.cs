/*
 * Keeps one settings-item view model for each of the sixteen fields of the e-commerce ship order
 * label form, and turns them back into an EcommerceShipOrderLabelFormBuilderSettingsModel.
 * Initialize must run first: it fills every item property by awaiting the base class's
 * CreateViewModel once per field. GetModel then reads each item's current Model into a fresh
 * settings model. The usual order is therefore to create the items, let them be edited, and then
 * call GetModel to collect the result.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;


public class EcommerceShipOrderLabelFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<EcommerceShipOrderLabelFormBuilderSettingsModel>, IEcommerceShipOrderLabelFormBuilderSettingsViewModel
{
    #region Private Fields
    
    /// <summary>
    /// Each field backs the property of the same name below and stays null until Initialize assigns
    /// it. The properties are plain pass-throughs that raise no change notification, so replacing
    /// an item after something has bound to the old one is not announced.
    /// </summary>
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

    public IFormBuilderSettingsItemViewModel OrderNumber { get => _orderNumber; set => _orderNumber = value; }

    public IFormBuilderSettingsItemViewModel Date { get => _date; set => _date = value; }
    
    public IFormBuilderSettingsItemViewModel CustomerPo { get => _customerPo; set => _customerPo = value; }
    
    public IFormBuilderSettingsItemViewModel InvoiceNumber { get => _invoiceNumber; set => _invoiceNumber = value; }
    
    public IFormBuilderSettingsItemViewModel VendorPoNumber { get => _vendorPoNumber; set => _vendorPoNumber = value; }
    
    
    public IFormBuilderSettingsItemViewModel PackageType { get => _packageType; set => _packageType = value; }
    
    public IFormBuilderSettingsItemViewModel ShipTo { get => _shipTo; set => _shipTo = value; }
    
    public IFormBuilderSettingsItemViewModel OrderInformation { get => _orderInformation; set => _orderInformation = value; }
    
    public IFormBuilderSettingsItemViewModel Memo { get => _memo; set => _memo = value; }

    public IFormBuilderSettingsItemViewModel TermsAndConditions { get => _termsAndConditions; set => _termsAndConditions = value; }

    public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }

    public IFormBuilderSettingsItemViewModel Sku { get => _sku; set => _sku = value; }

    public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }

    public IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get => _manufacturerPartNumber; set => _manufacturerPartNumber = value; }

    public IFormBuilderSettingsItemViewModel Qty { get => _qty; set => _qty = value; }

    public IFormBuilderSettingsItemViewModel Location { get => _location; set => _location = value; }


    #endregion

    #region Public Methods

    /// <summary>
    /// Creates the items one after another in the order listed, because each await finishes before
    /// the next CreateViewModel call starts. Assigning through the properties writes the backing
    /// fields directly.
    /// </summary>
    public override async Task Initialize()
    {
        // A new label field needs a backing field, a property, a line here and an entry in
        // GetModel, or its item stays null and its value is dropped from the result.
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
    /// Builds a new settings model on every call and copies each item's current Model reference
    /// into the property of the same name.
    /// </summary>
    public override EcommerceShipOrderLabelFormBuilderSettingsModel GetModel()
    {
        // The null-conditional reads mean a call made before Initialize does not throw. It returns
        // a model whose sixteen fields are all null.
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
