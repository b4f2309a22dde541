using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Base.Order;

public partial class BaseOrderViewModel<TModel, TChildModel, TChildViewModel>
{
    /// <summary>
    /// The kind of order this screen edits; each order screen overrides it. Used to record who is viewing
    /// the order.
    /// </summary>
    public virtual BusinessObjectType BusinessObjectType { get; }
}
