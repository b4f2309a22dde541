using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for AcknowledgementStatusControl.xaml
/// </summary>
public partial class AcknowledgementStatusControl : UserControl
{
    public AcknowledgementStatusControl()
    {
        // InitializeComponent loads the XAML layout for the acknowledgement status display.
        InitializeComponent();
    }
}
