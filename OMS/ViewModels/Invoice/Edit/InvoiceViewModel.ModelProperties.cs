/*
 * Exposes the invoice editor's bindable properties. Most of them read and write straight through
 * to the underlying InvoiceModel via SetProperty, while display text, lookup lists and the
 * transaction panel live in view-model fields. Setters act only when SetProperty reports a change,
 * and then cascade: the invoice date updates the due date, addresses refresh their formatted text,
 * and tax or warehouse changes revalidate items or the info panel. A shipping-address or warehouse
 * change can also start an order-level tax recalculation. Validation attributes group rules by tab
 * name, and several rules are switched on or off by other properties such as IsInReview,
 * SupportTax and CustomerPoRequiredByCustomer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Core;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Attributes;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.ECommerce.Models;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.TransactionPanel;
using SimpleInjector;
using Entry = OMS.ViewModels.Core.Attributes.ActionRuleAttribute;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
    ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISyncEntityViewModel, IIdModel, IInvoiceDetailedPanelParent,
    IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
{
    #region Model Properties

    [RequiredRule(Order = 0, RuleGroup = "Info Tab")]
    public DateTime? InvoiceDate
    {
        get => Model.InvoiceDate;
        set
        {
            // UpdateDueDate runs only when SetProperty reports the stored date actually changed,
            // so assigning the same value triggers no due-date update.
            if (SetProperty(() => InvoiceDate, Model, value))
            {
                UpdateDueDate();
            }
        }
    }

    /// <summary>
    /// The required check is disabled while IsInReview is true.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsInReview), RuleGroup = "Info Tab")]
    public DateTime? DueDate
    {
        get => Model.DueDate;
        set => SetProperty(() => DueDate, Model, value);
    }

    /// <summary>
    /// Formatted text derived from OrderBillingAddress, kept in a field rather than in the model.
    /// </summary>
    public string BillingAddress
    {
        get => _billingAddress;
        set => SetProperty(() => BillingAddress, ref _billingAddress, value);
    }

    public OrderAddressDto OrderBillingAddress
    {
        get => Model.OrderBillingAddress;
        set
        {
            if (SetProperty(() => OrderBillingAddress, Model, value))
            {
                // A null address clears the text instead of being formatted.
                BillingAddress = value != null ? AddressHelper.FormatOrderAddress(value) : null;
            }
        }
    }

    public string ShippingAddress
    {
        get => _shippingAddress;
        set => SetProperty(() => ShippingAddress, ref _shippingAddress, value);
    }
    
    [Entry(Order = 0, Action = nameof(ValidateShippingAddress), RuleGroup = "Info Tab")]
    public OrderAddressDto OrderShippingAddress
    {
        get => Model.OrderShippingAddress;
        set
        {
            if (SetProperty(() => OrderShippingAddress, Model, value))
            {
                // The extended formatter is told whether to omit the customer name, based on
                // HideCustomerNameOnShipToAddress.
                ShippingAddress = value != null
                    ? AddressHelper.FormatOrderAddressEx(value,
                        hideCustomerName: HideCustomerNameOnShipToAddress)
                    : null;

                if (AutomaticallyTaxRecalculation)
                {
                    // The recalculation is started without being awaited, so the setter returns
                    // before any new tax figures are in place.
                    RecalculateTaxOrderLevel().Forget();
                }
            }
        }
    }

    [RequiredRule(RuleGroup = "Info Tab")]
    public CustomerShortDto SelectedCustomer
    {
        get => Model.Customer;
        // The setter never calls SetProperty; storing the customer is left to
        // OnSelectedCustomerChanged, which is started without being awaited.
        set => OnSelectedCustomerChanged(value).Forget();
    }

    /// <summary>
    /// The PO is demanded only when editing is allowed, the invoice does not combine several sale
    /// orders, and the customer requires it. The cached _customerRequiresCustomerPo overrides the
    /// model flag whenever it is not null, e.g. a cached false with Model.CustomerPoRequired true
    /// yields false.
    /// </summary>
    public bool CustomerPoRequiredByCustomer =>
        CanModify &&
        !IsCombinedSaleOrderInvoice &&
        (_customerRequiresCustomerPo ?? Model.CustomerPoRequired);
    /// <summary>
    /// A null list makes the lifted comparison false, so null, zero or one sale order numbers all
    /// count as not combined.
    /// </summary>
    private bool IsCombinedSaleOrderInvoice => Model.SaleOrderNumbers?.Count > 1;

    /// <summary>
    /// The PO rule also checks null values and is active only while CustomerPoRequiredByCustomer is
    /// true; the 25-character limit runs after it.
    /// </summary>
    [Entry(Order = 0, Action = nameof(IsCustomerPoEntered), ValidateNullValue = true,
        ErrorMessage = "Customer PO is required for this customer. Please enter a PO number before saving.", IsEnableValidationProperty = nameof(CustomerPoRequiredByCustomer), RuleGroup = "Info Tab")]
    [StringLengthRule(25, Order = 1, RuleGroup = "Info Tab")]
    public string CustomerPO
    {
        get => Model.CustomerPO;
        set => SetProperty(() => CustomerPO, Model, value);
    }

    [EmailRule(RuleGroup = "Info Tab")]
    public string Email
    {
        get => Model.Email;
        set => SetProperty(() => Email, Model, value);
    }

    #endregion

    public TransactionPanelViewModel TransactionPanel
    {
        get => _transactionPanel;
        set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
    }

    public ObservableRangeCollection<TaxItemDto> TaxItems
    {
        get => _taxItems;
        set => SetProperty(() => TaxItems, ref _taxItems, value);
    }

    #region Taxes

    /// <summary>
    /// The required rule applies only when SupportTax is true, while CheckSameTaxItems runs even
    /// for null.
    /// </summary>
    [RequiredRule(Order = 0, RuleGroup = "Items Tab", IsEnableValidationProperty = nameof(SupportTax))]
    [Entry(Order = 1, Action = nameof(CheckSameTaxItems), ValidateNullValue = true,
        ErrorMessage = "Sales tax item cannot be the same as order tax item", RuleGroup = "Items Tab")]
    public TaxItemDto TaxItem
    {
        get => Model.TaxItem;
        set
        {
            if (SetProperty(() => TaxItem, Model, value))
            {
                // A null tax item resets the rate to zero; if that changes the rate, the TaxRate
                // setter recalculates item amounts.
                TaxRate = TaxItem?.TaxRate ?? decimal.Zero;

                if (value != null && value.IsNonTaxOption)
                {
                    SetNonTax().Forget();
                }

                // Every non-empty row is revalidated here, group rows included, unlike the amount
                // recalculation in TaxRate.
                foreach (var invoiceItemViewModel in OrderItems.Where(x => !x.IsEmptyItem))
                {
                    invoiceItemViewModel.ValidateItem();
                }
            }
        }
    }

    public decimal TaxRate
    {
        get => Model.TaxRate;
        set
        {
            if (SetProperty(() => TaxRate, Model, value))
            {
                // Group and group-footer rows carry no amount of their own and are skipped; ToList
                // takes a snapshot, so the loop is not disturbed if CalculateAmount alters
                // OrderItems.
                foreach (var invoiceItemViewModel in OrderItems.Where(x =>
                             !x.IsEmptyItem && x is not InvoiceGroupItemViewModel and not InvoiceGroupFooterItemViewModel)
                             .ToList())
                {
                    invoiceItemViewModel.CalculateAmount();
                }
            }
        }
    }
    #endregion



    #region Discount

    public decimal? DiscountRate
    {
        get => Model.DiscountRate;
        set => SetProperty(() => DiscountRate, Model, value);
    }

    /// <summary>
    /// Held in a field, not in the model, unlike the other discount values.
    /// </summary>
    public decimal? ItemsDiscountAmount
    {
        get => _itemsDiscountAmount;
        set => SetProperty(() => ItemsDiscountAmount, ref _itemsDiscountAmount, value);
    }

    public decimal? DiscountAmount
    {
        get => Model.DiscountAmount;
        set => SetProperty(() => DiscountAmount, Model, value);
    }

    public bool DiscountTaxable
    {
        get => Model.DiscountTaxable;
        set => SetProperty(() => DiscountTaxable, Model, value);
    }
    #endregion

    #region Warehouse
    [RequiredRule(RuleGroup = "Info Tab")]
    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set
        {
            if (SetProperty(() => Warehouse, Model, value))
            {
                ValidateInfoPanel();
                // The allocation warehouse follows the main warehouse's default and becomes null
                // when the warehouse is cleared. Its own setter then revalidates the info panel
                // and Warehouse again.
                AllocationWarehouse = Warehouse?.AllocationWarehouse;
                Validate(() => AllocationWarehouses);

                if (AutomaticallyTaxRecalculation)
                {
                    RecalculateTaxOrderLevel().Forget();
                }
            }
        }
    }

    /// <summary>
    /// The error text comes from the AllocationStoreDuplicateErrorMessage resource code rather than
    /// a literal message.
    /// </summary>
    [Entry(Action = nameof(ValidateAllocationStore), ErrorMessageCode = "AllocationStoreDuplicateErrorMessage", RuleGroup = "Info Tab")]
    public WarehouseDto AllocationWarehouse
    {
        get => Model.AllocationWarehouse;
        set
        {
            if (SetProperty(() => AllocationWarehouse, Model, value))
            {
                ValidateInfoPanel();
                // Warehouse is revalidated as well, so its error state follows the new allocation
                // choice.
                Validate(() => Warehouse);
            }
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => SetProperty(() => Warehouses, ref _warehouses, value);
    }

    public ObservableRangeCollection<WarehouseDto> AllocationWarehouses
    {
        get => _allocationWarehouses;
        set => SetProperty(() => AllocationWarehouses, ref _allocationWarehouses, value);
    }
    #endregion

    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set => SetProperty(() => Brands, ref _brands, value);
    }

    /// <summary>
    /// Categories is a plain List, so the view hears only about a whole-list replacement, whereas
    /// Brands, Warehouses and AllocationWarehouses are observable collections that also report item
    /// changes.
    /// </summary>
    public List<NameDescriptionDto> Categories
    {
        get => _categories;
        set => SetProperty(() => Categories, ref _categories, value);
    }
}
