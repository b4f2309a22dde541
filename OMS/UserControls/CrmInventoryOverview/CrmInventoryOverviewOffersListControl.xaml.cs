/*
 * Code-behind for the offers list control, a plain WPF UserControl. It has no logic of its own,
 * and its constructor loads the markup.
 */
using DevExpress.Xpf.Editors;
using OMS.Utils;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOffersListControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOffersListControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewOffersListControl()
        {
            // Named elements from the XAML stay null until this call returns.
            this.InitializeComponent();
        }
    }
}
