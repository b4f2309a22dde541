/*
 * Code-behind for a dialog that passes its init parameter to a damaged-item view model already set
 * as its DataContext. It also restyles a DevExpress text editor's selection and caret to white
 * when that editor loads.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.DamagedItem;
using OMS.ViewModels.DamagedItem.Params;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosGradeOfDamageDialog : BaseDialogContent<DamagedItemInitParam>
{
    public PosGradeOfDamageDialog()
    {
        InitializeComponent();
    }

    public override void Initialize(DamagedItemInitParam param)
    {
        base.Initialize(param);
        // The view model is not created or assigned here. If the DataContext is not a
        // DamagedItemViewModel, for example when it is null, the parameter goes only to the base
        // class.
        if(DataContext is DamagedItemViewModel damagedItemViewModel) damagedItemViewModel.Init(param);
    }
    public override async Task InitializeAsync(DamagedItemInitParam param)
    {
        await base.InitializeAsync(param);
        if(DataContext is DamagedItemViewModel damagedItemViewModel) damagedItemViewModel.Init(param);
    }

    private void TextEdit_Loaded(object sender, RoutedEventArgs e)
    {
        // Both casts assume the editor's inner EditCore is a WPF TextBox. Any other core type
        // throws InvalidCastException.
        if (sender is TextEdit textEdit)
        {
            ((System.Windows.Controls.TextBox)textEdit.EditCore).SelectionBrush = System.Windows.Media.Brushes.White;
            ((System.Windows.Controls.TextBox)textEdit.EditCore).CaretBrush = System.Windows.Media.Brushes.White;
        }
    }
}
