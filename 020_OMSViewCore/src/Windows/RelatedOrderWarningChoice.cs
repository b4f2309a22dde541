using System.Windows;
using System.Windows.Controls;


namespace OMS.View.Core.Windows
{
    /// <summary>
    /// Cancel is member zero, so an unset choice means Cancel.
    /// </summary>
    public enum RelatedOrderWarningChoice { Cancel, CloseOurOrder, ContinueAnyway,

        // Read by the code, not declared in the first commit: values continue after the highest.
        CloseOurs = 3,
        Proceed = 4,
        ReopenAsBackorder = 5,
    }
}
