/*
 * Code-behind deriving from BaseDialogContent with object as its type argument; the constructor
 * only loads the XAML layout.
 */
using OMS.View.Core.Controls.Dialog;


namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for UnlinkSerialNumberDialog.xaml
    /// </summary>
    public partial class UnlinkSerialNumberDialog : BaseDialogContent<object>
    {
        public UnlinkSerialNumberDialog()
        {
            InitializeComponent();
        }
    }
}
