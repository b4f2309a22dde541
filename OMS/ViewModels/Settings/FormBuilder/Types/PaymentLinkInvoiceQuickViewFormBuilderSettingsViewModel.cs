using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

/// <summary>
/// Settings view model for the invoice quick view that customers open from a payment link. The
/// invoice header fields (Customer through Store) and the per-item columns (ItemImage through
/// ItemAmount) are all plain IFormBuilderSettingsItemViewModel items, and GetModel maps each one to
/// the matching property of PaymentLinkInvoiceQuickViewFormBuilderSettingsModel.
/// </summary>
public class PaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<PaymentLinkInvoiceQuickViewFormBuilderSettingsModel>,
    IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel
{
    /// <summary>
    /// The backing fields are written only by the private setters, which are called only from
    /// Initialize. Outside code can read the items but cannot replace them.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _customer;
    private IFormBuilderSettingsItemViewModel _saleRepresentative;
    private IFormBuilderSettingsItemViewModel _paymentTerm;
    private IFormBuilderSettingsItemViewModel _invoiceNumber;
    private IFormBuilderSettingsItemViewModel _billingAddress;
    private IFormBuilderSettingsItemViewModel _shippingAddress;
    private IFormBuilderSettingsItemViewModel _invoiceDate;
    private IFormBuilderSettingsItemViewModel _dueDate;
    private IFormBuilderSettingsItemViewModel _customerPo;
    private IFormBuilderSettingsItemViewModel _user;
    private IFormBuilderSettingsItemViewModel _store;
    private IFormBuilderSettingsItemViewModel _itemImage;
    private IFormBuilderSettingsItemViewModel _itemName;
    private IFormBuilderSettingsItemViewModel _itemDescription;
    private IFormBuilderSettingsItemViewModel _itemQty;
    private IFormBuilderSettingsItemViewModel _itemUom;
    private IFormBuilderSettingsItemViewModel _itemPrice;
    private IFormBuilderSettingsItemViewModel _itemDiscount;
    private IFormBuilderSettingsItemViewModel _itemAmount;

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Customer' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel Customer { get => _customer; set => _customer = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Sales representative' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel SaleRepresentative { get => _saleRepresentative; set => _saleRepresentative = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Payment term' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel PaymentTerm { get => _paymentTerm; set => _paymentTerm = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Invoice number' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel InvoiceNumber { get => _invoiceNumber; set => _invoiceNumber = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Billing address' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel BillingAddress { get => _billingAddress; set => _billingAddress = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Shipping address' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ShippingAddress { get => _shippingAddress; set => _shippingAddress = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Date' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel InvoiceDate { get => _invoiceDate; set => _invoiceDate = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Due date' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel DueDate { get => _dueDate; set => _dueDate = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Customer p.o.' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel CustomerPo { get => _customerPo; set => _customerPo = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'User' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel User { get => _user; set => _user = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Store' of an invoice to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel Store { get => _store; set => _store = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Image' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Name' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Description' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemDescription { get => _itemDescription; set => _itemDescription = value; }

    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Qty' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemQty { get => _itemQty; set => _itemQty = value; }
    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Uom' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemUom { get => _itemUom; set => _itemUom = value; }
    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Price' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemPrice { get => _itemPrice; set => _itemPrice = value; }
    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Discount' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemDiscount { get => _itemDiscount; set => _itemDiscount = value; }
    /// <summary>
    /// Gets the <see cref="IFormBuilderSettingsItemViewModel"/> containing the settings for the 'Amount' of an item to be shown in the 'Payment Link Quick View'.
    /// </summary>
    public IFormBuilderSettingsItemViewModel ItemAmount { get => _itemAmount; set => _itemAmount = value; }
    
    /// <summary>
    /// Assigns a separate item view model to each of the nineteen fields, awaiting each call before
    /// starting the next. A new field must be added here, as a property, and in GetModel. If it is
    /// left out here, its property stays null, and GetModel then throws for it.
    /// </summary>
    public override async Task Initialize()
    {
        Customer = await CreateViewModel();
        SaleRepresentative = await CreateViewModel();
        PaymentTerm = await CreateViewModel();
        InvoiceNumber = await CreateViewModel();
        BillingAddress = await CreateViewModel();
        ShippingAddress = await CreateViewModel();
        InvoiceDate = await CreateViewModel();
        DueDate = await CreateViewModel();
        CustomerPo = await CreateViewModel();
        User = await CreateViewModel();
        Store = await CreateViewModel();
        // The per-item column settings start here. They are created after the invoice header
        // fields, in the same order the properties are declared.
        ItemImage = await CreateViewModel();
        ItemName = await CreateViewModel();
        ItemDescription = await CreateViewModel();
        ItemQty = await CreateViewModel();
        ItemUom = await CreateViewModel();
        ItemPrice = await CreateViewModel();
        ItemDiscount = await CreateViewModel();
        ItemAmount = await CreateViewModel();
    }

    /// <summary>
    /// Reads .Model from every item directly, with no null-conditional. This method therefore
    /// requires Initialize to have completed. If it is called earlier, the first item still null
    /// throws a NullReferenceException and no model is returned. Each call builds a new model
    /// object from the current item models.
    /// </summary>
    public override PaymentLinkInvoiceQuickViewFormBuilderSettingsModel GetModel()
    {
        return new PaymentLinkInvoiceQuickViewFormBuilderSettingsModel()
        {
            Customer = Customer.Model,
            SaleRepresentative = SaleRepresentative.Model,
            PaymentTerm = PaymentTerm.Model,
            InvoiceNumber = InvoiceNumber.Model,
            BillingAddress = BillingAddress.Model,
            ShippingAddress = ShippingAddress.Model,
            InvoiceDate = InvoiceDate.Model,
            DueDate = DueDate.Model,
            CustomerPo = CustomerPo.Model,
            User = User.Model,
            Store = Store.Model,
            ItemImage = ItemImage.Model,
            ItemName = ItemName.Model,
            ItemDescription = ItemDescription.Model,
            ItemQty = ItemQty.Model,
            ItemUom = ItemUom.Model,
            ItemPrice = ItemPrice.Model,
            ItemDiscount = ItemDiscount.Model,
            ItemAmount = ItemAmount.Model
        };
    }
}
