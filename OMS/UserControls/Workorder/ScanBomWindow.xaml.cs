/*
 * Child control code-behind; construction does nothing beyond loading the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.WorkOrder;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder;

public partial class ScanBomWindow : BaseChildControl
{
    public ScanBomWindow()
    {
        InitializeComponent();
    }
}
