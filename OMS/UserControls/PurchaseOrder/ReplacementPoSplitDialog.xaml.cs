/*
 * Asks whether a replacement order should be made as separate or combined purchase orders and
 * returns that choice through the dialog container.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.PurchaseOrder.Models;

namespace OMS.UserControls.PurchaseOrder;

public partial class ReplacementPoSplitDialog : BaseDialogContent<ReplacementPoSplitInputModel>
{
    /// <summary>
    /// Null until a card is clicked; Create does nothing while it is null.
    /// </summary>
    private bool? _combine;

    public ReplacementPoSplitDialog()
    {
        InitializeComponent();
    }

    public override Task InitializeAsync(ReplacementPoSplitInputModel param)
    {
        // A null model or an empty number gives the plain title.
        SubtitleTbl.Text = string.IsNullOrEmpty(param?.ReplacementOrderNumber)
            ? "Replacement Order"
            : $"Replacement Order {param.ReplacementOrderNumber}";

        return base.InitializeAsync(param);
    }

    private void OnSeparateClick(object sender, MouseButtonEventArgs e) => Select(false);
    private void OnCombinedClick(object sender, MouseButtonEventArgs e) => Select(true);

    private void Select(bool combine)
    {
        _combine = combine;
        // Exactly one card carries the Selected tag, and Create stays enabled from the first pick
        // on.
        SeparateCard.Tag = combine ? null : "Selected";
        CombinedCard.Tag = combine ? "Selected" : null;
        CreateButton.IsEnabled = true;
    }

    private void OnCreateClick(object sender, RoutedEventArgs e)
    {
        if (!_combine.HasValue)
            return;

        DialogContainer.SetResult(new ReplacementPoSplitResultModel
        {
            Proceed = true,
            Combine = _combine.Value
        });
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        // Cancel and Don't Create return the same result: Proceed false, with Combine not set.
        DialogContainer.SetResult(new ReplacementPoSplitResultModel { Proceed = false });
    }

    private void OnDontCreateClick(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(new ReplacementPoSplitResultModel { Proceed = false });
    }
}
