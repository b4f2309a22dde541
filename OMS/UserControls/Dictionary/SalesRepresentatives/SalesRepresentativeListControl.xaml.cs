using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.SalesRepresentatives;

///<summary>
/// Represents a List of SalesRepresentative
///</summary>
public partial class SalesRepresentativeListControl
{
    /// <summary>
    /// Built from its XAML; this code-behind adds no logic beyond that.
    /// </summary>
    public SalesRepresentativeListControl()
    {
        InitializeComponent();
    }
}
