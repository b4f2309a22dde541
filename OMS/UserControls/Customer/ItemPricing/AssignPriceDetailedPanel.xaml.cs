/*
 * Code-behind for a plain WPF UserControl that adds nothing beyond loading the panel layout
 * declared in XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Customer.ItemPricing
{
    /// <summary>
    /// Interaction logic for AssignPriceDetailedPanel.xaml
    /// </summary>
    public partial class AssignPriceDetailedPanel : UserControl
    {
        #region Constructors and Destructor

        public AssignPriceDetailedPanel()
        {
            // Creates the elements declared in the XAML markup.
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor
    }
}
