/*
 * A BaseChildControl that adds no code of its own; the constructor only loads the panel's XAML
 * layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.User.DetailedPanels
{
    /// <summary>
    /// Interaction logic for UserListDetailedPanelControl.xaml
    /// </summary>
    public partial class UserListDetailedPanelControl : BaseChildControl
    {
        public UserListDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
