/*
 * Code-behind for a XAML-defined dialog content derived from BaseDialogContent<object>. Its
 * constructor only loads the markup.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows.Controls;

namespace OMS.UserControls.EcommerceShippingSchedule
{
    /// <summary>
    /// Interaction logic for AllocatePackagesDialog.xaml
    /// </summary>
    public partial class AllocatePackagesDialog : BaseDialogContent<object>
    {
        public AllocatePackagesDialog()
        {
            InitializeComponent();
        }
    }
}
