using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Ship
{
    /// <summary>
    /// Interaction logic for TruckTypeControl.xaml
    /// </summary>
    public partial class TruckTypeControl : BaseChildControl
    {
        /// <summary>
        /// Constructor only loads the XAML; any behaviour of this control lives in its markup and
        /// bindings.
        /// </summary>
        public TruckTypeControl()
        {
            this.InitializeComponent();
        }
    }
}
