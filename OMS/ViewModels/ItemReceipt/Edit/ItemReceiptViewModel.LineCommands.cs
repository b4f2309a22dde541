/*
 * Handles the line-level commands of the item receipt editor. These cover copying and pasting
 * rows, inserting empty, header and subtotal lines, and filling placeholder rows from their
 * barcodes. They also export rows to Excel, upload quantities grouped by item number and open the
 * box label dialog. Each public command is built by GetCommand or GetAsyncCommand with a matching
 * Can method. Copy stores a detached model in _savedItem, which paste reads and which also enables
 * paste. Most actions work on SelectedOrderItem and the flat OrderItems list, then renumber rows
 * and select the new row.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using MireDex.Client.Commands;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.ItemReceipt;
using OMS.Resources;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Reports;
using OMS.Reports.ItemReceipt;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.Shared.Common;

namespace OMS.ViewModels.ItemReceipt.Edit {
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<OMS.Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel {
        /// <summary>
        /// The id of the saved receipt, taken before the box label dialog opens.
        /// </summary>
        public long? ListId { get; set; }

        /// <summary>
        /// The number of the saved receipt, kept with ListId.
        /// </summary>
        public string ListNumber { get; set; }

        /// <summary>
        /// The id of the receipt's model (null until it is saved).
        /// </summary>
        public long? ModelId => Model?.Id;

        /// <summary>
        /// Re-evaluates whether each command can run after the rows changed.
        /// </summary>
        private void SetCommandAbilityOnCountRowChanged() {
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Exports the save manager's items whose ItemName matches a selected row in OrderItems. If
        /// no item matches, every item is exported. Example: rows A (selected), B and C give only
        /// A's items, and no selection gives A, B and C. The method returns true whether the user
        /// saves or cancels.
        /// </summary>
        private async Task<bool> ExportExcelReport(BaseChildControl window) {
            var items = _itemReceiptSaveManager.GetItems(this);
            // Matching is by name, so items sharing a name with any selected row are included even
            // when their own row is not selected.
            var includedItems = items.Where(item => OrderItems.FirstOrDefault(x => x.ItemName == item.ItemName && x.Selected) != null).ToList();
            if (includedItems.Any() == false) {
                includedItems = items;
            }

            var itemContracts = _itemReceiptItemMapper.Map(includedItems);
            
            var sfd = new SaveFileDialog();
            // The suggested file name carries today's date as yyyy-MM-dd, and the filter limits
            // the dialog to .xlsx files.
            sfd.FileName = $"Item_Receipt_Items_{DateTime.Now:yyyy-MM-dd}.xlsx";
            sfd.Filter = "XLSX|*.xlsx";
            
            if (sfd.ShowDialog() == true) {
                // The report is built only after the user confirms a path, so cancelling the
                // dialog makes no service call.
                var stream = await _itemReceiptReportService.BuildItemReceiptExcelReport(itemContracts);

                // File.Create replaces any file already at that path, and the await using closes
                // it before the containing folder is opened.
                await using (var fileStream = File.Create(sfd.FileName)) {
                    await stream.CopyToAsync(fileStream);
                }

                _dialogHelper.OpenFolder(sfd.FileName);
            }

            return true;
        }

        /// <summary>
        /// Sums QuantityThisShipment per ItemNumber, sorts by number and sends the totals with the
        /// receipt id, which is null for an unsaved receipt. Example: two lines of item X with 3
        /// and 5 become one entry X with 8. WHS comes from the first line of each group only.
        /// </summary>
        private async Task UploadFile() {
            var items = _itemReceiptSaveManager.GetItems(this);

            var groupedItems = items.GroupBy(item => item.ItemNumber)
                .Select(group => new {
                    Name = group.Key,
                    Quantity = @group.Sum(item => item.QuantityThisShipment),
                    WHS = @group.FirstOrDefault()?.WHS,
                })
                .OrderBy(uoms => uoms.Name)
                .ToList();

            await _navigationExplorer.UploadItemReceiptUom(ModelId, groupedItems);
        }

        /// <summary>
        /// Offered only while at least one row is a placeholder; a null OrderItems also gives
        /// false.
        /// </summary>
        private bool CanBulkCreate() {
            return OrderItems?.Any(x => x.EmptyItem) == true;
        }

        /// <summary>
        /// Resolves an item for each placeholder row from its first barcode. The cached validation
        /// data is tried first, and it can also supply an expected quantity and a dimension value.
        /// If it gives no item, a like-match on the item number is used. Rows with no match stay
        /// empty. The services are taken from the container at run time, and BusyText is cleared
        /// once all rows are processed.
        /// </summary>
        private async Task BulkCreate() {
            _messageDialog.BusyText = "Processing, please wait…";
            _messageDialog.DoWithBusyContext(async () => {
                var itemService = App.Container.GetInstance<IItemMasterService>();
                var dimService = App.Container.GetInstance<IDimensionService>();
                var dicService = App.Container.GetInstance<IDictionariesDataService>();

                // Dimension groups are loaded once and reused for every row in the loop.
                var dimGroups = await dicService!.GetAllDimensionGroupsAsync(System.Threading.CancellationToken.None);
                
                // ToArray fixes the set of placeholder rows before any of them is filled.
                foreach (var emptyItem in OrderItems.Where(x => x.EmptyItem).ToArray()) {
                    // Only the first barcode is used; with none, upc is null and the lookups
                    // receive null barcode, multiplier and description.
                    var upc = emptyItem.Barcodes.FirstOrDefault();

                    if (emptyItem.ReturnItemSearchResultPanel != null) {
                        await emptyItem.ReturnItemSearchResultPanel.ShowAllItemsForLookup();
                    }

                    var validatedItem =
                        (await RefreshCachedDataAndValidator.GetItemFieldsFromCachedData(
                            upc?.Barcode,
                            upc?.QuantityMultiplier,
                            CancellationToken.None))?.FirstOrDefault();

                    // The item service search runs only when the cached data yields no item.
                    var item = validatedItem?.Item ??
                               await itemService!.LoadByNumberLikeAsync(upc?.Barcode, CancellationToken.None, true);
                    
                    if (item != null) {
                        emptyItem.Model.Item = item;

                        // A dimension group is built only for a positive dimension value id; a
                        // zero, negative or missing id passes null.
                        await emptyItem.SetItem(
                            item, 
                            validatedItem?.ExpectedQty,
                            validatedItem?.DimensionValueId is { } id && id > 0
                                ? dimService!.BuildDimensionGroupBasedOnDimensionValue(dimGroups, id)
                                : null
                        );

                        // Description and tags from the barcode record are applied only after an
                        // item was found.
                        TrySetDescription(emptyItem, upc?.Description);
                        TrySetTags(emptyItem, upc?.Tags);
                    }
                }
                _messageDialog.BusyText = null;
            });
        }

        /// <summary>
        /// Writes the text into the row's default description. If no default description exists,
        /// one of type ItemReceipt with no description type is created, and a null list is created
        /// to hold it. Null or empty text leaves descriptions as they are.
        /// </summary>
        private void TrySetDescription(ItemReceiptItemViewModel vm, string description) {
            if (string.IsNullOrEmpty(description)) {
                return;
            }
            
            var model = vm.Descriptions?.FirstOrDefault(x => x.ShowAsDefault);
            if (model == null) {
                model = new OrderDescriptionModel {
                    ShowAsDefault = true,
                    Type = BusinessObjectType.ItemReceipt,
                    DescriptionType = DefaultItemDescriptionType.None
                };
                if (vm.Descriptions == null) {
                    vm.Descriptions = [model];
                } else {
                    vm.Descriptions.Add(model);
                }
            }

            model.Text = description;
        }

        /// <summary>
        /// Replaces any existing tags with one tag per comma-separated piece, kept exactly as
        /// split, spaces included. Example: "red,blue" gives tags "red" and "blue". Whitespace-only
        /// input leaves the tags unchanged.
        /// </summary>
        private void TrySetTags(ItemReceiptItemViewModel vm, string tags) {
            if (string.IsNullOrWhiteSpace(tags)) {
                return;
            }
            
            vm.Tags = new ObservableCollection<Models.Shared.Notes.TagModel>();
            tags.Split(",").ToList().ForEach(s => vm.Tags.Add(new Models.Shared.Notes.TagModel {Text = s}));
        }
        #region CommandsDeclaration

        #region PrintBoxLabel
        public AsyncDelegateCommand<BaseChildControl> PrintBoxLabelCommand {
            get {
                return GetAsyncCommand(() => PrintBoxLabelCommand, PrintBoxLabel, CanPrintBoxLabel);
            }
        }

        /// <summary>
        /// Disabled while a label run is in progress, so a second click cannot start another, and
        /// also when there are no items.
        /// </summary>
        private bool CanPrintBoxLabel(BaseChildControl window) {
            return !_isOpeningBoxLabel && Items?.Any() == true;
        }

        /// <summary>
        /// Quick-saves first and stops if that returns false. Next it builds label input from the
        /// chosen source lines and shows an info message when none qualify. Otherwise it records
        /// the ids, puts the input in ViewParams["InputModel"] and opens the dialog. Any exception
        /// shows a warning and returns false.
        /// </summary>
        private async Task<bool> PrintBoxLabel(BaseChildControl window) {
            if (!await EnsureSavedBeforeBoxLabel()) {
                return false;
            }

            // Set only after the save check and cleared in finally on every path, including the
            // no-rows return.
            _isOpeningBoxLabel = true;
            try {

                var input = await _boxLabelAdapter.Build(BoxLabelSourceLineSelector.SelectLines(this));
                if (input?.SourceLines == null || input.SourceLines.Count == 0) {
                    ShowNoBoxLabelRowsMessage();
                    return false;
                }

                // The ids are read from ModelId after the save check has run.
                ListId = ModelId;
                ListNumber = ListNumber;
                Id = ModelId;
                SetCommandAbilityOnCountRowChanged();
                ViewParams["InputModel"] = input;
                OpenBoxLabelDialog();
            }
            catch (Exception e) {
                ShowBoxLabelFailedMessage(e);
                return false;
            }
            finally {
                _isOpeningBoxLabel = false;
            }
            return true;
        }

        /// <summary>
        /// A false result from the changed-and-quick-save check stops box label printing.
        /// </summary>
        private Task<bool> EnsureSavedBeforeBoxLabel() {
            return CheckChangedAndQuickSave();
        }

        private void OpenBoxLabelDialog() {
            _navigationExplorer.ShowBoxLabel();
        }

        private void ShowNoBoxLabelRowsMessage() {
            _messageDialog.Show(OMS.Resources.Dictionary.v_boxLabelNoEligibleSourceLines, MessageType.Info);
        }

        private void ShowBoxLabelFailedMessage(Exception error) {
            _messageDialog.Show(OMS.Resources.Dictionary.v_boxLabelCouldNotBePrepared, MessageType.Warning);
        }
        #endregion PrintBoxLabel

        #region CopyLineItem

        /// <summary>
        /// The command parameter is the model to copy; when it is null, CopyLineItem falls back to
        /// the selected row's model.
        /// </summary>
        public DelegateCommand CopyLineItemCommand {
            get {
                return GetCommand<DelegateCommand, ItemReceiptItemModel>(() => CopyLineItemCommand, CopyLineItem,
                    CanCopyLineItem);
            }
        }

        #endregion CopyLineItem

        #region PasteLineItem

        public SimpleAsyncDelegateCommand PasteLineItemCommand {
            get { return GetAsyncCommand(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem); }
        }

        #endregion PasteLineItem

        #region InsertEmptyItem

        public DelegateCommand InsertEmptyItemCommand {
            get { return GetCommand(() => InsertEmptyItemCommand, () => InsertEmptyItem(), CanInsertEmptyItem); }
        }

        #endregion InsertEmptyItem

        #region InsertHeaderLine

        public SimpleAsyncDelegateCommand InsertHeaderLineCommand {
            get {
                return GetAsyncCommand(() => InsertHeaderLineCommand, () => InsertHeaderLine(),
                    CanInsertHeaderLine);
            }
        }

        #endregion InsertHeaderLine

        #region AddSubtotalLine

        public DelegateCommand AddSubtotalLineCommand {
            get { return GetCommand(() => AddSubtotalLineCommand, AddSubtotalLine, CanAddSubtotalLine); }
        }

        #endregion AddSubtotalLine

        #endregion CommandsDeclaration

        #region CanCommands

        /// <summary>
        /// Needs a parameter or a selection, and is refused on group footers, placeholder rows and
        /// closed receipts.
        /// </summary>
        private bool CanCopyLineItem(ItemReceiptItemModel item) {
            return (item != null || SelectedOrderItem != null) &&
                   !(SelectedOrderItem is ItemReceiptGroupFooterItemViewModel) &&
                   SelectedOrderItem?.IsEmptyItem != true &&
                   Status != ItemReceiptStatus.Closed;
        }

        /// <summary>
        /// Once something has been copied, paste stays available for repeated use until the receipt
        /// is closed.
        /// </summary>
        private bool CanPasteLineItem() {
            return _savedItem != null &&
                   Status != ItemReceiptStatus.Closed;
        }

        private bool CanInsertEmptyItem() {
            return SelectedOrderItem != null &&
                   Status != ItemReceiptStatus.Closed;
        }
        #endregion CanCommands

        #region Commands

        /// <summary>
        /// Copies with Id cleared so the copy is stored as a new line. The switch tests
        /// SelectedOrderItem, not src. A group sub-item copy loses its group link and pastes as a
        /// standalone line. A group header copy takes all its sub-items, each with Id and GroupId
        /// cleared.
        /// </summary>
        private void CopyLineItem(ItemReceiptItemModel src) {
            src ??= SelectedOrderItem.Model;
            var model = src.Copy();
            model.Id = null;

            switch (SelectedOrderItem) {
                case ItemReceiptGroupSubItemViewModel item:
                    model.GroupId = null;
                    model.OrderedInGroup = null;
                    break;
                case ItemReceiptGroupItemViewModel item:
                    model.ChildItems = item.GroupItems.Select(x => {
                        var sub = x.Model.Copy();
                        sub.Id = null;
                        sub.GroupId = null;

                        return sub;
                    }).ToList();
                    break;
            }

            _savedItem = model;
            PasteLineItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Id is cleared on each paste because every paste wraps the same _savedItem. There are
        /// three cases. A group header copy opens the merge dialog of the selected header row
        /// without the line. A grouped line opens that dialog with the line. Anything else is
        /// placed by name. If no header row is selected in the group cases, nothing is added, but
        /// rows are still renumbered and the new view model is selected.
        /// </summary>
        private async Task PasteLineItem() {
            _savedItem.Id = null;
            var lineItem = new ItemReceiptItemViewModel(_savedItem);

            switch (_savedItem) {
                case {IsGroupHeader: true}: {
                    // Takes the first selected row that is a header, not a group sub-item and not
                    // a placeholder.
                    var selected = SelectedOrderItem.Order.OrderItems
                        .Select((item, index) => new {item, index})
                        .Where(t => t.item is { IsHeader: true, IsGroupSubItem: false, IsEmptyItem: false })
                        .Select(t => t.item)
                        .FirstOrDefault(x => x.Selected);

                    if (selected != null) {
                        ((ItemReceiptGroupItemViewModel) selected).ShowMergeDialog();
                    }
                    break;
                }
                case {GroupId: not null, IsGroupFooter: false}: {
                    var selected = SelectedOrderItem.Order.OrderItems
                        .Select((item, index) => new {item, index})
                        .Where(t => t.item is { IsHeader: true, IsGroupSubItem: false, IsEmptyItem: false })
                        .Select(t => t.item)
                        .FirstOrDefault(x => x.Selected);

                    if (selected != null) {
                        ((ItemReceiptGroupItemViewModel) selected).ShowMergeDialog(lineItem);
                    }
                    break;
                }
                default:
                    // Picks the last regular row whose name sorts at or after the pasted name,
                    // ignoring case under the current culture. Example: pasting "B" among A, C and
                    // D picks D. If that row is an ItemReceiptGroupSubItemViewModel with a header,
                    // the line goes to that group's merge dialog. Otherwise it is appended to
                    // Items.
                    lineItem.IsSourceOrder = false;

                    var group = SelectedOrderItem.Order.OrderItems
                        .Select((item, index) => new {item, index})
                        .Where(t =>
                            t.item is {
                                IsHeader: false,
                                IsSubtotal: false,
                                IsGroupSubItem: false,
                                IsEmptyItem: false
                            })
                        .Where(t =>
                            lineItem.ItemName is null ||
                            (string.Compare(
                                t.item.ItemName,
                                lineItem.ItemName,
                                StringComparison.CurrentCultureIgnoreCase) >= 0))
                        .Select(t => t.item)
                        .LastOrDefault() as ItemReceiptGroupSubItemViewModel;

                    if (group?.HeaderItem != null) {
                        group.HeaderItem.ShowMergeDialog(lineItem);
                    }
                    else {
                        Items.Add(lineItem);
                    }
                    break;
            }

            UpdateRowNumbers();
            SelectedOrderItem = lineItem;
        }

        /// <summary>
        /// With no argument, the current selection is used, and the command's Can method requires
        /// one. On a group sub-item, the new empty sub-item joins the same group at that row's
        /// position, pushing the row down. On a footer, it lands just above the footer as the
        /// group's last line. Any other row gets a plain placeholder at its position.
        /// </summary>
        private void InsertEmptyItem(ItemReceiptItemViewModel selectedOrderItem = null) {
            if (selectedOrderItem == null) {
                selectedOrderItem = SelectedOrderItem;
            }

            if (selectedOrderItem is ItemReceiptGroupSubItemViewModel groupSubItemViewModel) {
                var expandedIndex = OrderItems.IndexOf(selectedOrderItem);

                var headerItem = groupSubItemViewModel.HeaderItem;
                var subItemViewModel = InitEmptyGroupSubItem();

                subItemViewModel.HeaderItem = headerItem;
                subItemViewModel.GroupId = headerItem.Model.Id;
                // The new sub-item follows the group's collapsed state, so it stays hidden inside
                // a collapsed group.
                subItemViewModel.IsHidden = headerItem.IsItemsHidden;
                // The row goes both into the header's GroupItems and into the flat OrderItems,
                // keeping the group and the grid in step.
                headerItem.GroupItems.Add(subItemViewModel);

                OrderItems.Insert(expandedIndex, subItemViewModel);
                SelectedOrderItem = subItemViewModel;
            }
            else if (selectedOrderItem is ItemReceiptGroupFooterItemViewModel groupFooterItemViewModel) {
                var headerIndex = OrderItems.IndexOf(selectedOrderItem);

                var headerItem = groupFooterItemViewModel.HeaderItem;
                var subItemViewModel = InitEmptyGroupSubItem();

                subItemViewModel.HeaderItem = headerItem;
                subItemViewModel.GroupId = headerItem.Model.Id;
                subItemViewModel.IsHidden = headerItem.IsItemsHidden;
                headerItem.GroupItems.Add(subItemViewModel);

                OrderItems.Insert(headerIndex, subItemViewModel);
                SelectedOrderItem = subItemViewModel;
            }
            else {
                var emptyItem = AddNewEmptyOrderItem(false);
                var index = OrderItems.IndexOf(selectedOrderItem);
                OrderItems.Insert(index, emptyItem);
                SelectedOrderItem = emptyItem;
            }

            UpdateRowNumbers();
        }

        /// <summary>
        /// Loads the shared header item and creates it once if missing. InsertEmptyItem then adds a
        /// row and makes it SelectedOrderItem. That row is filled with the header item and the
        /// optional dimension group, so InsertEmptyItem must keep setting the selection.
        /// </summary>
        private async Task InsertHeaderLine(ItemReceiptItemViewModel selectedOrderItem = null,
            DimensionGroupModel dimensionGroup = null) {
            var headerItem = await _itemService.LoadHeaderItemAsync();
            if (headerItem == null) {
                await _itemService.CreateHeaderItemAsync();
                headerItem = await _itemService.LoadHeaderItemAsync();
            }

            InsertEmptyItem(selectedOrderItem);

            SelectedOrderItem.Model.Item = headerItem;
            await SelectedOrderItem.SetItem(headerItem, dimensionGroup: dimensionGroup);
        }

        private bool CanInsertHeaderLine() {
            return SelectedOrderItem != null && Status != ItemReceiptStatus.Closed;
        }

        /// <summary>
        /// Allowed only on a selected non-header row whose model is not already a subtotal; a null
        /// Model makes the comparison false.
        /// </summary>
        private bool CanAddSubtotalLine() {
            return SelectedOrderItem != null &&
                   SelectedOrderItem.Model?.IsSubtotal == false &&
                   !SelectedOrderItem.IsHeader;
        }

        /// <summary>
        /// After flagging the selected row, subtotal amounts are recalculated so the new subtotal
        /// shows a value.
        /// </summary>
        private void AddSubtotalLine() {
            SelectedOrderItem.IsSubtotal = true;
            CalculateSubtotalAmount();
        }

        #endregion Commands
    }
}
