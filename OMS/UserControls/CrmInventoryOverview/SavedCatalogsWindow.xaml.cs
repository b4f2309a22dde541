/*
 * Code-behind for the saved catalogs window. It derives from BaseChildControl and its constructor
 * only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for SavedCatalogsWindow.xaml
    /// </summary>
    public partial class SavedCatalogsWindow : View.Core.UserControls.Base.BaseChildControl
    {
        public SavedCatalogsWindow()
        {
            // Builds the window's content from the markup; anything that uses the markup's
            // elements must come after this call.
            InitializeComponent();
        }
    }
}
