#nullable enable
using System.Collections.ObjectModel;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

/// <summary>
/// Input parameter for the child price conflict resolution dialog.
/// </summary>
public class ChildPriceConflictInputParam
{
    /// <summary>
    /// Each conflict becomes one child row grouped under its item.
    /// </summary>
    public List<CustomerItemPriceConflictDto> Conflicts { get; set; } = null!;
}

/// <summary>
/// One editable row in the dialog grid: one child × one item.
/// </summary>
public class ChildPriceConflictRow : NotificationObject
{
    private bool _useParentPrice;

    public long ChildCustomerId { get; set; }
    public long ItemId { get; set; }
    public string ChildCustomerName { get; set; } = null!;
    public decimal? ParentFinalPrice { get; set; }
    public decimal? ChildFinalPrice { get; set; }
    public string? ParentLevelName { get; set; }
    public string? ChildLevelName { get; set; }
    public decimal? ParentDiscount { get; set; }
    public decimal? ChildDiscount { get; set; }
    /// <summary>
    /// IsIncrease gives the direction, so Difference is read together with it.
    /// </summary>
    public decimal Difference { get; set; }
    public bool IsIncrease { get; set; }

    public bool UseParentPrice
    {
        get => _useParentPrice;
        set
        {
            // The value is stored and notified without any check. The group totals update only
            // when RaiseState is called.
            _useParentPrice = value;
            RaisePropertyChanged(() => UseParentPrice);
        }
    }
}

/// <summary>
/// One master row = one item, containing N child rows.
/// Provides aggregated state for the master checkbox.
/// </summary>
public class ChildPriceConflictItemGroup : NotificationObject
{
    public long ItemId { get; set; }
    public string ItemName { get; set; } = null!;
    public string? LevelName { get; set; }

    /// <summary>FinalPrice of the changed parent item (for the optional header hint).</summary>
    public decimal? ParentFinalPrice { get; set; }

    public ObservableCollection<ChildPriceConflictRow> Children { get; }
        = new();

    /// <summary>
    /// The number of child customers in this item's conflict.
    /// </summary>
    public int CustomerCount => Children.Count;

    /// <summary>How many children are flagged "use new parent price".</summary>
    public int SwitchingCount => Children.Count(r => r.UseParentPrice);

    /// <summary>True when every child is unchecked.</summary>
    public bool IsAllChild
    {
        get
        {
            // With no children, both IsAllChild and IsAllParent are false, so the master checkbox
            // shows neither state.
            return Children.Count > 0 && Children.All(r => !r.UseParentPrice);
        }
    }

    /// <summary>True when every child is checked (all -&gt; Checked).</summary>
    public bool IsAllParent
    {
        get
        {
            return Children.Count > 0 && Children.All(r => r.UseParentPrice);
        }
    }

    private bool _isExpanded = true;
    /// <summary>
    /// Read-only, so groups always start expanded.
    /// </summary>
    public bool IsExpanded
    {
        get => _isExpanded;
        set => SetProperty(() => IsExpanded, ref _isExpanded, value);
    }

    /// <summary>
    /// Batch-set every child's UseParentPrice.
    /// </summary>
    public void SetAll(bool useParent)
    {
        // Setting each row raises that row's notification but not the group's; call RaiseState
        // afterwards.
        foreach (var row in Children)
        {
            row.UseParentPrice = useParent;
        }
    }

    /// <summary>
    /// Refreshes the aggregate properties that depend on the child rows' flags.
    /// </summary>
    public void RaiseState()
    {
        RaisePropertyChanged(() => IsAllChild);
        RaisePropertyChanged(() => IsAllParent);
        RaisePropertyChanged(() => SwitchingCount);
    }
}

/// <summary>
/// Output of the child price conflict resolution dialog.
/// </summary>
public class ChildPriceConflictOutputParam
{
    /// <summary>
    /// One decision for each child and item pair that the user resolved.
    /// </summary>
    public List<ResolveChildItemPriceConflictModel> Decisions { get; set; } = null!;
}
