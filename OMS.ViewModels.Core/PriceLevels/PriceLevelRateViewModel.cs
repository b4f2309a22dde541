/*
 * Wraps one selling item's price-level row for editing: the type, sales price and discount rate
 * are read from the underlying Model and written back to it through SetProperty. The level's name
 * and code are read-only pass-throughs, and ToString gives a short label of type and rate.
 */
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.PriceLevels;

public class PriceLevelRateViewModel : EditViewModel<SellingItemPriceLevelModel>
{
    #region Ctor

    public PriceLevelRateViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Properties

    public PriceLevelType PriceLevelType
    {
        get => Model.PriceLevelType;
        set => SetProperty(() => PriceLevelType, () => Model.PriceLevelType, Model, value);
    }

    public string PriceLevelName => Model.PriceLevelName;

    public string PriceLevelCode => Model.PriceLevelCode;

    /// <summary>
    /// Rate is backed by Model.SalesPrice, not by a member named Rate, so setting it changes the
    /// sales price the model holds.
    /// </summary>
    public decimal? Rate
    {
        get => Model.SalesPrice;
        set => SetProperty(() => Rate, () => Model.SalesPrice, Model, value);
    }

    public decimal? DiscountRate
    {
        get => Model.DiscountRate;
        set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value);
    }

    #endregion

    #region Methods

    public override string ToString()
    {
        // A PriceLevelA row with a Rate of 12.50 gives "PriceLevelA: 12.50"; a null Rate
        // interpolates as empty, giving "PriceLevelA: ".
        return $"{Model.PriceLevelType}: {Rate}";
    }

    #endregion
}
