/*
 * Code-behind for the saved catalogs filter control, a plain UserControl that only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for SavedCatalogsFilterControl.xaml
    /// </summary>
    public partial class SavedCatalogsFilterControl : UserControl
    {
        public SavedCatalogsFilterControl()
        {
            // Builds the filter's element tree.
            InitializeComponent();
        }
    }
}
