/*
 * Child control whose code-behind moves keyboard focus onto the MarginTb or MarkupTb editor
 * whenever that editor becomes visible. Both handlers follow the same path: they ignore a change
 * to hidden, wait 100 ms, then focus the editor and make it a focus scope on the UI thread. Each
 * handler touches only its own editor.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading.Tasks;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Windows;
using DevExpress.Xpf.Grid;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Cost;

/// <summary>
/// Interaction logic for ProfitAndLossCustomerPriceControl.xaml
/// </summary>
public partial class ProfitAndLossCustomerPriceControl : BaseChildControl
{
    #region Constructors

    public ProfitAndLossCustomerPriceControl()
    {
        InitializeComponent();
    }

    #endregion

    /// <summary>
    /// Runs for MarginTb's IsVisibleChanged; async void because it is an event handler, so any
    /// exception from the continuation surfaces on the dispatcher.
    /// </summary>
    private async void MarginTb_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (MarginTb != null)
        {
            // NewValue is true only when the editor has just become visible; turning hidden needs
            // no focus change.
            if ((bool)e.NewValue)
            {
                // The 100 ms delay defers the focus request until after the visibility change has
                // been processed. The scheduler from the current synchronization context runs the
                // continuation back on the UI thread, which WPF focus calls require.
                await Task.Delay(100).ContinueWith(x =>
                {
                    MarginTb.Focus();
                    Keyboard.Focus(MarginTb);
                    // Making the editor its own focus scope keeps its logical focus separate from
                    // that of the enclosing scope.
                    FocusManager.SetIsFocusScope(MarginTb, true);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
    }

    /// <summary>
    /// Same sequence as the margin handler, applied to MarkupTb.
    /// </summary>
    private async void MarkupTb_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (MarkupTb != null)
        {
            if ((bool)e.NewValue)
            {
                // Same 100 ms defer and UI-thread continuation as for MarginTb.
                await Task.Delay(100).ContinueWith(x =>
                {
                    MarkupTb.Focus();
                    Keyboard.Focus(MarkupTb);
                    FocusManager.SetIsFocusScope(MarkupTb, true);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
    }
}
