/*
 * Code-behind for the performer list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Performer;

public partial class PerformerListControl
{
    public PerformerListControl()
    {
        InitializeComponent();
    }
}
