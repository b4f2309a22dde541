/*
 * Edits one item row of a discount campaign: the selected selling item, its customer list, the
 * read-only discount terms and the coupon number, all stored on a DiscountCampaignFilterItemDto
 * model. The parent is a DiscountCampaignViewModel held through a weak reference. The parent is
 * told when the row's selection changes, supplies the other rows for the duplicate-item check, and
 * answers coupon uniqueness queries. Item search pages results into Items. Coupon checks start
 * from the CouponNumber setter and from Initialize without being awaited, and each result updates
 * IsCouponNumberUnique. That flag re-runs the CouponNumber rule and refreshes the parent's
 * commands.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign;

public class DiscountCampaignItemViewModel : EditViewModel<DiscountCampaignFilterItemDto>, ISelectableItemViewModel
{
    private readonly ItemService _itemService;
    private readonly DiscountCampaignService _discountCampaignService;
    
    private WeakReferenceEx<DiscountCampaignViewModel> _parentViewModel;
    private bool _selected;
    private ObservableRangeCollection<SellingItemModel> _items;

    public DiscountCampaignItemViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        DiscountCampaignService discountCampaignService) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _discountCampaignService = discountCampaignService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => 
        GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);

    public SimpleAsyncDelegateCommand GenerateCouponNumberCommand => GetAsyncCommand(() => GenerateCouponNumberCommand, GenerateCouponNumber);

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// True once an item has been chosen for this row.
    /// </summary>
    public bool IsSelectionEnabled => SelectedItem != null;

    /// <summary>
    /// The parent's SelectionChanged is called on every set, not only when the value differs.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }

    public DiscountCampaignViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DiscountCampaignViewModel>(value);
    }

    /// <summary>
    /// ValidateItem backs the rule. Unlike the customer row, writing this property makes no call
    /// back into the parent.
    /// </summary>
    [ActionRule(Action = nameof(ValidateItem), ErrorMessage = "Selected Item already exists in Campaign")]
    public SellingItemModel SelectedItem { get => Model.Item; set => SetProperty(() => SelectedItem, () => Model.Item, Model, value); }

    public IList<DiscountCampaignCustomerDto> Customers { get => Model.Customers; set => SetProperty(() => Customers, () => Model.Customers, Model, value); }

    public DiscountType DiscountType => Model.DiscountType;

    public decimal? DiscountAmount => Model.DiscountAmount;

    public decimal? MinQty => Model.MinQty;

    public decimal? MaxQty => Model.MaxQty;

    /// <summary>
    /// True until the first server check returns, so a fresh row is not flagged before the check
    /// has run.
    /// </summary>
    private bool _isCouponNumberUnique = true;

    public bool IsCouponNumberUnique
    {
        get => _isCouponNumberUnique;
        set
        {
            // The early return keeps the rule re-check and the parent's command refresh limited to
            // real changes of the flag.
            if (value == _isCouponNumberUnique)
            {
                return;
            }

            _isCouponNumberUnique = value;
            Validate(() => CouponNumber);
            ParentViewModel?.RaiseCanExecuteChanged();
        }
    }

    [ServerUniqueRule(IsUniqueProperty = nameof(IsCouponNumberUnique), ErrorMessage = "Coupon number is not unique.")]
    public string CouponNumber
    {
        get => Model.CouponNumber;
        set
        {
            SetProperty(() => CouponNumber, () => Model.CouponNumber, Model, value);
            // The check runs in the background, so the setter returns before the uniqueness result
            // is known.
            ValidateCouponNumber().Forget();
        }
    }

    public override Task Initialize()
    {
        // Returns the base task unawaited, so the item rule and the coupon check start without
        // waiting for base initialisation to finish.
        var task = base.Initialize();

        Validate(() => SelectedItem);
        ValidateCouponNumber().Forget();

        return task;
    }

    protected bool ValidateItem()
    {
        var parent = ParentViewModel;
        if (parent == null)
        {
            // With no parent the item counts as invalid. The customer row does the opposite and
            // treats a missing parent as valid.
            return false;
        }

        // Every other row, excluded by reference, must hold a different item Id. Rows holding
        // items 3 and 8 make a choice of 8 invalid, and two rows with no item also fail because
        // null != null is false.
        return parent.Items
            .Where(x => 
                !ReferenceEquals(x, this))
            .All(x => 
                x.SelectedItem?.Id != SelectedItem?.Id);
    }

    private async Task<bool> SearchItemsByName(SearchFilterModel filter)
    {
        // Assembly items are included in the results. The search text, skip and take come straight
        // from the command's filter.
        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take){IncludeAssemblyItems = true});

        // A first page (Skip 0) replaces the list; later pages are appended to the existing one.
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    private async Task GenerateCouponNumber()
    {
        // Requests one number and keeps the current coupon number when the reply is null or empty.
        var numbers = await _discountCampaignService.GenerateNumber(1);
        var number = numbers?.FirstOrDefault();
        if (!string.IsNullOrEmpty(number))
        {
            CouponNumber = number;
        }
    }

    private async Task ValidateCouponNumber()
    {
        // ParentViewModel is dereferenced directly, so a row without a parent throws here. This
        // row goes in the fourth argument, where the customer row uses the third.
        IsCouponNumberUnique = await ParentViewModel.ValidateCoupon(CouponNumber, null, null, this);
    }
}
