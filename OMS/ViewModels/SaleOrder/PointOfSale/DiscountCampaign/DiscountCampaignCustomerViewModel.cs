/*
 * Edits one customer row of a discount campaign: the chosen customer, the read-only discount terms
 * and the coupon number, all stored on a DiscountCampaignCustomerDto model. The parent view model
 * is held only through a weak reference. The row tells the parent when its selection or customer
 * changes. It reads the parent's rows to reject a customer that another row already has, and it
 * asks the parent whether the coupon number is unique. Coupon checks start from the CouponNumber
 * setter and from Initialize without being awaited. Each result lands in IsCouponNumberUnique,
 * which re-runs the CouponNumber rule and asks the parent to refresh its commands.
 */
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign;

public class DiscountCampaignCustomerViewModel : EditViewModel<DiscountCampaignCustomerDto>, ISelectableItemViewModel
{
    private readonly CustomerService _customerService;
    private readonly DiscountCampaignService _discountCampaignService;

    /// <summary>
    /// Held weakly so the row does not keep its parent alive; the null-conditional read in
    /// ParentViewModel covers a row whose parent was never assigned.
    /// </summary>
    private WeakReferenceEx<IDiscountCampaignCustomerParentViewModel> _parentViewModel;
    private bool _selected;
    private ObservableRangeCollection<CustomerShortDto> _customers;

    public DiscountCampaignCustomerViewModel(IValidationManager validationManager, 
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger, 
        CustomerService customerService, 
        DiscountCampaignService discountCampaignService) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerService = customerService;
        _discountCampaignService = discountCampaignService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand => GetAsyncCommand(() => SearchCustomersCommand, SearchCustomers);

    public SimpleAsyncDelegateCommand GenerateCouponNumberCommand => GetAsyncCommand(() => GenerateCouponNumberCommand, GenerateCouponNumber);

    public IDiscountCampaignCustomerParentViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IDiscountCampaignCustomerParentViewModel>(value);
    }

    /// <summary>
    /// The parent's CustomerSelectionChanged is called on every set, whether or not SetProperty saw
    /// a change.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.CustomerSelectionChanged(); } }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    /// <summary>
    /// The ActionRule runs ValidateCustomer for this property. After the model is written, the
    /// parent gets a chance to react through CheckAddNewCustomer.
    /// </summary>
    [ActionRule(Action = nameof(ValidateCustomer), ErrorMessage = "Selected Customer already exists in Campaign")]
    public CustomerShortDto Customer { get => Model.Customer; set { SetProperty(() => Customer, () => Model.Customer, Model, value); ParentViewModel?.CheckAddNewCustomer(); } }

    public DiscountType DiscountType => Model.DiscountType;

    public decimal? DiscountAmount => Model.DiscountAmount;

    public decimal? MinQty => Model.MinQty;

    public decimal? MaxQty => Model.MaxQty;

    /// <summary>
    /// Starts as true, so a new row counts as unique until the first server check returns.
    /// </summary>
    private bool _isCouponNumberUnique = true;
    
    public bool IsCouponNumberUnique
    {
        get => _isCouponNumberUnique;
        set
        {
            // Returning on an unchanged value means the rule re-check and the parent's command
            // refresh happen only when the flag actually flips.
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
            // Not awaited: the setter returns before the server answers, and the error shows only
            // once IsCouponNumberUnique changes.
            ValidateCouponNumber().Forget();
        }
    }

    public override Task Initialize()
    {
        // The base task is returned rather than awaited, so validation and the coupon check start
        // right after base initialisation begins, not after it ends.
        var task = base.Initialize();

        Validate(() => Customer);
        ValidateCouponNumber().Forget();

        return task;
    }

    private async Task<bool> SearchCustomers(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter);

        // Skip 0 marks a first page and replaces the list; later pages append. For example, Skip 0
        // with 20 results gives a new list of 20, and then Skip 20 with 5 results grows it to 25.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        // Tells the paging command whether this page held any customers; a null result also gives
        // false.
        return customers?.Count > 0;
    }

    private async Task GenerateCouponNumber()
    {
        // Asks for a single number and takes the first; a null or empty answer leaves the current
        // coupon number as it is.
        var numbers = await _discountCampaignService.GenerateNumber(1);
        var number = numbers?.FirstOrDefault();
        if (!string.IsNullOrEmpty(number))
        {
            // Goes through the setter, so a generated number is validated for uniqueness like a
            // typed one.
            CouponNumber = number;
        }
    }
    
    protected bool ValidateCustomer()
    {
        // Valid when there is no parent or the parent has no list. Otherwise every other row must
        // have a different customer Id. With sibling Ids 5 and 7, picking 7 fails. Two rows that
        // both have no customer also fail, because null != null is false.
        return ParentViewModel?.Customers == null ||
               ParentViewModel?.Customers?.Where(x => 
                       !x.Equals(this))
                   .All(x => x.Customer?.Id != Customer?.Id) == true;
    }

    public async Task ValidateCouponNumber()
    {
        // Dereferences ParentViewModel without a null check, so the parent must be set before
        // Initialize or any CouponNumber write. This row is passed in the third argument, with
        // null in the other slots.
        IsCouponNumberUnique = await ParentViewModel.ValidateCoupon(CouponNumber, null, this, null);
    }
}
