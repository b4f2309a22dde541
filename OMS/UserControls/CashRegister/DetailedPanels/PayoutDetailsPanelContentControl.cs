/*
 * Plain user control whose constructor only loads its markup-defined layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CashRegister.DetailedPanels;

public partial class PayoutDetailsPanelContentControl : UserControl
{
    public PayoutDetailsPanelContentControl()
    {
        InitializeComponent();
    }
}
