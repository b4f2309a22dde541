/*
 * Pages through the invoice rows of one item: LoadMore asks the item service for the Skip/Take
 * window of the item given by Id. ItemOverviewViewModel sets Id, resets Skip to zero and fills the
 * first rows itself, so this class only fetches the pages after them.
 */
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemOverview
{
    public class ItemInvoiceListViewModel : InfiniteScrollViewModel<ItemInvoiceDto>
    {
        private readonly ItemService _itemService;
        /// <summary>
        /// The item whose invoice rows are fetched; it must be set before LoadMore runs.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Display-only unit name; it plays no part in loading.
        /// </summary>
        public string UnitOfMeasure { get; set; }

        protected override void LoadMore()
        {
            LoadInternal(async () =>
            {
                return await _itemService.GetInvoiceItems(Id, Skip, Take);

            }, true);
        }

        public ItemInvoiceListViewModel(ItemService itemService, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
            _itemService = itemService;
        }
    }
}
