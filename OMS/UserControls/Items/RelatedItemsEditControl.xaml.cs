/*
 * WPF user control code-behind whose constructor only builds the XAML-declared element tree
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for RelatedItemsEditControl.xaml
    /// </summary>
    public partial class RelatedItemsEditControl : UserControl
    {
        public RelatedItemsEditControl()
        {
            InitializeComponent();
        }
    }
}
