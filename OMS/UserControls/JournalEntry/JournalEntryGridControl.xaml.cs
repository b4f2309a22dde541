/*
 * Code-behind that adds no logic; it just loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.JournalEntry;

public partial class JournalEntryGridControl : UserControl
{
    public JournalEntryGridControl()
    {
        InitializeComponent();
    }
}
