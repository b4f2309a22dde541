using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.FundTransfer;

/// <summary>
/// Interaction logic for FundTransferWindow.xaml
/// </summary>
public partial class FundTransferWindow : BaseChildControl
{
    /// <summary>
    /// Hosts the fund-transfer view defined in its XAML; the logic lives in the bound view-model.
    /// </summary>
    public FundTransferWindow()
    {
        InitializeComponent();
    }
}
