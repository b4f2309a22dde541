using System.Windows.Controls;

namespace OMS.UserControls
{

    /// <summary>
    /// Interaction logic for AllocatedOrdersControl.xaml
    /// </summary>
    public partial class AllocatedOrdersControl : UserControl
    {
        /// <summary>
        /// Holds only its XAML content; no code-behind logic.
        /// </summary>
        public AllocatedOrdersControl()
        {
            InitializeComponent();
        }

    }
}
