using System.Windows.Controls;

namespace OMS.UserControls.SuggestPurchaseOrder
{
    /// <summary>
    /// Interaction logic for SuggestPurchaseOrderSettingsControl.xaml
    /// </summary>
    public partial class SuggestPurchaseOrderSettingsControl : UserControl
    {
        /// <summary>
        /// Settings are shown purely through XAML bindings.
        /// </summary>
        public SuggestPurchaseOrderSettingsControl()
        {
            InitializeComponent();
        }
    }
}
