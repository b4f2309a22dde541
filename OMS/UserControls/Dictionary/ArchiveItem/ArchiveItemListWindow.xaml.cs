/*
 * Archive item list window whose code only initializes its XAML components.
 */
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.UserControls.Dictionary.ArchiveItem;

public partial class ArchiveItemListWindow
{
    public ArchiveItemListWindow()
    {
        InitializeComponent();
    }
}
