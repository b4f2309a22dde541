/*
 * Code-behind for a plain UserControl whose constructor only runs InitializeComponent to build its
 * markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Ship
{
    public partial class ShipOrderListContentControl : UserControl
    {
        public ShipOrderListContentControl()
        {
            InitializeComponent();
        }
    }
}
