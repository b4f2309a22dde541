/*
 * Code-behind for a plain WPF UserControl; the constructor just loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class ContractLockGrantsControl : UserControl
{
    #region Methods

    #region Public

    public ContractLockGrantsControl()
    {
        InitializeComponent();
    }
    #endregion

    #endregion
}
