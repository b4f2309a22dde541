/*
 * Backs a dialog that lists item price conflicts between a parent customer and its child
 * customers, letting the user decide, for each child and item, whether the child takes the
 * parent's price. Conflicts arrive through view parameters and are grouped by item, with one row
 * per child sorted by child name. Commands set that choice for one row, one group or everything,
 * or expand and collapse groups, and each change refreshes the group's state and the summary
 * counts. Apply returns one decision per row through the dialog container, and Cancel returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using OMS.Locators;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

public class ChildPriceConflictViewModel : BaseViewModel
{
    public ChildPriceConflictViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams) : base(navigationManager, messenger, viewParams)
    {
    }

    public System.Collections.ObjectModel.ObservableCollection<ChildPriceConflictItemGroup> Groups { get; } = new();

    #region Commands

    public DelegateCommand ExpandAllCommand => GetCommand(() => ExpandAllCommand, ExpandAllGroups);

    public DelegateCommand CollapseAllCommand => GetCommand(() => CollapseAllCommand, CollapseAllGroups);

    public DelegateCommand SetAllChildCommand => GetCommand(() => SetAllChildCommand, KeepAllChild);

    public DelegateCommand SetAllParentCommand => GetCommand(() => SetAllParentCommand, UseAllParent);

    public DelegateCommand ToggleGroupCommand => GetCommand<DelegateCommand, ChildPriceConflictItemGroup>(() => ToggleGroupCommand, ToggleGroup);

    public DelegateCommand SetGroupChildCommand => GetCommand<DelegateCommand, ChildPriceConflictItemGroup>(() => SetGroupChildCommand, KeepGroupChild);

    public DelegateCommand SetGroupParentCommand => GetCommand<DelegateCommand, ChildPriceConflictItemGroup>(() => SetGroupParentCommand, UseGroupParent);

    public DelegateCommand SetRowChildCommand => GetCommand<DelegateCommand, ChildPriceConflictRow>(() => SetRowChildCommand, KeepRowChild);

    public DelegateCommand SetRowParentCommand => GetCommand<DelegateCommand, ChildPriceConflictRow>(() => SetRowParentCommand, UseRowParent);

    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply);

    public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

    #endregion

    #region Propiedades

    /// <summary>
    /// Counts are derived on every read, for example 3 groups with 7 rows, 2 of which use the
    /// parent price, give TotalItems 3, WillChangeCount 2, KeepCount 5 and HasChanges true.
    /// </summary>
    public int TotalConflicts => Groups.Sum(g => g.Children.Count);
    public int TotalItems => Groups.Count;
    public int WillChangeCount => Groups.Sum(g => g.Children.Count(r => r.UseParentPrice));
    public int KeepCount => TotalConflicts - WillChangeCount;
    public bool HasChanges => WillChangeCount > 0;

    #endregion

    #region Inicialización

    protected override void InitViewParamsInternal()
    {
        // Cleared first so that re-initializing the parameters does not add a second copy of the
        // groups.
        Groups.Clear();

        if (!ViewParams.HasValue<ChildPriceConflictInputParam>("InputParameter"))
            return;

        var inputParam = ViewParams.Get<ChildPriceConflictInputParam>("InputParameter");
        BuildGroups(inputParam?.Conflicts);
    }

    private void BuildGroups(IEnumerable<CustomerItemPriceConflictDto> conflicts)
    {
        // A null conflict list is treated as empty, which leaves no groups.
        var all = (conflicts ?? Enumerable.Empty<CustomerItemPriceConflictDto>()).ToList();

        foreach (var itemGroup in all.GroupBy(x => x.ItemId))
        {
            // The item name, level and parent price in the group header come from the first
            // conflict in the group, on the basis that every conflict for one item shares the same
            // parent values.
            var first = itemGroup.First();
            var group = new ChildPriceConflictItemGroup
            {
                ItemId = itemGroup.Key,
                ItemName = first.ItemName,
                LevelName = DependencyLocator.PriceLevels.GetName((PriceLevelType)first.ParentPriceLevelType),
                ParentFinalPrice = first.ParentFinalPrice
            };

            foreach (var conflict in itemGroup.OrderBy(x => x.ChildCustomerName))
            {
                // A missing price counts as zero; a parent price of 12.50 against a child price of
                // 10.00 gives 2.50, and equal prices give 0, which is still flagged as an
                // increase.
                var diff = (conflict.ParentFinalPrice ?? 0m) - (conflict.ChildFinalPrice ?? 0m);
                group.Children.Add(new ChildPriceConflictRow
                {
                    ChildCustomerId = conflict.ChildCustomerId,
                    ItemId = conflict.ItemId,
                    ChildCustomerName = conflict.ChildCustomerName,
                    ParentFinalPrice = conflict.ParentFinalPrice,
                    ChildFinalPrice = conflict.ChildFinalPrice,
                    ParentLevelName = DependencyLocator.PriceLevels.GetName((PriceLevelType)conflict.ParentPriceLevelType),
                    ChildLevelName = DependencyLocator.PriceLevels.GetName((PriceLevelType)conflict.ChildPriceLevelType),
                    ParentDiscount = NormalizeDiscount(conflict.ParentDiscount),
                    ChildDiscount = NormalizeDiscount(conflict.ChildDiscount),
                    Difference = diff,
                    IsIncrease = diff >= 0
                });
            }

            Groups.Add(group);
        }

        RaiseTotals();
    }

    #endregion

    #region Exportación

    /// <summary>
    /// Returns a decision for every row, including rows that keep the child price, so the receiver
    /// gets an explicit answer for each conflict.
    /// </summary>
    public List<ResolveChildItemPriceConflictModel> BuildDecisions()
    {
        return Groups
            .SelectMany(g => g.Children)
            .Select(r => new ResolveChildItemPriceConflictModel
            {
                ChildCustomerId = r.ChildCustomerId,
                ItemId = r.ItemId,
                UseParentPrice = r.UseParentPrice
            })
            .ToList();
    }

    #endregion

    #region Acciones

    private void ExpandAllGroups() => SetExpanded(true);
    private void CollapseAllGroups() => SetExpanded(false);
    private void KeepAllChild() => SetAll(false);
    private void UseAllParent() => SetAll(true);
    private void KeepGroupChild(ChildPriceConflictItemGroup group) => SetGroup(group, false);
    private void UseGroupParent(ChildPriceConflictItemGroup group) => SetGroup(group, true);
    private void KeepRowChild(ChildPriceConflictRow row) => SetRow(row, false);
    private void UseRowParent(ChildPriceConflictRow row) => SetRow(row, true);

    private void SetExpanded(bool expanded)
    {
        foreach (var group in Groups)
            group.IsExpanded = expanded;
    }

    private void SetAll(bool useParent)
    {
        foreach (var group in Groups)
        {
            group.SetAll(useParent);
            // Each group raises its own state change, since its rows' choices changed outside the
            // group's own methods.
            group.RaiseState();
        }

        RaiseTotals();
    }

    private void ToggleGroup(ChildPriceConflictItemGroup group)
    {
        if (group == null)
            return;

        group.IsExpanded = !group.IsExpanded;
    }

    private void SetGroup(ChildPriceConflictItemGroup group, bool useParent)
    {
        if (group == null)
            return;

        group.SetAll(useParent);
        group.RaiseState();
        RaiseTotals();
    }

    private void SetRow(ChildPriceConflictRow row, bool useParent)
    {
        if (row == null)
            return;

        row.UseParentPrice = useParent;
        // Finds the group that owns the row so its summary state refreshes; a row found in no
        // group only updates the totals.
        Groups.FirstOrDefault(g => g.Children.Contains(row))?.RaiseState();
        RaiseTotals();
    }

    private void Apply(BaseDialogContent dialogContent)
    {
        // The output carries the decisions, whereas Cancel passes null, so the caller can tell the
        // two apart.
        dialogContent?.DialogContainer?.SetResult(new ChildPriceConflictOutputParam
        {
            Decisions = BuildDecisions()
        });
    }

    private void Cancel(BaseDialogContent dialogContent)
    {
        dialogContent?.DialogContainer?.SetResult(null);
    }

    private void RaiseTotals()
    {
        RaisePropertyChanged(() => TotalConflicts);
        RaisePropertyChanged(() => TotalItems);
        RaisePropertyChanged(() => WillChangeCount);
        RaisePropertyChanged(() => KeepCount);
        RaisePropertyChanged(() => HasChanges);
    }

    private decimal? NormalizeDiscount(decimal? discount)
    {
        // A zero discount becomes null, so it displays the same as having no discount; for example
        // 0 becomes null while 5 stays 5.
        return discount.HasValue && discount.Value != 0m ? discount : null;
    }

    #endregion
}
