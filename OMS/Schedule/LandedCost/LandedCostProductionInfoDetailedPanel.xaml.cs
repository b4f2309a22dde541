/*
 * Code-behind for the landed cost production info panel; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.Schedule.LandedCost
{
    public partial class LandedCostProductionInfoDetailedPanel : UserControl
    {
        public LandedCostProductionInfoDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
