/*
 * Plain user control whose only code loads the layout from its markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CommissionSettings.DetailedPanels;

public partial class CommissionPenaltiesDetailedPanel : UserControl
{
    public CommissionPenaltiesDetailedPanel()
    {
        InitializeComponent();
    }
}
