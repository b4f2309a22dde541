/*
 * Splits part of a sale order into a new sale order in three ways: by stock availability, by a
 * chosen set of lines, or by door measurement requirements. Each split builds a draft order (a
 * clone of the header plus copied lines) and stores it in the shared view parameters under the
 * SplittedSaleOrder key. It then opens the sale order dialog, which reads the draft through
 * ReadSaleOrderSplittedModel and fills its own view model with CopySplittedInfo. If the dialog
 * returns a saved order, UpdateModelAfterCopy removes or reduces the matching lines in the source
 * order. The availability split has two steps: SplitSaleOrderByAvailability prepares a JSON draft,
 * and SplitSaleOrder later opens it.
 */
using MireDex.Client.Utils;
using OMS.Domain.Enums;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements.ViewModels.DoorMeasurementItems;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.Models;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Resources = OMS.Resources;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using Newtonsoft.Json;

namespace OMS.ViewModels.SaleOrder.Managers;

public partial class SaleOrderSplitManager
{
    /// <summary>
    /// Key under which every split method stores its draft before opening the dialog;
    /// ReadSaleOrderSplittedModel reads it back with the same key.
    /// </summary>
    private const string SplittedSaleOrder = "SplittedSaleOrder";
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ViewParams _viewParams;

    public SaleOrderSplitManager(NavigationExplorer navigationExplorer, MessageDialog messageDialog, ViewParams viewParams)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _viewParams = viewParams;
    }

    /// <summary>
    /// Returns true only when some non-empty lines are splittable and some are not. For example,
    /// with 5 standard lines of which 2 are unprocessed and InOrder, LowInStock or OutOfStock, it
    /// returns true. If all 5 qualify, or none do, it returns false, because the split would leave
    /// one of the two orders empty.
    /// </summary>
    public bool CanSplitSaleOrderByAvailability(SaleOrderViewModel viewModel)
    {
        if (viewModel?.OrderItems == null)
        {
            return false;
        }

        var totalStandardItems = viewModel.OrderItems.Count(x => !x.IsEmptyItem);
        if (totalStandardItems == 0)
        {
            return false;
        }

        var totalAvailableItems = viewModel.OrderItems.Count(x =>
            !x.IsEmptyItem &&
            !x.IsProcessed &&
            (x.Status == SaleOrderItemStatus.InOrder ||
             x.Status == SaleOrderItemStatus.LowInStock ||
             x.Status == SaleOrderItemStatus.OutOfStock));

        if (totalAvailableItems == 0)
        {
            return false;
        }

        if (totalStandardItems == totalAvailableItems)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Splits each candidate line in place inside the same order. The original keeps the quantity
    /// that is in stock, and a pasted copy takes the rest.
    /// </summary>
    public async Task SplitSaleOrderItemsByAvailability(SaleOrderViewModel viewModel)
    {
        var itemsForSplit = GetItemForSplitSaleOrderByAvailability(viewModel);
        if (itemsForSplit.Count == 0)
        {
            return;
        }

        foreach (var item in itemsForSplit)
        {
            // Lines with nothing in stock, or already fully allocated or reserved, are left whole.
            if (item.SelectedItemShortModel.InStock == 0
                || item.AllocationType == AllocationType.Complete
                || item.AllocationType == AllocationType.Reserved)
            {
                continue;
            }

            // Copy and paste add a new line whose CopyFromInternalUniqueId points back to this
            // line; that link is how the copy is found below.
            viewModel.CopyLineItem(item.Model);
            await viewModel.PasteLineItem();

            // The allocation settings are captured from the original model so they can be given to
            // the copy after the quantities change.
            var copiedAllocationType = item.Model.AllocationType;
            var copiedStatus = item.Model.Status;
            var copiedNotReserveAllocationSubType = item.Model.NotReserveAllocationSubType;
            var originalOrdered = item.Ordered;

            var splittedItem = viewModel.OrderItems.FirstOrDefault(x => x.Model.CopyFromInternalUniqueId == item.Model.InternalUniqueId);
            if (splittedItem is not null)
            {
                // Example: with 10 ordered and 4 in stock, the original keeps 4 and the copy gets
                // 6. If no copy is found, the original line is left unchanged.
                item.Ordered = item.SelectedItemShortModel.InStock;
                splittedItem.Ordered = originalOrdered - item.Ordered;

                // A NotReserve allocation on the original becomes Reserved on the copy; any other
                // allocation type is copied as it is.
                if (copiedAllocationType == AllocationType.NotReserve)
                {
                    copiedAllocationType = AllocationType.Reserved;
                }

                splittedItem.AllocationType = copiedAllocationType;
                splittedItem.Status = copiedStatus;
                splittedItem.Model.NotReserveAllocationSubType = copiedNotReserveAllocationSubType;
            }
        }
    }

    /// <summary>
    /// Uses the same filter as CanSplitSaleOrderByAvailability but returns the matching lines. It
    /// returns an empty list for a null view model, a null item list, or an order with only empty
    /// lines.
    /// </summary>
    public IList<SaleOrderItemViewModel> GetItemForSplitSaleOrderByAvailability(SaleOrderViewModel viewModel)
    {
        if (viewModel?.OrderItems == null)
        {
            return new List<SaleOrderItemViewModel>();
        }

        var totalStandardItems = viewModel.OrderItems.Count(x => !x.IsEmptyItem);
        if (totalStandardItems == 0)
        {
            return new List<SaleOrderItemViewModel>();
        }

        var standardItemsForSplit = viewModel.OrderItems.Where(x =>
            !x.IsEmptyItem &&
            !x.IsProcessed &&
            (x.Status == SaleOrderItemStatus.InOrder ||
             x.Status == SaleOrderItemStatus.LowInStock ||
             x.Status == SaleOrderItemStatus.OutOfStock))
            .ToList();

        return standardItemsForSplit;
    }

    /// <summary>
    /// Returns false without opening the dialog if any selected line has linked quotes. It also
    /// returns false when the dialog gives back no order, and true once the source order has been
    /// updated.
    /// </summary>
    public bool SplitSaleOrderItems(SaleOrderViewModel viewModel, IList<DoorMeasurementItemModel> requirements,
        IList<SaleOrderItemViewModel> itemsToSplit, SaleOrderSplitModeType saleOrderSplitModeType)
    {
        var hasSelectedQuotedItems = HasSelectedQuotedItems(viewModel);
        if (hasSelectedQuotedItems)
        {
            _messageDialog.Show(Resources.Dictionary.m_CantSplitQuotedSo, MessageType.Warning);

            return false;
        }

        // The draft is built before the dialog opens, because the dialog reads it from the view
        // parameters when it initializes.
        var newModel = CopyModel(viewModel, itemsToSplit, requirements);
        _viewParams[SplittedSaleOrder] = new SplitSaleOrderCopyModel()
        { Model = newModel, SaleOrderSplitModeType = saleOrderSplitModeType };

        var newSaleOrder = _navigationExplorer.ShowSaleOrderDialog()
            .GetOutputResult<SaleOrderModel>();

        // If the dialog gives no output result, the order stored under SplitOrderResult is used
        // instead.
        if (newSaleOrder == null && _viewParams.HasValue<SaleOrderModel>("SplitOrderResult"))
        {
            newSaleOrder = _viewParams.Get<SaleOrderModel>("SplitOrderResult");
        }

        if (newSaleOrder is null)
        {
            // Totals are recalculated even on cancel.
            viewModel.CalculateTotalAmount();
            return false;
        }

        UpdateModelAfterCopy(viewModel, newSaleOrder);
        viewModel.CalculateTotalAmount();

        return true;
    }

    /// <summary>
    /// Moves the lines linked to the given requirements into a new order, taking no more
    /// requirements per line than its ordered quantity. Requirements that do not fit stay with the
    /// old order.
    /// </summary>
    public bool SplitSaleOrderRequirements(SaleOrderViewModel viewModel, IList<DoorMeasurementItemViewModel> requirements,
       IList<DoorMeasurementItemViewModel> allRequirements)
    {
        // Requirements with no sale order item id are ignored, and each line id is looked up only
        // once.
        List<long> ids = requirements.Where(x => x.Model.SaleOrderItemId != null).Select(x => x.Model.SaleOrderItemId!.Value).Distinct().ToList();

        List<SaleOrderItemViewModel> items = new List<SaleOrderItemViewModel>();
        foreach (var id in ids)
        {
            var item = viewModel.OrderItems.FirstOrDefault(x => x.Model.Id == id);

            if (item is not null)
            {
                items.Add(item);
            }
        }

        var itemsWithRequirements = new Dictionary<SaleOrderItemViewModel, List<DoorMeasurementItemViewModel>>();
        var requirementsUnick = new List<DoorMeasurementItemViewModel>();
        foreach (var saleOrderItem in items)
        {
            var currentRequirements = requirements.Where(x => x.Model.SaleOrderItemId == saleOrderItem.Model.Id).ToList();

            //QTY is LESS!
            if (saleOrderItem.Ordered < currentRequirements.Count)
            {
                // Example: a line ordered 2 with 3 requirements takes the first 2, and the third
                // stays in the old order.
                var newRequirements = new List<DoorMeasurementItemViewModel>();
                for (int i = 0; i < saleOrderItem.Ordered; i++)
                {
                    newRequirements.Add(currentRequirements[i]);
                }

                itemsWithRequirements.Add(saleOrderItem, newRequirements);
            }
            else //Qty is Equals or More
            {
                itemsWithRequirements.Add(saleOrderItem, currentRequirements);
            }

            //current requirements that go to a new order. For remove them from old order
            requirementsUnick.AddRange(itemsWithRequirements[saleOrderItem]);
        }

        // allRequirements is passed so that the copied lines can have the tags of requirements
        // they do not take stripped from their descriptions.
        var newModel = CopyModel(viewModel, itemsWithRequirements, allRequirements);
        //requirements that going to edited old SO. They must be removed from itemCopy (Each item can be part of unic requirements and requirementsToDelete)
        var requirementsForEditOldSO = requirements.Except(requirementsUnick).Select(x => x.Model).ToList();


        _viewParams[SplittedSaleOrder] = new SplitSaleOrderCopyModel()
        { Model = newModel, Requirements = requirementsForEditOldSO };

        var newSaleOrder = _navigationExplorer.ShowSaleOrderDialog()
            .GetOutputResult<SaleOrderModel>();

        if (newSaleOrder == null && _viewParams.HasValue<SaleOrderModel>("SplitOrderResult"))
        {
            newSaleOrder = _viewParams.Get<SaleOrderModel>("SplitOrderResult");
        }

        if (newSaleOrder is null)
        {
            viewModel.CalculateTotalAmount();
            return false;
        }

        // The moved requirements are passed as well, so their tags are removed from the old lines
        // and they are handed to UpdateRequirementsAfterSplit.
        UpdateModelAfterCopy(viewModel, newSaleOrder, requirementsUnick.Select(x => x.Model).ToList());
        viewModel.CalculateTotalAmount();

        return true;
    }

    /// <summary>
    /// Used by the opened dialog to read the draft stored under SplittedSaleOrder by whichever
    /// split method opened it.
    /// </summary>
    public SplitSaleOrderCopyModel ReadSaleOrderSplittedModel()
    {
        return _viewParams.Get<SplitSaleOrderCopyModel>(SplittedSaleOrder);
    }

    /// <summary>
    /// Fills a new order's view model from the draft. It copies the header fields, then builds line
    /// view models in display order and inserts them at the top of the list.
    /// </summary>
    public async Task<SaleOrderViewModel> CopySplittedInfo(SaleOrderViewModel viewModel, SplitSaleOrderCopyModel splittedCopyModel)
    {
        var copyOrder = splittedCopyModel.Model;
        viewModel.Model.SalesOrderDate = copyOrder.SalesOrderDate;
        // The shipment date is deep-cloned and the notes are rebuilt through Map, while the other
        // header values are assigned directly from the draft.
        viewModel.Model.ShipmentDate = copyOrder.ShipmentDate.DeepClone();
        viewModel.Model.TruckType = copyOrder.TruckType;
        viewModel.Model.IsEstimate = copyOrder.IsEstimate;
        viewModel.Model.SaleOrderType = copyOrder.SaleOrderType;
        viewModel.Model.CustomerShippingAddress = copyOrder.CustomerShippingAddress;
        viewModel.Model.AddressModel = copyOrder.AddressModel;
        viewModel.Model.ShippingAddress = copyOrder.ShippingAddress;
        viewModel.Model.TermsAndConditions = copyOrder.TermsAndConditions;
        viewModel.Model.TaxItem = copyOrder.TaxItem;
        viewModel.Model.TaxRate = copyOrder.TaxRate;
        viewModel.Model.HoldOnStatus = copyOrder.HoldOnStatus;
        viewModel.Model.CustomerPO = copyOrder.CustomerPO;
        viewModel.Model.ContactCards = copyOrder.ContactCards;
        viewModel.Model.ConsignmentSettings = copyOrder.ConsignmentSettings;
        viewModel.Model.CompanyNameSettings = copyOrder.CompanyNameSettings;
        viewModel.Model.PaymentTerm = copyOrder.PaymentTerm;
        viewModel.Model.SalesRepresentative = copyOrder.SalesRepresentative;
        viewModel.Model.ShowGroupsItemMode = copyOrder.ShowGroupsItemMode;
        viewModel.Model.OrderItems = copyOrder.OrderItems;
        viewModel.Model.HoldOnNotification = copyOrder.HoldOnNotification;
        viewModel.Model.Customer = copyOrder.Customer;
        viewModel.Model.DiscountRate = copyOrder.DiscountRate;
        viewModel.Model.ShippingZone = copyOrder.ShippingZone;
        viewModel.Model.Labels = copyOrder.Labels;
        viewModel.Model.OrderBillingAddress = copyOrder.OrderBillingAddress;
        viewModel.Model.OrderShippingAddress = copyOrder.OrderShippingAddress;
        viewModel.Model.Notes = new ObservableCollection<OrderNoteModel>(copyOrder.Notes?.Select(Map).ToList() ?? new List<OrderNoteModel>());
        viewModel.Model.Warehouse = copyOrder.Warehouse;
        viewModel.Model.AllocationWarehouse = copyOrder.AllocationWarehouse;
        var vmItems = new List<SaleOrderItemViewModel>();
        foreach (var model in splittedCopyModel.Model.OrderItems)
        {
            // A model with no ChildItems becomes a plain line; any other model becomes a group
            // header, followed by its sub-lines and an optional footer.
            if (model.ChildItems is null)
            {
                var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemViewModel>();
                itemVm.ParentViewModel = viewModel;
                await itemVm.Initialize();
                itemVm.Map(model);
                await itemVm.ValidateAvgCost();
                itemVm.UpdateStatus();
                itemVm.CanChange = itemVm.CanDeleteItem = itemVm.CanChangeQty = true;
                vmItems.Add(itemVm);
                continue;
            }

            var vmGroup = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemViewModel>();
            vmGroup.ParentViewModel = viewModel;
            await vmGroup.Initialize();
            vmGroup.Map(model);
            // Wall tile groups start with their sub-lines hidden, and each sub-line copies this
            // flag below.
            vmGroup.IsItemsHidden = vmGroup.SelectedItemShortModel?.Type == ItemType.WallTile;
            vmGroup.CanChange = vmGroup.CanDeleteItem = vmGroup.CanChangeQty = true;
            vmGroup.UpdateStatus();
            vmItems.Add(vmGroup);

            // Each sub-line goes both into the flat list, right after its header, and into the
            // header's GroupItems.
            foreach (var gmodel in model.ChildItems)
            {
                var gitemVm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupSubItemViewModel>();
                gitemVm.ParentViewModel = viewModel;
                gitemVm.HeaderItem = vmGroup;
                gitemVm.CanChange = gitemVm.CanDeleteItem = gitemVm.CanChangeQty = true;
                gitemVm.IsHidden = vmGroup.IsItemsHidden;
                await gitemVm.Initialize();
                gitemVm.Map(gmodel);
                await gitemVm.ValidateAvgCost();
                gitemVm.UpdateStatus();
                vmItems.Add(gitemVm);
                vmGroup.GroupItems.Add(gitemVm);
            }

            // A footer row is added only for groups whose group mode is not None.
            if (vmGroup.OrderItemGroupMode != OrderItemGroupMode.None)
            {
                var footerVm = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemFooterViewModel>();
                footerVm.ParentViewModel = viewModel;
                footerVm.HeaderItem = vmGroup;
                vmGroup.FooterItem = footerVm;
                await footerVm.Initialize();
                vmItems.Add(footerVm);
            }

            // Runs after all sub-lines are added so that the header and footer amounts cover them.
            vmGroup.UpdateFooterAndHeaderAmount();
        }

        // The built rows go before any rows already in the view model, and the totals are then
        // recalculated to include them.
        viewModel.OrderItems.InsertRange(vmItems, 0);
        viewModel.CalculateTotalAmount();

        return viewModel;
    }

    /// <summary>
    /// Builds a new note from each draft note through its constructor, so the new order holds its
    /// own note objects.
    /// </summary>
    private OrderNoteModel Map(OrderNoteModel orderNoteModel)
    {
        var result = new OrderNoteModel(orderNoteModel);
        return result;
    }

    /// <summary>
    /// Only lines that are selected and have linked quotes count. A null item list counts as none.
    /// </summary>
    protected bool HasSelectedQuotedItems(SaleOrderViewModel viewModel)
    {
        var items = viewModel.OrderItems;
        if (items is null)
        {
            return false;
        }

        var result = items.Any(x => x.Selected && x.HasLinkedQuotes);

        return result;
    }

    /// <summary>
    /// Builds the draft for a requirements split. Each line's quantity is set to the number of
    /// requirements it takes, whatever its ordered quantity was.
    /// </summary>
    private SaleOrderModel CopyModel(SaleOrderViewModel viewModel,
        Dictionary<SaleOrderItemViewModel, List<DoorMeasurementItemViewModel>> itemsWithRequirements, IList<DoorMeasurementItemViewModel> allRequirments)
    {
        // Copy Entire Order Header info.
        SaleOrderModel copy = (SaleOrderModel)viewModel.Model.Clone();
        // Copy SaleOrderItems
        copy.OrderItems = itemsWithRequirements.Select(x =>
        {
            var item = x.Key.Model.Copy();
            item.Requirements = x.Value.Select(c => c.Model.Copy(false)).ToList();
            item.Qty = item.Requirements.Count;
            if (item.Requirements?.Count > 0)
            {
                var currentIds = x.Value.Select(c => c.Model.Id).ToList();
                // Every requirement in the order that this line does not take is gathered, so that
                // its tag can be stripped from the copied descriptions.
                var requirementsForDelete = allRequirments.Where(c => !currentIds!.Contains(c.Model.Id)).Select(c => c.Model).ToList();
                RemoveTagsFromModel(item, requirementsForDelete);
            }

            // For group lines, each sub-line's quantity is scaled from its per-group amount. For
            // example, 3 per group with a header quantity of 2 gives 6.
            if (x.Key is SaleOrderGroupItemViewModel &&
                ((SaleOrderGroupItemViewModel)x.Key).GroupItems != null &&
                ((SaleOrderGroupItemViewModel)x.Key).GroupItems.Count > 0)
            {
                item.ChildItems = new List<SaleOrderItemModel>();
                foreach (var childItem in ((SaleOrderGroupItemViewModel)x.Key).GroupItems)
                {
                    var childItemModel = ((SaleOrderGroupSubItemViewModel)childItem).Model.Copy();
                    childItemModel.Qty = childItem.OrderedInGroup * item.Qty;
                    item.ChildItems.Add(childItemModel);
                }
            }

            return item;
        }).ToList();

        return copy;
    }

    /// <summary>
    /// Walks the source lines from the end so that RemoveAt does not shift lines still to be
    /// visited. Lines are matched to the new order by InternalUniqueId.
    /// </summary>
    protected void UpdateModelAfterCopy(SaleOrderViewModel viewModel, SaleOrderModel newModel, IList<DoorMeasurementItemModel>? requirementsForDelete = null)
    {
        for (int i = viewModel.OrderItems.Count - 1; i >= 0; i--)
        {
            var oldItem = viewModel.OrderItems[i];
            var newItemModel = newModel.OrderItems.FirstOrDefault(x => x.InternalUniqueId == oldItem.Model.InternalUniqueId);

            if (newItemModel is not null)
            {
                if (requirementsForDelete != null)
                {
                    RemoveTagsFromModel(oldItem.Model, requirementsForDelete);
                }

                // A line whose full quantity moved is removed. Example: with 10 ordered and 4
                // moved, 6 remain. A line ordered below the moved quantity is left unchanged.
                if (oldItem.Ordered == newItemModel.Qty)
                {
                    viewModel.OrderItems.RemoveAt(i);
                }

                if (oldItem.Ordered > newItemModel.Qty)
                {
                    oldItem.Ordered = oldItem.Ordered - newItemModel.Qty;
                }
            }
        }

        // All requirements now on the new order, plus any passed in, are gathered for
        // UpdateRequirementsAfterSplit. It is not called when the list is empty.
        var requirementsForDelete2 = newModel.OrderItems.Where(x => x.Requirements?.Count > 0).SelectMany(x => x.Requirements).ToList();

        if (requirementsForDelete != null && requirementsForDelete.Count > 0)
        {
            requirementsForDelete2.AddRange(requirementsForDelete);
        }

        if (requirementsForDelete2.Count > 0)
        {
            viewModel.UpdateRequirementsAfterSplit(requirementsForDelete2);
        }
    }

    /// <summary>
    /// Removes the given requirements' tags from the item's descriptions. It only edits
    /// descriptions that contain a line break followed by "#", and skips requirements with no tag.
    /// </summary>
    private void RemoveTagsFromModel(SaleOrderItemModel model, IList<DoorMeasurementItemModel>? requirements)
    {
        if (requirements == null || requirements.Count == 0)
        {
            return;
        }

        string tagKey = "\r\n#";

        foreach (OrderDescriptionModel description in model.Descriptions)
        {
            foreach (var item in requirements.Where(c => !string.IsNullOrEmpty(c.Tag)))
            {
                if (!string.IsNullOrEmpty(description.Text) && description.Text.Contains(tagKey))
                {
                    // The tag plus its trailing comma is removed first so a list like "A1, B2"
                    // loses the separator too; if no comma follows, only the bare tag text is
                    // replaced where it is followed by whitespace, a comma or the end of the text.
                    var splitTag = item.Tag + ",";
                    if (description.Text.Contains(splitTag))
                    {
                        description.Text = description.Text.Replace(splitTag, string.Empty);
                    }
                    else
                    {
                        description.Text = Regex.Replace(description.Text, Regex.Escape(item.Tag) + @"(?![^\s,])", string.Empty);
                    }

                    // Example: removing B2 from "# A1, B2" leaves "# A1, ". Trimming, then
                    // dropping the trailing comma, gives "# A1".
                    description.Text = description.Text.Trim();
                    if (description.Text.EndsWith(","))
                    {
                        description.Text = description.Text.Remove(description.Text.Length - 1);
                        description.Text = description.Text.Trim();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves the order and, when some of its lines cannot be filled from stock, prepares the new
    /// order those lines go to: a copy of the order with just these lines, kept as JSON until
    /// SplitSaleOrder opens it. Without such lines the draft stays empty.
    /// </summary>
    public async Task<SplitSaleOrderByAvailabilityResult> SplitSaleOrderByAvailability(SaleOrderViewModel viewModel)
    {
    // If the quick save fails, no draft is built and the result reports the failure.
    if (!await viewModel.CheckChangedAndQuickSave())
    {
        return new SplitSaleOrderByAvailabilityResult { IsQuickSaveSuccessful = false };
    }

    // InOrder lines are excluded here, so only LowInStock and OutOfStock lines move to the draft.
    var itemsToSplit = GetItemForSplitSaleOrderByAvailability(viewModel)
        .Where(x => x.Status != SaleOrderItemStatus.InOrder)
        .ToList();

    // Because no requirements list is passed, each copied line gets null Requirements.
    return new SplitSaleOrderByAvailabilityResult
    {
        IsQuickSaveSuccessful = true,
        SplitOrderDraftJson = itemsToSplit.Count == 0 ? null : JsonConvert.SerializeObject(CopyModel(viewModel, itemsToSplit, null))
    };
    }

    /// <summary>
    /// Opens the prepared split order in the sale order dialog. Once it is saved, the lines moved
    /// to it leave this order; a cancelled dialog leaves the order as it was.
    /// </summary>
    public async Task SplitSaleOrder(SaleOrderViewModel viewModel, string splitOrderDraftJson)
    {
    // With no prepared draft there is nothing to open, so the method returns before touching the
    // view parameters or totals.
    if (string.IsNullOrEmpty(splitOrderDraftJson))
    {
        return;
    }

    var newModel = JsonConvert.DeserializeObject<SaleOrderModel>(splitOrderDraftJson);
    _viewParams[SplittedSaleOrder] = new SplitSaleOrderCopyModel
    { Model = newModel, SaleOrderSplitModeType = SaleOrderSplitModeType.SplitByAvailability };

    var newSaleOrder = _navigationExplorer.ShowSaleOrderDialog()
        .GetOutputResult<SaleOrderModel>();

    // As in the other splits, the order stored under SplitOrderResult is used when the dialog
    // gives no output result.
    if (newSaleOrder == null && _viewParams.HasValue<SaleOrderModel>("SplitOrderResult"))
    {
        newSaleOrder = _viewParams.Get<SaleOrderModel>("SplitOrderResult");
    }

    if (newSaleOrder is not null)
    {
        UpdateModelAfterCopy(viewModel, newSaleOrder);
    }

    viewModel.CalculateTotalAmount();
    await Task.CompletedTask;
    }

    /// <summary>
    /// A split can be opened once one has been prepared.
    /// </summary>
    public bool CanSplitSaleOrder(SaleOrderViewModel viewModel)
    {
    // True only when a prepared JSON draft exists; false for a null view model or an empty draft.
    return !string.IsNullOrEmpty(viewModel?.SplitOrderDraftJson);
    }

    /// <summary>
    /// Copies the order header with the given lines; each line takes the requirements that
    /// belong to it.
    /// </summary>
    private SaleOrderModel CopyModel(SaleOrderViewModel viewModel, IList<SaleOrderItemViewModel> items, IList<DoorMeasurementItemModel> requirements)
    {
    // Clone copies the header. The line list is then replaced with copies of only the given lines.
    SaleOrderModel copy = (SaleOrderModel)viewModel.Model.Clone();
    copy.OrderItems = items.Select(x =>
    {
        var item = x.Model.Copy();
        // With a null requirements list, the null-conditional gives each copied line null
        // Requirements instead of an empty list.
        item.Requirements = requirements?
            .Where(c => c.SaleOrderItemId == x.Model.Id)
            .Select(c => c.Copy(false))
            .ToList();
        return item;
    }).ToList();

    return copy;
    }
}
