/*
 * Code-behind for a WPF user control; its constructor only loads the paired XAML markup.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionRelatedQuotesControl.xaml
/// </summary>
public partial class TransactionRelatedQuotesControl : UserControl
{
    public TransactionRelatedQuotesControl()
    {
        InitializeComponent();
    }
}
