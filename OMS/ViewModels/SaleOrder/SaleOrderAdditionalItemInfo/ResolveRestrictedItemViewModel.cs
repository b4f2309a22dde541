/*
 * Lets the user resolve a restricted sale-order item by choosing either one of its substitute
 * items or another selling item found by a name search, and hands the choice back to the opening
 * window. The required init model comes from the view params before initialization. Initialization
 * then checks for substitutes and loads them only when some exist. The name search fills a paged
 * list that leaves out the restricted item itself. Save closes the window with a deep clone of the
 * chosen item, and a pick from the search list takes precedence over a substitute.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;

public class ResolveRestrictedItemViewModel : EditViewModel
{
    private readonly ItemService _itemService;

    /// <summary>
    /// Set once by InitViewParamsInternal and read by ItemName and every service call, so nothing
    /// here works until that method has run.
    /// </summary>
    private ResolveRestrictedItemInitModel _initModel;
    private bool _substitution;
    private System.Collections.Generic.IList<ItemSubstitutedItemDisplayDto> _substitutedItems;
    private ItemSubstitutedItemDisplayDto _selectedSubstitutedItem;
    private ObservableRangeCollection<SellingItemModel> _sellingItems;
    private SellingItemModel _selectedSellingItem;

    public ResolveRestrictedItemViewModel(
        IValidationManager validationManager,
        MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        // Starts as an empty list rather than null, so bindings see an empty list when the item
        // has no substitutes and the load is skipped.
        _substitutedItems = new System.Collections.Generic.List<ItemSubstitutedItemDisplayDto>();
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchItemsByNameCommand,
            SearchItemsByNameAsync);

    public string ItemName => _initModel.ItemName;

    public bool Substitution
    {
        get => _substitution;
        private set
        {
            _substitution = value;
            RaisePropertyChanged(() => Substitution);
        }
    }

    public System.Collections.Generic.IList<ItemSubstitutedItemDisplayDto> SubstitutedItems
    {
        get => _substitutedItems;
        private set
        {
            _substitutedItems = value;
            RaisePropertyChanged(() => SubstitutedItems);
        }
    }

    public ItemSubstitutedItemDisplayDto SelectedSubstitutedItem
    {
        get => _selectedSubstitutedItem;
        set
        {
            _selectedSubstitutedItem = value;
            RaisePropertyChanged(() => SelectedSubstitutedItem);
        }
    }

    public ObservableRangeCollection<SellingItemModel> SellingItems
    {
        get => _sellingItems;
        private set
        {
            _sellingItems = value;
            RaisePropertyChanged(() => SellingItems);
        }
    }

    public SellingItemModel SelectedSellingItem
    {
        get => _selectedSellingItem;
        set
        {
            _selectedSellingItem = value;
            RaisePropertyChanged(() => SelectedSellingItem);
        }
    }

    /// <summary>
    /// A missing "InputModel" entry throws, so the view cannot be initialized without the item,
    /// customer and warehouse context.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ResolveRestrictedItemInitModel>("InputModel"))
        {
            _initModel = ViewParams.Get<ResolveRestrictedItemInitModel>("InputModel");
        }
        else
        {
            throw new ArgumentNullException("InputModel param is required for ResolveRestrictedItemViewModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // This existence check gates the fuller load below; when it is false, SubstitutedItems
        // keeps its initial empty list.
        Substitution = await _itemService.HasSubstitutedItems(_initModel.ItemId);

        if (Substitution)
        {
            // Substitutes are loaded for this order's customer, warehouse and price level rather
            // than for the item alone.
            SubstitutedItems = await _itemService.GetSubstitutedItems(_initModel.ItemId, customerId: _initModel.CustomerId,
                warehouseId: _initModel.WarehouseId, priceLevelType: _initModel.PriceLevelType);
        }

        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // A selling item from the name search takes precedence over a substitute when both are
        // selected; the window result is its DeepClone.
        if (SelectedSellingItem != null)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = SelectedSellingItem.DeepClone()
            });

            return true;
        }

        // Substitute rows are display DTOs, so the full selling item is loaded by Id, using the
        // order's warehouse, allocation warehouse, customer and sales-order unit type, before the
        // window closes with it.
        if (SelectedSubstitutedItem?.Id != null)
        {
            var sellingItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
            {
                Ids = new System.Collections.Generic.List<long> { SelectedSubstitutedItem.Id.Value },
                WarehouseId = _initModel.WarehouseId,
                AllocationWarehouseId =  _initModel.AllocationWarehouseId,
                CustomerId = _initModel.CustomerId,
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder
            });

            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = sellingItem.DeepClone()
            });
        }

        // Also reached when nothing is selected or the substitute has no Id; in that case no
        // CloseWindow call is made and the window stays open.
        return true;
    }

    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // SkipIds keeps the restricted item out of its own replacement list; assembly items are
        // always included, while groups depend on the init model.
        var result = await _itemService.Search(new SellingItemFilter(
            filter.Search,
            filter.Skip,
            filter.Take)
        {
            WarehouseId = _initModel.WarehouseId,
            AllocationWarehouseId = _initModel.AllocationWarehouseId,
            UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
            IncludeGroups = _initModel.SearchItemsWithGroup,
            IncludeAssemblyItems = true,
            CustomerId = _initModel.CustomerId,
            SkipIds = new System.Collections.Generic.List<long>() { _initModel.ItemId }
        });

        // For example, a first request with Skip 0 replaces the list, and a later request with
        // Skip 20 appends to it, so a page after the first needs the collection made by an earlier
        // Skip 0 call.
        if (filter.Skip == 0)
        {
            SellingItems = new ObservableRangeCollection<SellingItemModel>(result);
        }
        else
        {
            SellingItems.AddRange(result);
        }

        // Reports whether this page returned any rows, which the caller can use to tell whether
        // more may follow.
        return result.Any();
    }
}
