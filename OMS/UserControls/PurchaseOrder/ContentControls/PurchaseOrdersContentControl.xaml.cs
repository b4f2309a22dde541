/*
 * Code-behind for a UserControl with no code of its own; InitializeComponent in the constructor
 * loads everything from the XAML.
 */
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.ContentControls;

/// <summary>
/// Interaction logic for PurchaseOrdersContentControl.xaml
/// </summary>
public partial class PurchaseOrdersContentControl : UserControl
{
    public PurchaseOrdersContentControl()
    {
        InitializeComponent();
    }
}
