/*
 * Wraps one profit-and-loss detail row of a purchase order as a list item. Every property except
 * ParentViewModel and Id is a read-only pass-through to the model, so Model must be set before
 * binding.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Details;

public class PurchaseOrderCostInfoDetailItemViewModel 
    : NotificationObject<PurchaseOrderProfitAndLossDetailDto>, IBaseListItemModel
{
    /// <summary>
    /// Held weakly so a row does not keep its list view model alive; the getter returns null until
    /// a parent is assigned.
    /// </summary>
    private WeakReferenceEx<PurchaseOrderCostInfoDetailViewModel> _parentViewModel;

    public PurchaseOrderCostInfoDetailViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PurchaseOrderCostInfoDetailViewModel>(value);
    }
    
    /// <summary>
    /// Apart from the parent, this is the only writable value, and it writes through to the model.
    /// </summary>
    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }
    
    public string Number 
        => Model.Number;

    public long CustomerId 
        => Model.CustomerId;

    public string CustomerName 
        => Model.CustomerName;

    public long ItemId 
        => Model.ItemId;

    public string ItemName 
        => Model.ItemName;

    public string? ItemDescription 
        => Model.ItemDescription;

    public decimal Qty 
        => Model.Qty;

    public decimal ItemCost 
        => Model.ItemCost;

    public decimal Cogs 
        => Model.Cogs;

    public decimal LandedCost 
        => Model.LandedCost;

    public decimal TotalLandedCost 
        => Model.TotalLandedCost;

    public decimal TotalCost 
        => Model.TotalCost;

    public decimal SalePrice 
        => Model.SalePrice;

    public decimal TotalSalePrice 
        => Model.TotalSalePrice;
    
    public decimal GrossMargin 
        => Model.GrossMargin;

    public decimal GrossMarginPercent
        => Model.GrossMarginPercent;
}
