/*
 * Wraps an InventoryTransactionHistoryItemDto as one bindable row of a list. Most properties read
 * from Model and write back through the base class's SetProperty, so the DTO holds the row's data.
 * Two commands, created through GetCommand, call OpenSource and OpenUsed. These map the DTO's
 * added-by or used-by type onto a BusinessObjectType and pass the matching id to the transaction
 * navigation helper. ShowUsed, ShowDamagedWarning and DamageWarningToolTip are worked out from the
 * DTO each time they are read, while Selected and SltOrders are kept on the view model itself.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.InventoryTransactionHistory;

/// <summary>
/// Represents one row of an item's inventory movement history. Each setter writes straight through
/// to the wrapped DTO.
/// </summary>
public class InventoryTransactionHistoryListItemViewModel : EditViewModel<InventoryTransactionHistoryItemDto>, IBaseListItemModel, IIdModel
{
    #region Attributes

    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Both command handlers go through this helper, passing it a BusinessObjectType together with
    /// the record id read from the DTO.
    /// </summary>
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// This starts as an empty list rather than null, so bindings see an empty list until something
    /// assigns one.
    /// </summary>
    private IList<NameDto> _sltOrders = new List<NameDto>();

    #endregion

    #region Constructor

    /// <summary>
    /// Validation, view parameters, the navigation manager and the messenger are passed to the
    /// EditViewModel base, and this class keeps only the explorer and the transaction helper.
    /// </summary>
    public InventoryTransactionHistoryListItemViewModel(IValidationManager validationManager,
                                            ViewParams viewParams,
                                            NavigationExplorer navigationExplorer,
                                            NavigationManager navigationManager,
                                            Messenger messenger,
                                            ITransactionNavigationHelper transactionNavigationHelper)
                                              : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Properties
    
    /// <summary>
    /// Selected is a plain auto-property, so its setter calls no SetProperty and the value is never
    /// written into the DTO.
    /// </summary>
    public bool Selected { get; set; }

    /// <summary>
    /// GetCommand gets an expression naming this property and the handler, with no can-execute
    /// delegate, so the AddedById guard sits inside OpenSource.
    /// </summary>
    public DelegateCommand OpenSourceCommand =>
        GetCommand(() => OpenSourceCommand, OpenSource);

    /// <summary>
    /// As with OpenSourceCommand, no can-execute delegate is given, and the UsedById check happens
    /// inside OpenUsed.
    /// </summary>
    public DelegateCommand OpenUsedCommand =>
        GetCommand(() => OpenUsedCommand, OpenUsed);


    /// <summary>
    /// The link to the consuming document is offered for every transaction type except InventoryIn.
    /// </summary>
    public bool ShowUsed
    {
        get
        {
            // The value is worked out again from Model.TransactionType on every read. For example,
            // InventoryIn gives false, and any other TransactionType value gives true.
            if (Model.TransactionType != TransactionType.InventoryIn)
                return true;

            return false;
        }
    }

    public long? Id
    {
        get => Model.Id;
        // SetProperty takes the property expression, a selector for the DTO member and the DTO
        // itself, so the value is stored on Model rather than in a field. Every write-through
        // setter below uses the same pattern.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }
    /// <summary>
    /// ItemId and AddedById have no setters, so they change only when the DTO underneath changes.
    /// </summary>
    public long? ItemId => Model.ItemId;
    public long? AddedById => Model.AddedById;

    public string AddedByNumber
    {
        get => Model.AddedByNumber;
        set => SetProperty(() => AddedByNumber, () => Model.AddedByNumber, Model, value);
    }

    public InventoryAddedByType AddedByType
    {
        get => Model.AddedByType;
        set => SetProperty(() => AddedByType, () => Model.AddedByType, Model, value);
    }

    /// <summary>
    /// Qty is a non-nullable decimal, so a row always has a quantity, and it may be zero.
    /// </summary>
    public decimal Qty
    {
        get => Model.Qty;
        set => SetProperty(() => Qty, () => Model.Qty, Model, value);
    }

    public string UnitOfMeasureName
    {
        get => Model.UnitOfMeasureName;
        set => SetProperty(() => UnitOfMeasureName, () => Model.UnitOfMeasureName, Model, value);
    }

    public string UsedByNumber
    {
        get => Model.UsedByNumber;
        set => SetProperty(() => UsedByNumber, () => Model.UsedByNumber, Model, value);
    }

    public InventoryItemType UsedByType
    {
        get => Model.UsedByType;
        set => SetProperty(() => UsedByType, () => Model.UsedByType, Model, value);
    }

    /// <summary>
    /// IsAllocate, IsReturn, IsShipped and DamagedInReview are plain DTO flags, and no logic in
    /// this class reads them.
    /// </summary>
    public bool IsAllocate
    {
        get => Model.IsAllocate;
        set => SetProperty(() => IsAllocate, () => Model.IsAllocate, Model, value);
    }
    public bool IsReturn
    {
        get => Model.IsReturn;
        set => SetProperty(() => IsReturn, () => Model.IsReturn, Model, value);
    }
    public bool IsShipped
    {
        get => Model.IsShipped;
        set => SetProperty(() => IsShipped, () => Model.IsShipped, Model, value);
    }
    public bool DamagedInReview
    {
        get => Model.DamagedInReview;
        set => SetProperty(() => DamagedInReview, () => Model.DamagedInReview, Model, value);
    }

    public string UsedByName
    {
        get => Model.UsedByName;
        set => SetProperty(() => UsedByName, () => Model.UsedByName, Model, value);
    }

    /// <summary>
    /// Rate, Cogs, LandedCost and Total are nullable, so null means no value was supplied. Nothing
    /// here works out Total from the other amounts.
    /// </summary>
    public decimal? Rate
    {
        get => Model.Rate;
        set => SetProperty(() => Rate, () => Model.Rate, Model, value);
    }

    public decimal? Cogs
    {
        get => Model.Cogs;
        set => SetProperty(() => Cogs, () => Model.Cogs, Model, value);
    }

    public decimal? LandedCost
    {
        get => Model.LandedCost;
        set => SetProperty(() => LandedCost, () => Model.LandedCost, Model, value);
    }

    public decimal? Total
    {
        get => Model.Total;
        set => SetProperty(() => Total, () => Model.Total, Model, value);
    }

    public TransactionType TransactionType
    {
        get => Model.TransactionType;
        set => SetProperty(() => TransactionType, () => Model.TransactionType, Model, value);
    }

    public string InventoryLocation
    {
        get => Model.InventoryLocation;
        set => SetProperty(() => InventoryLocation, () => Model.InventoryLocation, Model, value);
    }
    public string Store
    {
        get => Model.Store;
        set => SetProperty(() => Store, () => Model.Store, Model, value);
    }

    /// <summary>
    /// The balance properties map to RunningQtyBefore and RunningQtyAfter, so the view-model names
    /// differ from the DTO fields.
    /// </summary>
    public decimal BalanceBefore
    {
        get => Model.RunningQtyBefore;
        set => SetProperty(() => BalanceBefore, () => Model.RunningQtyBefore, Model, value);
    }
    public decimal BalanceAfter
    {
        get => Model.RunningQtyAfter;
        set => SetProperty(() => BalanceAfter, () => Model.RunningQtyAfter, Model, value);
    }
    public DateTime Date 
    { 
        get => Model.Date; 
        set => SetProperty(() => Date, () => Model.Date, Model, value); 
    } 

    /// <summary>
    /// Unlike the other setters, this one uses the ref overload on the private field, so the list
    /// lives on the view model and is never stored in the DTO.
    /// </summary>
    public IList<NameDto> SltOrders
    {
        get => _sltOrders;
        set => SetProperty(() => SltOrders, ref _sltOrders, value);
    }

    public string AssignedTo
    {
        get => Model.AssignedTo;
        set => SetProperty(() => AssignedTo, () => Model.AssignedTo, Model, value);
    }

    /// <summary>
    /// The warning depends only on GradeOfDamageStr being non-empty, not on DamagedQty.
    /// </summary>
    public bool ShowDamagedWarning
    {
        // Both null and "" hide the warning, but a string of only whitespace counts as non-empty
        // and shows it.
        get => !string.IsNullOrEmpty(Model.GradeOfDamageStr);
    }

    /// <summary>
    /// The sign is dropped and up to five decimals are kept without trailing zeros. For example, a
    /// DamagedQty of -2.50000 with unit "kg" shows "Damaged - 2.5 kg".
    /// </summary>
    public string DamageWarningToolTip
    {
        // The format rounds past the fifth decimal, so 1.234567 shows as 1.23457, and a DamagedQty
        // of zero shows "0". If UnitOfMeasureName is null, the interpolation inserts nothing,
        // which leaves a trailing space.
        get => $"Damaged - {Math.Abs(Model.DamagedQty):0.#####} {UnitOfMeasureName}";
    }

    #endregion

    #region Command Methods

    /// <summary>
    /// Opens the document that added the stock. Nothing happens without an AddedById, and added-by
    /// types not listed below are ignored.
    /// </summary>
    private void OpenSource()
    {
        // The local copy is used only for the null checks, and the cases below read Model again.
        // Returning early when AddedById has no value keeps every .Value call below from throwing.
        var inventoryTransactionHistory = Model;
        if (inventoryTransactionHistory == null || inventoryTransactionHistory.AddedById == null)
            return;

        // Each case passes the same AddedById and changes only the target type. For example,
        // AddedByType SalesOrder with AddedById 42 opens SaleOrder record 42.
        switch (Model.AddedByType)
        {
            case InventoryAddedByType.Return:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Return, Model.AddedById.Value);
                break;

            // A ReceiveMaterial entry opens as a MaterialMaking document, not a type of its own.
            case InventoryAddedByType.ReceiveMaterial:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.MaterialMaking, Model.AddedById.Value);
                break;

            case InventoryAddedByType.AssemblyMaterial:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.AssemblyMaterial, Model.AddedById.Value);
                break;

            case InventoryAddedByType.SalesOrder:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.AddedById.Value);
                break;

            // ReceiveMo maps to BusinessObjectType.ReceiveMO, whose name is spelled with different
            // capitals from the enum member it comes from.
            case InventoryAddedByType.ReceiveMo:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ReceiveMO, Model.AddedById.Value);
                break;

            case InventoryAddedByType.Inventory:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Inventory, Model.AddedById.Value);
                break;

            case InventoryAddedByType.Inspection:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Inspection, Model.AddedById.Value);
                break;
        }
    }

    /// <summary>
    /// Opens the document that used the stock. Nothing happens without a UsedById, and types not
    /// listed below are ignored.
    /// </summary>
    private void OpenUsed()
    {
        // The UsedById guard protects the .Value reads in each case below, in the same way that
        // OpenSource checks AddedById.
        var inventoryTransactionHistory = Model;
        if (inventoryTransactionHistory == null || inventoryTransactionHistory.UsedById == null)
            return;

        // This switch reads the UsedByType property, which returns Model.UsedByType, while
        // OpenSource switches on Model directly. For example, ManufacturingOrder with UsedById 7
        // opens ManufacturingOrder record 7, and a value with no case leaves the switch without
        // navigating.
        switch (UsedByType)
        {
            case InventoryItemType.PurchaseOrder:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, Model.UsedById.Value);
                break;

            // Here MaterialsMaking opens a MaterialMaking document, the same target that a
            // ReceiveMaterial source opens in OpenSource.
            case InventoryItemType.MaterialsMaking:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.MaterialMaking, Model.UsedById.Value);
                break;

            case InventoryItemType.SalesOrder:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.UsedById.Value);
                break;

            case InventoryItemType.ManufacturingOrder:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ManufacturingOrder, Model.UsedById.Value);
                break;

            case InventoryItemType.PackingList:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PackingList, Model.UsedById.Value);
                break;

            case InventoryItemType.ASN:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ASN, Model.UsedById.Value);
                break;

            // On this side AssemblyMaterial opens an Assemble document. On the source side, the
            // AssemblyMaterial case opens an AssemblyMaterial document instead.
            case InventoryItemType.AssemblyMaterial:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Assemble, Model.UsedById.Value);
                break;

            // Return maps to Return on both the source and the used side, so the same record type
            // opens from either link.
            case InventoryItemType.Return:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Return, Model.UsedById.Value);
                break;

            // Usage recorded as Others opens as an Inspection document.
            case InventoryItemType.Others:
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Inspection, Model.UsedById.Value);
                break;
        }
    }
    
    #endregion
}
