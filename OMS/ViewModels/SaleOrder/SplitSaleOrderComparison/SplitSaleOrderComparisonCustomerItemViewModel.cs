/*
 * Edit view model for one item row of a customer in a split sale order comparison. Map fills the
 * model and the local unit, carton rule and case pack values from a comparison item and its sale
 * order item. Rate editing takes two steps: EditRate raises the editing flag, and ApplyRate copies
 * the pending EditRateValue into Rate. A changed quantity or an applied rate calls the parent's
 * TotalUpdated so that totals refresh. A carton case manager recomputes CasePack from a snapshot
 * of the row's quantity, unit and carton rule.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Models;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;

#region class SplitSaleOrderComparisonCustomerItemViewModel
public partial class SplitSaleOrderComparisonCustomerItemViewModel : EditViewModel<SplitSoComparisonCustomerItemDetailedPanelModel>
{
    #region constructors
    public SplitSaleOrderComparisonCustomerItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ICartonCaseManager cartonCaseManager)
        : base(validationManager, viewParams, navigationManager: navigationManager, messenger: messenger)
    {
        // Kept for case calculations; the other dependencies go to the base class.
        _cartonCaseManager = cartonCaseManager;
    }
    #endregion

    #region fields

    private readonly ICartonCaseManager _cartonCaseManager;

    /// <summary>
    /// Shared by the Parent getter and setter.
    /// </summary>
    private WeakReferenceEx<SplitSaleOrderComparisonCustomerViewModel> _parentViewModel;
    #endregion

    #region properties

    #region commands
    public DelegateCommand EditRateCommand => GetCommand(() => EditRateCommand, EditRate);
    public DelegateCommand ApplyRateCommand => GetCommand(() => ApplyRateCommand, ApplyRate);
    #endregion

    /// <summary>
    /// The parent's TotalUpdated runs only when SetProperty returns true and a parent is attached.
    /// </summary>
    [NotNegativeRule(Order = 0)]
    public decimal? Qty { get => Model.Qty; set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) Parent?.TotalUpdated(); } }

    public CartonCBMRuleDto CartonCBMRule { get; set; }

    public UnitOfMeasureDto? UnitOfMeasure { get; set; }

    public SellingItemModel? SellingItemModel { get; set; }

    public decimal? QtyCasePack { get; set; }
    public decimal? CasePack { get; set; }

    /// <summary>
    /// True for a positive quantity with a fractional case pack; for example, Qty 10 with CasePack
    /// 2.5 rounds to 2, which differs, so true. CasePack 3, or a null or zero Qty, gives false.
    /// </summary>
    public bool WarningsCasePack =>
         Qty is not null and > decimal.Zero
         && CasePack != null
         && Math.Round(CasePack.Value) != CasePack;

    public long? CustomerId { get => Model.CustomerId; set => Model.CustomerId = value; }

    public long? ItemId { get => Model.ItemId; set => Model.ItemId = value; }
    public string ItemName { get => Model.ItemName; set => Model.ItemName = value; }
    public string ItemDescription { get => Model.ItemDescription; set => Model.ItemDescription = value; }
    public long? SaleOrderItemId { get => Model.SaleOrderItemId; set => Model.SaleOrderItemId = value; }
    /// <summary>
    /// Reads the model's unit, not the UnitOfMeasure property that Map assigns.
    /// </summary>
    public long? UnitOfMeasureId => Model.UnitOfMeasure?.Id;
    public decimal? Cost { get => Model.Cost; set => Model.Cost = value; }
    /// <summary>
    /// Holds the pending rate while editing; Rate keeps the old value until ApplyRate.
    /// </summary>
    public decimal? EditRateValue { get => Model.EditRateValue; set => Model.EditRateValue = value; }
    public decimal? Rate { get => Model.Rate; set => Model.Rate = value; }
    public bool IsRateEditing { get => Model.IsRateEditing; set => Model.IsRateEditing = value; }
    public SplitSaleOrderComparisonCustomerViewModel? Parent
    {
        get => _parentViewModel?.Target;
        set
        {
            // The first assignment creates the wrapper; later ones retarget that same wrapper.
            if (_parentViewModel == null)
            {
                _parentViewModel = new WeakReferenceEx<SplitSaleOrderComparisonCustomerViewModel>(value);
            }
            else
            {
                _parentViewModel.Target = value;
            }
        }
    }
    #endregion

    #region methods
    /// <summary>
    /// Qty is set through its property, so TotalUpdated can fire if a parent is already attached
    /// and the value changes; an omitted qty leaves it null. EditRateValue starts equal to Rate.
    /// </summary>
    public void Map(SplitSaleOrderComparisonItemModel model, SaleOrderItemModel saleOrderItem, long? customerId, decimal? qty = default)
    {
        CustomerId = customerId;
        ItemId = model.Id;
        ItemName = model.Name;
        ItemDescription = model.Description;
        SaleOrderItemId = model.SaleOrderItemId;
        Cost = model.Cost;
        Rate = model.Rate;
        EditRateValue = model.Rate;
        Qty = qty;
        UnitOfMeasure = saleOrderItem.UnitOfMeasure;
        SellingItemModel = saleOrderItem.Item;
        CartonCBMRule = saleOrderItem.CartonCBMRule;
        UnitOfMeasure = saleOrderItem.UnitOfMeasure;
        CasePack = saleOrderItem.CasePack;
        QtyCasePack = saleOrderItem.QtyCasePack;
    }

    private void EditRate()
    {
        // Only raises the flag; the pending value is left as it was.
        IsRateEditing = true;
    }

    /// <summary>
    /// Rate is updated before TotalUpdated, so the parent recalculates with the new rate.
    /// </summary>
    private void ApplyRate()
    {
        IsRateEditing = false;
        Rate = EditRateValue;
        Parent?.TotalUpdated();
    }

    /// <summary>
    /// Passes the parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated flag and keeps only CasePack
    /// from the result.
    /// </summary>
    private void CalculateCasesByQty() =>
        CasePack = _cartonCaseManager
            .CalculateCasesByQty(GetCartonCaseManagerModel(), Parent.DoNotRecalculateQtyAfterUnitPerCaseUpdated).CasePack;

    /// <summary>
    /// Builds a fresh snapshot of the current values on each call.
    /// </summary>
    private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
    {
        return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
        {
            QtyCasePack = QtyCasePack,
            CasePack = CasePack,
            Qty = Qty,
            UnitOfMeasure = UnitOfMeasure,
            CartonCbmRule = CartonCBMRule
        };
    }

    #endregion
}
#endregion
