using System.Windows.Controls;

namespace OMS.UserControls.Crm.DetailedPanels;

/// <summary>
/// Price sheet e-mail panel to several recipients, loaded into the brand overview.
/// </summary>
public partial class MultiRecipientEmailPanel : UserControl
{
    public MultiRecipientEmailPanel()
    {
        InitializeComponent();
    }
}
