using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.TransactionPanel;

/// <summary>
/// Grand total figures for the panel, with cost and profit against sales orders; the properties are
/// read-only, so values arrive through the fields.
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

    #region .ctor

    public TransactionGrandTotalViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Properties

    public decimal TotalItems => _totalItems;

    public decimal TotalExpense => _totalExpense;

    public decimal TotalOtherExpense => _totalOtherExpense;

    public decimal Total => _total;

    public decimal TotalCostForItemsOnSo => _totalCostForItemsOnSo;

    public decimal TotalExpenseForItemsOnSo => _totalExpenseForItemsOnSo;

    public decimal TotalSo => _totalSo;

    public decimal TotalProfit => _totalProfit;

    public decimal TotalProfitPercent => _totalProfitPercent;

    public bool HasItemWithoutSO => _hasItemWithoutSO;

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
