/*
 * Panel that converts an order's line amounts into a chosen currency. InitData reads the currency
 * and rate from a weakly held parent edit view model. It then maps the given line models, with
 * their direct children, into a flat Items list, converting each line as it goes. The apply
 * commands convert the lines and totals in either direction. Save writes the currency and rate
 * back to the parent model, pushes each line's base amount through ApplyAmount, raises
 * CurrencyChanged and then runs the base save. DeleteCurrency clears the currency and saves, and
 * currency search fills Currencies one page at a time.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders.Currency;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Orders.Currency;
using Dictionary = OMS.Resources.Dictionary;

public class OrderCurrencyViewModel<TModel> : DetailedPanelViewModel
    where TModel : IOrderWithCurrency
{
    private readonly CurrencyService _service;

    private ObservableRangeCollection<OrderCurrencyItemViewModel> _items;
    private CurrencyDto _currency;
    private ObservableRangeCollection<CurrencyDto> _currencies;
    private decimal? _exchangeRate;
    private WeakReferenceEx<EditViewModel<TModel>> _parentViewModel;
    /// <summary>
    /// Base-currency total, set from outside; TotalCurrency is derived from it using the rate.
    /// </summary>
    private decimal _total;
    private decimal? _totalCurrency;

    public OrderCurrencyViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CurrencyService service)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _service = service;
    }

    public FastSmartWeakEvent<EventHandler<EventArgs>> CurrencyChanged { get; }  = new();

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchCurrenciesCommand => GetAsyncCommand(() => SearchCurrenciesCommand, SearchCurrencies);

    #endregion

    #region Actions

    /// <summary>
    /// Save calls Execute on this without a null check whenever a rate is set, so it must be
    /// assigned before saving.
    /// </summary>
    public WeakAction<ApplyAmountActionParam> ApplyAmount { get; set; }

    #endregion

    #region Commands

    public SimpleAsyncDelegateCommand DeleteCurrencyCommand => GetAsyncCommand(() => DeleteCurrencyCommand, DeleteCurrency);

    public DelegateCommand ApplyToCurrencyCommand => GetCommand(() => ApplyToCurrencyCommand, ToCurrency, CanApply);

    public DelegateCommand ApplyToUSDCommand => GetCommand(() => ApplyToUSDCommand, ToUsd, CanApply);

    #endregion

    #region Public Properties

    public EditViewModel<TModel> ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<EditViewModel<TModel>>(value);
    }

    public ObservableRangeCollection<OrderCurrencyItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ObservableRangeCollection<CurrencyDto> Currencies
    {
        get => _currencies;
        private set
        {
            _currencies = value;
            RaisePropertyChanged(() => Currencies);
        }
    }

    public CurrencyDto Currency
    {
        get => _currency;
        set
        {
            _currency = value;
            RaisePropertyChanged(() => Currency);
            RaisePropertyChanged(() => ToCurrencyButtonName);
        }
    }

    /// <summary>
    /// Formats the currency's ISO code, or null when no currency is chosen; the Currency setter
    /// raises this name too.
    /// </summary>
    public string ToCurrencyButtonName => string.Format(Dictionary.m_convertToCurrency, Currency?.ISO);

    public decimal? ExchangeRate
    {
        get => _exchangeRate;
        set
        {
            _exchangeRate = value;
            RaisePropertyChanged(() => ExchangeRate);
        }
    }

    public decimal Total
    {
        get => _total;
        set
        {
            _total = value;
            RaisePropertyChanged(() => Total);
        }
    }

    public decimal? TotalCurrency
    {
        get => _totalCurrency;
        private set
        {
            _totalCurrency = value;
            RaisePropertyChanged(() => TotalCurrency);
        }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// ParentViewModel and its Model are dereferenced directly, so both must be set. The currency
    /// and rate are read first because MapOrderCurrencyItemModel converts each line with them.
    /// </summary>
    protected override Task InitData(object param)
    {
        Currency = ParentViewModel.Model.Currency;
        ExchangeRate = ParentViewModel.Model.ExchangeRate;

        if (param is
            IEnumerable<OrderCurrencyItemModel> items)
        {
            var list = new List<OrderCurrencyItemViewModel>();
            // Only one level is flattened: each top-level line is followed by its direct children,
            // which are the same instances held in its ChildItems. Deeper descendants stay only
            // inside their own parent's ChildItems. A param that is not a line sequence leaves
            // Items as it was.
            foreach (var itemModel in items.ToList())
            {
                var item = MapOrderCurrencyItemModel(itemModel);

                list.Add(item);
                if (item.ChildItems != null && item.ChildItems.Count > 0)
                {
                    list.AddRange(item.ChildItems);
                }
            }

            Items = new ObservableRangeCollection<OrderCurrencyItemViewModel>(list);
        }

        if (Currency != null)
        {
            if (ExchangeRate != null)
            {
                // Example: Total 100 at rate 1.2 gives 120. Without both a currency and a rate,
                // TotalCurrency keeps its previous value.
                TotalCurrency = Total * (ExchangeRate ?? 1);
            }
        }

        return Task.CompletedTask;
    }

    protected override void ClearDataInternal()
    {
        Items = null;
        Currency = null;
        ExchangeRate = null;
        TotalCurrency = null;
    }

    /// <summary>
    /// Saving also requires both a currency and a rate.
    /// </summary>
    protected override bool CanSave()
    {
        return base.CanSave() && CanApply();
    }

    protected override async Task Save()
    {
        if (ParentViewModel != null)
        {
            // The parent model is updated only when both the parent view model and its model are
            // still present.
            var parentModel = ParentViewModel.Model;
            if (parentModel != null)
            {
                parentModel.Currency = Currency;
                parentModel.ExchangeRate = ExchangeRate;
            }
        }

        if (ExchangeRate != null)
        {
            foreach (var itemModel in Items)
            {
                // Converts each line back to base currency. Example: CurrencyAmount 30 at rate 3
                // sends 10. A null CurrencyAmount sends 0, and no line amounts are sent when the
                // rate is null.
                var rate = (itemModel.CurrencyAmount ?? 0) / (ExchangeRate ?? 1);
                rate = rate.RoundTotal();
                ApplyAmount.Execute(new ApplyAmountActionParam(itemModel.Model.UniqueNumber, rate));
            }
        }

        CurrencyChanged?.Raise(this, EventArgs.Empty);

        await base.Save();
    }

    /// <summary>
    /// Items includes the child lines, so each child is destroyed here along with its header; the
    /// parent reference is then released.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        if (Items != null)
        {
            foreach (var itemModel in Items)
            {
                itemModel.Destroy();
            }

            Items.Clear();
        }

        ParentViewModel = null;
    }

    #endregion

    #region Private Methods

    private bool CanApply()
    {
        return Currency != null && ExchangeRate != null;
    }

    /// <summary>
    /// CanApply guarantees a currency and rate, so every line and the total are converted with the
    /// same non-null rate.
    /// </summary>
    private void ToCurrency()
    {
        foreach (var item in Items)
        {
            item.ConvertToCurrency(Currency, ExchangeRate);
        }

        TotalCurrency = Total * (ExchangeRate ?? 1);
        RaisePropertyChanged(() => TotalCurrency);
    }

    private void ToUsd()
    {
        foreach (var item in Items)
        {
            item.ConvertToUSD(Currency, ExchangeRate);
        }

        // A zero or null rate is treated as 1 for the total only. Example: TotalCurrency 120 at
        // rate 1.2 gives Total 100.
        var exchangeRate = ExchangeRate == 0 || ExchangeRate == null ? 1 : ExchangeRate;
        Total = (TotalCurrency ?? 0) / exchangeRate.Value;
        RaisePropertyChanged(() => TotalCurrency);
    }

    private async Task DeleteCurrency()
    {
        // Both No and None (the dialog closed without a choice) cancel the deletion.
        var result = new MessageDialog().Show(Dictionary.m_areYouSureDeleteCurrency, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
        if (result == System.Windows.MessageBoxResult.No || result == System.Windows.MessageBoxResult.None)
            return;

        Currency = null;
        ExchangeRate = null;
        TotalCurrency = null;

        // Save then writes the null currency and rate into the parent model and, because the rate
        // is null, sends no line amounts.
        await Save();
    }

    private OrderCurrencyItemViewModel MapOrderCurrencyItemModel(OrderCurrencyItemModel model)
    {
        // Children are mapped recursively before their parent, and each line view model is
        // resolved from the container.
        var childItems = model.ChildItems?.Select(MapOrderCurrencyItemModel).ToList();
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<OrderCurrencyItemViewModel>();
        viewModel.Model = model;

        // A null or empty child list still gets an empty collection, so ChangeItemsVisibility can
        // always iterate it.
        viewModel.ChildItems = childItems == null || !childItems.Any()
            ? new ObservableRangeCollection<OrderCurrencyItemViewModel>()
            : new ObservableRangeCollection<OrderCurrencyItemViewModel>(childItems);

        // Converts with the panel's current currency and rate, which is why InitData sets them
        // before mapping.
        viewModel.ConvertToCurrency(Currency, ExchangeRate);

        return viewModel;
    }

    private async Task<bool> SearchCurrencies(SearchFilterModel filter)
    {
        var res = await _service.Search(filter.GetNameFilter());

        // A non-zero Skip appends the next page to an existing list, so a Skip 0 search must have
        // created Currencies first; Skip 0 replaces the list. The result tells the caller whether
        // the page had any rows.
        if (filter.Skip != 0)
        {
            Currencies.AddRange(res);
        }
        else
        {
            Currencies = new ObservableRangeCollection<CurrencyDto>(res);
        }

        return res.Any();
    }

    #endregion
}
