/*
 * Backs one row of the bulk increase panel: it wraps a PickOrderItemRelationInfoModel, exposes its
 * fields read-only and holds the editable IncreaseQty. Each change to IncreaseQty calls the parent
 * panel's RecalculateHeader, which writes back the sums and warning flags declared here. On the
 * first row of each group, those values serve as the group header. OpenOrderCommand navigates to a
 * linked ship, transfer or sale order.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.PickOrder;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels;

public class BulkIncreasePickOrderItemsPanelItemViewModel : ValidationViewModel
{
    private decimal? _increaseQty;
    private decimal _increasedQtySum;
    private decimal _orderedSum;
    private decimal _allocatedSum;
    private decimal _originalIncreasedQty;
    private bool _increaseQtyWarning;
    private bool _canCreateNegativeInventory;
    private bool _showNegativeInventoryWarning;
    private bool _availableQtyWarning;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// The parent panel is held through WeakReferenceEx. When its Target is null, the IncreaseQty
    /// setter skips recalculation.
    /// </summary>
    private WeakReferenceEx<BulkIncreasePickOrderItemsPanelViewModel> _parentViewModel;

    public BulkIncreasePickOrderItemsPanelItemViewModel(IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// Takes the NameDto of a linked order as its parameter and passes it to OpenOrder.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

    public PickOrderItemRelationInfoModel Model { get; set; }
    public BulkIncreasePickOrderItemsPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BulkIncreasePickOrderItemsPanelViewModel>(value);
    }

    /// <summary>
    /// Model.Id!.Value throws when Id is null. The parent groups rows by this value, so every
    /// loaded model needs an Id.
    /// </summary>
    public long PickOrderItemId => Model.Id!.Value;
    public string ItemName => Model.ItemName;
    public ItemType ItemType => Model.ItemType;
    public string ItemDescription => Model.ItemDescription;
    public string WarehouseName => Model.WarehouseName;
    public string CustomerName => Model.CustomerName;
    public NameDto ShipOrder => Model.ShipOrder;
    public string ShipOrderNumber => Model.ShipOrder?.Name;
    public NameDto TransferOrder => Model.TransferOrder;
    public string TransferOrderNumber => Model.TransferOrder?.Name;
    public NameDto SaleOrder => Model.SaleOrder;
    public string SaleOrderNumber => Model.SaleOrder?.Name;
    public decimal ShipOrderItemQty => Model.ShipOrderItemQty;
    public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
    public decimal AllocatedQty => Model.AllocatedQty;
    public decimal AvailableQtyInStock => Model.AvailableQtyInStock;
    public string InventoryLocationName => Model.InventoryLocationName;
    [NotNegativeRule]
    public decimal? IncreaseQty { get => _increaseQty; set { if (SetProperty(() => IncreaseQty, ref _increaseQty, value)) ParentViewModel?.RecalculateHeader(this); } }
    /// <summary>
    /// The parent panel writes these fields. LoadData sets the sums and OriginalIncreasedQty, and
    /// RecalculateHeader sets IncreasedQtySum and the warning flags.
    /// </summary>
    public decimal IncreasedQtySum { get => _increasedQtySum; set => _increasedQtySum = value; }
    public decimal OrderedSum { get => _orderedSum; set => _orderedSum = value; }
    public decimal AllocatedSum { get => _allocatedSum; set => _allocatedSum = value; }
    public bool AvailableQtyWarning { get => _availableQtyWarning; set => _availableQtyWarning = value; }
    /// <summary>
    /// This is the picked quantity minus the allocated quantity of the selected pick order item;
    /// for example, picked 12 and allocated 8 give 4. The group's IncreaseQty values must add up to
    /// this number before the panel can be saved.
    /// </summary>
    public decimal OriginalIncreasedQty { get => _originalIncreasedQty; set => _originalIncreasedQty = value; }
    public bool IncreaseQtyWarning { get => _increaseQtyWarning; set => _increaseQtyWarning = value; }
    public bool CanCreateNegativeInventory { get => _canCreateNegativeInventory; set => _canCreateNegativeInventory = value; }
    public bool ShowNegativeInventoryWarning { get => _showNegativeInventoryWarning; set => _showNegativeInventoryWarning = value; }

    /// <summary>
    /// A missing order, or one without an Id, is ignored, so a row without that order link
    /// navigates nowhere.
    /// </summary>
    private void OpenOrder(NameDto model)
    {
        if (model == null || model.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
    }
}
