/*
 * Dialog content typed with object as its parameter; the constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.UserTasks
{
    public partial class CompleteTaskTransitionDialog : OMS.View.Core.Controls.Dialog.BaseDialogContent<object>
    {
        public CompleteTaskTransitionDialog()
        {
            InitializeComponent();
        }
    }
}
