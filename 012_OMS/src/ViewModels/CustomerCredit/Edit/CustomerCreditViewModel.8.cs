using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.JournalEntry;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel
    {
        /// <summary>
        /// Group header and footer rows are display-only, so they are kept out of the models sent
        /// for processing along with empty rows.
        /// </summary>
        public override ICollection<CustomerCreditItemModel> ItemsForProcessing =>
            Items.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel and not CustomerCreditGroupFooterItemViewModel).Select(x => x.Model).ToList();

        public override bool HasItems => Items.Any(x => x.Selected);
        public override bool HasUncompletedProcessableItems => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel and not CustomerCreditGroupFooterItemViewModel);

        /// <summary>
        /// Rows with no quantity count as zero, e.g. 3, null and 2 total 5.
        /// </summary>
        public override decimal TotalOrderQty => Items.Sum(x => x.Qty ?? 0);

        /// <summary>
        /// Throws InvalidOperationException when no row has an item id, since First() has no
        /// fallback; callers must ensure at least one item is set.
        /// </summary>
        public override long ItemIdForProcessing => Items.Where(x => x.Model.Item?.Id != null).Select(x => x.Model.Item.Id).First().Value;
       

        public override decimal TotalWeight => Items.Sum(x => x.Weight ?? 0);
        /// <summary>
        /// Sum over nullable decimals skips nulls, so rows without a case pack add nothing and the
        /// total is 0, not null, when all are null.
        /// </summary>
        public override decimal? TotalCasePack => Items.Sum(x => x.CasePack);
        public override decimal? TotalNumberOfPallets => Items.Sum(x => x.NumberOfPallets);

        /// <summary>
        /// Service items count as ready with no quantity; stock items need a positive Qty. Null Qty
        /// compares false, and a null SelectedItem here throws.
        /// </summary>
        public override bool ReadyForProcessing => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel && (x.Qty > 0 || x.SelectedItem.Type == ItemType.Service));

        public override bool LotNumberedSelected => Items.Any(x => !x.IsEmptyItem && x.LotNumberedItem);
        public override bool LotNumberedItemsValidQuantity => Items.All(x => !x.ShowLotsQtyError);

        public override ICollection<JournalEntryItemDto> JournalEntriesForProcessing => JournalEntryItems.Select(x => x.Model).ToList();

        public override bool RestockingFeeForProcessing => Items.Any(x => !x.IsEmptyItem && x.LotNumberedItem);
        public override bool RestockingFeeForProcessingValidQuantity => Items.All(x => !x.ShowLotsQtyError);

        public override bool ShowNotReadyForProcessingFields => Items.Any(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel && (x.Qty > 0 || x.SelectedItem.Type == ItemType.Service));
        public override bool ShowWholeOrderTotal => Items.Any(x => !x.IsEmptyItem);
        public override bool ItemOverrideEnabled => Items.Any(x => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange);

        /// <summary>
        /// Only rows already saved with an id are listed; new rows are left out.
        /// </summary>
        public override IList<long> PackingListItemIdsForProcessing => Items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();


        
        #region -- Sync methods --

        public override bool ProcessableItemSelected => Items.Any(x => !x.IsEmptyItem);

        public override bool IsEmptyItem(CustomerCreditItemViewModel x) => x.IsEmptyItem;

        public override bool HasSelectedItem(CustomerCreditItemViewModel x) => !x.IsEmptyItem && x.SelectedItem?.Id != null;
        /// <summary>
        /// Assumes HasSelectedItem was checked first; a null id throws.
        /// </summary>
        public override long GetSelectedItemId(CustomerCreditItemViewModel x) => x.SelectedItem.Id.Value;

        public override bool HasId(CustomerCreditItemViewModel x) => x.Id.HasValue;

        public override bool Selectable(CustomerCreditItemViewModel x) => !x.IsEmptyItem;

        #endregion
    }
}
