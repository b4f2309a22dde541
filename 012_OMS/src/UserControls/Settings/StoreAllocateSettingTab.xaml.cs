using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using static OMS.Core.ViewModels.SessionViewModel;

namespace OMS.UserControls.Settings;

public partial class StoreAllocateSettingTab : UserControl
{
    public StoreAllocateSettingTab()
    {
        this.InitializeComponent();
    }
}
