/*
 * Code-behind for a XAML-defined UserControl panel. It only loads its markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Email.DetailedPanels;

public partial class SendEmailsDetailedPanel : UserControl
{
    public SendEmailsDetailedPanel()
    {
        InitializeComponent();
    }
}
