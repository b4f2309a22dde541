using System.Windows.Controls;
using OMS.ViewModels;

namespace OMS
{
    /// <summary>
    /// Interaction logic for MenuControl.xaml
    /// </summary>
    public partial class MenuControl : UserControl
    {
        /// <summary>
        /// Only loads its XAML; no data context is set here, so it inherits one from its parent.
        /// </summary>
        public MenuControl()
        {
            InitializeComponent();
        }
    }
}
