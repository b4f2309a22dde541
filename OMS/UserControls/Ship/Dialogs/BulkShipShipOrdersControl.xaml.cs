/*
 * Child control with no logic of its own; the constructor calls base, then loads its XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Ship.Dialogs
{
    public partial class BulkShipShipOrdersControl : BaseChildControl
    {
        public BulkShipShipOrdersControl() : base()
        {
            this.InitializeComponent();
        }
    }
}
