/*
 * Sub-item row of an item shipping order group, tied to its header by GroupId, or by TempGroupId
 * before the group has an Id. Its quantity, cost, price and group fields read straight from Model,
 * and the header's show and hide commands set IsHidden.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ItemShippingOrder.Edit;

public class ItemShippingOrderGroupSubItemViewModel : ItemShippingOrderItemViewModel, IGroupSubItem
{
    private bool _isHidden;

    public ItemShippingOrderGroupSubItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager,
        ItemShippingOrderService itemShippingOrderService, ItemService itemService,
        OMS.Remote.Services.UnitOfMeasureService unitOfMeasureService, MessageDialog messageDialog,
        VendorItemsService vendorItemsService)
        : base(validationManager, viewParams, navigationExplorer, messenger, navigationManager, itemService,
            unitOfMeasureService, itemShippingOrderService, messageDialog, vendorItemsService)
    {
        // Turns off the base class's group search for this row.
        SearchGroups = false;
    }
    
    public Guid TempGroupId { get; set; }

    #region Model

    public long? GroupId => Model.GroupId;
    /// <summary>
    /// Public callers can only read GroupId; writes go through IGroupSubItem into Model.
    /// </summary>
    long? IGroupSubItem.GroupId { get => Model.GroupId; set => Model.GroupId = value; }

    /// <summary>
    /// The header multiplies its shipped quantity by this factor to get this row's ShippedQty.
    /// </summary>
    public decimal? OrderedInGroup => Model.OrderedInGroup;
    decimal? IGroupSubItem.OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

    public bool IsHidden
    {
        get => _isHidden;
        set
        {
            _isHidden = value;
            OnPropertyChanged(() => IsHidden);
        }
    }

    /// <summary>
    /// Required unless IsEmptyItem disables the rule, then checked as not negative; the header's
    /// UpdateGroupItemsQty assigns this value.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    [NotNegativeRule(Order = 1)]
    public override decimal? ShippedQty => Model.ShippedQty;

    /// <summary>
    /// ItemCost and ItemPrice are multiplied by ShippedQty to build the footer totals.
    /// </summary>
    public override decimal? ItemCost => Model.ItemCost;

    public override decimal? ItemPrice => Model.ItemPrice;

    #endregion
}
