/*
 * Exposes the customer credit's editable fields as bindable properties. Most of them read and
 * write the underlying Model through SetProperty, while option lists and screen flags live in
 * private fields. Some setters start follow-up work only when the value actually changes. A new
 * tax rate recalculates tax on every real line. A new warehouse resets the allocation warehouse,
 * reloads inventory locations and revalidates the info tab. A new sales rep revalidates the
 * alternate reps. A new return reason recomputes whether a vendor credit can be created.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums.Credit;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Credits;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.CustomerCredit.Edit;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel, Domain.Base.Interfaces.ISyncEntityViewModel, 
    Core.Base.Interfaces.Order.IAskAndQuickSaveViewModel<CustomerCreditModel>
{
    public CustomerCreditStatus Status
    {
        get => Model.Status;
        // SetProperty writes the value into Model and raises the change for this property; every
        // model-backed property below follows the same pattern.
        set => SetProperty(() => Status, () => Model.Status, Model, value);
    }

    public bool IsView
    {
        get => _isView;
        set => SetProperty(ref _isView, value);
    }

    public decimal TotalWeight
    {
        get => Model.TotalWeight;
        set => SetProperty(() => TotalWeight, () => Model.TotalWeight, Model, value);
    }

    /// <summary>
    /// Has no setter, so it only mirrors the model flag.
    /// </summary>
    public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;

    public NameDto ShippingZone
    {
        get => Model.ShippingZone;
        set => SetProperty(() => ShippingZone, () => Model.ShippingZone, Model, value);
    }

    /// <summary>
    /// The lots of the credit's lines, kept on the model. Lines are matched by OrderItemId, or by
    /// the line's InternalUniqueId while it is unsaved.
    /// </summary>
    public List<OMS.Models.Shared.CustomerCredit.CustomerCreditPackingItemDto> PackingItems
    {
        // If the model already holds a List, that instance is returned. Otherwise the sequence is
        // copied into a new List and stored back on the model, so later reads return the same list
        // and edits to it persist. A null sequence stays null: ?.ToList() yields null, null is
        // assigned, and null is returned.
        get => Model.PackingItems as List<OMS.Models.Shared.CustomerCredit.CustomerCreditPackingItemDto>
               ?? (Model.PackingItems = Model.PackingItems?.ToList()) as List<OMS.Models.Shared.CustomerCredit.CustomerCreditPackingItemDto>;
        set => SetProperty(() => PackingItems, () => Model.PackingItems, Model, value);
    }
    
    public UnitOfMeasureDto WeightUnitOfMeasure
    {
        get => _weightUnitOfMeasure;
        set => SetProperty(ref _weightUnitOfMeasure, value);
    }

    public bool CanAddDiscount
    {
        get => _canAddDiscount;
        set => SetProperty(ref _canAddDiscount, value);
    }

    public bool CanApprove
    {
        get => _canApprove;
        set => SetProperty(ref _canApprove, value);
    }

    public decimal TaxRate
    {
        get => Model.TaxRate;
        set
        {
            // Tax is recalculated only when the rate really changed. Empty items and group header
            // and footer rows are skipped because they are not credit lines. ToList takes a
            // snapshot, so OrderItems is not enumerated while each CalculateTax runs.
            if (SetProperty(() => TaxRate, () => Model.TaxRate, Model, value))
            {
                foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel and not CustomerCreditGroupFooterItemViewModel).ToList())
                    item.CalculateTax();
            }
        }
    }

    public TransactionPanelViewModel TransactionPanel
    {
        get => _transactionPanel;
        set => SetProperty(ref _transactionPanel, value);
    }

    public ReturnReason ReturnReason
    {
        get => _returnReasonReason;
        // Writes go through SetReturnReason so that the vendor-credit check runs along with the
        // change.
        set => SetReturnReason(value);
    }

    /// <summary>
    /// A new return reason also decides whether the lines can go back to the vendor.
    /// </summary>
    private void SetReturnReason(ReturnReason value)
    {
        // UpdateCanCreateVendorCredit runs only when the reason differs from the current one.
        if (SetProperty(() => ReturnReason, ref _returnReasonReason, value))
        {
            UpdateCanCreateVendorCredit();
        }
    }

    public bool CanChangeCustomer
    {
        get => _canChangeCustomer;
        set => SetProperty(ref _canChangeCustomer, value);
    }

    public bool CanChangeTax
    {
        get => _canChangeTax;
        set => SetProperty(ref _canChangeTax, value);
    }

    public decimal? DiscountRate
    {
        get => Model.DiscountRate;
        set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value);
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

    public bool SkipSync
    {
        get => Model.SkipSync;
        set => SetProperty(() => SkipSync, () => Model.SkipSync, Model, value);
    }

    public string CustomerPO
    {
        get => Model.CustomerPO;
        set => SetProperty(() => CustomerPO, () => Model.CustomerPO, Model, value);
    }

    /// <summary>
    /// Validated as part of the "Info Tab" rule group.
    /// </summary>
    [RequiredRule(RuleGroup = "Info Tab")]
    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set
        {
            if (SetProperty(() => Warehouse, () => Model.Warehouse, Model, value))
            {
                // Assigning through the property runs the AllocationWarehouse setter. If the value
                // changes, locations are reloaded and the panel is validated there as well as
                // below. A null warehouse clears the allocation warehouse.
                AllocationWarehouse = Warehouse?.AllocationWarehouse;

                Validate(() => AllocationWarehouses);

                // Forget starts the reload without awaiting it, so ValidateInfoPanel runs before
                // the inventory locations finish updating.
                UpdateInventoryLocations().Forget();
                ValidateInfoPanel();                
            }
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => SetProperty(ref _warehouses, value);
    }

    /// <summary>
    /// ValidateAllocationStore decides validity; a failure shows the
    /// AllocationStoreDuplicateErrorMessage text.
    /// </summary>
    [ActionRule(Action = nameof(ValidateAllocationStore), ErrorMessageCode = "AllocationStoreDuplicateErrorMessage", RuleGroup = "Info Tab")]
    public WarehouseDto AllocationWarehouse
    {
        get => Model.AllocationWarehouse;
        set
        {
            if (SetProperty(() => AllocationWarehouse, () => Model.AllocationWarehouse, Model, value))
            {
                UpdateInventoryLocations().Forget();
                ValidateInfoPanel();
            }
        }
    }

    /// <summary>
    /// Holds the choices offered for AllocationWarehouse; the Warehouse setter revalidates this
    /// property.
    /// </summary>
    public ObservableRangeCollection<WarehouseDto> AllocationWarehouses
    {
        get => _allocationWarehouses;
        set => SetProperty(ref _allocationWarehouses, value);
    }

    /// <summary>
    /// Brands and Categories hold the available options; the selections are stored on the model
    /// through SelectedBrands and SelectedCategories.
    /// </summary>
    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set => SetProperty(ref _brands, value);
    }

    public ObservableCollection<NameDescriptionDto> Categories
    {
        get => _categories;
        set => SetProperty(ref _categories, value);
    }

    public List<BrandDto> SelectedBrands
    {
        get => Model.Brands;
        set => SetProperty(() => SelectedBrands, () => Model.Brands, Model, value);
    }

    public List<NameDescriptionDto> SelectedCategories
    {
        get => Model.Categories;
        set => SetProperty(() => SelectedCategories, () => Model.Categories, Model, value);
    }

    public List<SalesRepresentativeDto> AltSalesReps
    {
        get => _altSalesReps;
        set => SetProperty(ref _altSalesReps, value);
    }

    /// <summary>
    /// IsAltSalesRepValid rejects a list that repeats the main sales rep.
    /// </summary>
    [ActionRule(Action = nameof(IsAltSalesRepValid), ErrorMessage = "Alt. Rep cannot be the same as Main Sales Rep.")]
    public List<SalesRepresentativeDto> SelectedAltSalesReps
    {
        get => Model.AltSalesReps;
        set
        {
            // The info panel is revalidated only when the selection actually changed.
            if (SetProperty(() => SelectedAltSalesReps, () => Model.AltSalesReps, Model, value))
            {
                ValidateInfoPanel();
            }
        }
    }
    
    public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives
    {
        get => _salesRepresentatives;
        set => SetProperty(ref _salesRepresentatives, value);
    }

    /// <summary>
    /// The required check applies only while CustomerCreditSalesRepIsMandatory enables it.
    /// </summary>
    [RequiredRule("“Sales Rep” field is required", IsEnableValidationProperty = nameof(CustomerCreditSalesRepIsMandatory))]
    public SalesRepresentativeDto SalesRepresentative
    {
        get => Model.SalesRepresentative;
        set
        {
            if(SetProperty(() => SalesRepresentative, () => Model.SalesRepresentative, Model, value))
            {
                // Alternate reps are checked against the main rep, so changing the main rep
                // revalidates them. For example, if the list already contains the newly chosen
                // rep, it now fails.
                Validate(() => SelectedAltSalesReps);
                ValidateInfoPanel();
            }
        }
    }

    /// <summary>
    /// Carriers and Zones are option lists for the screen; the chosen zone is stored on the model
    /// through ShippingZone.
    /// </summary>
    public ObservableRangeCollection<CarrierDto> Carriers
    {
        get => _carriers;
        set => SetProperty(ref _carriers, value);
    }

    public ObservableRangeCollection<NameDto> Zones
    {
        get => _zones;
        set => SetProperty(ref _zones, value);
    }
}
