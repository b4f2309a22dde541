/*
 * Code-behind for the saved catalog quick view panel, a plain UserControl that only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for SavedCatalogQuickViewPanel.xaml
    /// </summary>
    public partial class SavedCatalogQuickViewPanel : UserControl
    {
        public SavedCatalogQuickViewPanel()
        {
            // Builds the panel from its markup.
            InitializeComponent();
        }
    }
}
