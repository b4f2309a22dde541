using System.Windows.Controls;
namespace OMS.UserControls.Email.DetailedPanels;
/// <summary>
/// Interaction logic for EmailLogsQuickViewDetailedPanel.xaml
/// </summary>
public partial class EmailLogsQuickViewDetailedPanel : UserControl
{
    /// <summary>
    /// Code-behind only loads the XAML; behaviour lives elsewhere.
    /// </summary>
    public EmailLogsQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
