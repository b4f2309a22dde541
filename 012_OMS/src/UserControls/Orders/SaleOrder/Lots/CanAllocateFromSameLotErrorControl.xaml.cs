using System.Windows;
using DevExpress.Xpf.Grid;
using LinqToDB.Tools;
using OMS.Domain.Enums;
using OMS.Domain.Lot.Locations;
using OMS.Server.ApiResponse.Domain.Warning;
using OMS.UserControls.Common.Wait.Window;
using OMS.Utils.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.View.Core.Windows.Messages.Dialog;
using OMS.View.Domain;

namespace OMS.UserControls.Orders.SaleOrder.Lots;

/// <summary>
/// Interaction logic for CanAllocateFromSameLotErrorControl.xaml
/// </summary>
public partial class CanAllocateFromSameLotErrorControl : BaseChildControl
{
    #region Constructors

    /// <summary>
    /// Code-behind only loads the XAML; any behaviour of this error view comes from its markup and
    /// bindings.
    /// </summary>
    public CanAllocateFromSameLotErrorControl()
    {
        InitializeComponent();
    }

    #endregion
}
