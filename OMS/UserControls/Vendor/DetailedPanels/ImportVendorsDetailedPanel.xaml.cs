/*
 * WPF UserControl code-behind; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Vendor.DetailedPanels;

public partial class ImportVendorsDetailedPanel : UserControl
{
    public ImportVendorsDetailedPanel()
    {
        InitializeComponent();
    }
}
