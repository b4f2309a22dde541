/*
 * Dialog that lists print types and returns the ones the user ticks. Initialize or InitializeAsync
 * takes an OrderPrintDialogModel, wraps each of its print types in a selectable model, and copies
 * its mode into the two dependency properties that the XAML binds to. Print hands the dialog
 * container the selected values, and Cancel hands it null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Domain.Enums;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders;

/// <summary>
/// Interaction logic for OrderPrintDialog.xaml
/// </summary>
public partial class OrderPrintDialog
{
    public static readonly DependencyProperty PrintTypesListProperty = DependencyProperty.RegisterAttached(
        nameof(PrintTypesList),
        typeof(IList<PrintOrderTypeSelectionModel>),
        typeof(OrderPrintDialog),
        new PropertyMetadata(default(IList<PrintOrderTypeSelectionModel>))
    );

    public static readonly DependencyProperty ModeProperty = DependencyProperty.RegisterAttached(
        nameof(Mode),
        typeof(ControlMode),
        typeof(OrderPrintDialog),
        new PropertyMetadata(default(ControlMode))
    );

    public override void Initialize(object param)
    {
        base.Initialize(param);
        // A param that is not an OrderPrintDialogModel throws InvalidCastException here, and a
        // null param fails on the next line.
        var dialogModel = (OrderPrintDialogModel)param;
        // Builds a new list on each call, replacing any earlier selection state.
        this.PrintTypesList = dialogModel.PrintTypes.Select(x => new PrintOrderTypeSelectionModel { Value = x }).ToList();
        this.Mode = dialogModel.Mode;
    }

    public override async Task InitializeAsync(object param)
    {
        await base.InitializeAsync(param);
        var dialogModel = (OrderPrintDialogModel)param;
        this.PrintTypesList = dialogModel.PrintTypes.Select(x => new PrintOrderTypeSelectionModel { Value = x }).ToList();
        this.Mode = dialogModel.Mode;
    }

    public OrderPrintDialog()
    {
        InitializeComponent();
        BtnPrint.Click += BtnPrint_Click;
        BtnCancel.Click += BtnCancel_Click;
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(null);
    }

    private void BtnPrint_Click(object sender, RoutedEventArgs e)
    {
        // The result is a lazy query over PrintTypesList that runs only when the receiver
        // enumerates it; an empty sequence means nothing was ticked, unlike the null that Cancel
        // returns.
        DialogContainer.SetResult(PrintTypesList.Where(x => x.IsSelected).Select(x => x.Value));
    }

    public IList<PrintOrderTypeSelectionModel> PrintTypesList
    {
        get => (IList<PrintOrderTypeSelectionModel>)GetValue(PrintTypesListProperty);
        set => SetValue(PrintTypesListProperty, value);
    }

    public ControlMode Mode
    {
        get => (ControlMode)GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }
}
