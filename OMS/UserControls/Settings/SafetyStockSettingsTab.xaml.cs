/*
 * UserControl code-behind whose constructor loads the XAML element tree and adds no further
 * behavior.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class SafetyStockSettingsTab : UserControl
{
    public SafetyStockSettingsTab()
    {
        this.InitializeComponent();
    }
}
