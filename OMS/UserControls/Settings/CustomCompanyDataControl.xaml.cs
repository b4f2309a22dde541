/*
 * A plain UserControl with no logic of its own; its layout and bindings all come from the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Settings
{
    /// <summary>
    /// Interaction logic for CustomCompanyDataControl.xaml
    /// </summary>
    public partial class CustomCompanyDataControl : UserControl
    {
        public CustomCompanyDataControl()
        {
            InitializeComponent();
        }
    }
}
