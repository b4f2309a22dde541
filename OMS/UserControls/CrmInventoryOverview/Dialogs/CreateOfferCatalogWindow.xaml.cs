/*
 * Code-behind for the dialog content used to create an offer catalog. It is based on
 * BaseDialogContent<object> and declares nothing besides a constructor that loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateOfferCatalogWindow.xaml
    /// </summary>
    public partial class CreateOfferCatalogWindow: BaseDialogContent<object>
    {
        public CreateOfferCatalogWindow()
        {
            // Builds the element tree from the markup.
            this.InitializeComponent();
        }
    }
}
