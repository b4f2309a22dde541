/*
 * Describes how one order line changed, with its field changes, monetary impact and display text.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.ContractLock.Models;

public class ContractLockLineChange
{
    public string? Key { get; set; }

    public int LineNumber { get; set; }

    public string? ItemCode { get; set; }

    public ContractLockChangeKind Kind { get; set; }

    public IList<ContractLockFieldChange> Fields { get; set; } = new List<ContractLockFieldChange>();

    public decimal Impact { get; set; }

    public string Caption => string.IsNullOrWhiteSpace(ItemCode)
        ? $"Line {LineNumber}"
        : $"Line {LineNumber} - {ItemCode}";

    /// <summary>
    /// Only modified lines list their field changes, each as field name, old value and new value;
    /// every other kind shows just the kind's name.
    /// </summary>
    public string Description => Kind == ContractLockChangeKind.Modified
        ? string.Join(", ", Fields.Select(x => $"{x.Field.GetEnumName()}: {x.Previous} → {x.Current}"))
        : Kind.GetEnumName();
}
