using OMS.ViewModels.Core;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemEditSettingsControl.xaml
/// </summary>
public partial class ItemEditSettingsControl : UserControl
{
    /// <summary>
    /// Settings section of item editing that relies on the inherited DataContext.
    /// </summary>
    public ItemEditSettingsControl()
    {
        InitializeComponent();
    }
}
