/*
 * Holds a transaction's grand total figures as decimal fields, each with a setter that stores the
 * value and raises one change notification. Figures arrive one by one through those setters, or
 * all at once through Model, which copies a TransactionGrandTotalModel into the fields and then
 * calls UpdateTotal. Total is the only derived value. It is cached in _total and recomputed only
 * by UpdateTotal, so a caller that changes TotalItems, TotalExpense or TotalOtherExpense through
 * their setters must call UpdateTotal itself.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.RecentTransaction;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.TransactionPanel;

/// <summary>
/// Grand total figures for the panel, with cost and profit against sales orders; values arrive
/// through the property setters or a whole Model.
/// </summary>
public class TransactionGrandTotalViewModel : EditViewModel
{
    private decimal _totalItems;
    private decimal _totalExpense;
    private decimal _totalOtherExpense;
    private decimal _total;
    private decimal _totalCostForItemsOnSo;
    private decimal _totalExpenseForItemsOnSo;
    private decimal _totalSo;
    private decimal _totalProfit;
    private decimal _totalProfitPercent;
    private bool _hasItemWithoutSO;
    /// <summary>
    /// Keeps the last assigned model; later setter calls change only the fields, never this object.
    /// </summary>
    private TransactionGrandTotalModel? _model;

    #region .ctor

    public TransactionGrandTotalViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Properties

    public decimal TotalItems
    {
        get => _totalItems;
        set
        {
            _totalItems = value;
            RaisePropertyChanged("TotalItems");
        }
    }

    public decimal TotalExpense
    {
        get => _totalExpense;
        set
        {
            _totalExpense = value;
            RaisePropertyChanged("TotalExpense");
        }
    }

    public decimal TotalOtherExpense
    {
        get => _totalOtherExpense;
        set
        {
            _totalOtherExpense = value;
            RaisePropertyChanged("TotalOtherExpense");
        }
    }

    /// <summary>
    /// A read-only cache filled by UpdateTotal. With Total at 125, setting TotalItems from 100 to
    /// 150 leaves Total at 125 until UpdateTotal runs.
    /// </summary>
    public decimal Total => _total;

    public decimal TotalCostForItemsOnSo
    {
        get => _totalCostForItemsOnSo;
        set
        {
            _totalCostForItemsOnSo = value;
            RaisePropertyChanged("TotalCostForItemsOnSo");
        }
    }

    public decimal TotalExpenseForItemsOnSo
    {
        get => _totalExpenseForItemsOnSo;
        set
        {
            _totalExpenseForItemsOnSo = value;
            RaisePropertyChanged("TotalExpenseForItemsOnSo");
        }
    }

    public decimal TotalSo
    {
        get => _totalSo;
        set
        {
            _totalSo = value;
            RaisePropertyChanged("TotalSo");
        }
    }

    /// <summary>
    /// Stored as supplied; nothing here derives it from TotalSo or the cost figures.
    /// </summary>
    public decimal TotalProfit
    {
        get => _totalProfit;
        set
        {
            _totalProfit = value;
            RaisePropertyChanged("TotalProfit");
        }
    }

    public decimal TotalProfitPercent
    {
        get => _totalProfitPercent;
        set
        {
            _totalProfitPercent = value;
            RaisePropertyChanged("TotalProfitPercent");
        }
    }

    /// <summary>
    /// Setting a model copies its figures into the fields and recomputes Total; null keeps the
    /// current figures.
    /// </summary>
    public TransactionGrandTotalModel? Model
    {
        get => _model;
        set
        {
            _model = value;

            // With null, _model is still cleared and the notification below is still raised.
            if (value != null)
            {
                // Writes the backing fields directly, so no per-property notifications fire during
                // the copy. UpdateTotal must run after these assignments because it reads the new
                // values.
                _totalItems = value.TotalItems;
                _totalExpense = value.TotalExpense;
                _totalOtherExpense = value.TotalOtherExpense;
                _totalCostForItemsOnSo = value.TotalCostForItemsOnSo;
                _totalExpenseForItemsOnSo = value.TotalExpenseForItemsOnSo;
                _totalSo = value.TotalSo;
                _totalProfit = value.TotalProfit;
                _totalProfitPercent = value.TotalProfitPercent;
                _hasItemWithoutSO = value.HasItemWithoutSO;
                UpdateTotal();
            }

            // Raised once, after all the fields and Total have been updated.
            RaisePropertiesChanged();
        }
    }

    public bool HasItemWithoutSO
    {
        get => _hasItemWithoutSO;
        set
        {
            _hasItemWithoutSO = value;
            RaisePropertyChanged("HasItemWithoutSO");
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sums the three parts, e.g. 100 items + 20 expense + 5 other = 125, and raises no change
    /// notification for Total.
    /// </summary>
    public void UpdateTotal()
    {
        _total = TotalItems + TotalExpense + TotalOtherExpense;
    }

    #endregion
}
