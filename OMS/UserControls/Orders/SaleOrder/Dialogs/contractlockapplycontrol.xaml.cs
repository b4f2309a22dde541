/*
 * Code-behind for a child control derived from BaseChildControl; its constructor only loads the
 * XAML layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class ContractLockApplyControl : BaseChildControl
{
    #region Methods

    #region Public

    public ContractLockApplyControl()
    {
        InitializeComponent();
    }

    #endregion

    #endregion
}
