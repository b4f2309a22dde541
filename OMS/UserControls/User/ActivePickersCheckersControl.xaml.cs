/*
 * A plain UserControl; its code-behind only builds the element tree described by the XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.User
{
    /// <summary>
    /// Interaction logic for ActivePickersCheckersControl.xaml
    /// </summary>
    public partial class ActivePickersCheckersControl : UserControl
    {
        public ActivePickersCheckersControl()
        {
            InitializeComponent();
        }
    }
}
