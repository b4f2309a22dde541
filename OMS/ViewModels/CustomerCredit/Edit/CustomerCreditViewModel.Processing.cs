/*
 * Exposes the customer credit's item lines and journal entry lines as queries that other code
 * reads when processing, validating and showing the credit. Most members filter Items the same
 * way, skipping empty placeholder lines and in several cases group header or footer lines, and
 * then project, sum or test what remains. Each is recomputed from the current collection on every
 * read. JournalEntryItems is the only member here holding its own state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.JournalEntry;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Order;
using OMS.Utils;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel
    {
        /// <summary>
        /// The credit's lines under the name this piece reads; the same collection as OrderItems.
        /// </summary>
        public ObservableRangeCollection<CustomerCreditItemViewModel> Items
        {
            get => OrderItems;
            set => OrderItems = value;
        }

        /// <summary>
        /// The journal entry lines of the credit.
        /// </summary>
        public List<CustomerCreditJournalEntryItemViewModel> JournalEntryItems
        {
            // Lazily creates an empty list, so a null assigned through the setter becomes a new
            // empty list on the next read.
            get => _customerCreditJournalEntryItemViewModels ??= new List<CustomerCreditJournalEntryItemViewModel>();
            set
            {
                _customerCreditJournalEntryItemViewModels = value;
                RaisePropertyChanged(() => JournalEntryItems);
            }
        }

        /// <summary>
        /// Group header and footer lines are left out so only real lines' models go to processing;
        /// ToList returns a snapshot.
        /// </summary>
        public ICollection<CustomerCreditItemModel> ItemsForProcessing =>
            Items.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel and not CustomerCreditGroupFooterItemViewModel).Select(x => x.Model).ToList();

        public bool HasItems => Items.Any(x => x.Selected);
        public bool HasUncompletedProcessableItems => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel and not CustomerCreditGroupFooterItemViewModel);

        /// <summary>
        /// Lines with no quantity count as zero; quantities 2, null and 3 give 5.
        /// </summary>
        public decimal TotalOrderQty => Items.Sum(x => x.Qty ?? 0);

        /// <summary>
        /// Takes the id from the first line whose model has an item with an id; First throws when
        /// no line qualifies.
        /// </summary>
        public long ItemIdForProcessing => Items.Where(x => x.Model.Item?.Id != null).Select(x => x.Model.Item.Id).First().Value;
       

        /// <summary>
        /// Nullable Sum skips null values and gives 0 when every value is null or the collection is
        /// empty.
        /// </summary>
        public decimal? TotalCasePack => Items.Sum(x => x.CasePack);
        public decimal? TotalNumberOfPallets => Items.Sum(x => x.NumberOfPallets);

        /// <summary>
        /// A line with a null quantity fails the Qty &gt; 0 test, so it counts only when its
        /// selected item is a service.
        /// </summary>
        public bool ReadyForProcessing => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel && (x.Qty > 0 || x.SelectedItem.Type == ItemType.Service));

        public bool LotNumberedSelected => Items.Any(x => !x.IsEmptyItem && x.LotNumberedItem);
        /// <summary>
        /// Also true when Items is empty.
        /// </summary>
        public bool LotNumberedItemsValidQuantity => Items.All(x => !x.ShowLotsQtyError);

        public ICollection<JournalEntryItemDto> JournalEntriesForProcessing => JournalEntryItems.Select(x => x.Model).ToList();

        public bool RestockingFeeForProcessing => Items.Any(x => !x.IsEmptyItem && x.LotNumberedItem);
        public bool RestockingFeeForProcessingValidQuantity => Items.All(x => !x.ShowLotsQtyError);

        public bool ShowNotReadyForProcessingFields => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel && (x.Qty > 0 || x.SelectedItem.Type == ItemType.Service));
        public bool ShowWholeOrderTotal => Items.Any(x => !x.IsEmptyItem);
        public bool ItemOverrideEnabled => Items.Any(x => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange);

        /// <summary>
        /// No other filter applies, so any line with an id is included, whether it is empty or a
        /// group line.
        /// </summary>
        public IList<long> PackingListItemIdsForProcessing => Items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();


        
        #region -- Sync methods --

        public bool ProcessableItemSelected => Items.Any(x => !x.IsEmptyItem);

        public bool IsEmptyItem(CustomerCreditItemViewModel x) => x.IsEmptyItem;

        public bool HasSelectedItem(CustomerCreditItemViewModel x) => !x.IsEmptyItem && x.SelectedItem?.Id != null;
        /// <summary>
        /// Reads Id.Value directly, so call it only after HasSelectedItem returns true.
        /// </summary>
        public long GetSelectedItemId(CustomerCreditItemViewModel x) => x.SelectedItem.Id.Value;

        public bool HasId(CustomerCreditItemViewModel x) => x.Id.HasValue;

        public bool Selectable(CustomerCreditItemViewModel x) => !x.IsEmptyItem;

        #endregion
    }
}
