/*
 * Wraps one sale order line in a view model for the quick-view panel. Most properties pass values
 * through from the wrapped SaleOrderItemModel. A few derive display state: the formatted quantity,
 * the available and non-available quantity split, the net amount and whether the description was
 * edited. Group rows hold their lines in ChildItems, and collapsing a group flips IsHidden on each
 * child and IsItemsHidden on the header. The parent panel is held through a weak reference, and
 * company settings, dialogs and item lookups come through constructor-injected services.
 */
using System.Collections.ObjectModel;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Base;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Core.Providers;

namespace OMS.ViewModels.SaleOrder.QuickView;

public class SaleOrderQuickItemViewPanelViewModel : EditViewModel<SaleOrderItemModel>, ICalculateSubtotal, IAttentionLineItemSource
{
    #region Private Members

    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly MessageDialog _messageDialog;
    private readonly ItemService _itemService;
    /// <summary>
    /// Held weakly, so a line does not keep its parent panel alive. ParentViewModel returns null if
    /// the reference was never set or the target has been collected.
    /// </summary>
    private WeakReferenceEx<SaleOrderQuickViewPanelViewModel> _parentViewModel;

    private bool _showDamagedIcon;
    private bool _isInventoryOrCustomAssemblyItem;
    private bool _isItemsHidden;
    private bool _isHidden;
    private ObservableRangeCollection<SaleOrderQuickItemViewPanelViewModel> _childItems;
    private SaleOrderType _saleOrderType;
    private SaleOrderStatus? _salesOrderStatus;
    private long? _saleOrderId;
    #endregion

    #region Constructors

    public SaleOrderQuickItemViewPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
        CompanySettingsProvider companySettingsProvider, MessageDialog messageDialog, ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
        _messageDialog = messageDialog;
        _itemService = itemService;
    }
    #endregion

    #region Properties

    public DelegateCommand CheckCustomerDescriptionCommand => GetCommand(
        () => CheckCustomerDescriptionCommand,
        CheckCustomerDescription);

    public AsyncDelegateCommand<object> LoadItemsCommand => GetAsyncCommand(() => LoadItemsCommand, LoadToolTipItemsAsync);

    public SaleOrderQuickViewPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderQuickViewPanelViewModel>(value);
    }
    
    public bool Selected { get; set; }
    public int? RowOrderNumber { get; set; }
    public int? RowOrderNumberGroupEndNumber { get; set; }
    public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;
    public string ItemName => Model.Item?.Name;
    public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;
    public ItemType ItemType => Model.Item?.Type ?? ItemType.InventoryItem;
    public List<OrderDescriptionModel> Descriptions => Model.Descriptions;
    public ObservableCollection<TagModel> Tags => Model.Tags;
    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
    public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
    public SaleOrderStatus? SalesOrderStatus => _salesOrderStatus;
    public SaleOrderType SaleOrderType => _saleOrderType;
    public long? SaleOrderId => _saleOrderId;
    public decimal? Qty => Model.Qty;
    /// <summary>
    /// The format drops trailing zeros and keeps up to five decimals. For example, a Qty of 1234.5
    /// with abbreviation "ea" gives "1,234.5 (ea)". The group separator follows the current
    /// culture, and a null Qty formats as an empty number.
    /// </summary>
    public string QtyFormatedString => string.IsNullOrEmpty(Model.UnitOfMeasure?.Abbreviation) ? $"{Model.Qty:#,0.#####}" : $"{Model.Qty:#,0.#####} ({Model.UnitOfMeasure?.Abbreviation})";
    public decimal? Rate => Model.Rate;
    public PointOfSaleProcessingActionType PointOfSaleProcessingActionType => Model.PointOfSaleProcessingActionType;
    public decimal? Amount => Model.Amount;
    public decimal AvailableQty
    {
        get => Model.AvailableQty;
        private set => Model.AvailableQty = value;
    }
    public decimal NonAvailableQty
    {
        get => Model.NonAvailableQty;
        private set => Model.NonAvailableQty = value;
    }
    /// <summary>
    /// True only for a positive ordered quantity whose status is neither Pending nor NotReserved.
    /// The line must also be an inventory or custom assembly item, or be in Ordered or BackOrder
    /// status. For example, a BackOrder line with Qty 3 qualifies, but the same line with Qty 0
    /// does not.
    /// </summary>
    public bool IsNeedToDisplayNotification => (IsInventoryOrCustomAssemblyItem || Status == SaleOrderItemStatus.Ordered || Status == SaleOrderItemStatus.BackOrder) && Ordered > 0 && Status != SaleOrderItemStatus.Pending && Status != SaleOrderItemStatus.NotReserved;
    public bool IsDropShip => Model.IsDropShip;
    public decimal? Ordered => Model.Qty;
    public bool IsInventoryOrCustomAssemblyItem => _isInventoryOrCustomAssemblyItem;

    /// <summary>
    /// The getter has side effects: for an unprocessed line it rewrites AvailableQty and
    /// NonAvailableQty on the model before answering.
    /// </summary>
    public bool AllQtyIsAvailable
    {
        get
        {
            // Material and service items return true at once and leave the stored quantities
            // untouched.
            if (Model.Item != null && (Model.Item.Type == ItemType.Material || Model.Item.Type.IsServiceType()))
                return true;

            if (!Model.IsProcessed)
            {
                // With Ordered 10 and RealAvailableQty 6, AvailableQty becomes 6 and
                // NonAvailableQty becomes |6 - 10| = 4, so the result is false. A null Ordered
                // makes this comparison false, and the else branch stores 0 as available.
                if (Ordered > Model.RealAvailableQty)
                {
                    AvailableQty = Model.RealAvailableQty;
                    NonAvailableQty = Math.Abs(AvailableQty - Ordered ?? 0);
                }
                else
                {
                    AvailableQty = Ordered ?? 0;
                    NonAvailableQty = 0;
                }
            }

            // A drop-ship line never reports all quantity as available, even when NonAvailableQty
            // is 0.
            return IsDropShip ? false : NonAvailableQty == 0;
        }
    }

    public AllocationType AllocationType => Model.AllocationType;
    public NotReserveAllocationSubType NotReserveAllocationSubType => Model.NotReserveAllocationSubType;
    /// <summary>
    /// Net of discount, so Amount 100 with DiscountAmount 15 gives 85. A missing discount counts as
    /// 0, while a null Amount yields null.
    /// </summary>
    public decimal? TotalAmount => Model.Amount - (Model.DiscountAmount ?? 0);
    public decimal? DiscountRate => Model.DiscountRate;
    public decimal? QtyCasePack => Model.QtyCasePack;
    public decimal? CasePack => Model.CasePack;
    public decimal? CasePerPallet => Model.CasePerPallet;
    public decimal? NumberOfPallets => Model.NumberOfPallets;
    public bool VoidedByPurchaseOrderItem => Model.VoidedByPurchaseOrderItem;
    public SaleOrderItemStatus Status => Model.Status;
    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;
    public long? RelatedAssemblyOrderChildItemId => Model.RelatedAssemblyOrderChildItemId;
    public AssemblyOrderItemStatus? RelatedAssemblyOrderChildItemStatus => Model.RelatedAssemblyOrderChildItemStatus;
    public bool HasExpenses => Model.HasExpenses;
    /// <summary>
    /// HasAttention and HasAttentionNeeded test the same condition. Both are true whenever an
    /// attention reason is attached to the line.
    /// </summary>
    public bool HasAttention => Model.AttentionNeededReason is not null;
    public bool HasAttentionNeeded => Model.AttentionNeededReason is not null;
    public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;
    public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;
    public long? LineEntityId => Model?.Id;
    public string AttentionReasonName => AttentionNeededReason?.Name;
    public string AttentionReasonDescription => AttentionNeededReason?.Description;
    public string AttentionItemName => ItemName;
    public string AttentionNeededUserName => Model.AttentionNeededUserName;
    public SaleOrderItemStatus ExpenseStatus => Model.ExpenseStatus;
    public bool IsHeader => Model.Item?.IsHeader ?? false;
    public bool IsEmptyItem => Model.Item?.IsEmpty ?? false;
    public bool CanChangeQty => Model.CanChangeQty;
    public SaleOrderItemSubStatus SubStatus => Model.SubStatus;
    public bool IsSubtotal => Model.IsSubtotal;
    /// <summary>
    /// A fixed false, so subtotal calculation never skips this line.
    /// </summary>
    public bool SkipSubTotal => false;
    public bool CanShowSubtotalTitle { get; set; }
    public string SubtotalDescription => Model.SubtotalDescription;
    public bool CanEditSubtotalDescription { get; set; }
    public bool CanShowSubtotalDescription { get; set; }
    public decimal? SubtotalAmount { get => Model.SubtotalAmount; set => SetProperty(() => SubtotalAmount, () => Model.SubtotalAmount, Model, value); }
    public DateTime? EstTimeOfArrival => Model.EstTimeOfArrival;
    public bool IsCustomerDescriptionSet
    {
        get => Model.IsCustomerDescriptionSet;
        set => Model.IsCustomerDescriptionSet = value;
    }

    


    /// <summary>
    /// Compares the text of the first description marked ShowAsDefault with the item's own
    /// description, using a culture-invariant comparison. With no item it is false. If the item
    /// description is null, only non-blank default text counts as a change. If the item has a
    /// description but no default text exists, it counts as changed.
    /// </summary>
    public bool IsDescriptionChanged
    {
        get
        {
            var description = Descriptions?
                .FirstOrDefault(c => c.ShowAsDefault)?.Text;

            return Model.Item != null &&
                   ((Model.Item.Description == null && !string.IsNullOrWhiteSpace(description)) ||
                    (Model.Item.Description != null &&
                     !Model.Item.Description.Equals(description, StringComparison.InvariantCulture)));
        }
    }

    public OrderItemGroupMode OrderItemGroupMode { get => Model.OrderItemGroupMode; set => SetProperty(() => OrderItemGroupMode, () => Model.OrderItemGroupMode, Model, value); }

    public List<BrandDto> SelectedBrands => Model.Brands;
    #endregion

    #region Commands Handlers

    /// <summary>
    /// An async void handler, so exceptions from the settings lookup are not returned to the
    /// command.
    /// </summary>
    public async void CheckCustomerDescription()
    {
        var companySettingsDto = await _companySettingsProvider.Get();

        // When linking is enabled, the user is asked only if the description differs and linking
        // is not automated. Otherwise IsCustomerDescriptionSet keeps its previous value.
        if (companySettingsDto.LinkItemDescriptionToCustomer)
        {
            if (IsDescriptionChanged && companySettingsDto.AutomateLinkingItemDescriptionToCustomer == false)
            {
                IsCustomerDescriptionSet = _messageDialog.Show(Resources.Dictionary.m_wantToSetCustomerDescription, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }
        }

        // Automated linking forces the flag on even when LinkItemDescriptionToCustomer is off.
        // This runs after the prompt branch, so its true wins.
        if (companySettingsDto.AutomateLinkingItemDescriptionToCustomer)
        {
            IsCustomerDescriptionSet = true;
        }
    }

    #endregion

    #region Commands

    

    /// <summary>
    /// Fills the tooltip list of the row passed as the command parameter, not necessarily this view
    /// model's Model. It acts only for lines with an item id in Ordered or BackOrder status. The
    /// current Model's Id and SaleOrderId go with the query. The method returns true whether or not
    /// anything was loaded.
    /// </summary>
    private async Task<bool> LoadToolTipItemsAsync(object selectedItem)
    {
        if (selectedItem is SaleOrderItemModel { Item.Id: not null, Status: SaleOrderItemStatus.Ordered or SaleOrderItemStatus.BackOrder } item)
        {
            var itemIncomingPoInfos = await _itemService.LoadItemIncomingPurchaseOrdersInfo(item.Item.Id.Value, item.UnitOfMeasure?.Id,
                item.Warehouse?.Id, true, Model.Id, Model.SaleOrderId);

            // Replaces the whole collection rather than adding to it, so repeated hovers do not
            // accumulate entries.
            item.ToolTipItemList = new ObservableCollection<ItemIncomingPoInfoDto>(itemIncomingPoInfos);
        }
        return true;
    }
    #endregion

    #region Public Methods
    #endregion

    #region SaleOrderQuickItemViewPanelViewModel

    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

    /// <summary>
    /// A row counts as a group header only when ChildItems is non-null and has at least one entry.
    /// </summary>
    public bool IsGroupHeader => ChildItems is { Count: > 0 };

    /// <summary>
    /// Any line with a GroupId is treated as a child of a group, independent of whether it appears
    /// in some header's ChildItems.
    /// </summary>
    public bool IsGroupChild => Model.GroupId.HasValue;

    public bool IsHidden
    {
        get => _isHidden;
        private set => _isHidden = value;
    }

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        private set => _isItemsHidden = value;
    }

    public ObservableRangeCollection<SaleOrderQuickItemViewPanelViewModel> ChildItems => _childItems;

    /// <summary>
    /// Hides or shows each child row, then records the new state on the header. Children are
    /// updated first, so IsItemsHidden always matches the state they were given.
    /// </summary>
    public void ChangeItemsVisibility(bool isVisible)
    {
        foreach (var item in ChildItems)
        {
            item.IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    #endregion

    #region private Methods

    private void CollapseItems()
    {
        // IsItemsHidden is passed as the visibility argument, which makes this a toggle. A hidden
        // group is shown, and a shown group is hidden.
        ChangeItemsVisibility(IsItemsHidden);
    }


    #endregion
}
