/*
 * Code-behind for a XAML-defined child control derived from BaseChildControl. It calls the base
 * constructor explicitly and then loads the markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.EcommerceShippingSchedule
{
    /// <summary>
    /// Interaction logic for EcommerceShippingScheduleSendToPickWindow.xaml
    /// </summary>
    public partial class EcommerceShippingScheduleSendToPickWindow : BaseChildControl
    {
        public EcommerceShippingScheduleSendToPickWindow()
            : base()
        {
            InitializeComponent();
        }
    }
}
