using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemReceipt.Dialogs
{
    /// <summary>
    /// Interaction logic for AddLotControl.xaml
    /// </summary>
    public partial class AddLotControl : BaseChildControl
    {
        /// <summary>
        /// Loads the XAML for the lot entry control; no extra setup here.
        /// </summary>
        public AddLotControl()
        {
            InitializeComponent();
        }
    }
}
