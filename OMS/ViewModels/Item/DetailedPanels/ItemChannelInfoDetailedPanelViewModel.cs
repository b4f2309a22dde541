/*
 * Shows the e-commerce channel listings for one item. InitData takes the item's description and
 * searches listings by item and warehouse, inactive ones included. It exposes the result as Items,
 * and NoItems flags an empty result. ClearDataInternal resets all three properties, and
 * OpenListingLinkCommand opens a chosen listing's link in the browser.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Item;
using OMS.ECommerce.Models.ChannelListing;
using OMS.ECommerce.Models.Filter;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.ComponentModel.DataAnnotations.Schema;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class ItemChannelInfoDetailedPanelViewModel : DetailedPanelViewModel<ItemChannelInfoDetailedPanelModel>
    {
        private readonly EcommerceChannelListingService _ecommerceChannelListingService;

        private string _description;
        private ObservableRangeCollection<ECommerceChannelListingListItemDto> _items;

        private bool _noItems;

        public ItemChannelInfoDetailedPanelViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, EcommerceChannelListingService ecommerceChannelListingService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _ecommerceChannelListingService = ecommerceChannelListingService;
        }

        /// <summary>
        /// The command receives the listing row it was invoked for as its parameter.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand OpenListingLinkCommand => GetCommand<DelegateCommand, ECommerceChannelListingListItemDto>(() => OpenListingLinkCommand, OpenListingLink);

        public string Description
        {
            get => _description;
            private set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public ObservableRangeCollection<ECommerceChannelListingListItemDto> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public bool NoItems
        {
            get => _noItems;
            private set
            {
                _noItems = value;
                RaisePropertyChanged(() => NoItems);
            }
        }

        protected override async Task InitData(object param)
        {
            // Any other parameter type, or a model whose Id is null, skips the search and leaves
            // the previous Description and Items in place.
            if (param is ItemChannelInfoDetailedPanelModel model && model.Id != null)
            {
                Description = model.Description;

                // ShowInActive is true, so listings that are not active are returned alongside
                // active ones.
                var items = await _ecommerceChannelListingService.Search(new ECommerceChannelListingFilter
                {
                    ItemId = model.Id,
                    WarehouseId = model.WarehouseId,
                    ShowInActive = true
                });

                Items = new ObservableRangeCollection<ECommerceChannelListingListItemDto>(items);
                // For example, a search returning zero listings leaves Items as an empty
                // collection with NoItems true.
                NoItems = Items.Count == 0;
            }
        }

        protected override void ClearDataInternal()
        {
            Description = null;
            Items = null;
            // After clearing, Items is null rather than empty, so NoItems is set to true
            // explicitly to show the empty state.
            NoItems = true;
        }

        private void OpenListingLink(ECommerceChannelListingListItemDto item)
        {
            // The listing's link is passed through unchanged.
            BrowserHelper.OpenLink(item.ListingLink);
        }
    }
}
