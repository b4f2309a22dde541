/*
 * Manages the item lines of an editable purchase order. It merges duplicate lines into one parent,
 * flags which items have e-commerce channels, and computes subtotals. It also reads navigation
 * parameters, tracks unsaved changes and checks that the order can be saved. FilterOrderItems
 * moves absorbed lines into the shared FilteredItems list, and later calls also exclude them from
 * their results. UpdateChannelsInfo makes one service call for the distinct item ids and then sets
 * HasChannels on every line. CanSave combines base validation, per-line validity, custom
 * dictionary and field errors, and expense errors.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CustomDictionary;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.VendorItems;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using OMS.Utils;
using DevExpress.Xpf.Core.Native;
using System.Windows;
using MoreLinq.Extensions;
using static OMS.View.Core.UserControls.Base.BaseChildControl;
using OMS.Models.Shared.Base;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Models.Shared.Notes;
using OMS.Utils.Extensions;
using OMS.ViewModels.Vendor.DetailedPanels;
using System.Windows.Documents;
using OMS.Models.Shared;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel, IContainsMarkerDetailedPanel
{
    #region Item channels info
    /// <summary>
    /// Returns without a service call when channels are hidden, when property changes are
    /// suppressed, or when no line has an ItemId. Lines with item ids 5, 5 and 7 send the single
    /// request [5, 7].
    /// </summary>
    public async Task UpdateChannelsInfo()
    {
        if (!CanShowChannels)
        {
            return;
        }
        
        if (SuppressPropertyChange)
        {
            return;
        }
        
        var ids = OrderItems.Where(x => x.Model.ItemId != null).Select(x => x.Model.ItemId.Value).Distinct().ToList();

        if (ids.Count == 0)
        {
            return;
        }

        var channelsCountInfoList = await _eCommerceChannelService.GetChannelsCountByItem(new IdsModel { Ids = ids });
        
        foreach (var channelInfoItem in channelsCountInfoList)
        {
            OrderItems.Where(x => x.Model?.ItemId == channelInfoItem.Id).ForEach(x => { x.HasChannels = true; });
        }
        
        OrderItems.Where(x => channelsCountInfoList.Any(c => c.Id == x.Model?.ItemId)).ToList().ForEach(x => { x.HasChannels = true; });
        // Lines whose item id is missing from the response have HasChannels cleared, including
        // lines with no model or item. This keeps flags from an earlier call from staying set.
        OrderItems.Where(x => !channelsCountInfoList.Any(c => c.Id == x.Model?.ItemId)).ToList().ForEach(x => { x.HasChannels = false; });
    }
    #endregion

    public void OpenItemQuickView(long? id)
    {
        ItemQuickViewDetailedPanel.Show(id);
    }

    public void CalculateSubtotalAmount()
    {
        // Empty lines and lines without a selected item are left out of the subtotal calculation.
        var targetItems = OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItem != null).Cast<ICalculateSubtotal>().ToList();
        _calculateSubtotalAmountHelper.CalculateSubtotalAmount(targetItems);
    }

    /// <inheritdoc />
    public override void ForceChangeTitle()
    {
        ChangeTitle(Number);
    }

    /// <summary>
    /// Merges lines that ShortCompare matches into an eligible parent line, but only while the
    /// order is Open. For any other status the list comes back unchanged, though FilteredItems is
    /// still created. The method removes absorbed lines from the passed-in viewItems as well as
    /// returning a filtered list.
    /// </summary>
    internal List<PurchaseOrderItemViewModel> FilterOrderItems(List<PurchaseOrderItemViewModel> viewItems, bool mergeItemsByDefault)
    {
        if (FilteredItems == null)
        {
            FilteredItems = new List<PurchaseOrderItemViewModel>();
        }

        if (PurchaseOrderStatus != PurchaseOrderStatus.Open)
        {
            return viewItems;
        }

        // A parent must be a non-empty, non-group line with a selected item id. Its merge mode
        // must be Merge, or Default when mergeItemsByDefault is true. The ToList snapshot lets the
        // loop remove lines from viewItems while it runs.
        foreach (var parent in viewItems.Where(x =>
                     !x.IsEmptyItem &&
                     x.SelectedItem?.Id.HasValue == true &&
                     x is not PurchaseOrderGroupFooterItemViewModel &&
                     x is not PurchaseOrderGroupItemViewModel &&
                     x is not PurchaseOrderGroupSubItemViewModel &&
                     (x.SelectedItem.AdditionalInfo.MergePurchaseOrderRequestsToPurchaseOrderMode == MergeMode.Merge
                      || (x.SelectedItem.AdditionalInfo.MergePurchaseOrderRequestsToPurchaseOrderMode == MergeMode.Default && mergeItemsByDefault))).ToList())
        {
            // A line that an earlier parent already absorbed cannot act as a parent itself.
            if (FilteredItems.Contains(parent))
            {
                continue;
            }

            // Candidates come from the whole current list, not only from lines that qualify as
            // parents.
            var candidates = viewItems.Where(x => parent.ShortCompare(x)).ToList();

            if (candidates.Count == 0)
            {
                continue;
            }

            // Header rows are never merged into, even when they have matching candidates.
            if (parent.IsHeader)
            {
                continue;
            }

            
            foreach (var candidate in candidates.ToList())
            {
                // Qty is nullable, so if either side is null the sum becomes null. For example, a
                // parent with Qty 2 and candidates with 3 and 4 ends with 9.
                parent.Qty += candidate.Qty;

                // A candidate note is copied only if the parent has no note with the same
                // reference type, text and Internal, ToVendor and ToCustomer flags. Tags are
                // deduplicated by text alone.
                var notes = candidate.Notes.Where(x => parent.Notes.FirstOrDefault(c => c.NoteReferenceType == x.NoteReferenceType && c.Text == x.Text &&
                                                                                       c.Internal == x.Internal &&
                                                                                       c.ToVendor == x.ToVendor &&
                                                                                       c.ToCustomer == x.ToCustomer) == null);

                var tags = candidate.Tags.Where(x => parent.Tags.FirstOrDefault(c => c.Text == x.Text) == null);

                parent.Notes.AddRange(notes);
                parent.Tags.AddRange(tags);

                if (candidate.Model.WarehouseInfos?.Count > 0)
                {
                    if (parent.Model.WarehouseInfos == null)
                    {
                        parent.Model.WarehouseInfos = [];
                    }

                    // Groups the candidate's warehouse rows by warehouse and customer. For
                    // example, candidate rows (W1, C1, 2) and (W1, C1, 3) merged into an existing
                    // parent row (W1, C1, 1) give that row Qty 6 and all three rows' request ids.
                    // Groups without a WarehouseId are skipped.
                    var mergeGroupedInfo = candidate.Model.WarehouseInfos.GroupBy(x => new { x.WarehouseId, x.CustomerId });

                    var newMergeGroupedInfo = new List<PurchaseOrderItemWarehousesInfo>();

                    foreach (var groupedInfo in mergeGroupedInfo)
                    {
                        if (groupedInfo.Key != null && groupedInfo.Key.WarehouseId != null)
                        {
                            var info = parent.Model.WarehouseInfos.FirstOrDefault(
                                x => x.Warehouse.Id == groupedInfo.Key.WarehouseId &&
                                     x.Customer?.Id == groupedInfo.Key.CustomerId);

                            if (info != null)
                            {
                                info.PurchaseOrderRequestIds
                                    .AddRange(groupedInfo
                                        .SelectMany(x => x.PurchaseOrderRequestIds));
                                info.Qty += groupedInfo.Sum(x => x.Qty);
                            }
                            else
                            {
                                newMergeGroupedInfo.Add(new PurchaseOrderItemWarehousesInfo()
                                {
                                    Warehouse = groupedInfo.FirstOrDefault().Warehouse,
                                    Customer = groupedInfo.FirstOrDefault().Customer,
                                    PurchaseOrderRequestIds =
                                        groupedInfo.SelectMany(x => x.PurchaseOrderRequestIds).ToList(),
                                    Qty = groupedInfo.Sum(x => x.Qty)
                                });
                            }
                        }

                    }

                    // Warehouse/customer pairs the parent did not have are collected and appended
                    // only after every group is processed.
                    if (newMergeGroupedInfo.Count > 0)
                    {
                        parent.Model.WarehouseInfos
                            .AddRange(newMergeGroupedInfo);
                    }
                }
            }

            // The amount is recomputed once, after all candidates are added. A null total quantity
            // gives an amount of 0.
            parent.Amount = (parent.Qty ?? 0) * parent.ItemCost;

            // Each absorbed line is linked to its parent through ParentItemId and recorded in
            // FilteredItems. This is what makes later parents skip it and keeps it out of the
            // result.
            foreach (var item in candidates.ToList())
            {
                item.ParentItemId = parent.Id;
                viewItems.Remove(item);
                FilteredItems.Add(item);
            }

        }
        // FilteredItems persists between calls, so lines absorbed in an earlier call are also
        // excluded here.
        return viewItems.Where(x => !FilteredItems.Contains(x)).ToList();
    }
    protected override long? GetSelectedItemId()
    {
        return SelectedOrderItem?.SelectedItem?.Id;
    }
    /// <summary>
    /// The collection is created on the first call and appended to on later calls.
    /// </summary>
    protected override void AddNewEmptyOrderItemInternal(IList<PurchaseOrderItemViewModel> list)
    {
        if (OrderItems == null)
        {
            OrderItems = new ObservableRangeCollection<PurchaseOrderItemViewModel>(list);
        }
        else
        {
            OrderItems.AddRange(list);
        }
    }

    protected override void InitViewParamsInternal()
    {
        // The parameter lookups are keyed by value type, so the one "InputParameter" key is read
        // as a long, a list of ids or a list item model. A long opens the order on the Schedule
        // tab. The backing field is set directly, so the tab change is announced explicitly.
        if (ViewParams.HasValue<long>("InputParameter"))
        {
            PurchaseOrderId = ViewParams.Get<long>("InputParameter");
            _selectedTabMenu = PurchaseOrderEditTabMenu.Schedule;
            RaisePropertyChanged(() => SelectedTabMenu);
        }

        if (ViewParams.HasValue<IList<long>>("Ids"))
        {
            RequestedItemIds = ViewParams.Get<IList<long>>("Ids");
        }

        // A list of ids under "InputParameter" names the draft orders to merge.
        if (ViewParams.HasValue<IList<long>>("InputParameter"))
        {
            DraftPurchaseOrdersToMergeIds = ViewParams.Get<IList<long>>("InputParameter").ToArray();
        }

        if (ViewParams.HasValue<VendorListDto>("Vendor"))
        {
            InitVendor = ViewParams.Get<VendorListDto>("Vendor");
        }

        if (ViewParams.HasValue<PurchaseOrderListItemModel>("InputParameter"))
        {
            PurchaseOrderDraftListItemModel = ViewParams.Get<PurchaseOrderListItemModel>("InputParameter");
            PurchaseOrderId = PurchaseOrderDraftListItemModel.Id;
        }

        if (ViewParams.HasValue<long?>("Id"))
        {
            VendorId = ViewParams.Get<long?>("Id");
        }

        // This is read after the other PurchaseOrderId sources, so it wins over them. It is
        // removed afterwards so that a later initialization from the same parameters does not
        // apply it again.
        if (ViewParams.HasValue<long?>("PurchaseOrderId"))
        {
            PurchaseOrderId = ViewParams.Get<long?>("PurchaseOrderId");
            ViewParams.RemoveParams("PurchaseOrderId");
        }

        // The linked vendor item's ItemId is added to the requested ids. The list is created first
        // when no "Ids" parameter supplied one.
        if (ViewParams.HasValue<LinkedItemVendorModel>("ItemVendorModel"))
        {
            LinkedItemVendor = ViewParams.Get<LinkedItemVendorModel>("ItemVendorModel");
            if (RequestedItemIds == null)
            {
                RequestedItemIds = new List<long>();
            }
            RequestedItemIds.Add(LinkedItemVendor.ItemId);
        }
    }

    /// <inheritdoc />
    protected override bool SetProperty(
        Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj,
        object value,
        bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        // The order is marked changed only after initialization and only when the base call
        // reports a change. Values assigned while loading therefore do not make the order dirty.
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (IsInitialized && result)
        {
            IsChanged = true;
        }

        return result;
    }

    /// <inheritdoc/>
    protected override bool CanSave(BaseChildControl window)
    {
        // No save is possible before any order lines exist.
        if (OrderItems == null)
        {
            return false;
        }

        var orderViewIsValid = base.CanSave(window);

        // Empty lines and group footers are not validated. Because of the && inside Aggregate,
        // IsValid is not called on the remaining lines once one line fails.
        var orderItemsIsValid = OrderItems
            .ToList()
            .Where(x => !x.IsEmptyItem && x is not IGroupFooterItem)
            .Aggregate(true, (current, orderItem) => current && orderItem.IsValid());

        // Any error in a custom dictionary or custom field blocks saving at once, whatever the
        // other checks found.
        if (CustomDictionaries != null)
        {
            if (CustomDictionaries.Any(x => x.HasErrors))
            {
                return false;
            }
        }

        if (CustomFields != null)
        {
            if (CustomFields.Any(x => x.HasErrors))
            {
                return false;
            }
        }

        return orderViewIsValid && orderItemsIsValid && !HasExpensesErrors();
    }

    private void PrintAllocationInfo(object sender, GenericEventArgs<IList<OrderAllocationInfoGroupDto>> groups)
    {
        // The handler starts printing and returns without waiting for the report to finish.
        PrintAllocationInfoInternal(groups.EventData).Forget();
    }

    private async Task PrintAllocationInfoInternal(IList<OrderAllocationInfoGroupDto> groups)
    {
       await _reportsPrintService.PrintOrderAllocationItemGroupInfoReport(groups);
    }
}
