/*
 * Shows a dialog in which the user picks between undoing and deleting consignments. Initialize
 * preselects the radio button for the given mode and hooks up both buttons. Save returns the
 * selected mode through DialogContainer.SetResult, and Cancel returns null. InitializeAsync just
 * calls Initialize synchronously and returns a completed task.
 */
#region

using System.Threading.Tasks;
using System.Windows;
using OMS.Shared.Common.Enums.Invoice;
using OMS.View.Core.Controls.Dialog;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for DeleteConsignmentModeControl.xaml
/// </summary>
public partial class DeleteConsignmentModeControl
{
    public DeleteConsignmentModeControl()
    {
        InitializeComponent();
    }


    public override void Initialize(DeleteConsignmentMode deleteConsignmentMode)
    {
        // Any mode other than UndoConsignment preselects the delete option.
        if (deleteConsignmentMode == DeleteConsignmentMode.UndoConsignment)
            RadioButtonUndoConsignments.IsChecked = true;
        else
            RadioButtonDeleteConsignments.IsChecked = true;
        // The buttons are wired here rather than in the constructor, so they respond only after
        // Initialize has run.
        SaveButton.Click += SaveButton_Click;
        CancelButton.Click += CancelButton_Click;
    }

    public override Task InitializeAsync(DeleteConsignmentMode param)
    {
        Initialize(param);
        return Task.CompletedTask;
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Null stands for a cancelled dialog, distinct from either mode.
        DialogContainer.SetResult(null);
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        // IsChecked is a nullable bool, so both false and null yield DeleteConsignment.
        var selectedRadioButton = RadioButtonUndoConsignments.IsChecked == true
            ? DeleteConsignmentMode.UndoConsignment
            : DeleteConsignmentMode.DeleteConsignment;
        DialogContainer.SetResult(selectedRadioButton);
    }
}
