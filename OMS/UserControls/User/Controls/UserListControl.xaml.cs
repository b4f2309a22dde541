/*
 * Derives from a plain UserControl, not BaseChildControl; the constructor only loads the XAML
 * layout.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.User.Controls
{
    /// <summary>
    /// Interaction logic for UserListControl.xaml
    /// </summary>
    public partial class UserListControl : UserControl
    {
        public UserListControl()
        {
            InitializeComponent();
        }
    }
}
