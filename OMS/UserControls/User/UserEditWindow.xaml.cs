using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.User
{
    /// <summary>
    /// Interaction logic for UserEditWindow.xaml
    /// </summary>
    public partial class UserEditWindow : BaseChildControl
    {
        /// <summary>
        /// Builds the XAML tree only; editing logic lives in bindings and the base class.
        /// </summary>
        public UserEditWindow()
        {
            InitializeComponent();
        }
    }
}
