using OMS.View.Core.Controls.Dialog;

namespace OMS.Schedule.Production.UserControls.Dialogs;

/// <summary>
/// Interaction logic for SplitPhasesDialog.xaml
/// </summary>
public partial class SplitPhasesDialog :BaseDialogContent<object>
{
    /// <summary>
    /// The dialog uses object as its parameter type, so any value is accepted and this class reads
    /// none.
    /// </summary>
    public SplitPhasesDialog()
    {
        InitializeComponent();
    }
}
