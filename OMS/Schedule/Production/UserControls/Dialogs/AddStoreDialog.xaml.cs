/*
 * Dialog content that hands its incoming model to the view model, then lets the base dialog
 * initialize; the sync and async paths do the same.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;

namespace OMS.Schedule.Production.UserControls.Dialogs;

/// <summary>
///     Interaction logic for AddStoreDialog.xaml
/// </summary>
public partial class AddStoreDialog : BaseDialogContent<ProductionMarkeredRequestAddStoreDialogModel>
{
    public AddStoreDialog()
    {
        InitializeComponent();
    }

    public override void Initialize(ProductionMarkeredRequestAddStoreDialogModel param)
    {
        // If DataContext is null or of another type, the model is dropped and only base
        // initialization runs.
        if (DataContext is ProductionMarkeredRequestAddStoreDialogViewModel viewModel) viewModel.SetData(param);
        base.Initialize(param);
    }

    public override Task InitializeAsync(ProductionMarkeredRequestAddStoreDialogModel param)
    {
        // SetData finishes before the base task is returned, so the data is set even if that task
        // is never awaited.
        if (DataContext is ProductionMarkeredRequestAddStoreDialogViewModel viewModel) viewModel.SetData(param);
        return base.InitializeAsync(param);
    }
}
