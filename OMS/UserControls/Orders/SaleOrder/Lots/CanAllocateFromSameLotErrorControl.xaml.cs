/*
 * Child control whose constructor only builds the element tree declared in its XAML; it adds no
 * handlers or state.
 */
using System.Windows;
using DevExpress.Xpf.Grid;
using OMS.Domain.Enums;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Lots;

/// <summary>
/// Interaction logic for CanAllocateFromSameLotErrorControl.xaml
/// </summary>
public partial class CanAllocateFromSameLotErrorControl : BaseChildControl
{
    #region Constructors

    public CanAllocateFromSameLotErrorControl()
    {
        // Named elements stay null until this call returns, so code added here goes after it.
        InitializeComponent();
    }

    #endregion
}
