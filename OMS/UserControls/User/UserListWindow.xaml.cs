using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.User
{
    /// <summary>
    /// Interaction logic for UserListWindow.xaml
    /// </summary>
    public partial class UserListWindow : BaseChildControl
    {
        /// <summary>
        /// Only builds the XAML tree; list behaviour comes from bindings and the base class.
        /// </summary>
        public UserListWindow()
        {
            InitializeComponent();
        }
    }
}
