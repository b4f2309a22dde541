/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Measurements.ViewModels;

namespace OMS.Measurements.UserControls;

public partial class ItemSetSelectorControl : UserControl
{
    public ItemSetSelectorControl()
    {
        InitializeComponent();
    }
}
