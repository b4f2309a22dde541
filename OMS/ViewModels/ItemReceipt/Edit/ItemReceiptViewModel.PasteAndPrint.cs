/*
 * Pastes a stored receipt line back into the order grid and opens a print preview for the receipt.
 * Map copies `_savedItem` into newly resolved row view models and inserts them right after the
 * last non-empty row. A plain line becomes one row; a line with children becomes a group header,
 * one sub-row per child and an optional footer. Rows are then renumbered and totals recomputed.
 * Print can first ask to save, then collects line models and item ids from the grid or from a
 * given model and loads full selling item details. It stores the preview input under the
 * "InputParameter" view parameter and shows the preview dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.ItemReceipt.PrintPreview;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// The item receipt view model.
    /// </summary>
  public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
  {
    /// <inheritdoc/>
    public async Task Map(
      ItemReceiptItemModel savedItem)
    {
      ItemReceiptViewModel itemReceiptViewModel = this;
      // Example: with rows A, B and one empty row, this yields 1, so the pasted rows start at
      // index 2, ahead of the trailing empty row.
      int insertIndex = itemReceiptViewModel.OrderItems.IndexOf(itemReceiptViewModel.OrderItems.LastOrDefault(x => !x.IsEmptyItem));
      // A null ChildItems means a single line. Any non-null list, even an empty one, takes the
      // group branch and still produces a header and possibly a footer.
      if (itemReceiptViewModel._savedItem.ChildItems == null)
      {
        ItemReceiptItemViewModel itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptItemViewModel>();
        itemViewModel.ParentViewModel = itemReceiptViewModel;
        // The row is built from the result of Copy() rather than from `_savedItem` itself. It gets
        // a fresh UniqueIdentifier so the pasted row does not carry the source row's identifier.
        ItemReceiptItemModel itemReceiptItemModel = itemReceiptViewModel._savedItem.Copy();
        itemReceiptItemModel.UniqueIdentifier = Guid.NewGuid();
        // Each row view model is initialized before Map is called on it, here and in the group
        // branch.
        await ((BaseViewModel) itemViewModel).Initialize();
        itemViewModel.Map(itemReceiptItemModel, itemReceiptItemModel.Item, true, true);
        // insertIndex starts at the index of the last non-empty row, or -1 when every row is empty, so the
        // pre-increment puts the copy right after that row or at index 0.
        itemReceiptViewModel.OrderItems.Insert(++insertIndex, itemViewModel);
        itemViewModel.RaisePropertiesChanged();
        await itemViewModel.RaiseErrorsChangedDelayed();
      }
      else
      {
        List<ItemReceiptItemViewModel> groupViewModels = new List<ItemReceiptItemViewModel>();
        ItemReceiptGroupItemViewModel groupItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupItemViewModel>();
        groupItemViewModel.ParentViewModel = itemReceiptViewModel;
        await ((BaseViewModel) groupItemViewModel).Initialize();
        ItemReceiptItemModel groupItemModel = itemReceiptViewModel._savedItem.Copy();
        groupItemViewModel.Map(groupItemModel, groupItemModel.Item, false, true);
        // Matrix items start with their sub-rows collapsed, and each sub-row below copies this
        // flag into IsHidden.
        groupItemViewModel.IsItemsHidden = groupItemViewModel.Model.Item?.Type == ItemType.Matrix;
        groupViewModels.Add(groupItemViewModel);
        // Each child is copied on its own and linked both ways: the sub-row points to its header
        // through HeaderItem, and the header lists it in GroupItems.
        foreach (ItemReceiptItemModel childItem in itemReceiptViewModel._savedItem.ChildItems)
        {
          ItemReceiptGroupSubItemViewModel subItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupSubItemViewModel>();
          subItemViewModel.ParentViewModel = itemReceiptViewModel;
          subItemViewModel.HeaderItem = groupItemViewModel;
          subItemViewModel.IsHidden = groupItemViewModel.IsItemsHidden;
          await ((BaseViewModel) subItemViewModel).Initialize();
          ItemReceiptItemModel subItemModel = childItem.Copy();
          subItemViewModel.Map(subItemModel, subItemModel.Item, false, true);
          groupViewModels.Add(subItemViewModel);
          groupItemViewModel.GroupItems.Add(subItemViewModel);
        }
        // A footer row is added only when the group mode is not NoFooter, so groups in that mode
        // have just a header and sub-rows.
        if (groupItemViewModel.Model.OrderItemGroupMode != OrderItemGroupMode.NoFooter)
        {
          ItemReceiptGroupFooterItemViewModel footerItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupFooterItemViewModel>();
          footerItemViewModel.ParentViewModel = itemReceiptViewModel;
          footerItemViewModel.HeaderItem = groupItemViewModel;
          await ((BaseViewModel) footerItemViewModel).Initialize();
          groupViewModels.Add(footerItemViewModel);
          groupItemViewModel.FooterItem = footerItemViewModel;
        }
        // The list holds the header, then the children in their original order, then the footer.
        // Pre-incrementing keeps them contiguous: with insertIndex 1, two children and a footer,
        // they land at indices 2 to 5.
        foreach (ItemReceiptItemViewModel groupViewModel in groupViewModels)
        {
          itemReceiptViewModel.OrderItems.Insert(++insertIndex, groupViewModel);
          groupViewModel.RaisePropertiesChanged();
          await groupViewModel.RaiseErrorsChangedDelayed();
        }
        // Group quantities and the footer amount are recalculated only after all group rows are in
        // the grid, using the receipt's IsReceive flag.
        groupItemViewModel.UpdateGroupItemsQty(itemReceiptViewModel.IsReceive);
        groupItemViewModel.UpdateFooterAmount(itemReceiptViewModel.IsReceive);
      }
      // Both branches end here, so row numbers and the order total reflect the inserted rows.
      itemReceiptViewModel.UpdateRowNumbers();
      itemReceiptViewModel.UpdateTotal();
    }

    /// <inheritdoc />
    public async Task<bool> Print(
      bool skipAskSave,
      ItemReceiptModel model,
      ItemReceiptLabelPrintType printType)
    {
      ItemReceiptViewModel itemReceiptViewModel = this;
      // Unless skipAskSave is set, a false result from the save check stops printing and Print
      // returns false without opening the preview.
      if (!skipAskSave && !await itemReceiptViewModel.CheckChangedAndQuickSave(null, true))
        return false;
      IList<ItemReceiptItemModel> receiptItems = (IList<ItemReceiptItemModel>) new List<ItemReceiptItemModel>();
      IList<long> itemIds = (IList<long>) new List<long>();
      // When no model or no item list is given, the lines come from the grid's current rows.
      if (model?.Items == null)
      {
        // Keeps only filled rows that have a selected item and drops group headers and footers.
        // Group sub-rows stay in.
        List<ItemReceiptItemViewModel> list = ((IEnumerable<ItemReceiptItemViewModel>) itemReceiptViewModel.Items).Where<ItemReceiptItemViewModel>((Func<ItemReceiptItemViewModel, bool>) (x => !x.IsEmptyItem && x.SelectedItem != null && !(x is ItemReceiptGroupFooterItemViewModel) && !(x is ItemReceiptGroupItemViewModel))).ToList<ItemReceiptItemViewModel>();
        receiptItems = (IList<ItemReceiptItemModel>) ((IEnumerable<ItemReceiptItemViewModel>) list).Select<ItemReceiptItemViewModel, ItemReceiptItemModel>((Func<ItemReceiptItemViewModel, ItemReceiptItemModel>) (x => x.Model)).ToList<ItemReceiptItemModel>();
        // The ids follow the same row order as receiptItems.
        itemIds = (IList<long>) ((IEnumerable<SellingItemModel>) ((IEnumerable<ItemReceiptItemViewModel>) list).Select<ItemReceiptItemViewModel, SellingItemModel>((Func<ItemReceiptItemViewModel, SellingItemModel>) (x => x.SelectedItem)).ToList<SellingItemModel>()).Select<SellingItemModel, long>((Func<SellingItemModel, long>) (x => x.Id.Value)).ToList<long>();
      }
      else
      {
        // Group-type lines are dropped here, so only plain and sub-item lines reach the preview.
        receiptItems = (IList<ItemReceiptItemModel>) model.Items.Where<ItemReceiptItemModel>((Func<ItemReceiptItemModel, bool>) (x => x.Item.Type != ItemType.Group)).ToList<ItemReceiptItemModel>();
        // Only lines whose item has an Id contribute to itemIds, so this list can be shorter than
        // receiptItems.
        itemIds = (IList<long>) receiptItems.Where<ItemReceiptItemModel>((Func<ItemReceiptItemModel, bool>) (x => x.Item?.Id.HasValue ?? false)).Select<ItemReceiptItemModel, long>((Func<ItemReceiptItemModel, long>) (x => x.Item.Id.Value)).ToList<long>();
      }
      // Items are loaded with purchase units of measure. The vendor and warehouse ids are null
      // when nothing is selected.
      IList<SellingItemModel> fullInfoItems = await itemReceiptViewModel._itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
      {
        Ids = itemIds,
        UomType = UnitOfMeasureBusinessObjectType.Purchase,
        VendorId = ((BaseDto) itemReceiptViewModel.SelectedVendor)?.Id,
        WarehouseId = ((BaseDto) itemReceiptViewModel.Warehouse)?.Id
      });
      // The preview input is stored before the dialog is shown, under the "InputParameter" key.
      itemReceiptViewModel.ViewParams["InputParameter"] = (object) new ItemReceiptPrintPreviewInputModel()
      {
        Id = ((IdModel) itemReceiptViewModel.Model).Id,
        ReceiptItems = receiptItems,
        Date = itemReceiptViewModel.ReceiptReturnDate,
        Items = fullInfoItems,
        Type = itemReceiptViewModel.Model.Type,
        ItemReceiptUniqueId = itemReceiptViewModel.UniqueId,
        ItemReceiptUniqueIdInt = itemReceiptViewModel.UniqueIdInt,
        PrintType = printType
      };
      // Print returns true once the preview dialog has been shown.
      itemReceiptViewModel._navigationExplorer.ShowPrintPreviewDialog();
      return true;
    }
  }
}
