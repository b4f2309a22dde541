/*
 * Bill editing screen logic: the quick-save prompt used before closing, printing or emailing,
 * dirty tracking of property changes, paged area and class dictionary lookups, default inventory
 * locations, line sorting, and opening side panels and dialogs. The Changed flag is the shared
 * state tying these together. The SetProperty override sets it on every real property change made
 * outside suppression, and CheckChangedAndQuickSave reads it and clears it only after a successful
 * save and reload. Closing goes through CloseOrder first, and teardown happens only when that
 * succeeds.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using MireDex.Client;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.NoteOrder;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.View.Core;

namespace OMS.ViewModels.Bill.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {
        public override BusinessObjectType BusinessObjectType => BusinessObjectType.Bill;

        public AttachFilesListViewModel? AttachFilesList { get; set; }

        public DelegateCommand ShowAllocationCommand => GetCommand(() => ShowAllocationCommand, ShowAllocation);

        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

        /// <summary>
        /// Only switches the edit screen to the order items tab; nothing else runs.
        /// </summary>
        public DelegateCommand GoToItemsTabCommand => GetCommand(() => GoToItemsTabCommand, () => SelectedTabMenu = BillEditTabMenu.OrderItems);

        public SimpleAsyncDelegateCommand MemorizeRecurringCommand => GetAsyncCommand(() => MemorizeRecurringCommand, CreateRecurringOrder);

        /// <summary>
        /// Dirty flag for the bill. When it is false, CheckChangedAndQuickSave returns true without
        /// asking the user anything.
        /// </summary>
        public bool Changed { get; set; }

        private void ShowLandedCostInfoDetailedPanel(BillItemViewModel item)
        {
            // Only the first description's text is used, and it is null when the line has no
            // descriptions.
            var model = new LandedCostInfoDetailedPanelModel
            {
                Id = item.Model.Id,
                ItemName = item.SelectedItem?.Name,
                Description = item.Model.Descriptions.FirstOrDefault()?.Text,
                LinkedLandedCostDocuments = item.Model.LandedCostDocuments
            };
            LandedCostInfoDetailedPanelViewModel.Show(model);
        }

        private void ShowLinkedLandedCost()
        {
            BillLandedCostLinkedDetailedPanelViewModel.Show(LandedOrderLinkedToDocuments);
        }

        private void ViewItemPriceHistory(BillItemViewModel orderItem)
        {
            // Price history is filtered by item, vendor and unit of measure. Each value is null
            // when the line, its item, the vendor or the unit is not selected.
            var filter =
                new VendorPriceHistoryPanelInputParams
                {
                    ItemId = orderItem?.SelectedItem?.Id,
                    VendorId = SelectedVendor?.Id,
                    UnitOfMeasureId = orderItem?.SelectedUnitOfMeasure?.Id
                };

            PriceHistoryDetailedPanelViewModel.ShowTabMode(filter);
        }

        private void OpenNotesDialog()
        {
            // The dialog runs with tags and descriptions hidden and an empty tag collection, so
            // only the bill's notes are offered for editing.
            new EditNoteCommand().Execute(new EditNoteModel
            {
                Notes = Notes,
                Description = null,
                BusinessObjectType = BusinessObjectType,
                ShowTags = false,
                ShowDescriptions = false,
                Tags = new ObservableCollection<TagModel>()
            });

            // Raised once Execute returns, so the displayed notes count is re-read after any edits
            // made in the dialog.
            RaisePropertyChanged(nameof(NotesCount));
        }

        private bool CanSetItemListCost()
        {
            // True only when at least one selected line has an item id. Comparing with true turns
            // a null OrderItems into false.
            return OrderItems?.Any(x => x.SelectedItem?.Id != null && x.Selected) == true;
        }

        private void BillActionsManagerPanel_Saved(object? sender, EventArgs e)
        {
            // The event handler cannot await, so the async follow-up is started and released with
            // Forget from Microsoft.VisualStudio.Threading.
            BillActionsManagerPanelSaved()
                .Forget();
        }

        private void BulkRoundUp()
        {
            // ToList snapshots the selected, non-empty lines before any of them is rounded up, so
            // empty placeholder lines are never touched.
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.Selected).ToList())
            {
                item.Roundup();
            }
        }

        private void OpenItemQuickView(long? itemId)
        {
            if (itemId is null)
            {
                return;
            }

            ItemQuickViewDetailedPanel.Show(itemId);
        }

        /// <summary>
        /// A false result from CloseOrder stops the close with nothing torn down. DestroyInternal
        /// and the base closing logic run only after it succeeds.
        /// </summary>
        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            if (!await CloseOrder(window, false))
            {
                return false;
            }

            DestroyInternal();
            base.OnWindowClosing();

            return true;
        }

        /// <summary>
        /// Esc first hides an open attached-files panel and reports it handled. Otherwise it
        /// returns false so the key can be handled elsewhere.
        /// </summary>
        public bool EscapeHandle()
        {
            if (AttachFilesList.IsVisiblePanel)
            {
                AttachFilesList.IsVisiblePanel = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the base setter. A true result means the value really changed, and that marks the
        /// bill dirty unless SuppressPropertyChange is on.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object?>> firstExpression,
            Expression<Func<object?>> secondExpression,
            object obj, object? value,
            bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var set = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (set && !SuppressPropertyChange)
            {
                Changed = true;
            }

            return set;
        }

        /// <summary>
        /// Returns true when the caller may go on: nothing changed, the user answered No, or the
        /// save and reload succeeded. Returns false on Cancel, on a failed validation or on a
        /// failed save, and Changed stays set in all of these cases.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string? message = null, CheckChangedSource source = CheckChangedSource.Closing)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                // The Closing source gets the close question, and every other source gets the
                // print/email question. A message supplied by the caller takes precedence.
                message = source == CheckChangedSource.Closing
                    ? Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing
                    : Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing;
            }

            if (!Changed)
            {
                return true;
            }

            // Ask user if want to save
            var answer = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            // Any answer other than No or Cancel, such as Yes, continues to validation and saving.
            switch (answer)
            {
                case MessageBoxResult.No:
                    return true;
                case MessageBoxResult.Cancel:
                    return false;
            }

            // Validate required fields
            if (SelectedVendor == null)
            {
                // Each validation failure shows its own message and returns false before anything
                // is saved.
                _messageDialog.Show(Dictionary.VendorFieldIsRequired, MessageType.Warning);
                return false;
            }

            // All is true on an empty list, so a bill with no lines at all is rejected here just
            // like one that holds only empty placeholder lines.
            if (OrderItems.All(x => x.IsEmptyItem))
            {
                _messageDialog.Show(Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Error);
                return false;
            }

            // Final model check using CanSave with a null parameter, run after the two specific
            // checks so those get their own messages.
            if (!CanSave(null))
            {
                _messageDialog.Show(Dictionary.m_InvalidModel, MessageType.Warning);
                return false;
            }

            // Save
            var action = ActionsManagerNextActionOutput.None;
            // The source tells the save which action to run next. Closing keeps None, Printing
            // maps to Print, and Emailing maps to Email.
            if (source == CheckChangedSource.Printing)
            {
                action = ActionsManagerNextActionOutput.Print;
            }

            if (source == CheckChangedSource.Emailing)
            {
                action = ActionsManagerNextActionOutput.Email;
            }

            // The chosen next action goes to the save. A failed save returns false and leaves
            // Changed true.
            if (!await SaveInternal(null, false, false, null, false, outputAction: action))
            {
                return false;
            }

            // Changed is cleared only after the reload, so property sets made while refreshing do
            // not leave the bill marked dirty.
            await RefreshDataInternal(false);
            Changed = false;

            return true;
        }

        Task<bool> IAskAndQuickSaveViewModel<BillModel>.CheckChangedAndQuickSave(string? message, bool isPrintingOrEmailing)
        {
            // The boolean maps true to Printing and false to Closing. Emailing is never chosen
            // through this interface path.
            return CheckChangedAndQuickSave(message, isPrintingOrEmailing ? CheckChangedSource.Printing : CheckChangedSource.Closing);
        }

        /// <summary>
        /// Gives each non-empty line that has an item its default location in the current
        /// warehouse. Nothing happens without a warehouse id.
        /// </summary>
        private async Task UpdateInventoryLocations()
        {
            if (Warehouse?.Id == null)
            {
                return;
            }

            var nonEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && x.Model.Item.Id.HasValue).ToList();
            // The ids sent to the service are the item ids of those lines, one per line.
            var defaultLocationIds = nonEmptyItems.Where(x => x.Model.Item.Id.HasValue).Select(x => x.Model.Item.Id!.Value).ToList();

            var defaultLocations = await _inventoryLocationService.LoadDefaultByWarehouse(Warehouse.Id.Value, defaultLocationIds,
                InventoryLocationsUsingType.UseInOrders);

            foreach (var itemReceiptItemViewModel in nonEmptyItems)
            {
                // A line whose item has no entry in the result gets null, which replaces any
                // location it had before. If several entries match, the first one wins.
                itemReceiptItemViewModel.SelectedLocation = defaultLocations.FirstOrDefault(x => x.ItemId == itemReceiptItemViewModel.Model.Item.Id);
            }
        }

        /// <summary>
        /// Paged search of the Area dictionary. A search with Skip 0 replaces
        /// DynamicDictionaryAreas, and later pages append to it. The result tells whether this page
        /// returned any entries.
        /// </summary>
        private async Task<bool> SearchAreasByName(SearchFilterModel filter)
        {
            var items = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                Name = filter.Search,
                DictionaryType = DynamicDictionaryType.Area,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // Each dictionary entry's Value becomes the row's Name, while Id and Description are
            // copied as they are.
            var page = items?.Select(x => new NameDescriptionDto { Id = x.Id, Name = x.Value, Description = x.Description })
                .ToList();

            if (filter.Skip == 0)
            {
                DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(page);
            }
            else
            {
                DynamicDictionaryAreas.AddRange(page);
            }

            return items.Any();
        }

        /// <summary>
        /// Same paging rules as the area search, but it reads the class dictionary and fills
        /// DynamicDictionaryClasses.
        /// </summary>
        private async Task<bool> SearchClassesByName(SearchFilterModel filter)
        {
            var items = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                Name = filter.Search,
                DictionaryType = DynamicDictionaryType.DynamicDictionaryClass,
                Skip = filter.Skip,
                Take = filter.Take
            });

            var page = items?.Select(x => new NameDescriptionDto { Id = x.Id, Name = x.Value, Description = x.Description })
                .ToList();

            if (filter.Skip == 0)
            {
                DynamicDictionaryClasses = new ObservableRangeCollection<NameDescriptionDto>(page);
            }
            else
            {
                DynamicDictionaryClasses.AddRange(page);
            }

            return items.Any();
        }

        private void SortItems(SortModel? model)
        {
            if (model == null)
            {
                return;
            }

            // Sorting is refused while any group header row exists, and the current order is left
            // unchanged.
            if (OrderItems.Any(x => x is IGroupHeaderItem))
            {
                _messageDialog.Show(Dictionary.m_CantSortWithGroupItems, MessageType.Error);
                return;
            }

            // The previous sort keys and the selected line are cleared before the new keys are
            // added.
            IsSorted = true;
            OrderItemsView.SortDescriptions.Clear();

            SelectedOrderItem = null;

            // Primary key on every sort. Ascending puts false before true, so empty placeholder
            // rows stay at the bottom whichever direction is chosen.
            OrderItemsView.SortDescriptions.Add(new SortDescription("IsEmptyItem", ListSortDirection.Ascending));

            // Any direction other than Ascending becomes descending.
            var sortDirection = model.OrderDirection == OrderDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;

            // Each OrderBy constant adds one row property as the secondary key. For example,
            // ItemNameSort descending gives IsEmptyItem ascending, then ItemNameString descending.
            // An unrecognised value leaves only the empty-row key.
            if (model.OrderBy.Equals(SortConstants.LineNumberSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("RowOrderNumber",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.ItemNameSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("ItemNameString",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.DescriptionSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Description",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.QtyOnPoSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("PurchaseOrderItemQty",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.QtySort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Qty",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.ItemLocationSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("SelectedLocationName",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.RateSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("ItemCost",
                    sortDirection));
            }

            if (model.OrderBy.Equals(SortConstants.AmountSort))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Amount",
                    sortDirection));
            }
        }
    }
}
