/*
 * One denomination row in a cash register closing count, holding a count and a money amount for a
 * single coin or bill type. Setting Count fills Amount from a per-type multiplier. Every change to
 * Amount asks the parent closing view model to recompute its total. The multiplier is computed in
 * InitializeInternal, so until then it is 0 and a count yields an amount of 0.
 */
using System.Threading.Tasks;
using OMS.Domain.Enums;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CashRegister.CloseCashRegister;

public class CloseCashRegisterCoinDetailViewModel : EditViewModel<CloseCashRegisterCoinDetailDto>
{
    public CloseCashRegisterCoinDetailViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
    }

    public CloseCashRegisterViewModel? ParentViewModel { get; set; }
    public CoinType CoinType => Model.CoinType;

    /// <summary>
    /// True only while both fields are empty; entering a count of 0 already makes the row need
    /// validation.
    /// </summary>
    public bool NoNeedValidation => !Count.HasValue && !Amount.HasValue;

    public decimal? Count
    {
        get => Model.Count;
        set
        {
            SetProperty(() => Count, () => Model.Count, Model, value);
            // Amount is always recomputed from the count, overwriting any hand-entered amount. For
            // example, 8 Quarters gives 8 × 0.25 = 2.00, and a cleared count (null) gives a null
            // amount.
            Amount = value * Coefficent;
        }
    }

    public decimal? Amount
    {
        get => Model.Amount;
        set
        {
            SetProperty(() => Amount, () => Model.Amount, Model, value);
            // This runs for typed amounts and for amounts derived from Count alike. With no parent
            // assigned, no total is refreshed.
            ParentViewModel?.UpdateTotalCount();
        }
    }

    public CloseCashRegisterCoinDetailType Type { get; set; }
    protected decimal Coefficent { get; set; }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        
        // The multiplier depends on Model.CoinType, so it is computed after base initialization
        // has the model in place.
        Coefficent = GetCoinCoefficent();

        return true;
    }

    public decimal GetCoinCoefficent()
    {
        // A CoinType the switch does not list keeps 0, so any count of it produces an Amount of 0.
        decimal coefficent = 0;
        switch (CoinType)
        {
            case CoinType.Dollar100:
                coefficent = 100;
                break;
            case CoinType.Dollar50:
                coefficent = 50;
                break;
            case CoinType.Dollar20:
                coefficent = 20;
                break;
            case CoinType.Dollar10:
                coefficent = 10;
                break;
            case CoinType.Dollar5:
                coefficent = 5;
                break;
            case CoinType.Dollar1:
                coefficent = 1;
                break;
            case CoinType.SusanBDoll:
                coefficent = 1;
                break;
            case CoinType.HalfDollars:
                coefficent = 0.5m;
                break;
            case CoinType.Quarters:
                coefficent = 0.25m;
                break;
            case CoinType.Dimes:
                coefficent = 0.1m;
                break;
            case CoinType.Nickels:
                coefficent = 0.05m;
                break;
            case CoinType.Pennies:
                coefficent = 0.01m;
                break;
        }

        return coefficent;
    }
}
