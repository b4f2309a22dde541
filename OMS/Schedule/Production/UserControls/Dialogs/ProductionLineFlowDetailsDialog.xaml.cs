/*
 * Code-behind that passes selection changes to the dialog's view model, wrapping the sender and
 * event args into one parameter object.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs;

namespace OMS.Schedule.Production.UserControls.Dialogs;

/// <summary>
///     Interaction logic for ProductionLineFlowDetailsDialog.xaml
/// </summary>
public partial class ProductionLineFlowDetailsDialog
{
    public ProductionLineFlowDetailsDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This is async void because it is an event handler; exceptions from SetDataContext are not
    /// caught here.
    /// </summary>
    private async void ItemStatusChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is ProductionLineFlowDetailsDialogViewModel viewModel)
            await viewModel.SetDataContext(new OnDetailItemChangeStatusParam(sender, e));
    }
}
