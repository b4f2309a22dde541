/*
 * Code-behind for a BaseChildControl-derived control; the constructor only builds its
 * XAML-declared content and adds no behaviour.
 */
using OMS.Domain.Models.PointOfSale;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PointOfSale;

/// <summary>
/// Interaction logic for StartPointOfSaleWindow.xaml
/// </summary>
public partial class StartPointOfSaleWindow : BaseChildControl
{
    public StartPointOfSaleWindow()
    {
        InitializeComponent();
    }
}
