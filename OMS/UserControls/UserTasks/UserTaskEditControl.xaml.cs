/*
 * A BaseChildControl; the constructor only loads the editor's XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.UserTasks
{
    public partial class UserTaskEditControl : BaseChildControl
    {
        public UserTaskEditControl()
        {
            InitializeComponent();
        }
    }
}
