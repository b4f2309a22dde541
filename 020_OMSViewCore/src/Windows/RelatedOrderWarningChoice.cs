using System.Windows;
using System.Windows.Controls;

using OMS.Core.UtilityExtensions;
using OMS.Domain.SecurityTrading.Orders;

namespace OMS.View.Core.Windows
{
    /// <summary>
    /// Cancel is member zero, so an unset choice means Cancel.
    /// </summary>
    public enum RelatedOrderWarningChoice { Cancel, CloseOurOrder, ContinueAnyway }
}
