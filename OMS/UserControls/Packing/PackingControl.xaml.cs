using System.Windows.Controls;

namespace OMS.UserControls.Packing;

/// <summary>
/// Interaction logic for PackingControl.xaml
/// </summary>
public partial class PackingControl : UserControl
{
    /// <summary>
    /// InitializeComponent builds the XAML tree; named elements are null before it.
    /// </summary>
    public PackingControl()
    {
        InitializeComponent();
    }
}
