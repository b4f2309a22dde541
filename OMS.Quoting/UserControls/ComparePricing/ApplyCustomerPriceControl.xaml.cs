/*
 * Dialog content for applying a customer price, with margin and markup text boxes. When either box
 * becomes visible, keyboard focus moves into it. Both handlers check the new visibility, wait 100
 * ms, focus the box on the UI thread, and swallow any exception.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using OMS.View.Core.UserControls.Base;
using OMS.Quoting.UserControls.CustomerPrice;
using SimpleInjector.Lifestyles;
using System.Windows.Input;

namespace OMS.Quoting.UserControls.ComparePricing;

/// <summary>
/// Apply customer price option
/// </summary>
public partial class ApplyCustomerPriceControl : BaseDialogContent<object>
{
    public ApplyCustomerPriceControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Setting focus on margin textbox when visible
    /// </summary>
    private async void MarginTb_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            // e.NewValue holds the new IsVisible value, so focusing happens only when the box
            // turns visible, not when it hides.
            if (MarginTb != null && (bool)e.NewValue)
            {
                // FromCurrentSynchronizationContext runs the continuation on the UI thread, where
                // WPF controls must be touched after the delay.
                await Task.Delay(TimeSpan.FromMilliseconds(100)).ContinueWith(x =>
                {
                        MarginTb.Focus();
                        Keyboard.Focus(MarginTb);
                        // Making the box a focus scope keeps its logical focus separate from the
                        // enclosing scope.
                        FocusManager.SetIsFocusScope(MarginTb, true);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Setting focus on markup textbox when visible
    /// </summary>
    private async void MarkupTb_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            if (MarkupTb != null && (bool)e.NewValue)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(100)).ContinueWith(x =>
                {
                        MarkupTb.Focus();
                        Keyboard.Focus(MarkupTb);
                    FocusManager.SetIsFocusScope(MarkupTb, true);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }
}
