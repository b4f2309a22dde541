/*
 * Shows the selling price history of one item, narrowed to that item's unit of measure. The item
 * id comes from view parameters. Initialization loads the item's additional info. When that info
 * names a unit-of-measure set, it loads the set, keeps the usable measures and picks the current
 * one. It then builds a fresh filter, prepares the columns and runs the first load. The search
 * parameters carry the item and unit into each query, and rows open their transaction through the
 * navigation helper.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.ViewModels.Item
{
    public class ItemSellingPriceHistoryListViewModel : ListViewModel<ItemSellingPriceHistoryListItemDto, ItemSellingPriceHistoryFilter, ItemSellingPriceHistoryListItemDto>
    {
        private readonly ItemService _itemService;
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private UnitOfMeasureSetMeasureDto _selectedUom;
        /// <summary>
        /// Stays null unless the item has a unit-of-measure set, so Measures can return null.
        /// </summary>
        private IList<UnitOfMeasureSetMeasureDto> _measures = null;
        public ItemSellingPriceHistoryListViewModel(ViewParams viewParams, ItemService service, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper, UnitOfMeasureService unitOfMeasureService) : base(viewParams, service, navigationManager, messenger)
        {
            _itemService = service;
            _transactionNavigationHelper = transactionNavigationHelper;
            _unitOfMeasureService = unitOfMeasureService;
        }
        public MireDex.Client.Commands.DelegateCommand OpenOrderCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);
        public long ItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public IList<UnitOfMeasureSetMeasureDto> Measures => _measures;
        public UnitOfMeasureSetMeasureDto SelectedUom => _selectedUom;
        private void OpenOrder(INameModel model)
        {
            if (model == null) return;
            // The id is read through IIdModel, so the row must implement it as well as INameModel;
            // the returned task is not awaited.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, ((IIdModel)model).Id).Forget();
        }
        protected override void InitViewParamsInternal()
        {
            // Without this parameter ItemId keeps its default of 0.
            if (ViewParams.HasValue<long>("ItemId"))
            {
                ItemId = ViewParams.Get<long>("ItemId");
            }
        }
        protected override async Task<bool> InitializeInternal()
        {
            AttachEvents();
            // A single item is requested by sending a one-element id list.
            var additionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new()
            {
                Ids = new List<long> { ItemId },
                UomType = UnitOfMeasureBusinessObjectType.Item
            });
            if (additionalInfo != null)
            {
                if (additionalInfo.UnitOfMeasureSetId.HasValue)
                {
                    UnitOfMeasureId = additionalInfo.UnitOfMeasure?.Id;
                    var uomSet = await _unitOfMeasureService.LoadSetById(additionalInfo.UnitOfMeasureSetId.Value);
                    // Keeps measures shared by all items (no ItemId) or tied to this item, and
                    // drops those created by a custom setting; with item id 7, a measure for item
                    // 9 is dropped.
                    _measures = uomSet.Measures.Where(x => (!x.ItemId.HasValue || x.ItemId == additionalInfo.Id) && !x.CreatedByCustomSetting).ToList();
                    // Stays null when the current unit is not among the kept measures.
                    _selectedUom = Measures.FirstOrDefault(x => x.Id == UnitOfMeasureId);
                    // Both values were set on fields directly, so the view is told here.
                    RaisePropertyChanged(() => UnitOfMeasureId);
                    RaisePropertyChanged(() => SelectedUom);
                }
            }

            CanLoad = true;
            // A new filter replaces any earlier one, and ApplySearchParams fills in the item and
            // unit.
            Filter = Activator.CreateInstance<ItemSellingPriceHistoryFilter>();
            InitFilterParams();
            await InitColumnPicker();
            await LoadInternal(false, false, false);
            AfterInitAction();
            return true;
        }

        protected override void ApplySearchParams()
        {
            Filter.ItemId = ItemId;
            // A null unit id is passed on as is.
            Filter.UnitOfMeasureId = UnitOfMeasureId;
        }

        protected override IEnumerable<ItemSellingPriceHistoryListItemDto> MapSearchResultToItems(IEnumerable<ItemSellingPriceHistoryListItemDto> items)
        {
            // Search results already have the row type, so they are returned unchanged.
            return items;
        }
    }
}
