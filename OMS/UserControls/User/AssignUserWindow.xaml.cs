/*
 * A BaseChildControl whose only code-behind work is building the layout declared in XAML.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.User
{
    /// <summary>
    /// Interaction logic for AssignUserWindow.xaml
    /// </summary>
    public partial class AssignUserWindow : BaseChildControl
    {
        public AssignUserWindow()
        {
            InitializeComponent();
        }
    }
}
