using System;

namespace OMS.ViewModels.CustomerCredit.QuickView;

/// <summary>
/// Attention reason of one credit line as the quick view shows it: the reason and when and by
/// whom it was set.
/// </summary>
public class CustomerCreditQuickViewLineAttentionReason
{
    public long? Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string UserName { get; set; }
}
