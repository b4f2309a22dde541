/*
 * Code-behind for a BaseChildControl whose constructor only runs InitializeComponent to build its
 * markup.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Ship
{
    public partial class ShipWindow : BaseChildControl
    {
        public ShipWindow()
        {
            InitializeComponent();
        }
    }
}
