using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for DimensionsEditControl.xaml
    /// </summary>
    public partial class DimensionsEditControl : UserControl
    {
        /// <summary>
        /// Loads the XAML; the dimension fields are bound in markup.
        /// </summary>
        public DimensionsEditControl()
        {
            InitializeComponent();
        }
    }
}
