/*
 * A commission report row that wraps a CommissionReportItemDto for binding. Most properties read
 * straight from the model. Commission, commission type and base are edited through this row, and
 * their setters raise change events for the properties that depend on them. RecalculateCommission
 * turns the percent into a commission against a base total and reports the old and new values to
 * the parent list, which updates its footers. Outside the fixed-value case, the parent must be set
 * before RecalculateCommission runs, because it is dereferenced with the null-forgiving operator.
 */
using OMS.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Base;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Commission;

public class CommissionReportItemViewModel : ValidationViewModel, IBaseListItemModel, ISelectableItemViewModel
{
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Held weakly, so ParentViewModel reads through Target and can return null even after being
    /// set.
    /// </summary>
    private WeakReferenceEx<CommissionReportListViewModel> _parentViewModel;
    private CommissionReportItemDto _model;
    private bool _selected;

    /// <summary>
    /// These three are kept only on the row, not in Model, and are set from outside.
    /// RecalculateCommission reads Model.GrossMargin, not GrossMargin.
    /// </summary>
    private decimal? _cogs;
    private decimal? _grossMargin;
    private decimal? _marginPercent;

    public CommissionReportItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        NavigationExplorer navigationExplorer)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _navigationExplorer = navigationExplorer;
    }

    public DelegateCommand OpenPaymentByCustomerDetailsReportCommand
    {
        get => GetCommand(() => OpenPaymentByCustomerDetailsReportCommand, OpenPaymentByCustomerDetailsReport);
    }

    public CommissionReportListViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CommissionReportListViewModel>(value);
    }

    /// <summary>
    /// Replacing Model raises a change event only for Model, not for the properties that read from
    /// it.
    /// </summary>
    public CommissionReportItemDto Model { get => _model; set { _model = value; RaisePropertyChanged(() => Model); } }

    public long? Id => Model.Id;
    /// <summary>
    /// The interface setter writes through to Model.Id.
    /// </summary>
    long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

    public bool Selected => _selected;
    /// <summary>
    /// Selecting through the interface tells the parent to re-evaluate selection. SelectInternal
    /// alone does not, so the parent can change a row's selection without being called back.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.ChildSelectionChanged(); } }

    public NameDto? SalesRep => Model.SalesRep;

    public IList<NameDto>? Orders => Model.Orders;

    public IList<NameDto>? Customers => Model.Customers;

    /// <summary>
    /// Footer rows show no order total.
    /// </summary>
    public decimal? OrderTotal => IsTotalFooter ? null : Model.OrderTotal;

    public decimal? SalesTotal => Model.SalesTotal;

    public DateTime? Date => Model.Date;

    public DateTime? BillDate => Model.BillDate;

    public decimal? OpenBalance => Model.OpenBalance;

    public DateTime? MaxPaymentDate => Model.MaxPaymentDate;

    public DateTime? MaxAppliedDateDate => Model.MaxAppliedDateDate;

    /// <summary>
    /// Shown only when an applied date exists, formatted month/day/year.
    /// </summary>
    public string? MaxPaymentDateToolTip => MaxAppliedDateDate is not null
        ? $"Applied Date: {MaxAppliedDateDate.Value:MM/dd/yyyy}"
        : null;

    public Shared.Common.Enums.BusinessObjectType Type => Model.Type;

    public int? DaysToPay => Model.DaysToPay;

    public int? Age => Model.Age;

    public IList<NameDto>? PaymentTypes => Model.PaymentTypes;

    public IList<NameDto>? SaleOrders => Model.SaleOrders;

    public IList<NameDto>? Categories => Model.Categories;

    public bool HasAttentionNeeded => Model.AttentionNeededReasonId != null;

    public string? AttentionNeededReasonName => Model.AttentionNeededReasonName;

    public bool HasComplexCommission => Model.ComplexCommission.IsNotEmpty();

    /// <summary>
    /// Backed by Model.OverrideCommission. Assigning it does not recompute the percent.
    /// </summary>
    [RequiredRule]
    public decimal? Commission { get => Model.OverrideCommission; set => SetProperty(() => Commission, () => Model.OverrideCommission, Model, value); }

    public decimal? Cogs { get => _cogs; set { _cogs = value; RaisePropertyChanged(() => Cogs); } }

    public decimal? GrossMargin { get => _grossMargin; set { _grossMargin = value; RaisePropertyChanged(() => GrossMargin); } }

    public decimal? MarginPercent { get => _marginPercent; set { _marginPercent = value; RaisePropertyChanged(() => MarginPercent); } }

    /// <summary>
    /// Read-only here. Both rules apply only when CommissionPercentRequired is true, so fixed-value
    /// rows skip percent validation.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(CommissionPercentRequired))]
    [NotNegativeRule(Order = 1, IsEnableValidationProperty = nameof(CommissionPercentRequired))]
    public decimal? CommissionPercent => Model.OverrideCommissionPercent;

    public bool CommissionPercentRequired =>
        CommissionType != Shared.Common.Enums.CommissionRules.CommissionType.FixedValue;

    public NameDto? Bill => Model.Bill;

    /// <summary>
    /// Null for fixed-value rows or base None. Otherwise it joins the display names of type and
    /// base with " - ".
    /// </summary>
    public string? CommissionRuleDescription =>
        CommissionType == Shared.Common.Enums.CommissionRules.CommissionType.FixedValue ||
        CommissionBase == Shared.Common.Enums.CommissionRules.CommissionBase.None
            ? null
            : AttributeHelper.GetName(CommissionType) + " - " + AttributeHelper.GetName(CommissionBase);

    public CommissionType CommissionType
    {
        get => Model.CommissionType;
        set
        {
            Model.CommissionType = value;
            RaisePropertyChanged(() => CommissionType);
            // Raised because the percent rules are switched on and off by this property.
            RaisePropertyChanged(() => CommissionPercentRequired);
            RaisePropertyChanged(() => CommissionRuleDescription);
        }
    }

    public Shared.Common.Enums.CommissionRules.CommissionBase CommissionBase
    {
        get => Model.CommissionBase;
        set
        {
            Model.CommissionBase = value;
            RaisePropertyChanged(() => CommissionBase);
            RaisePropertyChanged(() => CommissionRuleDescription);
        }
    }

    public bool IsTotalFooter => Model.IsTotalFooter;

    public bool SalesRepIsNotConfigured => Model.SalesRepIsNotConfigured;

    public bool OverrideByCustomer => Model.OverrideByCustomer;

    public bool MinMarginPercentWarning => Model.MinMarginPercentWarning;

    /// <summary>
    /// Suppressed while the min warning is set, so at most one of the two shows.
    /// </summary>
    public bool MaxMarginPercentWarning => Model.MaxMarginPercentWarning && !Model.MinMarginPercentWarning;

    public bool LandedCostNotFullyApplied => Model.LandedCostNotFullyApplied;

    public bool MarkedAsBookmark => Model.MarkedAsBookmark;

    public Shared.Common.Enums.CommissionStatus Status => Model.Status;

    public string? ApprovedByName => Model.ApprovedByName;

    public DateTime? ApprovedDate => Model.ApprovedDate;

    public int CommentsCount => Model.CommentsCount;

    public void NotifyCommentsCountChanged()
    {
        RaisePropertyChanged(() => CommentsCount);
    }

    /// <summary>
    /// Flips only the local model flag.
    /// </summary>
    public void ToggleBookmarkInternal()
    {
        Model.MarkedAsBookmark = !Model.MarkedAsBookmark;
        RaisePropertyChanged(() => MarkedAsBookmark);
    }

    public void SelectInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// WARNING: This method has side effects.
    /// The method checks whether the overridden commission values differ from the calculated ones
    /// and writes the answer to "Model.OverrideByCustomer".
    /// </summary>
    public void CheckOverride()
    {
        // True as soon as any one of the four pairs differs. For example, an equal commission with
        // a different percent still counts as overridden.
        Model.OverrideByCustomer = !(Model.Commission == Commission
            && Model.CommissionPercent == CommissionPercent
            && Model.ActualCommissionBase == CommissionBase
            && Model.ActualCommissionType == CommissionType);

        RaisePropertyChanged(() => OverrideByCustomer);
    }

    public async Task RecalculateCommission()
    {
        // Fixed-value rows carry an entered amount with no percent, so nothing is derived.
        if (CommissionType == Shared.Common.Enums.CommissionRules.CommissionType.FixedValue)
        {
            return;
        }

        // Base None leaves the total at 0.
        var total = 0m;

        // Any base other than Sales or GrossMargin leaves the total at 0, which falls into
        // the zero branch below.
        if (CommissionBase == Shared.Common.Enums.CommissionRules.CommissionBase.Sales)
        {
            total = Model.OrderTotal ?? 0m;
        }
        else if (CommissionBase == Shared.Common.Enums.CommissionRules.CommissionBase.GrossMargin)
        {
            total = Model.GrossMargin ?? 0m;
        }

        // Captured so the parent can adjust footers by the difference between old and new.
        var commissionOld = Model.OverrideCommission;

        // A missing percent clears the commission, and validation then reports the required rule
        // on Commission.
        if (CommissionPercent == null)
        {
            Model.OverrideCommission = null;
            RaisePropertyChanged(() => Commission);

            Validate(() => Commission);
            ParentViewModel!.ChangeFooterByCommissionChanged(commissionOld, Model.OverrideCommission);

            return;
        }

        // A zero total forces the percent to 0 as well. For example, percent 5 with a null
        // OrderTotal ends with percent 0 and commission 0. Like the null branch, this returns
        // before the footer recalculation and command refresh below.
        if (CommissionPercent == decimal.Zero || total == decimal.Zero)
        {
            Model.OverrideCommissionPercent = decimal.Zero;
            RaisePropertyChanged(() => CommissionPercent);

            Model.OverrideCommission = decimal.Zero;
            RaisePropertyChanged(() => Commission);

            Validate(() => CommissionPercent);
            ParentViewModel!.ChangeFooterByCommissionChanged(commissionOld, Model.OverrideCommission);

            return;
        }

        // For example, percent 5 on a total of 2000 gives 5 × 20 = 100. A negative total gives a
        // negative commission.
        var commission = CommissionPercent.Value * (total / 100);

        Model.OverrideCommission = commission;
        RaisePropertyChanged(() => Commission);

        ParentViewModel!.ChangeFooterByCommissionChanged(commissionOld, commission);

        Validate(() => Commission);

        // The footer recalculation and the command refresh run only after this await completes.
        await RaiseErrorsChangedDelayed();

        // Footer rows do not recalculate footers. Other rows need a non-null SalesRep here.
        if (!IsTotalFooter)
        {
            ParentViewModel!.RecalculateFooter(SalesRep!.Id);
        }

        // Unlike the earlier calls, this one tolerates a missing parent.
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Recalculates the commission percent from the commission.
    /// </summary>
    private void RecalculateCommissionPercent()
    {
        if (CommissionType == Shared.Common.Enums.CommissionRules.CommissionType.FixedValue)
        {
            return;
        }

        var total = 0m;

        if (CommissionBase == Shared.Common.Enums.CommissionRules.CommissionBase.Sales)
        {
            total = Model.OrderTotal ?? 0m;
        }
        else if (CommissionBase == Shared.Common.Enums.CommissionRules.CommissionBase.GrossMargin)
        {
            total = Model.GrossMargin ?? 0m;
        }

        // Mirrors RecalculateCommission in reverse: commission to percent against the same base
        // total.
        if (Commission == null)
        {
            Model.OverrideCommissionPercent = null;
            RaisePropertyChanged(() => CommissionPercent);
            Validate(() => CommissionPercent);

            return;
        }

        // A zero total would divide by zero, so it yields percent 0.
        if (Commission == decimal.Zero || total == decimal.Zero)
        {
            Model.OverrideCommissionPercent = decimal.Zero;
            RaisePropertyChanged(() => CommissionPercent);
            Validate(() => CommissionPercent);

            return;
        }

        // For example, commission -50 on total 1000 gives |-50 / 1000 × 100| = 5. Abs keeps the
        // result within NotNegativeRule.
        Model.OverrideCommissionPercent = Math.Abs(Commission!.Value / total * 100);
        RaisePropertyChanged(() => CommissionPercent);
        Validate(() => CommissionPercent);
    }

    private void OpenPaymentByCustomerDetailsReport()
    {
        // The filter is placed in ViewParams under this key before navigating. It uses the first
        // order, so First throws if Orders is empty. DateTo is the day after the last payment date
        // at midnight, with the time part dropped.
        ViewParams["InputFilterParams"] = new PaymentByCustomerDetailFilter
        {
            OrderNumber = Orders.First().Name,
            DateTo = MaxPaymentDate?.Date.AddDays(1)
        };

        _navigationExplorer.ShowPaymentsByCustomerDetail();
    }
}
