/*
 * Edits one order payment-term rule of a customer: a payment-term setting and an order amount
 * range from OrderAmountFrom to OrderAmountTo. The available settings come from
 * SearchOrderPaymentTermCommand, loaded a page at a time. Validation runs in two stages: required
 * rules first, then action rules that compare the two amounts. Each effective property change
 * tells the parent to re-evaluate its commands. Deletion is handed to the parent together with
 * this view model.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer;

public class CustomerOrderPaymentTermRuleViewModel : EditViewModel<OrderPaymentTermRuleDto>
{
    /// <summary>
    /// Stays null until a search with Skip 0 runs. Each first-page search replaces it with a new
    /// instance.
    /// </summary>
    private ObservableCollection<OrderPaymentTermSettingsDto> _orderPaymentTerms;
    private WeakReferenceEx<CustomerEditViewModel.CustomerEditViewModel> _parentViewModel;
    private readonly OrderPaymentTermSettingsService _orderPaymentTermSettingsService;
    public CustomerOrderPaymentTermRuleViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        OrderPaymentTermSettingsService orderPaymentTermSettingsService) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
        _orderPaymentTermSettingsService = orderPaymentTermSettingsService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchOrderPaymentTermCommand => GetAsyncCommand(() => SearchOrderPaymentTermCommand, SearchOrderPaymentTerm);

    public DelegateCommand DeleteOrderPaymentTermRuleCommand => GetCommand(() => DeleteOrderPaymentTermRuleCommand, DeleteOrderPaymentTermRule);


    public CustomerEditViewModel.CustomerEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerEditViewModel.CustomerEditViewModel>(value);
    }

    /// <summary>
    /// Options for payment
    /// </summary>
    public ObservableCollection<OrderPaymentTermSettingsDto> OrderPaymentTerms => _orderPaymentTerms;

    [RequiredRule(Order = EnumRuleStage.First)]
    public OrderPaymentTermSettingsDto OrderPaymentTermSetting { get => Model.OrderPaymentTermSetting; set => SetProperty(() => OrderPaymentTermSetting, () => Model.OrderPaymentTermSetting, Model, value); }

    [RequiredRule(Order = EnumRuleStage.First)]
    [ActionRule(Order = EnumRuleStage.Second, Action = nameof(ValidateOrderAmountFrom), ValidateNullValue = false, ErrorMessageCode = "v_orderAmountFromPaymentTermRule")]
    public decimal? OrderAmountFrom { get => Model.OrderAmountFrom; set => SetProperty(() => OrderAmountFrom, () => Model.OrderAmountFrom, Model, value); }

    [RequiredRule(Order = EnumRuleStage.First)]
    [ActionRule(Order = EnumRuleStage.Second, Action = nameof(ValidateOrderAmountTo), ValidateNullValue = false, ErrorMessageCode = "v_orderAmountToPaymentTermRule")]
    public decimal? OrderAmountTo { get => Model.OrderAmountTo; set => SetProperty(() => OrderAmountTo, () => Model.OrderAmountTo, Model, value); }

    /// <summary>
    /// Extends the base SetProperty so that rule edits refresh the parent's command state.
    /// </summary>
    protected override bool SetProperty(
        Expression<System.Func<object>> firstExpression,
        Expression<System.Func<object>> secondExpression,
        object obj,
        object value,
        bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        // Only a change the base actually applied, and not one that asked to skip CanExecute
        // raising, reaches the parent.
        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return result;
    }

    private async Task<bool> SearchOrderPaymentTerm(SearchFilterModel filter)
    {
        // The service is queried with the name filter built from the search filter.
        var result = await _orderPaymentTermSettingsService.Search(filter.GetNameFilter());

        // Skip 0 marks a first page, so a fresh collection replaces the old one and
        // OrderPaymentTerms is raised so bindings pick up the new instance. Later pages are
        // appended to the current collection.
        if (filter.Skip == 0)
        {
            _orderPaymentTerms = new ObservableRangeCollection<OrderPaymentTermSettingsDto>(result);
            RaisePropertyChanged(() => OrderPaymentTerms);
        }
        else
        {
            OrderPaymentTerms.AddRange(result);
        }

        // Reports whether this page returned any settings.
        return result.Any();
    }

    private void DeleteOrderPaymentTermRule()
    {
        // The parent receives this view model itself, not its model.
        ParentViewModel?.DeleteOrderPaymentTermRule(this);
    }


    #region Validation

    /// <summary>
    /// Passes when either bound is null, because the required rule reports those cases. Otherwise
    /// From must not exceed To. Example: From 100 and To 50 fail with
    /// v_orderAmountFromPaymentTermRule, while equal values pass.
    /// </summary>
    private bool ValidateOrderAmountFrom()
    {
        if (OrderAmountFrom != null && OrderAmountTo != null)
            return OrderAmountFrom <= OrderAmountTo;

        return true;
    }

    /// <summary>
    /// Mirrors ValidateOrderAmountFrom from the To side, so a reversed range marks both fields as
    /// invalid.
    /// </summary>
    private bool ValidateOrderAmountTo()
    {
        if (OrderAmountFrom != null && OrderAmountTo != null)
            return OrderAmountTo >= OrderAmountFrom;

        return true;
    }

    #endregion
}
