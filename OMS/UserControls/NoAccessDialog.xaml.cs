/*
 * Dialog content typed on object; its code-behind adds no logic beyond loading the XAML layout.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for NoAccessDialog.xaml
    /// </summary>
    public partial class NoAccessDialog : BaseDialogContent<object>
    {
        public NoAccessDialog()
        {
            InitializeComponent();
        }
    }
}
