/*
 * Code-behind for the saved catalog detail window, a BaseChildControl whose constructor only loads
 * its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for SavedCatalogDetailWindow.xaml
    /// </summary>
    public partial class SavedCatalogDetailWindow : View.Core.UserControls.Base.BaseChildControl
    {
        public SavedCatalogDetailWindow()
        {
            // The markup's named elements are assigned here.
            InitializeComponent();
        }
    }
}
