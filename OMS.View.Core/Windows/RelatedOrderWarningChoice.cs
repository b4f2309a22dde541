using System.Windows;
using System.Windows.Controls;


namespace OMS.View.Core.Windows
{
    /// <summary>
    /// Choices for a related-order warning, with values 0, 1 and 2, then ReopenAsBackorder as 5.
    /// </summary>
    public enum RelatedOrderWarningChoice { Cancel, CloseOurOrder, ContinueAnyway,

        ReopenAsBackorder = 5,
    }
}
