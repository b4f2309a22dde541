/*
 * Drives a panel that shows and edits the per-line commissions of one sale order or return.
 * InitData stores the order id and type and calls Refresh, which loads the commission lines from
 * the commission service and wraps each one in an item view model that points back to this parent.
 * Refresh then works out the order-level percent and the total commission, cost and margin. The
 * user can apply a single percent and base to every unbilled line, or open the complex-commission
 * panel for one line. Save first saves that shared complex panel, then copies each line's edits
 * into its model and sends them all in one request.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Providers;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Commission.DetailedPanels.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Commission.DetailedPanels;

public class SaleOrderCommissionsDetailedPanelViewModel :
    DetailedPanelViewModel<OrderCommissionsPanelModel>
{
    private readonly SaleOrderService _saleOrderService;
    private readonly SaleOrderItemService _saleOrderItemService;
    private readonly CustomerCreditService _customerCreditService;
    private readonly CommissionService _commissionService;
    private readonly CompanySettingsProvider _companySettingsProvider;

    private ColumnSelectorViewModel _columnSelector;
    private IList<SaleOrderCommissionItemViewModel> _commissions;
    private SaleOrderCommissionItemViewModel _selectedModel;
    /// <summary>
    /// Order-level percent shown for the whole order. It is null when the lines share no single
    /// percent rule. Refresh and RecalculateOverrideCommission set it, and Apply sets it from
    /// Commission.
    /// </summary>
    private decimal? _overrideOrderCommission;
    private decimal? _totalCommission;
    private decimal? _orderTotal;
    /// <summary>
    /// Commission and _commissionBase hold the user's pending "apply to all lines" input. Apply
    /// clears both once it has run.
    /// </summary>
    private decimal? _commission;
    private CommissionBase? _commissionBase;
    private bool _showComplexCommissionPanel;

    public SaleOrderCommissionsDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        SaleOrderService saleOrderService,
        CommissionService commissionService,
        CustomerCreditService customerCreditService,
        SaleOrderItemService saleOrderItemService,
        ColumnSelectorViewModel columnSelector,
        CompanySettingsProvider companySettingsProvider,
        ComplexCommissionPanelViewModel complexCommissionPanel) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
        _saleOrderService = saleOrderService;
        _commissionService = commissionService;
        _customerCreditService = customerCreditService;
        _saleOrderItemService = saleOrderItemService;
        _columnSelector = columnSelector;
        _companySettingsProvider = companySettingsProvider;
        // This one panel instance is reused for every line. ShowComplexCommission loads it or
        // clears it, Refresh initializes it, and Save saves it before the lines.
        ComplexCommissionPanel = complexCommissionPanel;
    }

    /// <summary>
    /// Enabled only while CanApply holds, that is, both apply inputs are set and at least one line
    /// has no BillId.
    /// </summary>
    public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, Apply, CanApply);
    /// <summary>
    /// Takes the clicked line as its parameter, so one command serves every row of the grid.
    /// </summary>
    public DelegateCommand ShowComplexCommissionCommand => GetCommand(() => ShowComplexCommissionCommand,
                                                                      (SaleOrderCommissionItemViewModel item) => ShowComplexCommission(item));

    public ColumnSelectorViewModel ColumnSelector => _columnSelector;

    public IList<SaleOrderCommissionItemViewModel> Commissions
    {
        get => _commissions;
        set
        {
            _commissions = value;
            RaisePropertyChanged(() => Commissions);
        }
    }

    public SaleOrderCommissionItemViewModel SelectedModel
    {
        get => _selectedModel;
        set
        {
            _selectedModel = value;
            RaisePropertyChanged(() => SelectedModel);
        }
    }

    public IList<OrderCommissionsItemPanelModel> OrderItems { get; set; }
    public ComplexCommissionPanelViewModel ComplexCommissionPanel { get; set; }

    public decimal? OverrideOrderCommission
    {
        get => _overrideOrderCommission;
        set
        {
            _overrideOrderCommission = value;
            RaisePropertyChanged(() => OverrideOrderCommission);
        }
    }

    public decimal? TotalCommission
    {
        get => _totalCommission;
        set
        {
            _totalCommission = value;
            RaisePropertyChanged(() => TotalCommission);
        }
    }

    public decimal? OrderTotal
    {
        get => _orderTotal;
        set
        {
            _orderTotal = value;
            RaisePropertyChanged(() => OrderTotal);
        }
    }

    /// <summary>
    /// Commission and CommissionBaseProp are required only as a pair. While both are empty,
    /// DisableOverrideCommissionValidation switches the rule off; once either is filled, the other
    /// becomes required.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(DisableOverrideCommissionValidation))]
    public decimal? Commission
    {
        get => _commission;
        set => SetProperty(() => Commission, ref _commission, value);
    }

    [RequiredRule(IsDisableValidationProperty = nameof(DisableOverrideCommissionValidation))]
    public CommissionBase? CommissionBaseProp
    {
        get => _commissionBase;
        set => SetProperty(() => CommissionBaseProp, ref _commissionBase, value);
    }

    public bool ShowComplexCommissionPanel
    {
        get => _showComplexCommissionPanel;
        set
        {
            _showComplexCommissionPanel = value;
            RaisePropertyChanged(() => ShowComplexCommissionPanel);
        }
    }

    public bool DisableOverrideCommissionValidation =>
        !Commission.HasValue && !CommissionBaseProp.HasValue;

    public decimal TotalCost
    {
        get; set;
    }

    public decimal TotalGrossMargin
    {
        get; set;
    }

    public decimal TotalNetPercent
    {
        get; set;
    }

    public long? OrderId
    {
        get; set;
    }

    public BusinessObjectType OrderType
    {
        get; set;
    }

    public bool UseMarginForCommissions
    {
        get; set;
    }

    /// <summary>
    /// Read lazily by the title factories of the two category min/max columns in InitColumnPicker,
    /// so those headers say "Margin" or "Markup" to match the company setting.
    /// </summary>
    public string MarginName => UseMarginForCommissions ? "Margin" : "Markup";


    /// <summary>
    /// Пересчитывает процент коммиссии на Order
    /// </summary>
    public void RecalculateOverrideCommission()
    {
        // Turns the ratio into a percent: a commission of 15 on a base of 300 becomes 5.
        var orderTotalPercentCoefficient = 100;
        // Lines with no commission or a zero commission are ignored entirely. They add nothing to
        // the total and do not count toward a shared rule.
        var items = Commissions.Where(x => x.Commission.HasValue && x.Commission != default(decimal)).ToList();
        // With nothing to sum, the total becomes 0 and no order-level percent is shown.
        if(items.Count == 0)
        {
            TotalCommission = default(decimal);
            OverrideOrderCommission = null;
            return;
        }

        // The total always covers every non-zero line, whatever its type or base.
        TotalCommission = items.Sum(x => x.Commission.GetValueOrDefault());
        // An order-level percent only makes sense when all counted lines use the same base and the
        // same commission type.
        var groups = items.GroupBy(x => new { x.CommissionBase, x.CommissionType }).ToList();
        if(groups.Count == 1)
        {
            var group = groups.First();
            // Only a Percent type can be expressed as a single order percent. A shared FixedValue
            // type leads to null below.
            if(group.Key.CommissionType == CommissionType.Percent)
            {
                // Sums the base each line's percent was applied to. That is gross margin for a
                // GrossMargin base and sales amount otherwise. Missing values count as 0, and
                // Return lines are negated. Example with an amount base: lines of 100 and 200 plus
                // a return of 50 give 250.
                var total = items.Sum(x =>
                {
                    if(group.Key.CommissionBase == CommissionBase.GrossMargin)
                    {
                        var margin = x.GrossMargin;
                        if(!margin.HasValue)
                        {
                            return default(decimal);
                        }

                        if(x.Model.Type == BusinessObjectType.Return)
                        {
                            margin = -margin;
                        }

                        return margin.Value;
                    }

                    var amount = x.Amount;
                    if(!amount.HasValue)
                    {
                        return default(decimal);
                    }

                    if(x.Model.Type == BusinessObjectType.Return)
                    {
                        amount = -amount;
                    }

                    return amount.Value;
                });
                // If any counted line has a complex commission, the previous
                // OverrideOrderCommission is left untouched rather than recomputed.
                if (items.All(x => !x.HasComplexCommission))
                {
                    // A zero base gives 0 instead of dividing by zero. Example: commissions of 5
                    // and 10 over amounts of 100 and 200 give 15 / 300 * 100 = 5.
                    OverrideOrderCommission = total == default(decimal) ?
                                                  default(decimal) :
                                                  (TotalCommission / total) * orderTotalPercentCoefficient;
                }
            }
            else
            {
                OverrideOrderCommission = null;
            }
        }
        else
        {
            // Lines with mixed types or bases have no single order percent.
            OverrideOrderCommission = null;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // This must run before InitColumnPicker, because the column titles read MarginName, which
        // depends on this flag.
        UseMarginForCommissions = (await _companySettingsProvider.Get()).UseMarginForCommissions;
        await InitColumnPicker();
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Being async void, this returns to the caller at the first await inside Refresh. The loaded
    /// data arrives later through property-change notifications.
    /// </summary>
    protected override async void InitData(OrderCommissionsPanelModel param)
    {
        OrderId = param.OrderId;
        OrderType = param.OrderType;
        await Refresh();
    }

    protected override void ClearDataInternal()
    {
        Commissions = new List<SaleOrderCommissionItemViewModel>();
        OrderItems = new List<OrderCommissionsItemPanelModel>();
        OrderId = default;
        // Backing fields are written directly to skip the per-property notifications. The single
        // RaisePropertiesChanged at the end covers them.
        _overrideOrderCommission = default;
        TotalCommission = default;
        _commission = default;
        _orderTotal = default;
        RaisePropertiesChanged();
    }

    protected override bool CanSave()
    {
        // Saving needs an order, and on every line a commission and a type, plus a percent and a
        // base unless the type is FixedValue. A null list fails; an empty list passes.
        return OrderId != null && Commissions?.All(x =>
                                                    x.Commission != null && (
                                                        x.Percent != null ||
                                                        x.CommissionType == CommissionType.FixedValue
                                                    ) &&
                                                    x.CommissionType != null &&
                                                    (x.CommissionBase != null ||
                               x.CommissionType == CommissionType.FixedValue)) == true;
    }

    protected override async Task Save()
    {
        // The complex-commission panel is saved before the line values are copied and sent, and it
        // is saved even if the order save later fails.
        await ComplexCommissionPanel.SaveCommand.ExecuteAsync();
        foreach (var commission in Commissions)
        {
            // Values edited on the item view models live outside the DTOs, so they are copied back
            // into each Model before the list of models is sent.
            commission.Model.Commission = commission.Commission;
            commission.Model.CommissionPercent = commission.Percent;
        }

        if (await _commissionService.SaveOrderCommissions(new SaveOrderCommissionDto
            {
                Id = OrderId,
                BusinessObjectType = OrderType,
                CommissionItems = Commissions.Select(x => x.Model).ToList()
            }))
        {
            // Base save handling runs only when the service reports success.
            await base.Save();
        }
    }

    private Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();

        // Each column is a fresh container-resolved item mapped with its label. The order of
        // additions here is the order handed to the selector.
        var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Sales Rep", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Invoice #", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Item", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("User Group", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Category", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("User", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Rule Item", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Commission Base", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Commission percent", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Sales Amount", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("COGS", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Landed Cost", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Total Cost", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Gross Margin", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Net %", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The label "Category Min Margin %" is the column's fixed name. The factory produces the
        // displayed title, which follows MarginName each time it is evaluated.
        item.Map("Category Min Margin %", true, null,
            () => "Category Min " + MarginName + " %");
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Category Max Margin %", true, null,
            () => "Category Max " + MarginName + " %");
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Commission", true);
        items.Add(item);

        // The list is handed to the selector together with a name key and a flag. The returned
        // task is what InitializeInternal awaits.
        return ColumnSelector.Init(items, "OrderCommissionPanelColumns", true);
    }

    private async Task Refresh()
    {
        var orderTotalPercentCoefficient = 100;

        // get order items
        if (OrderId == null)
        {
            // Without an order id there is nothing to load, so the panel keeps whatever data it
            // currently holds.
            return;
        }

        // The complex panel is initialized before the lines load, so that ShowComplexCommission
        // can later fill it for any line.
        await ComplexCommissionPanel.Initialize();

        var commissions = await _commissionService.LoadOrderCommissions(OrderId.Value, OrderType);

        if (commissions.OrderItems?.Count > 0)
        {
            OrderItems = commissions.OrderItems.Select(x => new OrderCommissionsItemPanelModel
            {
                Id = x.Id,
                ItemName = x.ItemName,
                ItemDescription = x.Description,
            }).ToList();
        }
        else
        {
            OrderItems = new List<OrderCommissionsItemPanelModel>();
        }

        OrderTotal = commissions.OrderTotal;
        var items = new List<SaleOrderCommissionItemViewModel>();

        foreach (var commission in commissions.CommissionItems)
        {
            var item = DependencyLocatorBase.Resolve<SaleOrderCommissionItemViewModel>();
            item.ParentViewModel = this;
            item.Model = commission;
            // Lines whose LinkedOrderItemId matches no order item get a null OrderItem.
            // ShowComplexCommission then clears the panel for such a line.
            item.OrderItem = OrderItems.FirstOrDefault(x => x.Id == commission.LinkedOrderItemId);
            items.Add(item);
        }

        Commissions = items;
        // This holds only when every loaded line has a percent and all percents are equal. An
        // empty list fails because it has zero groups. Example: an OrderTotal of 1000 with every
        // line at 5 gives 1000 * (5 / 100) = 50.
        if (commissions.CommissionItems.All(o => o.CommissionPercent.HasValue) && commissions.CommissionItems.GroupBy(x => x.CommissionPercent).Count() == 1)
        {
            // The field is set directly and both notifications are raised by hand after the total
            // is computed.
            _overrideOrderCommission = commissions.CommissionItems.First().CommissionPercent;
            TotalCommission = OrderTotal * (OverrideOrderCommission / orderTotalPercentCoefficient);
            RaisePropertyChanged(() => OverrideOrderCommission);
            RaisePropertyChanged(() => TotalCommission);
        }

        // This runs after the seeding above and replaces TotalCommission with the sum of the line
        // commissions. It also replaces the seeded percent, except where a complex commission
        // leaves it as is.
        RecalculateOverrideCommission();

        // The totals are reset before summing, because Refresh can run again on the same instance.
        // Null line values count as 0.
        TotalCost = 0;
        TotalGrossMargin = 0;
        TotalNetPercent = 0;

        decimal totalSaleAmount = default;
        foreach (var commission in Commissions)
        {
            TotalCost += commission.TotalCost ?? 0;
            TotalGrossMargin += commission.GrossMargin ?? 0;
            totalSaleAmount += commission.Amount ?? 0;
        }

        var companyProvider = await _companySettingsProvider.Get();

        // The net percent is derived from total sales against total cost. The rate mode comes from
        // the company's UseMarkupForCommissions setting, which is read fresh here.
        TotalNetPercent = CustomerPriceHelper.CalculatePercentByRate(totalSaleAmount,
                                                                   TotalCost,
                                                                   companyProvider.UseMarkupForCommissions);
        // These three properties have plain setters with no notification, so the change is raised
        // explicitly once all three are final.
        RaisePropertyChanged(() => TotalCost);
        RaisePropertyChanged(() => TotalGrossMargin);
        RaisePropertyChanged(() => TotalNetPercent);
    }

    private bool CanApply()
    {
        return Commission.HasValue && CommissionBaseProp.HasValue && Commissions?.Any(x => x.BillId == null) == true;
    }

    private void Apply()
    {
        if (Commission is not null && CommissionBaseProp is not null)
        {
            OverrideOrderCommission = Commission;
            foreach (var commission in Commissions)
            {
                // Lines that already have a BillId are left unchanged. Only unbilled lines take
                // the new rule.
                if (commission.BillId == null)
                {
                    // The line's rule is replaced by a new empty rule DTO before the manual
                    // percent and base are set on it.
                    commission.Model.Rule = new CommissionSettingsRuleDto();
                    commission.CommissionType = CommissionType.Percent;
                    commission.CommissionBase = CommissionBaseProp;
                    // The percent is set first and the commission is then recomputed from it, so
                    // that each line's Commission matches the new percent.
                    commission.SetPercentInternal(Commission);
                    commission.RecalculateCommissionByPercent();
                    commission.RaisePropertiesChanged();
                }
            }

            // The order-level values are recomputed from the updated lines. Billed lines with
            // other rules can make the percent null again.
            RecalculateOverrideCommission();
            // Clearing both inputs switches validation off through
            // DisableOverrideCommissionValidation and disables ApplyCommand.
            Commission = null;
            CommissionBaseProp = null;
        }
    }

    private void ShowComplexCommission(SaleOrderCommissionItemViewModel item)
    {
        // The panel is shown even when it is then cleared, so a line with no linked order item
        // opens an empty panel.
        ShowComplexCommissionPanel = true;
        SelectedModel = item;

        if (SelectedModel is null || SelectedModel.OrderItem?.Id is null)
        {
            ComplexCommissionPanel.ClearData();
        }
        else
        {
            // Loads the clicked line's own complex-commission data into the shared panel. This
            // replaces whatever another line had shown there before.
            ComplexCommissionPanel.Update(item.Model.ComplexCommission);
        }
    }
}
