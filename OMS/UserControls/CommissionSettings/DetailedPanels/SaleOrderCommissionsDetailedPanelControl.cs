/*
 * Plain user control; the constructor only builds the layout declared in its markup file.
 */
using System.Windows.Controls;

using OMS.Resources;
using OMS.View.Core.Helpers;

namespace OMS.UserControls.CommissionSettings.DetailedPanels;

public partial class SaleOrderCommissionsDetailedPanelControl : UserControl
{
    public SaleOrderCommissionsDetailedPanelControl()
    {
        InitializeComponent();
    }
}
