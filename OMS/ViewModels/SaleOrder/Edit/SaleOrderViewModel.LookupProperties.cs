/*
 * Declares the bindable properties that the sale order edit screen reads and writes. Most of them
 * pass straight through to the wrapped Model, and the rest keep their value in a private field on
 * the view model. Several setters set IsChanged only when SetProperty returns true, but the
 * IsChanged override ignores those writes until the view model is initialized. Changing the brand
 * or label selection also starts asynchronous work: the checklist reloads or the labels refresh,
 * without the setter awaiting the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using NLog;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Taxes;
using OMS.Domain.Extensions;
using OMS.Models.Shared.Customer;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Extensions;
using OMS.Client.Data;
using OMS.Quoting.Models.CustomerPrice;
using OMS.CashRegister;
using OMS.Shared.Common;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;

using OMS.Quoting.Models;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Utils.Exceptions;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel,
        SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
    ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder
{
    /// <summary>
    /// Plain auto-property, so replacing the whole collection raises no change notification; the
    /// screen only sees changes made to the collection itself.
    /// </summary>
    public ObservableRangeCollection<SaleOrderItemExpenseItemViewModel> Expenses { get; set; }

    private SaleOrderSplitShippingBalancePanelViewModel _saleOrderSplitShippingBalancePanel;

    public SaleOrderSplitShippingBalancePanelViewModel SaleOrderSplitShippingBalancePanel
    {
        get => _saleOrderSplitShippingBalancePanel;
        // Backed by a field, so the panel belongs to the view model and is not stored on Model.
        set => SetProperty(() => SaleOrderSplitShippingBalancePanel, ref _saleOrderSplitShippingBalancePanel, value);
    }

    public decimal? DiscountRate
    {
        get => Model.DiscountRate;
        // Writes through to Model.DiscountRate but does not set IsChanged, unlike the ShippingZone
        // or Currency setters.
        set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value);
    }

    /// <summary>
    /// Kept only on the view model, unlike DiscountAmount, which is stored on Model.
    /// </summary>
    private decimal? _itemsDiscountAmount;

    public decimal? ItemsDiscountAmount
    {
        get => _itemsDiscountAmount;
        set => SetProperty(() => ItemsDiscountAmount, ref _itemsDiscountAmount, value);
    }

    public decimal? DiscountAmount
    {
        get => Model.DiscountAmount;
        set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value);
    }

    public bool DiscountTaxable
    {
        get => Model.DiscountTaxable;
        set => SetProperty(() => DiscountTaxable, () => Model.DiscountTaxable, Model, value);
    }

    public CustomerHoldOnInfoModel CustomerHoldOnInfo { get; set; }

    public bool UseCustomerAddressOnPo
    {
        get => Model.UseCustomerAddressOnPo;
        set
        {
            // IsChanged is set only when SetProperty returns true, so assigning the current value
            // again leaves the dirty flag alone.
            if (SetProperty(() => UseCustomerAddressOnPo, () => Model.UseCustomerAddressOnPo, Model, value))
                IsChanged = true;
        }
    }

    public bool DropShipByDefault { get; set; }
    public CompanySettingsAllocationType DefaultAllocationType { get; set; }

    public bool SaleOrderDisplayCheckStockStatusForNonOrderableItems { get; set; }

    public bool RequireTruckType
    {
        get => Model.RequireTruckType;
        set => SetProperty(() => RequireTruckType, () => Model.RequireTruckType, Model, value);
    }

    /// <summary>
    /// Validation for this property runs through ValidateShippingZone, with ValidateNullValue set
    /// to true, and its message is grouped under the "Info Tab" rule group.
    /// </summary>
    [ActionRule(Action = nameof(ValidateShippingZone), ErrorMessage = "“Shipping Zone” field is required",
        ValidateNullValue = true, RuleGroup = "Info Tab")]
    public NameDto ShippingZone
    {
        get => Model.ShippingZone;
        set
        {
            if (SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value))
                IsChanged = true;
        }
    }

    public CurrencyDto Currency
    {
        get => Model.Currency;
        set
        {
            if (SetProperty(() => Currency, () => Model.Currency, Model, value))
            {
                IsChanged = true;
            }
        }
    }
    
    /// <summary>
    /// Computed on every read and raises no notification of its own. It is null when Model,
    /// ExchangeRate or Total is null; for example, a Total of 100 with an ExchangeRate of 1.25
    /// gives 125.
    /// </summary>
    public decimal? CurrencyTotal
    {
        get
        {
            return Total * Model?.ExchangeRate;
        }
    }  

    /// <summary>
    /// Item source for the shipping zone choice; the selected value itself is stored in
    /// Model.ShippingZone.
    /// </summary>
    private ObservableRangeCollection<NameDto> _zones;

    public ObservableRangeCollection<NameDto> Zones
    {
        get => _zones;
        set => SetProperty(() => Zones, ref _zones, value);
    }

    private ObservableRangeCollection<NameDto> _countries;

    public ObservableRangeCollection<NameDto> Countries
    {
        get => _countries;
        set => SetProperty(() => Countries, ref _countries, value);
    }

    public TaxItemDto DefaultTaxItem { get; set; }

    /// <summary>
    /// Inverse of RequireTruckType with no setter, so the screen sees a new value only if a change
    /// notification is raised for this name.
    /// </summary>
    public bool NotRequireTruckType => !RequireTruckType;

    /// <summary>
    /// Reads Model.RequireShippingDate directly, with no matching settable property in this part.
    /// </summary>
    public bool NotRequireShippingDate => !Model.RequireShippingDate;

    public bool SupportTax { get; set; }

    public bool CanSearchOnlyServiceItems { get; set; }

    public bool ShippingZoneRequired { get; set; }

    public bool UseExpenses { get; set; }

    private bool _isChanged;
    /// <summary>
    /// Every write made before IsInitialized is true is stored as false. Setters that run while the
    /// order is being loaded therefore cannot mark it dirty.
    /// </summary>
    public override bool IsChanged
    {
        get => _isChanged;
        set
        {
            if (IsInitialized)
                _isChanged = value;
            else
                _isChanged = false;
        }
    }

    /// <summary>
    /// Plain auto-property whose value is not taken from or written to Model here.
    /// </summary>
    public CheckPriceCostModel SaveModel { get; set; }

    #region Brands

    private List<BrandDto> _brands;

    public List<BrandDto> Brands
    {
        get => _brands;
        set => SetProperty(() => Brands, ref _brands, value);
    }

    public List<BrandDto> SelectedBrands
    {
        get => Model.Brands;
        set
        {
            // SetProperty's result controls both steps below, so setting the same list again
            // neither marks the order changed nor reloads the checklist.
            if (SetProperty(() => SelectedBrands, () => Model.Brands, Model, value))
            {
                IsChanged = true;
                // Forget starts the checklist reload without awaiting it, so the setter returns
                // before the reload finishes and any error is not seen here.
                LoadOrderChecklistAsync().Forget();
            }
        }
    }

    #endregion

    #region Category

    private List<NameDescriptionDto> _categories;

    public List<NameDescriptionDto> Categories
    {
        get => _categories;
        set => SetProperty(() => Categories, ref _categories, value);
    }

    public OrderChecklistDto OrderChecklist
    {
        get => Model.OrderChecklist;
        set
        {
            // Stored on Model, so the chosen checklist is kept with the order; the available
            // options come from Checklists.
            if (SetProperty(() => OrderChecklist, () => Model.OrderChecklist, Model, value))
                IsChanged = true;
        }
    }

    #endregion

    /// <summary>
    /// Available checklists, kept separate from the OrderChecklist selected on Model.
    /// </summary>
    private ObservableRangeCollection<OrderChecklistDto> _checklists;

    public ObservableRangeCollection<OrderChecklistDto> Checklists
    {
        get => _checklists;
        set => SetProperty(() => Checklists, ref _checklists, value);
    }

    public List<NameDescriptionDto> SelectedCategories
    {
        get => Model.Categories;
        set
        {
            // Same pattern as the brands: the selection lives on Model and IsChanged is set only
            // when the value actually changed.
            if (SetProperty(() => SelectedCategories, () => Model.Categories, Model, value))
                IsChanged = true;
        }
    }

    #region Label

    /// <summary>
    /// ObservableCollection, unlike the List-based Brands and Categories sources, so adding or
    /// removing labels notifies the screen without replacing the whole collection.
    /// </summary>
    private ObservableCollection<LabelDto> _labels;

    public ObservableCollection<LabelDto> Labels
    {
        get => _labels;
        set => SetProperty(() => Labels, ref _labels, value);
    }

    public List<LabelDto> SelectedLabels
    {
        get => Model.Labels;
        set
        {
            if (SetProperty(() => SelectedLabels, () => Model.Labels, Model, value))
            {
                IsChanged = true;
                // Label refresh runs without being awaited, just like the checklist reload in
                // SelectedBrands.
                RefreshLabels().Forget();
            }
        }
    }
    #endregion

    #region Alt Sales Reps

    private List<SalesRepresentativeDto> _altSalesReps;

    public List<SalesRepresentativeDto> AltSalesReps
    {
        get => _altSalesReps;
        set => SetProperty(() => AltSalesReps, ref _altSalesReps, value);
    }

    /// <summary>
    /// The selection is checked by IsAltSalesRepValid, and the attribute's message shows when that
    /// check fails.
    /// </summary>
    [ActionRule(Action = nameof(IsAltSalesRepValid), ErrorMessage = "Alt. Rep cannot be the same as Main Sales Rep.")]
    public List<SalesRepresentativeDto> SelectedAltSalesReps
    {
        get => Model.AltSalesReps;
        set
        {
            if (SetProperty(() => SelectedAltSalesReps, () => Model.AltSalesReps, Model, value))
                IsChanged = true;
        }
    }
    #endregion

    public DateTime? PODate
    {
        get => Model.PODate;
        // Like DiscountRate, this setter updates Model without setting IsChanged.
        set => SetProperty(() => PODate, () => Model.PODate, Model, value);
    }

    /// <summary>
    /// The two radio flags below are independent booleans, and nothing in this part keeps exactly
    /// one of them true.
    /// </summary>
    private bool _itemsRadioButtonIsChecked;

    public bool ItemsRadioButtonIsChecked
    {
        get => _itemsRadioButtonIsChecked;
        set => SetProperty(() => ItemsRadioButtonIsChecked, ref _itemsRadioButtonIsChecked, value);
    }

    private bool _expensesRadioButtonIsChecked;

    public bool ExpensesRadioButtonIsChecked
    {
        get => _expensesRadioButtonIsChecked;
        set => SetProperty(() => ExpensesRadioButtonIsChecked, ref _expensesRadioButtonIsChecked, value);
    }

    /// <summary>
    /// Count fields are set from outside these accessors; nothing here links them to the size of
    /// Expenses.
    /// </summary>
    private long _itemsCount;

    public long ItemsCount
    {
        get => _itemsCount;
        set => SetProperty(() => ItemsCount, ref _itemsCount, value);
    }

    private long _expensesCount;

    public long ExpensesCount
    {
        get => _expensesCount;
        set => SetProperty(() => ExpensesCount, ref _expensesCount, value);
    }

    #region Expense

    /// <summary>
    /// Field-backed selection held only on the view model, so it is not saved with the order.
    /// </summary>
    private SaleOrderItemExpenseItemViewModel _selectedExpense;

    public SaleOrderItemExpenseItemViewModel SelectedExpense
    {
        get => _selectedExpense;
        set => SetProperty(() => SelectedExpense, ref _selectedExpense, value);
    }

    #endregion
}
