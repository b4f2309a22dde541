#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for ConsignmentListControl.xaml
/// </summary>
public partial class ConsignmentListControl
{
    /// <summary>
    /// Only builds the XAML-defined tree; list content comes from binding.
    /// </summary>
    public ConsignmentListControl()
    {
        InitializeComponent();
    }
}
