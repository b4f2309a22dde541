using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemUploadControl.xaml
/// </summary>
public partial class ItemUploadControl : UserControl
{
    /// <summary>
    /// Upload screen whose behavior is entirely declared in XAML.
    /// </summary>
    public ItemUploadControl()
    {
        InitializeComponent();
    }
}
