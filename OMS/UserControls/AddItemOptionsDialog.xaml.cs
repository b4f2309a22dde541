/*
 * Dialog content with no initialization data; its constructor only loads the XAML.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;

namespace OMS.UserControls
{

    /// <summary>
    /// Interaction logic for AddItemOptionsDialog.xaml
    /// </summary>
    public partial class AddItemOptionsDialog : BaseDialogContent<object>
    {
        public AddItemOptionsDialog()
        {
            InitializeComponent();
        }

    }
}
