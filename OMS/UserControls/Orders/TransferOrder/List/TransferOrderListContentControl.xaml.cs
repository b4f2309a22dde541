/*
 * Plain UserControl whose constructor only loads its XAML, adding no code of its own.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.TransferOrder.List;

/// <summary>
/// Interaction logic for TransferOrderListContentControl.xaml
/// </summary>
public partial class TransferOrderListContentControl : UserControl
{
    public TransferOrderListContentControl()
    {
        InitializeComponent();
    }
}
