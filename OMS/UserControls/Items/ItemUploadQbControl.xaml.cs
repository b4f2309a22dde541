using OMS.ViewModels.Core;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemUploadQbControl.xaml
/// </summary>
public partial class ItemUploadQbControl : UserControl
{
    /// <summary>
    /// Variant of the upload screen that only loads its own markup.
    /// </summary>
    public ItemUploadQbControl()
    {
        InitializeComponent();
    }
}
