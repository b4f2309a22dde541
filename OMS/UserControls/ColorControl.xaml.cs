using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls;

/// <summary>
/// Interaction logic for ColorControl.xaml
/// </summary>
public partial class ColorControl
{
    /// <summary>
    /// Code-behind only; behaviour lives in the XAML.
    /// </summary>
    public ColorControl()
    {
        InitializeComponent();
    }
}
