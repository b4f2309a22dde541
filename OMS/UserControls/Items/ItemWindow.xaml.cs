using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemWindow.xaml
/// </summary>
public partial class ItemWindow : BaseChildControl
{
    /// <summary>
    /// Top-level item child window that only loads its markup.
    /// </summary>
    public ItemWindow()
    {
        InitializeComponent();
    }
}
