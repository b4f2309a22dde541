/*
 * Code-behind for a settings tab that derives from plain UserControl and only loads its
 * XAML-declared content.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Settings.FormBuilder
{
    /// <summary>
    /// Interaction logic for SaleOrderPackingSlipPaymentTermPDFSettingsTab.xaml
    /// </summary>
    public partial class SaleOrderPackingSlipPaymentTermPDFSettingsTab : UserControl
    {
        public SaleOrderPackingSlipPaymentTermPDFSettingsTab()
        {
            // Builds the XAML-defined elements; it must run before any of them is used.
            InitializeComponent();
        }
    }
}
