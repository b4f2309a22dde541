/*
 * A BaseChildControl view; construction does nothing beyond InitializeComponent building elements
 * from XAML.
 */
using OMS.View.Core.UserControls.Base;

using System.Windows;

namespace OMS.UserControls.Settings;

public partial class KeyboardShortcutsWindow : BaseChildControl
{
    public KeyboardShortcutsWindow()
    {
        this.InitializeComponent();
    }

}
