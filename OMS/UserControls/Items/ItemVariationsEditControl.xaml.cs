using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemVariationsEditControl.xaml
/// </summary>
public partial class ItemVariationsEditControl : UserControl
{
    /// <summary>
    /// Variation editing section; all changes flow through bindings.
    /// </summary>
    public ItemVariationsEditControl()
    {
        InitializeComponent();
    }
}
