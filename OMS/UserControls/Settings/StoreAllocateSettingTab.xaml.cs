/*
 * A UserControl whose constructor builds its element tree from XAML and does nothing else.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class StoreAllocateSettingTab : UserControl
{
    public StoreAllocateSettingTab()
    {
        this.InitializeComponent();
    }
}
