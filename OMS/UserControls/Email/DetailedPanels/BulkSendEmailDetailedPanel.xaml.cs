using System.Windows.Controls;

namespace OMS.UserControls.Email.DetailedPanels;

/// <summary>
/// Bulk e-mail panel to the owners of the chosen documents, loaded into the order editors and the shipping schedule.
/// </summary>
public partial class BulkSendEmailDetailedPanel : UserControl
{
    public BulkSendEmailDetailedPanel()
    {
        InitializeComponent();
    }
}
