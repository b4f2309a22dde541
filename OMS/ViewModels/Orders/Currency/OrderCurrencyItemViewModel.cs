/*
 * Edit view model for one order currency line. It passes model fields through and holds a currency
 * and an exchange rate, which convert between the base Amount and CurrencyAmount. CurrencyAmount
 * is not stored: its getter multiplies Amount by the rate, and its setter divides the value back
 * into Amount, treating a null rate as 1. The parent panel calls ConvertToCurrency or ConvertToUSD
 * with the chosen currency. Group header lines keep their child lines in ChildItems, and the
 * collapse command toggles the IsHidden flag on each of those children.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Orders.Currency;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Orders.Currency;

public class OrderCurrencyItemViewModel : EditViewModel<OrderCurrencyItemModel>
{
    private CurrencyDto _currency;
    private bool _isItemsHidden;
    private bool _isHidden;
    private ObservableRangeCollection<OrderCurrencyItemViewModel> _childItems;

    public string ItemName => Model.ItemName;

    public string Description => Model.Description;

    public decimal? Qty => Model.Qty;

    public decimal? Rate => Model?.Rate;

    public decimal? Amount
    {
        get => Model?.Amount;
        set
        {
            Model.Amount = value;
            RaisePropertyChanged(() => Amount);
        }
    }

    public string UnitOfMeasure => Model.UnitOfMeasure;

    /// <summary>
    /// Set only by the two conversion methods, and raises no change notification of its own.
    /// </summary>
    public decimal? ExchangeRate { get; private set; }

    public CurrencyDto Currency
    {
        get => _currency;
        private set
        {
            _currency = value;
            RaisePropertyChanged(() => Currency);
        }
    }

    public bool IsGroupHeader => Model.IsGroupHeader;

    public bool IsGroupChild => Model.IsGroupChild;

    public bool IsHidden
    {
        get => _isHidden;
        set
        {
            _isHidden = value;
            RaisePropertyChanged(() => IsHidden);
        }
    }

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        private set
        {
            _isItemsHidden = value;
            RaisePropertyChanged(() => IsItemsHidden);
        }
    }

    public ObservableRangeCollection<OrderCurrencyItemViewModel> ChildItems
    {
        get => _childItems;
        set
        {
            _childItems = value;
            RaisePropertyChanged(() => ChildItems);
        }
    }

    public OrderCurrencyItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// Example: with Amount 10 and rate 1.5 the getter gives 15, and setting 15 stores 10 back into
    /// Amount. A null value stores null, while a non-null value with a zero rate makes the decimal
    /// division throw.
    /// </summary>
    public decimal? CurrencyAmount
    {
        get => Amount * (ExchangeRate ?? 1);
        set => Amount = value / (ExchangeRate ?? 1);
    }

    /// <summary>
    /// Rate and currency are stored first because CurrencyAmount reads them. For a header, setting
    /// CurrencyAmount to 0 makes Amount 0. For other lines, Amount becomes round(Amount*rate)/rate,
    /// so that CurrencyAmount equals the rounded value. Example: Amount 10 with rate 3 sets
    /// CurrencyAmount to 30, and Amount stays 10. A null Amount or rate leaves Amount unchanged.
    /// </summary>
    public void ConvertToCurrency(CurrencyDto currency, decimal? exchangeRate)
    {
        ExchangeRate = exchangeRate;
        Currency = currency;
        if (IsGroupHeader)
            CurrencyAmount = 0;
        else if (Amount != null && ExchangeRate != null)
            CurrencyAmount = (Amount.Value * ExchangeRate.Value).RoundTotal();
        RaisePropertyChanged(() => CurrencyAmount, false, true);
    }

    public void ConvertToUSD(CurrencyDto currency, decimal? exchangeRate)
    {
        // Read before the rate is replaced, so the old rate produces the currency value that is
        // converted back.
        var amount = CurrencyAmount;

        ExchangeRate = exchangeRate;
        Currency = currency;
        if (amount != null)
        {
            if (ExchangeRate != null)
            {
                // Example: Amount 10 with old rate 2 gives 20; a new rate of 4 makes Amount 5.
                // Headers, null amounts and null rates keep Amount as it is.
                if (!IsGroupHeader)
                    Amount = (amount.Value / ExchangeRate.Value).RoundTotal();
            }
        }

        RaisePropertyChanged(() => Amount, false, true);
    }

    #region Commands

    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

    #endregion

    #region Methods

    /// <summary>
    /// Needs ChildItems to be non-null; the parent's mapping always assigns a collection, which may
    /// be empty.
    /// </summary>
    public void ChangeItemsVisibility(bool isVisible)
    {
        foreach (var item in ChildItems)
        {
            item.IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Passing IsItemsHidden as isVisible flips the state: hidden children (true) are shown, and
    /// visible ones (false) are hidden.
    /// </summary>
    private void CollapseItems()
    {
        ChangeItemsVisibility(IsItemsHidden);
    }

    #endregion
}
