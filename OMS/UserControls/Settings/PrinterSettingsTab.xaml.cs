/*
 * Printer settings tab control; its constructor just loads the content its XAML defines.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class PrinterSettingsTab : UserControl
{
    public PrinterSettingsTab()
    {
        this.InitializeComponent();
    }
}
