/*
 * Hosts a sale order item list inside a detailed panel and returns the rows the user ticks. While
 * the list is not yet initialized, InitData sets its item types, buckets and landed-cost exclusion
 * from the input model, falling back to default sets. Save is enabled while at least one row is
 * selected. It passes the selected rows' models out through ViewParams before the base save runs.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.DetailedPanels.Models;
using OMS.ViewModels.SaleOrder.List.SaleOrderItem;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.DetailedPanels;

public class SaleOrderItemsListDetailedPanelViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    SaleOrderItemListViewModel saleOrderItemListViewModel) : DetailedPanelViewModel<SaleOrderItemsListDetailedPanelModel>(validationManager, viewParams, navigationManager, messenger)
{
    public SaleOrderItemListViewModel SaleOrderItemList { get; private set; } = saleOrderItemListViewModel;

    protected override void InitData(SaleOrderItemsListDetailedPanelModel param)
    {
        Model = param;
        
        // Once the list is initialized, later calls only replace Model, and the list keeps the
        // filters it was first given.
        if (!SaleOrderItemList.IsInitialized)
        {
            SaleOrderItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;

            // A null or empty ItemTypes list selects the four default item types.
            if (Model.ItemTypes != null && Model.ItemTypes.Count > 0)
                SaleOrderItemList.ExternalItemTypes = Model.ItemTypes;
            else
                SaleOrderItemList.ExternalItemTypes =
                [
                    ItemType.Stock,
                    ItemType.NonInventoryItem,
                    ItemType.Service,
                    ItemType.Temp
                ];
            
            // Buckets use the same fallback: null or empty selects the six default buckets.
            if (Model.SaleOrderBuckets != null && Model.SaleOrderBuckets.Count > 0)
                SaleOrderItemList.ExternalBuckets = Model.SaleOrderBuckets;
            else
                SaleOrderItemList.ExternalBuckets =
                [
                    SaleOrderBucket.Open,
                    SaleOrderBucket.BackOrder,
                    SaleOrderBucket.ParentSO, 
                    SaleOrderBucket.WaitingForPayment,
                    SaleOrderBucket.RePrepared,
                    SaleOrderBucket.LowPriority
                ];

            SaleOrderItemList.DateRangeRequired = true;
            
            SaleOrderItemList.ParentViewModel = this;
            
            // Started without awaiting, so InitData returns before the list has loaded.
            SaleOrderItemList.Initialize().Forget();
        }
    }

    /// <summary>
    /// Only an initialized list is reset: its rows are cleared, NoItems is set and its filter is
    /// cleared through its own command.
    /// </summary>
    protected override void ClearDataInternal()
    {
        if (SaleOrderItemList != null && SaleOrderItemList.IsInitialized)
        {
            SaleOrderItemList.Items?.Clear();
            SaleOrderItemList.NoItems = true;
            SaleOrderItemList.ClearFilterCommand?.Execute(null);
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (SaleOrderItemList != null)
        {
            SaleOrderItemList.Destroy();
            // After this, CanSave returns false and ClearDataInternal skips the list.
            SaleOrderItemList = null;
        }
    }
    
    
    protected override bool CanSave()
    {
        if (SaleOrderItemList?.Items == null)
            return false;

        return SaleOrderItemList.Items.Count(x => x.Selected) > 0;
    }

    protected override Task Save()
    {
        var selectedItems = SaleOrderItemList.Items.Where(x => x.Selected)
            .ToList();
        
        // Nothing is written when no rows are selected; CanSave keeps Save disabled in that case.
        if (selectedItems.Count > 0)
            ViewParams["OutputParameter"] =
                selectedItems.Select(x => x.Model).ToList();
        
        return base.Save();
    }
}
